/*
 * Holds one Facebook friend's id, first name, score and position. It can be filled from a Graph
 * API user node, and the id and name can be saved to or restored from Base64-encoded JSON. It also
 * produces a shortened display name and a profile-picture URL.
 */
using SimpleJSON;

public class FacebookUser
{	
	private string _FacebookId = string.Empty;
	private string _FacebookFirstName = string.Empty;
	private int _Score = 0;
	private int _Position = 0;
	
	public FacebookUser()
	{
		
	}
	
	public FacebookUser(SimpleJSON.JSONNode fbResultNode)
	{
		_FacebookId = fbResultNode["id"].Value;
		facebookFirstName =	fbResultNode["first_name"].Value;
	}
		
	public string facebookId
	{
		get{ return _FacebookId; }
		set{ _FacebookId = value; }
	}
	
	public string facebookFirstName
	{
		get{ return _FacebookFirstName; }
		set{ _FacebookFirstName = value; }
	}
	
	public int score
	{
		get{ return _Score; }
		set{ _Score = value; }
	}
	
	public int position
	{
		get{ return _Position; }
		set{ _Position = value; }
	}
	
	
	/// <summary>
	/// Only the id and first name are stored; score and position are not.
	/// </summary>
	public string getUserAsBase64Format()
	{
		SimpleJSON.JSONClass node = new JSONClass(); 		
		
		node["fb_id"] = facebookId;
		node["fb_first_name"] = facebookFirstName;
		return node.SaveToBase64();
	}
	
	/// <summary>
	/// A null or empty string leaves every field unchanged.
	/// </summary>
	public void setUserFromBase64Format(string base64String)
	{
		SimpleJSON.JSONNode node = new JSONNode();
		if(base64String != null && base64String != string.Empty)
		{
			node = SimpleJSON.JSONNode.LoadFromBase64( base64String);
			_FacebookId =  node["fb_id"].Value;
			facebookFirstName =	node["fb_first_name"].Value;
		}
	}
	
	/// <summary>
	/// A 10-character name with maxLength 8 gives its first 5 characters plus "...", 8 characters
	/// in total.
	/// </summary>
	public string getShortName(int maxLength)
	{
		if(facebookFirstName.Length > maxLength)
			return facebookFirstName.Substring(0,maxLength-3)+"...";
		else
			return facebookFirstName;
	}
	
	public string getPictureUrl(int size = 100)
	{
		return "https://graph.facebook.com/"+_FacebookId+"/picture?width="+size+"&height="+size;
	}	
}
