using System;

namespace Zenrovio.Hia.Audiology.Instrument {
	/// <summary>
	/// This interface is used to make sure gain constraints are suppressed
	/// So for example, we don't have to drag MPO down when we're only trying 
	/// to decrease gain
	/// </summary>
	public interface IGainControlConstraintSuppressor {
		/// <summary>
		/// Disposing the returned scope is expected to end the suppression, the same as calling
		/// EndSuppressionScope.
		/// </summary>
		IDisposable BeginSuppressionScope();
		void EndSuppressionScope();
		/// <summary>
		/// Constraints are not applied while this is true.
		/// </summary>
		bool IsSuppressed { get; }
	}
}
