/*
 * Holds the server-time reply as the raw string from utc_ts, exposed read-only through dateString.
 * The string is not parsed into a date here. ParseJson creates it through the constructor.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    public class GetServerTimeResponse : ServiceResponse
    {
        //--------------------------------------
        // CONSTANTS
        //--------------------------------------
        public	const  string	NAME          = "GetServerTimeResponse";
        public	const  int		messageType   = ServerConfig.GET_SERVER_TIME_REPONSE;
		
        //--------------------------------------
        // FACTORY METHODS
        //--------------------------------------
		public GetServerTimeResponse ( JSONNode node ) : base()
		{
			// Field initializers run before the constructor body, so this assignment replaces the
			// null default even though the field is declared below.
			_DateString                   = node["utc_ts"].Value;
		}
		string _DateString = null;
        //--------------------------------------
        // PROPERTIES
        //--------------------------------------

        override public string Name
        {
            get { return NAME; }
        }

        override public int MessageType
        {
            get { return messageType; }
        }

        //--------------------------------------
        // OVERRIDES
        //--------------------------------------

        override public void WriteTo(JSONClass x)
        {
			
        }

		public string dateString 
		{
			// Returns the utc_ts text exactly as received, so any date parsing is left to the
			// caller.
			get{ return _DateString;}
		}
        public static GetServerTimeResponse ParseJson(JSONNode node)
        {
            return new GetServerTimeResponse(node);
        }
    }
}
