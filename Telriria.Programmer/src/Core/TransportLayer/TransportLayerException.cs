/*
 * An exception that carries a TransportLayerError code, which callers read through
 * GetExceptionType.
 */
using System;
using System.Runtime.Serialization;
using TransportLayerExceptionCode = Telriria.Programmer.Core.TransportLayer.TransportLayerError;

namespace Telriria.Programmer.Core.TransportLayer
{
	internal class TransportLayerException : Exception
	{
		public TransportLayerException(TransportLayerExceptionCode exceptionType_)
		{
			this.exceptionCode = exceptionType_;
		}

		protected TransportLayerException(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
			exceptionCode = (TransportLayerExceptionCode)info.GetValue("exception_type", typeof(TransportLayerExceptionCode));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The code is saved under "exception_type", the same key the protected constructor
			// reads back, so renaming the key on only one side breaks deserialization.
			info.AddValue("exception_type", exceptionCode, typeof(TransportLayerExceptionCode));
			/* invoke base and let it save its data */
			base.GetObjectData(info, context);
		}

		public TransportLayerExceptionCode GetExceptionType()
		{
			return exceptionCode;
		}

		private TransportLayerExceptionCode exceptionCode;
	}
}
