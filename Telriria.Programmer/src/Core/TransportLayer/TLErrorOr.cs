/*
 * Holds either a TransportLayerError or a struct value, and Ok() reports which one. A null error
 * passed to the error constructor makes Ok() true.
 */
using Telriria.Programmer.Core.TransportLayer;

namespace Telriria.Programmer.Core.TransportLayer
{
	internal struct TLErrorOr<T> where T : struct
	{
		private TransportLayerError? _error;
		private T? _value;

		internal TLErrorOr(TransportLayerError? error)
		{
			_error = error;
			_value = null;
		}

		internal TLErrorOr(T value)
		{
			_value = value;
			_error = null;
		}

		/// <summary>
		/// Returns true when no error is present.
		/// </summary>
		public bool Ok() { return _error == null; }
		/// <summary>
		/// Call this only after Ok() returned false, because reading Value of an empty nullable
		/// throws InvalidOperationException.
		/// </summary>
		public TransportLayerError Error() { return _error.Value; }
		/// <summary>
		/// On an error result this returns default(T) rather than throwing.
		/// </summary>
		public T Value() { return _value.GetValueOrDefault(); }
	}
}
