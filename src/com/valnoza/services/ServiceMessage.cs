/*
 * Base for JSON service messages: each subclass supplies a type number and writes its fields into
 * a JSONClass, while the signature helpers join the type, a container string, an optional per-call
 * secret and a constant shared value with "#" and hash the result with SHA-1.
 */
using System.Text;
using System.Security.Cryptography;

using SimpleJSON;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

using UnityEngine;

namespace com.valnoza.services
{
	abstract public class ServiceMessage
	{
		private const string sharedSecret = "SHARED_SECRET_PLACEHOLDER";
		
		abstract public int MessageType
		{
			get;
		}
		
		virtual public string Name
		{
			get
			{
				return "ServiceMessage";
			}
		}
		
		abstract public void WriteTo(JSONClass x);
		
		public string testOutput()
		{
			JSONClass x = new JSONClass();
			WriteTo(x);
			return x.ToString();
		}

		/// <summary>
		/// Returns the raw 20-byte digest; a null secret becomes an empty field, so type 3 and
		/// container "abc" hash "3#abc##" followed by the constant.
		/// </summary>
		public static byte[] CalculateSignature(int messageType, string secret, string containerString)
		{
			string hashBase;
			
			if (secret != null)
			{
				hashBase = messageType + "#" + containerString + "#" + secret + "#" + sharedSecret;
			}
			else
			{
				hashBase = messageType + "#" + containerString + "#" + "" + "#" + sharedSecret;
			}
			
			byte[] encrypted = new SHA1Managed().ComputeHash(Encoding.UTF8.GetBytes(hashBase));
			return encrypted;
		}
		
		/// <summary>
		/// Builds the same hash base as CalculateSignature but returns the digest as 40 hex
		/// characters via SoapHexBinary.
		/// </summary>
		public string CalculateSignatureString(int messageType, string secret, string containerString)
		{
			string hashBase;
			
			if (secret != null)
			{
				hashBase = messageType + "#" + containerString + "#" + secret + "#" + sharedSecret;
			}
			else
			{
				hashBase = messageType + "#" + containerString + "#" + "" + "#" + sharedSecret;
			}
			
			byte[] encrypted = new SHA1Managed().ComputeHash(Encoding.UTF8.GetBytes(hashBase));
			// To SOAP binary for base64
			SoapHexBinary soapHex = new SoapHexBinary(encrypted);
			return soapHex.ToString();
		}
	}
}
