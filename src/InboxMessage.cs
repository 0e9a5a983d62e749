/// <summary>
/// A plain holder for one inbox entry: a message id, a numeric type that starts at -1, sender id,
/// name and picture, and an accepted flag. logString builds a one-line summary of the id, sender
/// and type for logging.
/// </summary>
public class InboxMessage
{
	private string _MessageId = string.Empty;
	private int _MessageType = -1;
	private string _SenderFbId = string.Empty;
	private string _SenderFbName = string.Empty;
	private string _SenderFbPic = string.Empty;
	private bool _Accept = false;
	
	public InboxMessage()
	{
		
	}
		
	public string messageId
	{
		get{ return _MessageId; } 
		set{ _MessageId = value; }
	}
	
	public string senderId
	{
		get{ return _SenderFbId; } 
		set{ _SenderFbId = value; }
	}
	
	public string senderName
	{
		get{ return _SenderFbName; } 
		set{ _SenderFbName = value; }
	}
	
	public string senderPic
	{
		get{ return _SenderFbPic; } 
		set{ _SenderFbPic = value; }
	}
	
	public int messageType
	{
		get{ return _MessageType; } 
		set{ _MessageType = value; }
	}
	
	public bool accepted
	{
		get{ return _Accept; } 
		set{ _Accept = value; }
	}
	
	public string logString()
	{
		return "Sender ID: "+_MessageId+",  Sender ID: "+_SenderFbId + ", ItemType: "+_MessageType;
	}
	
	
}
