/*
 * Exception that carries an integer Number next to its message; the two- and three-argument
 * constructors set Number, while the parameterless one leaves it at zero.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    using System;
    using System.Runtime.Serialization;

    public class PatientBaseDataException : Exception
    {
        public PatientBaseDataException()
            : base()
        {
        }

        public PatientBaseDataException(int number, string message)
            : base(message)
        {
            Number = number;
        }

        public PatientBaseDataException(int number, string message, Exception innerException)
            : base(message, innerException)
        {
            Number = number;
        }

        protected PatientBaseDataException(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Number has a public setter, so callers can assign or change it after construction,
        /// including on an instance built without one.
        /// </summary>
        public int Number { get; set; }
    }
}
