using System;
using System.Collections;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Summary description for TickCountLogger.
	/// </summary>
	public class TickCountLogger
	{
		/// <summary>
		/// This class maintains a singleton pointer to itself in order to prevent
		/// multiple instantiations.
		/// </summary>
		/// <remarks>
		/// Creation date: 1/11/2006.
		/// </remarks>
		#region Singleton Code
		private static TickCountLogger _TickCountLogger = null;

		private TickCountLogger()
		{
			// Private constructor prevents users form using contructor.  They should only be using the instnace
		}

		/// <summary>
		/// Lazy creation without locking; not safe for concurrent first access.
		/// </summary>
		public static TickCountLogger Instance
		{
			get
			{
				if (_TickCountLogger == null)
				{
					_TickCountLogger = new TickCountLogger();
				}

				return _TickCountLogger;
			}
		}
		#endregion

		#region properties

		/// <summary>
		/// Private Attribute to hold the tick count stamps by name.
		/// </summary>
		/// <remarks>
		/// Creation Date: 1/11/2006.
		/// </remarks>
		private Hashtable _Counts = new Hashtable(30);

		#endregion

		#region member functions

		/// <param name="name"></param>
		[System.Diagnostics.Conditional("Logging")]
		public void Start(string name)
		{
		}

		/// <param name="name"></param>
		/// <param name="message"></param>
		[System.Diagnostics.Conditional("Logging")]
		public void Start(string name, string message)
		{
		}

		/// <param name="name"></param>
		[System.Diagnostics.Conditional("Logging")]
		public void End(string name)
		{
		}

		/// <param name="name"></param>
		[System.Diagnostics.Conditional("Logging")]
		public void End(string name, bool bLogToPerformanceStatistics)
		{
		}

		#endregion
	}
}
