/*
 * Shows live adaptive-feature state for one side of the fitting. Feature buttons light up
 * according to what the instrument reports it detects, and per-channel thermometers show gain for
 * the feature the user has selected. The decorator builds the layout and owns the buttons,
 * thermometers and directional indicator, and this director feeds it each real-time packet. Event
 * handlers are attached only while the director is shown and the instrument source is valid for
 * real time, and are detached on hide or re-initialization, with _IsBoundToEvents keeping
 * subscription single. Incoming packets are cached per side so that an empty packet of the same
 * version can be shown when the memory is disabled or the instrument stops communicating.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.FittingDecorators;
using Zenrovio.Inspire.Controls.General.Animation;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.Directors
{
	public class FittingRealTimeAdaptiveFeaturesSideBase : FittingDirector
	{
		/// <summary>
		/// Last packet received for each side, passed to GetEmptyRealTimeDataByVersion so a blanked
		/// display keeps the same data version; both stay null until the first packet for that side
		/// arrives.
		/// </summary>
		private IRealTimeData m_lastRightRealTimeData;
		private IRealTimeData m_lastLeftRealTimeData;
		/// <summary>
		/// Last drawn directionality state per side, so this side's indicator is redrawn only when
		/// the value flips; both start false, so an initial "off" reading causes no redraw.
		/// </summary>
		private bool isLeftDirectionalityOn;
		private bool isRightDirectionalityOn;

		/// <summary>
		/// True while handlers on State, RealTimeManager and both instruments are attached; it
		/// prevents double subscription and removal of handlers that were never added.
		/// </summary>
		private bool _IsBoundToEvents;

		/// <summary>
		/// Indexed by channel in the update methods, so it must hold at least as many entries as
		/// AdaptationGainPerChannel.
		/// </summary>
		private Thermometer[] m_adaptationGainThermometers;
		private RealTimeAdaptiveFeaturesFormDecorator m_decorator;

		public FittingRealTimeAdaptiveFeaturesSideBase(FittingDirector parent,
			SelectedFeatureManager selectedFeatureManager)
			: base(parent)
		{
			// The decorator is built once per director with a side-specific control creator; its
			// layout is not created until InitializeDirector.
			m_decorator = new RealTimeAdaptiveFeaturesFormDecorator(this, new ControlCreationImplementorSide(
				this.Controller), selectedFeatureManager);
		}

		protected override void InitializeDirector()
		{
			// Detaches any existing subscription before re-initializing so that handlers stay
			// balanced across repeated initialization.
			if (_IsBoundToEvents)
				SetRealTimeActivationAndEventBinding(false);

			// Side must be set before the real-time validity check and before binding, because
			// RealTimeDataAvailable filters packets by it.
			this.Side = this.State.CurrentSide;
			// Needs a FittingMainDirector parent whose ControlPanel is a DoubleBufferedPanel;
			// otherwise GetAdjustmentPanel hands null to InitializeMainLayoutControl, which adds
			// to its Controls.
			InitializeMainLayoutControl(GetAdjustmentPanel());

			//if we are showing and we were not already initialized we need to perform these actions at this point
			if (this.State.FittingDataManager.RealTimeManager.IsInstrumentSourceValidForRealTime(Side)
				&& IsShowing && !_Initialized)
			{
				SetRealTimeActivationAndEventBinding(true);
				//re-decorate the form because the gains may have already been calculated
				m_decorator.UnDecorate();
				m_decorator.Decorate();
			}

			//don't call base initialize because we do our own initialization here
			_Initialized = true;
		}

		/// <summary>
		/// Returns the parent main director's control panel when it is a DoubleBufferedPanel, and
		/// null in every other case.
		/// </summary>
		private DoubleBufferedPanel GetAdjustmentPanel()
		{
			DoubleBufferedPanel panel = null;
			if (this.Parent is FittingMainDirector)
			{
				var mainDirector = (FittingMainDirector)this.Parent;
				if (mainDirector.ControlPanel is DoubleBufferedPanel)
					panel = (DoubleBufferedPanel)mainDirector.ControlPanel;
			}
			return panel;
		}

		private void InitializeMainLayoutControl(Control parentControl)
		{
			DoubleBufferedTableLayoutPanel mainLayoutControl = m_decorator.CreateMainLayoutPanel();

			// Cached so the update methods can set thermometer values by channel index without
			// going through the decorator.
			this.m_adaptationGainThermometers = m_decorator.AdaptationGainThermometers;
			mainLayoutControl.Dock = DockStyle.Fill;
			parentControl.Controls.Add(mainLayoutControl);

			// Registered under a fixed key so the base director can find the layout among its
			// directed controls.
			DirectedControls.Add("m_mainLayoutControl", mainLayoutControl);
		}

		public override void Dispose()
		{
			if (m_decorator != null) m_decorator.Dispose();

			base.Dispose();
		}

		/// <summary>
		/// Blanks the display with an empty packet whose version matches the last packet cached for
		/// the given side; if no packet has arrived for that side yet, null is passed to the
		/// decorator.
		/// </summary>
		private void UpdateWithEmptyRealTimeData(Side side)
		{
			if (side == Side.Left)
				UpdateRealTimeData(m_decorator.GetEmptyRealTimeDataByVersion(m_lastLeftRealTimeData));
			else
				UpdateRealTimeData(m_decorator.GetEmptyRealTimeDataByVersion(m_lastRightRealTimeData));
		}

		/// <summary>
		/// Works in two passes: first every feature button is set from the packet's detection
		/// flags, then only the selected feature drives the indicator or thermometers. The input
		/// level text is refreshed last. The method is called for each packet on this side and with
		/// empty packets when blanking.
		/// </summary>
		public void UpdateRealTimeData(IRealTimeData realTimeData)
		{
			// update button and thermometer values
			foreach (InspireAnimatedPictureBox featureButton in m_decorator.FeatureButtonCollection)
			{
				RealTimeAdaptiveFeaturesFormDecorator.FeatureButton button = m_decorator.GetFeatureFromButton(featureButton);

				switch (button)
				{
					case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Directional:
						// Directionality counts as on only when the weighting is at least 0.99;
						// for example, 0.98 leaves the button off.
						Boolean isDirectionalOn = (realTimeData.DirectionalityWeighting >= .99);
						m_decorator.SetFeatureActive(featureButton, isDirectionalOn);
						break;
					case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Machine:
						bool isMachineDetected = realTimeData.IsMachineNoiseDetected;
						m_decorator.SetFeatureActive(featureButton, isMachineDetected);
						break;
					case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.OtherSounds:
						bool isOtherSounds = realTimeData.IsOtherNoiseDetected;
						// For v3 packets, the single other-noise flag is replaced by the OR of
						// speech-in-noise and noise-only detection.
						if (realTimeData is IRealTimeData_v3)
						{
							IRealTimeData_v3 data = (IRealTimeData_v3)realTimeData;
							isOtherSounds = data.IsSpeechInNoiseDetected || data.IsNoiseOnlyDetected;
						}
						m_decorator.SetFeatureActive(featureButton, isOtherSounds);
						break;
					case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.SpeechInNoise:
						// The SpeechInNoise, NoiseOnly and SpeechOnly buttons change only for v3
						// packets; with older packets they keep their previous state.
						if (realTimeData is IRealTimeData_v3)
						{
							IRealTimeData_v3 data = (IRealTimeData_v3)realTimeData;
							bool isSpeechInNoiseDetected = data.IsSpeechInNoiseDetected;
							m_decorator.SetFeatureActive(featureButton, isSpeechInNoiseDetected);
						}
						break;
					case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.NoiseOnly:
						if (realTimeData is IRealTimeData_v3)
						{
							IRealTimeData_v3 data = (IRealTimeData_v3)realTimeData;
							bool isNoiseOnlyDetected = data.IsNoiseOnlyDetected;
							m_decorator.SetFeatureActive(featureButton, isNoiseOnlyDetected);
						}
						break;
					case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.SpeechOnly:
						if (realTimeData is IRealTimeData_v3)
						{
							IRealTimeData_v3 data = (IRealTimeData_v3)realTimeData;
							bool isSpeechDetected = data.IsSpeechDetected;
							m_decorator.SetFeatureActive(featureButton, isSpeechDetected);
						}
						break;
					case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.OwnVoice:
						bool isOwnVoice = realTimeData.IsOwnSpeechDetected;
						m_decorator.SetFeatureActive(featureButton, isOwnVoice);
						break;
					case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Wind:
						bool isWind = realTimeData.IsWindNoiseDetected;
						m_decorator.SetFeatureActive(featureButton, isWind);
						break;
					case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Quiet:
						bool isQuiet = false;
						// Quiet is on if expansion is active in any channel; an empty array leaves
						// it false.
						foreach (bool isExpansionActive in realTimeData.IsExpansionActive)
							isQuiet |= isExpansionActive;
						m_decorator.SetFeatureActive(featureButton, isQuiet);
						break;
				}
			}

			// update light strip and thermometers for detected env
			switch (m_decorator.SelectedFeature)
			{
				case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Directional:
					bool isDirectionalOn = (realTimeData.DirectionalityWeighting >= .99);
					// Only this side's indicator is redrawn, and only on a change, while the
					// opposite side is drawn inactive on every packet.
					if (Side == Side.Right)
					{
						if (this.isRightDirectionalityOn != isDirectionalOn)
						{
							this.isRightDirectionalityOn = isDirectionalOn;
							m_decorator.SetDirectionalityIndicator(m_decorator.DirectionalIndicator, Side.Right, true, isDirectionalOn);
						}
						m_decorator.SetDirectionalityIndicator(m_decorator.DirectionalIndicator, Side.Left, false, false);
					}
					else
					{
						if (this.isLeftDirectionalityOn != isDirectionalOn)
						{
							this.isLeftDirectionalityOn = isDirectionalOn;
							m_decorator.SetDirectionalityIndicator(m_decorator.DirectionalIndicator, Side.Left, true, isDirectionalOn);
						}
						m_decorator.SetDirectionalityIndicator(m_decorator.DirectionalIndicator, Side.Right, false, false);
					}
					
					break;
				case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Machine:
					UpdateAdaptationGainReductionThermometers(realTimeData, realTimeData.IsMachineNoiseDetected);
					break;
				case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Wind:
					UpdateAdaptationGainReductionThermometers(realTimeData, realTimeData.IsWindNoiseDetected);
					break;
				case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.OwnVoice:
					UpdateAdaptationGainReductionThermometers(realTimeData, realTimeData.IsOwnSpeechDetected);
					break;
				case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.OtherSounds:
					if (realTimeData is IRealTimeData_v3)
					{
						IRealTimeData_v3 data = (IRealTimeData_v3)realTimeData;
						UpdateAdaptationGainReductionThermometers(realTimeData, data.IsSpeechInNoiseDetected || data.IsNoiseOnlyDetected);
					}
					else
					{
						UpdateAdaptationGainReductionThermometers(realTimeData, realTimeData.IsOtherNoiseDetected);
					}
					break;
				case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.SpeechInNoise:
					if (realTimeData is IRealTimeData_v3)
					{
						IRealTimeData_v3 data = (IRealTimeData_v3)realTimeData;
						UpdateAdaptationGainReductionThermometers(realTimeData, data.IsSpeechInNoiseDetected);
					}
					break;
				case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.NoiseOnly:
					if (realTimeData is IRealTimeData_v3)
					{
						IRealTimeData_v3 data = (IRealTimeData_v3)realTimeData;
						UpdateAdaptationGainReductionThermometers(realTimeData, data.IsNoiseOnlyDetected);
					}
					break;
				case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Quiet:
					// Quiet shows expansion gain rather than adaptation gain. The loop runs to the
					// length of AdaptationGainPerChannel, so ExpansionGainPerChannel and the
					// thermometer array must be at least that long.
					for (int i = 0; i < realTimeData.AdaptationGainPerChannel.Length; i++)
					{
						m_adaptationGainThermometers[i].LowerValue = m_adaptationGainThermometers[i].Minimum;
						m_adaptationGainThermometers[i].UpperValue = realTimeData.ExpansionGainPerChannel[i];
					}
					break;
			}
			// The "###" format gives a whole number with no decimals or group separators; for
			// example, 65.6 becomes "66".
			m_decorator.InputLevelValue = realTimeData.InputLevelInDbSpl.ToString("###", CultureInfo.CurrentCulture);

		}

		/// <summary>
		/// For every channel the lower bound is set to the thermometer minimum. The upper bound is
		/// the channel's adaptation gain when the selected feature matches the detected
		/// environment; otherwise the thermometer is filled to its maximum.
		/// </summary>
		private void UpdateAdaptationGainReductionThermometers(IRealTimeData realTimeData, bool m_selectedFeatureMatchesCurrentDetectedEnvironment)
		{
			for (int i = 0; i < realTimeData.AdaptationGainPerChannel.Length; i++)
			{
				if (m_selectedFeatureMatchesCurrentDetectedEnvironment)
				{
					m_adaptationGainThermometers[i].LowerValue = m_adaptationGainThermometers[i].Minimum;
					m_adaptationGainThermometers[i].UpperValue = realTimeData.AdaptationGainPerChannel[i];
				}
				else
				{
					m_adaptationGainThermometers[i].LowerValue = m_adaptationGainThermometers[i].Minimum;
					m_adaptationGainThermometers[i].UpperValue = m_adaptationGainThermometers[i].Maximum;
				}
			}
		}

		public override void Show()
		{
			if (!this.Initialized)
				InitializeDirector();
			base.Show();
			// Decorate runs after base.Show, and Hide undoes it with UnDecorate before base.Hide.
			m_decorator.Decorate();

			//Only start upon a real time validated source after we have shown this director.
			if (State.FittingDataManager.RealTimeManager.IsInstrumentSourceValidForRealTime(Side))
				SetRealTimeActivationAndEventBinding(true);
		}

		public override void Hide()
		{
			m_decorator.UnDecorate();
			//I am using here IsShowing so that we dont shutdown this stuff when leaving fitting....Since this is a panel.
			if (this.IsShowing && _IsBoundToEvents)
				SetRealTimeActivationAndEventBinding(false);
			base.Hide();
		}

		/// <summary>
		/// FeatureValidationActive is set on every call, but handlers are added or removed only
		/// when the flag shows they are not already in that state.
		/// </summary>
		private void SetRealTimeActivationAndEventBinding(bool activate)
		{
			Controller.FeatureValidationActive = activate;

			if (activate)
			{
				if (!_IsBoundToEvents)
				{
					// event handlers to update real-time display as necessary
					State.CurrentMemoryEnabledChanged += new EventHandler(State_CurrentMemoryEnabledChanged);
					State.FittingDataManager.RealTimeManager.RealTimeDataAvailable += new RealTimeManager.RealTimeDataAvailableHandler(RealTimeDataAvailable);
					State.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged += new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
					State.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged += new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);

					_IsBoundToEvents = true;
				}

			}
			else
			{
				if (_IsBoundToEvents)
				{
					// remove event handlers
					State.CurrentMemoryEnabledChanged -= new EventHandler(State_CurrentMemoryEnabledChanged);
					// Removal with a new delegate instance works because delegates compare equal
					// when they have the same target and method.
					State.FittingDataManager.RealTimeManager.RealTimeDataAvailable -= new RealTimeManager.RealTimeDataAvailableHandler(RealTimeDataAvailable);
					State.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged -= new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
					State.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged -= new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);

					_IsBoundToEvents = false;
				}

			}
		}

		/// <summary>
		/// Only packets for this director's side are handled. The packet is cached even while the
		/// current memory is disabled, but it is shown only when the memory is enabled.
		/// </summary>
		private void RealTimeDataAvailable(object sender, RealTimeDataAvailableEventArgs eventArgs)
		{
			if (eventArgs.Side == _Side)
			{
				if (_Side == Side.Left)
					m_lastLeftRealTimeData = eventArgs.Data;
				else
					m_lastRightRealTimeData = eventArgs.Data;

				if (State.IsCurrentMemoryEnabled)
					UpdateRealTimeData(eventArgs.Data);
			}
		}

		private void State_CurrentMemoryEnabledChanged(object sender, EventArgs e)
		{
			// Only a switch to disabled blanks the display; after it is re-enabled, the display
			// waits for the next packet.
			if (!State.IsCurrentMemoryEnabled)
				UpdateWithEmptyRealTimeData(Side);
		}

		private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
		{
			// The same handler serves both instruments, so the empty packet is chosen by the
			// sender's side; the sender is expected to be a FittingInstrument.
			var instrument = sender as FittingInstrument;
			if (!instrument.CanCommunicateWithLiveInstrument)
				UpdateWithEmptyRealTimeData(instrument.Side);
		}

	}
}
