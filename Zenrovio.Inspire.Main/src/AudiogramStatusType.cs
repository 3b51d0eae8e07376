using System.Security.Permissions;

/// <summary>
/// Defines the different Audiogram Status types
/// </summary>
public enum AudiogramStatusType
{
	/// <summary>
	/// Audiogram is valid
	/// </summary>
	Valid,
	/// <summary>
	/// Audiogram is unavailable in the simulated fitting
	/// </summary>
	AudiogramUnavailableInSimulatedFitting,
	/// <summary>
	/// Audiogram is not set in the live instrument.
	/// </summary>
	NotSetInLiveInstrument
}
