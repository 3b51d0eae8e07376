using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
	/// <summary>
	/// Class for the Get CPU Usage Command
	/// </summary>
	internal class CPUUsageCommand
	{
		/// <summary>
		/// Sizes of requests and commands associated to this class
		/// </summary>
		public enum Constants : ushort
		{
			CommandID				= 0x0105,
			/// <summary>
			/// Two 16-bit values, so 4 bytes; this size is not checked anywhere because no request
			/// is sent.
			/// </summary>
			OutputResponse_PayloadSize = sizeof(UInt16) * 2
		}

		/// <summary>
		/// Member strings
		/// </summary>
		private const string	m_myClassName = "CPUUsageCommand";
		/// <summary>
		/// Class name string for logging reasons
		/// </summary>
		private static string ClassName { get { return m_myClassName; }}

		/// <summary>
		/// Constructor for the Get CPU Usage Command
		/// </summary>
		public CPUUsageCommand()
		{
		}

		/// <summary>
		/// Method to build and perform the Get CPU Usage command
		/// </summary>
		/// <param name="Programmer">USB Programmer object</param>
		/// <returns></returns>
		public CPUUsage GetCPUUsage(USBProgrammer Programmer)
		{
			// No command is sent to the programmer; callers always receive all-zero usage figures.
			Logger.Instance.Log(ClassName, "GetCPUUsage", "NOT SUPPORTED IN THE SHARC2, RETURNING ARBITRARY VALUES");

			return new CPUUsage{ AverageUsage = 0, CurrentUsage = 0, PeakAverageUsage = 0, PeakUsage = 0 };
		}
	}
}
