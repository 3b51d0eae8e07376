using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
	/// <summary>
	/// This class monitors the input cal meter value based on real time input data available and the measure selected.
	/// </summary>
	public class RealTimeInputGaugeController : IDisposable
	{
		#region Private Variables

		/// <summary>
		/// Reference to the fitting model
		/// </summary>
		private FittingModel _Model;

		/// <summary>
		/// Reference to the input gauge panel
		/// </summary>
		private RealTimeInputGaugePanel _InputGaugePanel;
		/// <summary>
		/// Raises the paused and ignored flags; those decide whether the data handler stays
		/// attached to the real-time manager.
		/// </summary>
		private RealTimePresentationMediator _RealTimePresentationMediator;

		private bool _EnableRealTimeUpdates = true;

		#endregion

		#region Constructors

		public RealTimeInputGaugeController(FittingModel model,
											RealTimeInputGaugePanel inputGaugePanel,
											RealTimePresentationMediator realTimePresentationMediator)
		{
			_Model = model;
			_InputGaugePanel = inputGaugePanel;
			_RealTimePresentationMediator = realTimePresentationMediator;

			_InputGaugePanel.VisibleChanged += InputGaugePanel_VisibleChanged;

			//Setup the CalibrationMeters
			TargetAccessUserPreferencesFacade targetAccessFacade = new TargetAccessUserPreferencesFacade();
			// A stored medium target of zero or below counts as unset, so every gauge falls back
			// to a target of 65.
			int useValue =
				targetAccessFacade.TargetLevelMedium > 0 ? targetAccessFacade.TargetLevelMedium : 65;

			SideHelper fullSession = new SideHelper(Side.Binaural);
			SideHelper supportedSide = new SideHelper(_Model.SupportedSide);

			// Walks both single sides whatever the model supports, so the target is set on both
			// gauges and a gauge for an unsupported side is hidden.
			foreach (Side side in fullSession.SingleSideIterator)
			{
				//NOTE: Transmit-only devices have no input gauge.
				if (_Model.GetFittingInstrument(side).Instrument == null || (_Model.GetFittingInstrument(side).Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.TransmitOnly))
				{
					CalibrationMeter inputGauge = _InputGaugePanel.GetCalibrationMeter(side);
					if (inputGauge != null)
					{
						inputGauge.TargetValue = useValue;
						// A gauge also shows when the side has stored real-time captures, even if
						// live real-time is not supported there.
						inputGauge.Visible = supportedSide.IsSideIncluded(side) &&
											 (_Model.FittingDataManager.RealTimeManager.IsRealTimeSupported(side,
																											RealTimeSupport.TransmitOnly,
																											false) ||
											  _Model.FittingDataManager.RealTimeCaptureManager.DoRealTimeCapturesExist(
												  side));
					}
					// This is only subscribed for sides that are not transmit-only, while Dispose
					// unsubscribes from both sides; removing a handler that was never added does
					// nothing.
					_Model.FittingDataManager.GetInstrument(side).SameInstrumentConnectedChanged +=
						FittingInstrument_SameInstrumentConnectedChanged;
				}
			}

			//Force an update on the initial screen.
			UpdateCalibrationMeterStatus(false);

			// Subscribed after the first status pass, so a side change cannot reach this handler
			// before the gauges have their initial state.
			_Model.SideChanged += Model_SideChanged;
		}

		#endregion

		#region Public Properties

		#region RealTimeManager

		/// <summary>
		/// Property to expose the Real Time Manager object.
		/// </summary>
		private RealTimeManager RealTimeManager
		{
			get { return _Model.FittingDataManager.RealTimeManager; }
		}

		#endregion

		/// <summary>
		/// Turning updates off zeroes the gauges first and then detaches the feed, so no stale
		/// level stays on screen.
		/// </summary>
		public bool EnableRealTimeUpdates
		{
			get { return _EnableRealTimeUpdates; }
			set
			{
				_EnableRealTimeUpdates = value;
				if (!_EnableRealTimeUpdates)
				{
					//Clear current input power if we disable updates.
					foreach (Side side in new SideHelper(_Model.SupportedSide).SingleSideIterator)
					{
						//NOTE: Transmit-only devices have no input gauge.
						if (_Model.GetFittingInstrument(side).Instrument == null || (_Model.GetFittingInstrument(side).Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.TransmitOnly))
						{
							CalibrationMeter inputGauge = _InputGaugePanel.GetCalibrationMeter(side);
							if (inputGauge != null)
							{
								inputGauge.CurrentValue = 0;
							}
						}
					}
				}

				// Runs for both true and false; it detaches first and attaches again only when the
				// panel is visible and updates are enabled.
				UpdateRealTimeFeed();
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Event that handles changes in the current side.
		/// </summary>
		private void Model_SideChanged(object sender, EventArgs e)
		{
			//Force an update on the initial screen.
			UpdateCalibrationMeterStatus(false);
		}

		/// <summary>
		/// Event that handles the changes in the VisibleChanged status for the input gauge panel
		/// </summary>
		private void InputGaugePanel_VisibleChanged(object sender, EventArgs e)
		{
			UpdateRealTimeFeed();
		}

		/// <summary>
		/// Event that is called when new timestamped data is available. Event is only subscribed to when the view is in an appropriate state.
		/// </summary>
		private void RealTimeManager_RealTimeDataAvailable(object sender, RealTimeDataAvailableEventArgs e)
		{
			// The side comes from the event, so data for a side with no gauge gives null and is
			// dropped.
			CalibrationMeter inputGauge = _InputGaugePanel.GetCalibrationMeter(e.Side);
			//If no calibration meter(due to sync) or the meter is not enabled, no need to update it
			if (inputGauge != null && inputGauge.Enabled)
			{
				// Disabled gauges, meaning sides other than the current side, keep the zero
				// written by the status pass.
				inputGauge.CurrentValue = e.Data.InputLevelInDbSpl;
			}
		}

		private void RealTimePresentationMediator_RealTimeIgnoredChanged(object sender, EventArgs e)
		{
			RefreshRealTimeDataAvailableBinding();
		}

		private void RealTimePresentationMediator_RealTimeViewPausedChanged(object sender, EventArgs e)
		{
			RefreshRealTimeDataAvailableBinding();
		}

		private void RefreshRealTimeDataAvailableBinding()
		{
			// Always detach before deciding, so one handler is never attached twice when both
			// flags change.
			RealTimeManager.RealTimeDataAvailable -= RealTimeManager_RealTimeDataAvailable;
			if (!_RealTimePresentationMediator.IsRealTimeIgnored && !_RealTimePresentationMediator.RealTimeViewPaused)
			{
				RealTimeManager.RealTimeDataAvailable += RealTimeManager_RealTimeDataAvailable;
			}
		}

		/// <summary>
		/// Event that will update the input cal meter display when the connected instrument changes.
		/// </summary>
		private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
		{
			// The gauge found here is not used; only the status update below has an effect.
			foreach (Side side in new SideHelper(_Model.SupportedSide).SingleSideIterator)
			{
				//NOTE: Transmit-only devices have no input gauge.
				if (_Model.GetFittingInstrument(side).Instrument == null || (_Model.GetFittingInstrument(side).Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.TransmitOnly))
				{
					CalibrationMeter inputGauge = _InputGaugePanel.GetCalibrationMeter(side);
				}
			}

			// Visibility is recomputed only here; side changes and the constructor leave it as it
			// is.
			UpdateCalibrationMeterStatus(true);
		}

		/// <summary>
		/// Subscribes or unsubscribes to the real-time data available and mediator events.
		/// </summary>
		private void UpdateRealTimeFeed()
		{
			//Default to unsubscribed so we are not double subscribed.
			RealTimeManager.RealTimeDataAvailable -= RealTimeManager_RealTimeDataAvailable;
			// The mediator events are detached as well, so pause and ignore changes cannot attach
			// the data feed while the panel is hidden or updates are off.
			_RealTimePresentationMediator.RealTimeViewPausedChanged -= RealTimePresentationMediator_RealTimeViewPausedChanged;
			_RealTimePresentationMediator.RealTimeIgnoredChanged -= RealTimePresentationMediator_RealTimeIgnoredChanged;

			if (_InputGaugePanel.Visible && _EnableRealTimeUpdates)
			{
				//Only subscribe when it is active and visible.
				if (!_RealTimePresentationMediator.IsRealTimeIgnored && !_RealTimePresentationMediator.RealTimeViewPaused)
				{
					RealTimeManager.RealTimeDataAvailable += RealTimeManager_RealTimeDataAvailable;
				}
				_RealTimePresentationMediator.RealTimeViewPausedChanged += RealTimePresentationMediator_RealTimeViewPausedChanged;
				_RealTimePresentationMediator.RealTimeIgnoredChanged += RealTimePresentationMediator_RealTimeIgnoredChanged;
			}
		}

		/// <summary>
		/// Method that will update the status of the calibration meters.
		/// The status property lets us know if the meter is currently active or not.
		/// </summary>
		private void UpdateCalibrationMeterStatus(bool updateVisibility)
		{
			SideHelper currentSideHelper = new SideHelper(_Model.CurrentSide);
			SideHelper supportedSide = new SideHelper(_Model.SupportedSide);

			//SingleSideIterator eliminates the binaural side.
			foreach (Side side in supportedSide.SingleSideIterator)
			{
				//NOTE: Transmit-only devices have no input gauge.
				if (_Model.GetFittingInstrument(side).Instrument == null || (_Model.GetFittingInstrument(side).Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.TransmitOnly))
				{
					CalibrationMeter inputGauge = _InputGaugePanel.GetCalibrationMeter(side);
					if (inputGauge != null)
					{
						if (updateVisibility)
						{
							// As in the constructor, a gauge also shows when the side has stored
							// real-time captures, even if live real-time is not supported there.
							inputGauge.Visible = supportedSide.IsSideIncluded(side) && (_Model.FittingDataManager.RealTimeManager.IsRealTimeSupported(side, RealTimeSupport.TransmitOnly, false) || _Model.FittingDataManager.RealTimeCaptureManager.DoRealTimeCapturesExist(side));
						}
						// With a binaural current side both gauges are enabled; with a single side
						// only that gauge is enabled.
						inputGauge.Enabled = currentSideHelper.IsSideIncluded(side);
						// Clears the level so a gauge does not keep showing a reading from an
						// earlier side or device.
						inputGauge.CurrentValue = 0;
					}
				}
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			_Model.SideChanged -= Model_SideChanged;
			RealTimeManager.RealTimeDataAvailable -= RealTimeManager_RealTimeDataAvailable;
			_RealTimePresentationMediator.RealTimeViewPausedChanged -= RealTimePresentationMediator_RealTimeViewPausedChanged;
			_RealTimePresentationMediator.RealTimeIgnoredChanged -= RealTimePresentationMediator_RealTimeIgnoredChanged;
			_InputGaugePanel.VisibleChanged -= InputGaugePanel_VisibleChanged;
			_Model.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
			_Model.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
		}

		#endregion
	}
}
