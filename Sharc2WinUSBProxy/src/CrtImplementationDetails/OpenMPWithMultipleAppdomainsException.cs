/*
 * Exception type with a parameterless constructor and the protected serialization constructor that
 * rebuilds a serialized instance.
 */
namespace CrtImplementationDetails
{
    [System.Serializable]
    internal class OpenMPWithMultipleAppdomainsException : System.Exception
    {
        protected OpenMPWithMultipleAppdomainsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) :
            base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }
}
