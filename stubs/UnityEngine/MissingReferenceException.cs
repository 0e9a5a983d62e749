// Stands in for Unity's MissingReferenceException.
namespace UnityEngine
{
    public class MissingReferenceException : System.Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}
