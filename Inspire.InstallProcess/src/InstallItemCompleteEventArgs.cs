/*
 * Carries an install size and a ShowProgress flag, which defaults to true when not given.
 */
using System;

namespace Inspire.InstallProcess
{
	public class InstallItemCompleteEventArgs : EventArgs
	{
		public int InstallSize { get; private set; }
		public bool ShowProgress { get; private set; }

		public InstallItemCompleteEventArgs(int installSize, bool showProgress)
		{
			InstallSize = installSize;
			ShowProgress = showProgress;
		}
		public InstallItemCompleteEventArgs(int installSize)
		{
			InstallSize = installSize;
			ShowProgress = true;
		}
	}
}
