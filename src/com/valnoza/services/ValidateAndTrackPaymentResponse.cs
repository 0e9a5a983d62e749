/*
 * Models the server's answer to payment validation: its constructor drops the JSON it is given, so
 * an instance carries no data and only its name and message type tell it apart.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services
{
    /// <summary>
    /// Answer to ValidateAndTrackPaymentRequest; CRM only logs that it came.
    /// </summary>
    public class ValidateAndTrackPaymentResponse : ServiceResponse
    {
        public	const  string	NAME          = "ValidateAndTrackPaymentResponse";
        public	const  int		messageType   = ServerConfig.VALIDATE_PAYMENT_RESPONSE;

		public ValidateAndTrackPaymentResponse ( JSONNode node ) : base()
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

        /// <summary>
        /// Adds no fields, so when written out this response contributes nothing to the object it
        /// is given.
        /// </summary>
        override public void WriteTo(JSONClass x)
        {
        }

        public static ValidateAndTrackPaymentResponse ParseJson(JSONNode node)
        {
            return new ValidateAndTrackPaymentResponse(node);
        }
    }
}
