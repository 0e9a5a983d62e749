/*
 * Abstract ServiceMessage subtype with only a protected constructor and no members of its own.
 */
namespace com.valnoza.services
{
	abstract public class ServiceResponse : ServiceMessage
	{
		protected ServiceResponse()
		{
		}
	}
}
