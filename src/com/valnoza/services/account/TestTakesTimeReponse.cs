/*
 * Models the answer to the slow test request: the JSON is ignored on parse and nothing is added on
 * write, so an instance has only its name and message type.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    public class TestTakesTimeReponse : ServiceResponse
    {
        public	const  string	NAME          = "TestTakesTimeReponse";
        public	const  int		messageType   = ServerConfig.TEST_TAKES_TIME_RESPONSE;

		public TestTakesTimeReponse ( JSONNode node ) : base()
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

        /// <summary>
        /// The node goes straight to the constructor, which discards it.
        /// </summary>
        public static TestTakesTimeReponse ParseJson(JSONNode node)
        {
            return new TestTakesTimeReponse(node);
        }
    }
}
