using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    /// <summary>
    /// Test message (editor context menu "Send Test Call"): an empty request the server answers
    /// slowly, to try the client's timeout and busy handling.
    ///
    /// Expected Response: TestTakesTimeReponse
    /// </summary>
    public class TestTakesTimeRequest : ServiceRequest
    {
        public	const  string	NAME          = "TestTakesTimeRequest";
        public	const  int		messageType   = ServerConfig.TEST_TAKES_TIME_REQUEST;

		public TestTakesTimeRequest () : base()
		{
		}

        override public string Name
        {
            get { return NAME; }
        }

        override public int MessageType
        {
            get { return messageType; }
        }

        override public void WriteTo(JSONClass x)
        {
        }
    }
}
