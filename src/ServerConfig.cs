using UnityEngine;

/// <summary>
/// Contains all the magic numbers and configuration
/// parameters that define and control how we communicate
/// with the server.
/// </summary>
public struct ServerConfig
{
	/// <summary>
	/// SERVER_HOST, SERVER_PORT and the Upsight getters compare FB.AppId with these values to pick
	/// an environment.
	/// </summary>
	public	const  string	FB_APP_ID_PROD				                 = "YOUR_FB_APP_ID_PROD";
	public	const  string	FB_APP_ID_STAGE				                 = "YOUR_FB_APP_ID_STAGE";
	public	const  string	FB_APP_ID_DEV				                 = "YOUR_FB_APP_ID_DEV";
	
    // Timeouts for HTTP connections
    public const float HTTP_TIMEOUT = 10.0f;
    public const float THREAD_TIMEOUT = 5.0f;

	//general - message types 
	public const int MESSAGE_ID_GENERAL_ERROR				 = 0;
	
	
	/// <summary>
	/// 105 sits beside the server-time pair and has no matching request type.
	/// </summary>
	public	const  int 		GET_CONFIG_PATCH_RESPONSE_NO_CONTENT = 105; 
	
    // Message types
    public	const  int		MESSAGE_HEART				     = 0;
    public	const  int		MESSAGE_HEART_REQUEST			 = 1;
	
    public	const  int		MESSAGE_KEY					     = 2;
    public	const  int		MESSAGE_KEY_REQEUST		         = 3;
	
	public const int   MESSAGE_INVITATION				     = 4;
	public const int   MESSAGE_INVITATION_REWARD			 = 5;

	



	
	// Timeouts for HTTP connections
	public	const  int 		READ_TIMEOUT 					 = 5000;	// time to wait until socket.Read times out
	public	const  int 		WRITE_TIMEOUT					 = 5000;	// time to wait until socket.Write times out

	
	// Message types
	public	const  int		FACEBOOK_CONNECT_REQUEST		 = 1;
	public	const  int		FACEBOOK_CONNECT_RESPONSE		 = 2;
	
	public	const  int		GET_CONFIG_PATCH_REQUEST		 = 3;
	public	const  int		GET_CONFIG_PATCH_RESPONSE		 = 4;
	
	public	const  int		SET_LEVEL_INFO_REQUEST			 = 5;
	public	const  int		SET_LEVEL_INFO_RESPONSE			 = 6;
	
	public	const  int		GET_FRIENDS_ON_MAP_REQUEST		 = 7;
	public	const  int		GET_FRIENDS_ON_MAP_RESPONSE		 = 8;
	
	public	const  int		SEND_ITEM_REQUEST		 		 = 9;
	public	const  int		SEND_ITEM_RESPONSE		 		 =10;
	
	public	const  int		GET_TOP_SCORES_AT_LEVEL_REQUEST	 =11;
	public	const  int		GET_TOP_SCORES_AT_LEVEL_RESPONSE =12;
	
	public	const  int		UPDATE_ADND_GET_ACCOUNT_INFO_REQUEST	=13;
	public	const  int		UPDATE_ADND_GET_ACCOUNT_INFO_RESPONSE	=14;
	
	public	const  int		GET_INBOX_REQUEST						=15;
	public	const  int		GET_INBOX_RESPONSE						=16;
	
	public	const  int		USED_ITEM_REQUEST						=17;
	public	const  int		USED_ITEM_REPONSE						=18;
	
	public	const  int		GET_INBOX_SIZE_REQUEST					=19;
	public	const  int		GET_INBOX_SIZE_RESPONSE					=20;
	
	public  const  int 	VALIDATE_PAYMENT_REQUEST					= 23;
	public  const  int 	VALIDATE_PAYMENT_RESPONSE					= 24;

	public	const  int	GET_SERVER_TIME_REQUEST                     = 103;
	public	const  int	GET_SERVER_TIME_REPONSE						= 104;
	
	/// <summary>
	/// 100 has no response constant, unlike the 101 and 102 pair.
	/// </summary>
	public	const  int		TEST_NO_RESPONSE				 = 100;
	public	const  int		TEST_TAKES_TIME_REQUEST			 = 101;
	public	const  int		TEST_TAKES_TIME_RESPONSE		 = 102;

    public const string SERVER_HOST_PRODUCTION  = "https://api-prod.game-server.example/melody-match-server/do";
    /// <summary>
    /// All three ports are 0, so SERVER_PORT returns 0 in every environment; the host strings carry
    /// the scheme and path.
    /// </summary>
    public const int SERVER_PORT_PRODUCTION = 0;

    public const string SERVER_HOST_STAGE  = "https://api-stage.game-server.example/melody-match-server/do";
    public const int SERVER_PORT_STAGE = 0;
	
    public const string SERVER_HOST_DEV  = "https://api-dev.game-server.example/melody-match-server/do";
    public const int SERVER_PORT_DEV = 0;

	public const string UPSIGHT_APP_TOKEN_DEV         =  "YOUR_UPSIGHT_APP_TOKEN";
	public const string UPSIGHT_APP_SECRET_DEV        =  "YOUR_UPSIGHT_APP_SECRET";
	
	public const string UPSIGHT_APP_TOKEN_PRODUCTION  =  "YOUR_UPSIGHT_APP_TOKEN";
	public const string UPSIGHT_APP_SECRET_PRODUCTION =  "YOUR_UPSIGHT_APP_SECRET";
	
	/// Reads the sever host based on the current facebook connect
	/// app key. This is used to switch between servers based
	/// on the current flavor / environment
	public static string SERVER_HOST
	{
		// This is evaluated on every read, so a change to FB.AppId at runtime changes the next
		// result.
		get { 
			// Production is checked first, and any other AppId, including an unset one, falls
			// through to dev.
			if ( FB.AppId == FB_APP_ID_PROD ) return SERVER_HOST_PRODUCTION;
			if ( FB.AppId == FB_APP_ID_STAGE ) return SERVER_HOST_STAGE;
			return SERVER_HOST_DEV;
		}
	}
	
	/// Reads the sever port based on the current facebook connect
	/// app key. This is used to switch between servers based
	/// on the current flavor / environment
	public static int SERVER_PORT
	{
		get { 
			if ( FB.AppId	== FB_APP_ID_PROD ) return SERVER_PORT_PRODUCTION;
			if ( FB.AppId	== FB_APP_ID_STAGE ) return SERVER_PORT_STAGE;
			return SERVER_PORT_DEV;
		}
	}
	
	
	public static string UPSIGHT_APP_TOKEN
	{
		get {
			// Only production has its own Upsight values, so stage gets the dev token and secret.
			if ( FB.AppId == FB_APP_ID_PROD ) return UPSIGHT_APP_TOKEN_PRODUCTION;
			else
				return UPSIGHT_APP_TOKEN_DEV;
		}
	}
	
	public static string UPSIGHT_APP_SECRET
	{
		get {
			if ( FB.AppId == FB_APP_ID_PROD ) return UPSIGHT_APP_SECRET_PRODUCTION;
			else
				return UPSIGHT_APP_SECRET_DEV;
		}
	}
}
