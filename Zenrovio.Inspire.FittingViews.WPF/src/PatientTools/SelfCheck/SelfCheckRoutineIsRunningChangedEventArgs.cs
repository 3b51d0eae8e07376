/*
 * Event data that carries a single read-only IsRunning flag, fixed by the constructor.
 */
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools.SelfCheck
{
	public class SelfCheckRoutineIsRunningChangedEventArgs : EventArgs
	{
		public SelfCheckRoutineIsRunningChangedEventArgs(bool isRunning)
		{
			IsRunning = isRunning;
		}
		public bool IsRunning { get; private set; }
	}
}
