/*
 * Event arguments that each carry one completed item, a Test or a SubTest, read-only after
 * construction.
 */
using System;


namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics
{
	public class TestCompletedEventArgs : EventArgs
	{
		public TestCompletedEventArgs(Test test)
		{
			this.Test = test;
		}
		public Test Test { get; private set; }
	}

	public class SubTestCompletedEventArgs : EventArgs
	{
		public SubTestCompletedEventArgs(SubTest subTest)
		{
			this.SubTest = subTest;
		}
		public SubTest SubTest { get; private set; }
	}
}
