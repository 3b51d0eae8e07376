using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
	/// <summary>
	/// Inspire has Lack of handle cleanup (relates to int 3000 exceptions) - Issue #1437 
	/// This class is used for detecting the number of GDI handles at different points within workflows and screens 
	/// This class is integreated in the postxml method of all screens and for workflows at the step level.
	/// </summary>
	public class GDICounter : IDisposable
	{
		/// <summary>
		/// This is the GetGuiResources flag that selects the GDI object count; GR_USEROBJECTS
		/// selects the USER object count instead.
		/// </summary>
		private const int GR_GDIOBJECTS = 0;
		private const int GR_USEROBJECTS = 1;
		private int intialHandleCount;

		[DllImport("User32", CharSet = CharSet.Auto, ExactSpelling = true)]
		public static extern int GetGuiResources(IntPtr hProcess, int uiFlags);

		public GDICounter() : this(true)
		{
		}

		private bool _alertOnHandleDifference = true;
		/// <summary>
		/// The baseline is taken at construction so later HandleCount reads can be compared against
		/// it.
		/// </summary>
		public GDICounter(bool alertOnHandleDifference)
		{
			intialHandleCount = 0;
			intialHandleCount = GetGDIObjects();
			_alertOnHandleDifference = alertOnHandleDifference;
		}
		/// <summary>
		/// Getting current GDI Handle Count
		/// </summary>
		private int GetGDIObjects()
		{
			// If the process handle is zero this reports 0 rather than a count, so 0 can mean
			// either none or unknown.
			IntPtr processHandle = Process.GetCurrentProcess().Handle;
			if (processHandle != IntPtr.Zero)
			{
				return GetGuiResources(processHandle, GR_GDIOBJECTS);

			}
			return 0;
		}
		#region IDisposable Members
		/// <summary>
		/// Reads the current GDI Handle count when the counter is disposed.
		/// </summary>
		public void Dispose()
		{
			// The count read here is discarded, so disposing changes nothing.
			GetGDIObjects();
		}
		/// <summary>
		/// verifying resource counter
		/// </summary>
		public int HandleCount
		{
			get
			{
				// Each read queries the system again, so two reads may differ.
				return GetGDIObjects();
			}
		}

		#endregion IDisposable Members
	}
}
