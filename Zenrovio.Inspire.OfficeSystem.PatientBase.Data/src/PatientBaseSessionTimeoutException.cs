/*
 * Subtype of PatientBaseDataException that adds no members, so callers can catch it separately
 * from other PatientBaseDataException instances; the public constructors pass their arguments to
 * the base unchanged.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    using System;
    using System.Runtime.Serialization;

    public class PatientBaseSessionTimeoutException : PatientBaseDataException
    {
        public PatientBaseSessionTimeoutException()
            : base()
        {
        }

        /// <summary>
        /// Number and message go straight to the base, so Number reads back the value given here.
        /// </summary>
        public PatientBaseSessionTimeoutException(int number, string message)
            : base(number, message)
        {
        }

        public PatientBaseSessionTimeoutException(int number, string message, Exception innerException)
            : base(number, message, innerException)
        {
        }

        protected PatientBaseSessionTimeoutException(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
