using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services
{
    /// <summary>
    /// Actor: Client
    ///
    /// Action: Sends a completed store purchase's receipt and product id for the server to
    /// validate and track.
    ///
    /// Expected Response: ValidateAndTrackPaymentResponse
    /// </summary>
    public class ValidateAndTrackPaymentRequest : ServiceRequest
    {
        public	const  string	NAME          = "ValidateAndTrackPaymentRequest";
        public	const  int		messageType   = ServerConfig.VALIDATE_PAYMENT_REQUEST;

		private string			_Receipt = string.Empty;
		private string			_ProductId = string.Empty;

		public ValidateAndTrackPaymentRequest ( string receipt, string productId ) : base()
		{
			_Receipt			= receipt;
			_ProductId			= productId;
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
			x["receipt"]			= _Receipt;
			x["product_id"]			= _ProductId;
		}
    }
}
