/*
 * Drives the binaural pane of the adaptive features form: a decorator builds the feature buttons,
 * gain thermometers and input level readout, and this director fills them with real time data from
 * both instruments. Show decorates and, when the binaural circuits and firmware are compatible and
 * at least one side can supply real time data, turns on feature validation and subscribes to
 * memory, real time and connection events; Hide undecorates and unsubscribes. Each incoming sample
 * is stored as the last data for its side, so feature indicators combine both sides, while
 * thermometers and the directionality indicator change only for the side that sent it. Losing the
 * current memory or the live connection pushes an empty sample for the affected side through the
 * same update path.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.Animation;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Framework;
using Zenrovio.Inspire.Main.FittingDecorators;

namespace Zenrovio.Inspire.Main.Directors
{
    /// <summary>
    /// This class provides for the assignment of Controller.FeatureValidationActive which is the trigger to the Feature Command (FittingFeatureCommands.cs)
    /// questioning the feature for feasability.
    /// </summary>
    public class FittingRealTimeAdaptiveFeaturesFormBinauralDirector : FittingBinauralDirector
    {
        #region Private Variables

        /// <summary>
        /// Last directionality state drawn for each side, so the directionality indicator is
        /// redrawn only when that side's state flips rather than on every sample.
        /// </summary>
        private Boolean isLeftDirectionalityOn = false;
        private Boolean isRightDirectionalityOn = false;
        /// <summary>
        /// True while the four event handlers are subscribed; SetRealTimeActivationAndEventBinding
        /// checks it so handlers are never added twice or removed when they were not added.
        /// </summary>
        bool _IsBoundToEvents = false;
        /// <summary>
        /// Taken from the decorator when the layout is built; thermometer i is paired with channel
        /// i of the per channel gain arrays in the real time data.
        /// </summary>
        BinauralThermometer[] m_adaptationGainThermometers;
        /// <summary>
        /// Most recent sample per side. The indicator logic reads both on every update, so
        /// InitializeDirector seeds them with the decorator's empty data before any side reports.
        /// </summary>
        IRealTimeData m_lastRightRealTimeData;
        IRealTimeData m_lastLeftRealTimeData;
        /// <summary>
        /// Owns the controls of this pane and the currently selected feature; it is built with the
        /// SelectedFeatureManager that the parent form also hands to its side directors.
        /// </summary>
        private RealTimeAdaptiveFeaturesFormDecorator m_decorator;

        #endregion Private Variables

        public FittingRealTimeAdaptiveFeaturesFormBinauralDirector(FittingDirector parent, SelectedFeatureManager selectedFeatureManager)
            : base(parent)
        {
            // The decorator creates its controls through a binaural creation implementor bound to
            // this director's controller.
            m_decorator = new FittingDecorators.RealTimeAdaptiveFeaturesFormDecorator(this, new ControlCreationImplementorBinaural(this.Controller), selectedFeatureManager);
        }

        public override void Show()
        {
            // Base Show runs first, then Decorate refreshes the controls before real time is
            // switched on.
            base.Show();
            m_decorator.Decorate();

            // Either side having a valid instrument source is enough, so a single fitted side
            // still gets live updates while the other keeps its last or empty data.
            bool canActivateRealTime = this.State.FittingDataManager.RealTimeManager.IsInstrumentSourceValidForRealTime(Side.Right) || this.State.FittingDataManager.RealTimeManager.IsInstrumentSourceValidForRealTime(Side.Left);
            if(!this.State.BinauralCircuitsIncompatible 
                && !this.State.BinauralCircuitsFirmwareIncompatible && canActivateRealTime)
            {
                SetRealTimeActivationAndEventBinding(true);
            }
        }

        public override void Hide()
        {
            // Controls are undecorated before the events are unbound, and base Hide runs last.
            m_decorator.UnDecorate();

            // The unbind happens whenever the events are currently bound, so it always matches an
            // earlier bind.
            if (_IsBoundToEvents)
            {
                SetRealTimeActivationAndEventBinding(false);
            }
            base.Hide();
        }

        public override bool CustomCircuitsIncompatible
        {
            // Adds the binaural firmware check to the base incompatibility rules, so either
            // condition makes the pane incompatible.
            get { return base.CustomCircuitsIncompatible || this.State.BinauralCircuitsFirmwareIncompatible; }
        }

        protected override void InitializeDirector()
        {
            // Reinitializing first drops any existing binding so the rebuild starts unbound; it is
            // rebound further down only when needed.
            if(_IsBoundToEvents)
            {
                SetRealTimeActivationAndEventBinding(false);
            }
            // The main layout is built into the parent main director's double buffered control
            // panel.
            InitializeMainLayoutControl(GetAdjustmentPanel());
            if(!this.State.BinauralCircuitsIncompatible)
            {
                // Seeding both sides with empty data lets UpdateRealTimeData read both stored
                // values even before each side has reported.
                m_lastRightRealTimeData = m_decorator.EmptyRealTimeData;
                m_lastLeftRealTimeData = m_decorator.EmptyRealTimeData;
            }

            // The block runs unless both sides are simulated.
            if(!State.IsSideSimulated(Side.Right) || !State.IsSideSimulated(Side.Left))
            {
                //this recalculates the features since it has already been visible and
                //we don't allow this feature to be opened if we detect a simulation.
                if(IsShowing && !_Initialized)
                {
                    // If validation is already on, it is cycled off and on to raise the validation
                    // trigger again so feasibility is rechecked.
                    if(Controller.FeatureValidationActive)
                    {
                        Controller.FeatureValidationActive = false;
                        Controller.FeatureValidationActive = true;
                    }
                    else
                    {
                        //Activate the real time manager to start listening to the channel(s) if any are detected as availabe.
                        if(!this.State.BinauralCircuitsIncompatible)
                        {
                            // Only reached when validation was off; binding sets validation on as
                            // well as subscribing to the events.
                            SetRealTimeActivationAndEventBinding(true);
                        }
                        //this recalculates the active indicators
                        m_decorator.UnDecorate();
                        m_decorator.Decorate();
                    }
                }
            }
            // Set after the refresh block, so that block only runs for an initialization that
            // happens while showing and before this flag is set.
            _Initialized = true;
        }

        private DoubleBufferedPanel GetAdjustmentPanel()
        {
            // Returns the parent's control panel only when the parent is a FittingMainDirector
            // whose ControlPanel is a DoubleBufferedPanel, otherwise null.
            DoubleBufferedPanel adjustmentContainerPanel = null;

            if(Parent is FittingMainDirector)
            {
                FittingMainDirector fmd = (FittingMainDirector) Parent;
                if(fmd.ControlPanel is DoubleBufferedPanel)
                {
                    adjustmentContainerPanel = (DoubleBufferedPanel) fmd.ControlPanel;
                }
            }
            return adjustmentContainerPanel;
        }

        private void InitializeMainLayoutControl(Control parentControl)
        {
            // Build the UI
            DoubleBufferedTableLayoutPanel mainLayoutControl = m_decorator.CreateMainLayoutPanel();
            // The thermometer array is captured right after CreateMainLayoutPanel builds it,
            // because both thermometer update paths index into it by channel.
            this.m_adaptationGainThermometers = (BinauralThermometer[])m_decorator.AdaptationGainThermometers;
            // Add the layout control to its parent
            mainLayoutControl.Dock = DockStyle.Fill;
            parentControl.Controls.Add(mainLayoutControl);
            // Registered under a fixed key in DirectedControls alongside being added to the
            // parent's controls.
            this.DirectedControls.Add("m_mainLayoutControl", mainLayoutControl);
        }

        public override void Dispose()
        {
            // The decorator is disposed before base cleanup.
            if (m_decorator != null)
            {
                m_decorator.Dispose();
            }

            base.Dispose();
        }

        private void UpdateWithEmptyRealTimeData(Side side)
        {
            // The empty sample is built from the last sample of that side so it matches that
            // data's version, and then flows through the normal update path like a real sample.
            UpdateRealTimeData(m_decorator.GetEmptyRealTimeDataByVersion(side == Side.Left ? m_lastLeftRealTimeData : m_lastRightRealTimeData), side);
        }

        /// <summary>
        /// Update The front panel indicators with the real time data.
        /// </summary>
        /// <param name="realTimeData"></param>
        /// <param name="side"></param>
        public void UpdateRealTimeData(IRealTimeData realTimeData, Side side)
        {
            // Keep track of the last data seen on each side
            if (side == Side.Right)
            {
                // Stored first because the indicator loop below reads both stored values,
                // including the one just received.
                m_lastRightRealTimeData = realTimeData;
            }
            else
            {
                m_lastLeftRealTimeData = realTimeData;
            }

            #region UpdateFeatureOptions
            // Every feature button is recomputed from both sides' stored data; a feature shows
            // active when either side detects it.
            foreach (InspireAnimatedPictureBox picASSent in m_decorator.FeatureButtonCollection)
            {
                RealTimeAdaptiveFeaturesFormDecorator.FeatureButton feature = m_decorator.GetFeatureFromButton(picASSent);
                switch (feature)
                {
                    case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Directional:
                        // For example, a weighting of 0.995 on the right and 0.2 on the left marks
                        // Directional active, since 0.995 reaches the 0.99 threshold on one side.
                        Boolean IsDirectionalDetected = (m_lastRightRealTimeData.DirectionalityWeighting >= RealTimeDataConstants.RTD_DIRECTIONAL_THRESHOLD
                            || m_lastLeftRealTimeData.DirectionalityWeighting >= RealTimeDataConstants.RTD_DIRECTIONAL_THRESHOLD);
                        m_decorator.SetFeatureActive(picASSent, IsDirectionalDetected);
                        break;
                    case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Machine:
                        Boolean IsMachineNoiseDetected = (m_lastRightRealTimeData.IsMachineNoiseDetected || m_lastLeftRealTimeData.IsMachineNoiseDetected);
                        m_decorator.SetFeatureActive(picASSent, IsMachineNoiseDetected);
                        break;
                    case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.OtherSounds:
                        // Other Sounds starts from the older other noise flag and, for each side
                        // carrying version 3 data, also turns on for speech in noise or noise
                        // only.
                        Boolean isOtherSoundsDetected = (m_lastRightRealTimeData.IsOtherNoiseDetected || m_lastLeftRealTimeData.IsOtherNoiseDetected);
                        //Version 3 check for otherNoise realtimedata
                        if (m_lastRightRealTimeData != null && m_lastRightRealTimeData is IRealTimeData_v3)
                        {
                            IRealTimeData_v3 rightData = ((IRealTimeData_v3)m_lastRightRealTimeData);
                            isOtherSoundsDetected |= (rightData.IsSpeechInNoiseDetected || rightData.IsNoiseOnlyDetected);
                        }
                        if (m_lastLeftRealTimeData != null && m_lastLeftRealTimeData is IRealTimeData_v3)
                        {
                            IRealTimeData_v3 leftData = ((IRealTimeData_v3)m_lastLeftRealTimeData);
                            isOtherSoundsDetected |= (leftData.IsSpeechInNoiseDetected || leftData.IsNoiseOnlyDetected);
                        }
                        m_decorator.SetFeatureActive(picASSent, isOtherSoundsDetected);
                        break;
                    case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.SpeechOnly:
                        Boolean isSpeechOnlyDetected = false;
                        // Speech only, speech in noise and noise only flags exist only on version
                        // 3 data; a side with older data contributes false, so with no version 3
                        // side the indicator stays off.
                        if (m_lastRightRealTimeData is IRealTimeData_v3)
                        {
                            IRealTimeData_v3 rightData = ((IRealTimeData_v3)m_lastRightRealTimeData);
                            isSpeechOnlyDetected |= rightData.IsSpeechDetected;
                        }
                        if (m_lastLeftRealTimeData is IRealTimeData_v3)
                        {
                            IRealTimeData_v3 leftData = ((IRealTimeData_v3)m_lastLeftRealTimeData);
                            isSpeechOnlyDetected |= leftData.IsSpeechDetected;
                        }
                        m_decorator.SetFeatureActive(picASSent, isSpeechOnlyDetected);
                        break;
                    case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.SpeechInNoise:
                        Boolean isSpeechInNoiseDetected = false;
                        if (m_lastRightRealTimeData is IRealTimeData_v3)
                        {
                            IRealTimeData_v3 rightData = ((IRealTimeData_v3)m_lastRightRealTimeData);
                            isSpeechInNoiseDetected |= rightData.IsSpeechInNoiseDetected;
                        }
                        if (m_lastLeftRealTimeData is IRealTimeData_v3)
                        {
                            IRealTimeData_v3 leftData = ((IRealTimeData_v3)m_lastLeftRealTimeData);
                            isSpeechInNoiseDetected |= leftData.IsSpeechInNoiseDetected;
                        }
                        m_decorator.SetFeatureActive(picASSent, isSpeechInNoiseDetected);
                        break;
                    case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.NoiseOnly:
                        Boolean isNoiseOnlyDetected = false;
                        if (m_lastRightRealTimeData is IRealTimeData_v3)
                        {
                            IRealTimeData_v3 rightData = ((IRealTimeData_v3)m_lastRightRealTimeData);
                            isNoiseOnlyDetected |= rightData.IsNoiseOnlyDetected;
                        }
                        if (m_lastLeftRealTimeData is IRealTimeData_v3)
                        {
                            IRealTimeData_v3 leftData = ((IRealTimeData_v3)m_lastLeftRealTimeData);
                            isNoiseOnlyDetected |= leftData.IsNoiseOnlyDetected;
                        }
                        m_decorator.SetFeatureActive(picASSent, isNoiseOnlyDetected);
                        break;
                    case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.OwnVoice:
                        Boolean isOwnVoiceDetected = (m_lastRightRealTimeData.IsOwnSpeechDetected || m_lastLeftRealTimeData.IsOwnSpeechDetected);
                        m_decorator.SetFeatureActive(picASSent, isOwnVoiceDetected);
                        break;
                    case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Wind:
                        Boolean isWindDetected = (m_lastRightRealTimeData.IsWindNoiseDetected || m_lastLeftRealTimeData.IsWindNoiseDetected);
                        m_decorator.SetFeatureActive(picASSent, isWindDetected);
                        break;
                    case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Quiet:
                        //for each side
                        Boolean isQuietDetected = false;
                        // Quiet is active when any channel on either side has expansion active;
                        // for example right {false, true} and left all false gives true.
                        foreach (bool bufferExpansions in m_lastRightRealTimeData.IsExpansionActive)
                        {
                            isQuietDetected |= bufferExpansions;
                        }
                        foreach(bool bufferExpansions in m_lastLeftRealTimeData.IsExpansionActive)
                        {
                            isQuietDetected |= bufferExpansions;
                        }
                        
                        m_decorator.SetFeatureActive(picASSent, isQuietDetected);
                        break;
                }
            }
            #endregion

            // After the indicators, only the selected feature's display is updated, only for the
            // side that sent this sample, and from the new sample rather than the stored pair.
            switch (m_decorator.SelectedFeature)
            {
                case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Directional:
                    Boolean featureIsOn = realTimeData.DirectionalityWeighting >= RealTimeDataConstants.RTD_DIRECTIONAL_THRESHOLD;
                    if (side == Side.Right)
                    {
                        // Comparing against the stored state avoids redrawing the indicator on
                        // every sample; only a change on this side redraws it.
                        if (this.isRightDirectionalityOn != featureIsOn)
                        {
                            this.isRightDirectionalityOn = featureIsOn;
                            m_decorator.SetDirectionalityIndicator(m_decorator.DirectionalIndicator, Side.Right, true, featureIsOn);
                        }
                    }
                    else
                    {
                        if (this.isLeftDirectionalityOn != featureIsOn)
                        {
                            this.isLeftDirectionalityOn = featureIsOn;
                            m_decorator.SetDirectionalityIndicator(m_decorator.DirectionalIndicator, Side.Left, true, featureIsOn);
                        }
                    }
                    break;
                case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Machine:
                    // Machine, wind and own voice show the running adaptation gain while the
                    // sample detects that environment, and the thermometer maximum otherwise.
                    UpdateAdaptationGainReductionThermometers(realTimeData, realTimeData.IsMachineNoiseDetected, side);
                    break;
                case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Wind:
                    UpdateAdaptationGainReductionThermometers(realTimeData, realTimeData.IsWindNoiseDetected, side);
                    break;
                case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.OwnVoice:
                    UpdateAdaptationGainReductionThermometers(realTimeData, realTimeData.IsOwnSpeechDetected, side);
                    break;
                case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.OtherSounds:
                    // For version 3 data Other Sounds means speech in noise or noise only; older
                    // data falls back to its own other noise flag.
                    if (realTimeData is IRealTimeData_v3)
                    {
                        IRealTimeData_v3 currentData = ((IRealTimeData_v3)realTimeData);
                        UpdateAdaptationGainReductionThermometers(realTimeData, currentData.IsSpeechInNoiseDetected || currentData.IsNoiseOnlyDetected, side);
                    }
                    else
                    {
                        UpdateAdaptationGainReductionThermometers(realTimeData, realTimeData.IsOtherNoiseDetected, side);
                    }
                    break;
                case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.SpeechInNoise:
                    // With older data the thermometers for speech in noise and noise only are left
                    // as they were.
                    if (realTimeData is IRealTimeData_v3)
                    {
                        IRealTimeData_v3 currentData = ((IRealTimeData_v3)realTimeData);
                        UpdateAdaptationGainReductionThermometers(realTimeData, currentData.IsSpeechInNoiseDetected, side);
                    }
                    break;
                case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.NoiseOnly:
                    if (realTimeData is IRealTimeData_v3)
                    {
                        IRealTimeData_v3 currentData = ((IRealTimeData_v3)realTimeData);
                        UpdateAdaptationGainReductionThermometers(realTimeData, currentData.IsNoiseOnlyDetected, side);
                    }
                    break;
                case RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Quiet:
                    //updates the expansion thermometers
                    for (int i = 0; i < realTimeData.AdaptationGainPerChannel.Length; i++)
                    {
                        // Quiet draws each channel of the sending side from the thermometer
                        // minimum up to that channel's expansion gain.
                        if (side == Side.Right)
                        {
                            this.m_adaptationGainThermometers[i].RightSideLowerValue = this.m_adaptationGainThermometers[i].Minimum;
                            this.m_adaptationGainThermometers[i].RightSideUpperValue = realTimeData.ExpansionGainPerChannel[i];
                        }
                        else
                        {
                            this.m_adaptationGainThermometers[i].LeftSideLowerValue = this.m_adaptationGainThermometers[i].Minimum;
                            this.m_adaptationGainThermometers[i].LeftSideUpperValue = realTimeData.ExpansionGainPerChannel[i];
                        }
                    }
                    break;
            }

            // Input level is the mean of the sides whose stored level is not the invalid marker;
            // for example right 60 and left invalid gives 60 / 1 = 60, while 60 and 70 give 65.
            double inputLevel = 0;
            int inputLevelCount = 0;
            double inputLevelTotal = 0;
            //average the left and right input levels together and dispay the average
            if (m_lastRightRealTimeData.InputLevelInDbSpl != RealTimeDataConstants.INVALID_INPUT_LEVEL)
            {
                inputLevelTotal += m_lastRightRealTimeData.InputLevelInDbSpl;
                inputLevelCount++;
            }

            if (m_lastLeftRealTimeData.InputLevelInDbSpl != RealTimeDataConstants.INVALID_INPUT_LEVEL)
            {
                inputLevelTotal += m_lastLeftRealTimeData.InputLevelInDbSpl;
                inputLevelCount++;
            }

            // A zero total keeps inputLevel at 0, which also skips dividing by a zero count when
            // both sides are invalid.
            if (inputLevelTotal > 0)
            {
                inputLevel = inputLevelTotal / inputLevelCount;
            }
                // The "###" format rounds to whole numbers and prints nothing for zero, so 65.4
                // shows as "65" and 0 shows an empty string.
                m_decorator.InputLevelValue = inputLevel.ToString("###", CultureInfo.CurrentCulture);
            
        }

        /// <summary>
        /// Update the AdaptationGain areas of the Gain Thermometers.
        /// </summary>
        /// <param name="realTimeData"></param>
        /// <param name="m_selectedFeatureMatchesCurrentDetectedEnvironment"></param>
        /// <param name="side"></param>
        private void UpdateAdaptationGainReductionThermometers(IRealTimeData realTimeData, bool m_selectedFeatureMatchesCurrentDetectedEnvironment, Side side)
        {
            // One pass per channel of the sample, writing thermometer i for channel i.
            for (int i = 0; i < realTimeData.AdaptationGainPerChannel.Length; i++)
            {
                double adaptationGainValue;

                //if the current matches the selected feature then use the running adaptation gain value as the bottom value for the thermometer Animations.
                //otherwise use the current maximum available adaptation gain value (current is set to reflect this).
                //this is a limitation as seen as scr 6843 makes a request to see these values in a DataGrid or using a dialog.
                if (m_selectedFeatureMatchesCurrentDetectedEnvironment)
                {
                    adaptationGainValue = realTimeData.AdaptationGainPerChannel[i];
                }
                else
                {
                    adaptationGainValue = m_adaptationGainThermometers[i].Maximum;
                }

                // Only the sending side's half of each thermometer is written, leaving the other
                // side's values from its own last update.
                if (side == Side.Right)
                {
                    this.m_adaptationGainThermometers[i].RightSideUpperValue = adaptationGainValue;
                    this.m_adaptationGainThermometers[i].RightSideLowerValue = this.m_adaptationGainThermometers[i].Minimum;
                }
                else
                {
                    this.m_adaptationGainThermometers[i].LeftSideUpperValue = adaptationGainValue;
                    this.m_adaptationGainThermometers[i].LeftSideLowerValue = this.m_adaptationGainThermometers[i].Minimum;
                }
            }
        }

        private void SetRealTimeActivationAndEventBinding(bool activate)
        {
            // Feature validation is set on every call, even when the binding does not change.
            this.Controller.FeatureValidationActive = activate;

            /***
             * Bind to the memory, real time data and instrument connection events.
             */
            if(activate)
            {
                // Guard against adding the handlers a second time when activation is requested
                // again; all four subscriptions are added together.
                if(!_IsBoundToEvents)
                {
                    this.State.CurrentMemoryEnabledChanged += State_CurrentMemoryEnabledChanged;
                    this.State.FittingDataManager.RealTimeManager.RealTimeDataAvailable += RealTimeDataAvailable;
                    this.State.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged +=
                        FittingInstrument_SameInstrumentConnectedChanged;
                    this.State.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged +=
                        FittingInstrument_SameInstrumentConnectedChanged;
                    _IsBoundToEvents = true;
                }
            }
            else
            {
                // All four handlers are removed together, and only if they were added.
                if(_IsBoundToEvents)
                {
                    this.State.CurrentMemoryEnabledChanged -= State_CurrentMemoryEnabledChanged;
                    this.State.FittingDataManager.RealTimeManager.RealTimeDataAvailable -= RealTimeDataAvailable;
                    this.State.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged -=
                        FittingInstrument_SameInstrumentConnectedChanged;
                    this.State.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged -=
                        FittingInstrument_SameInstrumentConnectedChanged;
                    _IsBoundToEvents = false;
                }                
            }
        }
        
        private void RealTimeDataAvailable(Object sender, RealTimeDataAvailableEventArgs eventArgs)
        {
            // Samples are ignored while the current memory is disabled; the memory change handler
            // shows empty data instead.
            if (this.State.IsCurrentMemoryEnabled)
            {
                UpdateRealTimeData(eventArgs.Data, eventArgs.Side);
            }
        }

        private void State_CurrentMemoryEnabledChanged(object sender, EventArgs e)
        {
            // Only disabling is handled: it blanks the side given by this director's Side
            // property, and re-enabling waits for the next sample.
            if (!this.State.IsCurrentMemoryEnabled)
            {
                UpdateWithEmptyRealTimeData(this.Side);
            }
        }

        private void FittingInstrument_SameInstrumentConnectedChanged(object sender,
            EventArgs e)
        {
            // The sender is expected to be a FittingInstrument; when it can no longer talk to a
            // live instrument, its own side is blanked.
            var fitInstrument = sender as Zenrovio.Inspire.Framework.FittingLogicCore.FittingInstrument;
            if (!fitInstrument.CanCommunicateWithLiveInstrument)
            {
                UpdateWithEmptyRealTimeData(fitInstrument.Side);
            }
        }
    }
}
