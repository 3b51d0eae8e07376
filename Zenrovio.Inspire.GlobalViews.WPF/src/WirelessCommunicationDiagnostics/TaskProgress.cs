/*
 * Serializable task run state; the zero default is NotRunning.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics
{
    using System;

	[Serializable]
	public enum TaskProgress
	{
		NotRunning,
		Running,
		Passed,
		Failed,
	}
}
