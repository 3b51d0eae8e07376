using System;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics {
	/// <summary>
	/// Interface for wireless communications diagnostics service that is used by wireless comm tv, but useful generally.
	/// </summary>
	/// <remarks>
	/// Currently these methods don't do fault cleanup, thus are inconsistent with eachother from the plugin perspective.
	/// Consider doing a refactor to correct for this as well as to add an appropriate generic interface for the plugin.
	/// </remarks>
	public interface IWirelessCommDiagnosticsService {
		/// <summary>
		/// Gets a reference to the internal instrument.
		/// </summary>
		IAudiologyInstrument Instrument { get; }

		/// <summary>
		/// Gets a reference to the internal comm agent.
		/// </summary>
		CommunicationAgent Agent { get; }

		/// <summary>
		/// Method to send in the diagnostics log begin message.
		/// </summary>
		void BeginDiagnosticsLogging();

		/// <summary>
		/// Method to send in the diagnostics log end message.
		/// </summary>
		void EndDiagnosticsLogging();

		/// <summary>
		/// Method to perform a 'left over' stop of existing communications.
		/// </summary>
		/// <remarks>Generally run before starting new communications in the synchronous plugin context.</remarks>
		void StopExistingCommunications();

		/// <summary>
		/// Restart previous communications from the 'left over' agent.
		/// </summary>
		/// <remarks>Generally run following other plugin code in the synchronous plugin context.</remarks>
		void RestartPreviousCommunications();

		/// <summary>
		/// Check for the proper device driver.
		/// </summary>
		/// <returns>True if driver is ok.</returns>
		bool CheckProgrammerDeviceDriver();

		/// <summary>
		/// Simulate starting programming hardware.
		/// </summary>
		/// <returns>True if starting programmer is successful.</returns>
		bool DetectAndSelectWirelessProgrammer();

		/// <summary>
		/// Start the firmware version check.
		/// </summary>
		/// <param name="callback">The callback function.</param>
		/// <returns>True if started successfully.</returns>
		bool BeginCheckProgrammerFirmwareVersion( AsyncCallback callback );

		/// <summary>
		/// End the firmware version check.
		/// </summary>
		/// <param name="ar">The asynchronous result.</param>
		/// <returns>The firmware version</returns>
		string EndCheckProgrammerFirmwareVersion( IAsyncResult ar );

		/// <summary>
		/// Start the hardware version check.
		/// </summary>
		/// <param name="callback">The callback function.</param>
		/// <returns>True if started successfully.</returns>
		bool BeginCheckProgrammerHardwareVersion( AsyncCallback callback );

		/// <summary>
		/// End the hardware version check.
		/// </summary>
		/// <param name="ar">The asynchronous result.</param>
		/// <returns>The hardware version</returns>
		string EndCheckProgrammerHardwareVersion( IAsyncResult ar );

		/// <summary>
		/// Start the rf profile check.
		/// </summary>
		/// <param name="callback">The callback function.</param>
		/// <returns>True if started successfully.</returns>
		bool BeginVerifyProgrammerRFProfile( AsyncCallback callback );

		/// <summary>
		/// End the rf profile check.
		/// </summary>
		/// <param name="ar">The asynchronous result.</param>
		/// <returns>An interference byte.</returns>
		byte EndVerifyProgrammerRFProfile( IAsyncResult ar );

		/// <summary>
		/// Check the device firmware version.
		/// </summary>
		/// <returns>The firmware version.</returns>
		string CheckDeviceFirmwareVersion();

		/// <summary>
		/// Start the discovery channels interference check.
		/// </summary>
		/// <param name="callback">The callback function.</param>
		/// <returns>True if started successfully.</returns>
		bool BeginCheckDiscoveryChannelsForInterference( AsyncCallback callback );

		/// <summary>
		/// End the discovery channels interference check.
		/// </summary>
		/// <param name="ar">The asynchronous result.</param>
		/// <returns>An interference byte.</returns>
		byte EndCheckDiscoveryChannelsForInterference( IAsyncResult ar );

		/// <summary>
		/// Start the programming channels interference check.
		/// </summary>
		/// <param name="callback">The callback function.</param>
		/// <returns>True if started successfully.</returns>
		bool BeginCheckProgrammingChannelsForInterference( AsyncCallback callback );

		/// <summary>
		/// End the programming channels interference check.
		/// </summary>
		/// <param name="ar">The asynchronous result.</param>
		/// <returns>An interference byte.</returns>
		byte EndCheckProgrammingChannelsForInterference( IAsyncResult ar );

		/// <summary>
		/// Start the connect and create instrument from discovery phase.
		/// </summary>
		/// <param name="callback">The callback function.</param>
		/// <param name="aidDiscoveryInfo">The aid discovery info.</param>
		/// <returns>True if started successfully.</returns>
		bool BeginConnectAndCreateInstrumentFromDiscovery( AsyncCallback callback, WirelessAidDiscoveryInfo aidDiscoveryInfo );

		/// <summary>
		/// End the connect and create instrument from discovery phase.
		/// </summary>
		/// <param name="ar">The asynchronous result.</param>
		void EndConnectAndCreateInstrumentFromDiscovery( IAsyncResult ar );

		/// <summary>
		/// Synchronous method to disconnect and dispose the instrument.
		/// </summary>
		/// <remarks>
		/// This could be done with an async pattern and an IAsyncResult in theory, but NFMI was the only client.
		/// Thus, it's still a generated interface that could later be extended as needed but is pragmatic.
		/// </remarks>
		void DisconnectAndDisposeInstrument();

		/// <summary>
		/// Start the wireless communications check.
		/// </summary>
		/// <param name="callback">The callback function.</param>
		/// <param name="interval">The interval between tests.</param>
		/// <param name="duration">The duration of the tests.</param>
		/// <param name="distance">The distance over which the tests should be run.</param>
		/// <returns>True if started successfully.</returns>
		bool BeginCheckWirelessCommunications( AsyncCallback callback, TimeSpan interval, TimeSpan duration, int distance );

		/// <summary>
		/// End the wireless communications check.
		/// </summary>
		/// <param name="ar">The asynchronous result.</param>
		/// <returns>An enumerated value containing the test results.</returns>
		byte EndCheckWirelessCommunications( IAsyncResult ar );

		/// <summary>
		/// Start the background pause.
		/// </summary>
		/// <param name="callback">The callback function.</param>
		/// <param name="duration">The duration of the pause.</param>
		/// <param name="subTest">The subtest being performed.</param>
		/// <returns>True if started successfully.</returns>
		bool BeginBackgroundPauseIfPossible(AsyncCallback callback, int duration, SubTest subTest);

		/// <summary>
		/// End the background pause.
		/// </summary>
		/// <param name="ar">The asynchronous result.</param>
		void EndBackgroundPauseIfPossible( IAsyncResult ar );
	}
}
