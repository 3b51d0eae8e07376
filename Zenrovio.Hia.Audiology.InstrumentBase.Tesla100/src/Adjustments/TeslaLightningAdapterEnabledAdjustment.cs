using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// A Position Adjustment representing a Boolean on-off to enable the Lightning Adapter and 
    /// all of the features it's Audio Receive Module (ARM) makes available.
    /// </summary>
    public class TeslaLightningAdapterEnabledAdjustment : HIALightningAdapterEnabledAdjustment
    {
        public TeslaLightningAdapterEnabledAdjustment()
        {
            m_name = "LightningAdapterEnabled";
            m_undoTextType = UndoTextType.Adjustment;
            // The tooltip uses the compliance-only text while the undo text uses the general text.
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.FittingEnvironmentMixSourceStreamingTooltip_ComplianceOnly);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.FittingEnvironmentMixSourceStreamingTooltip);
        }

        public override AdjustmentType AdjustmentType
        {
            // [GOT-7073] This Trusted Adjustment is boolean, so we set it as not auto-generated in order to hide
            // it from Compliance users.
            get { return AdjustmentType.Fitting; }
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            CalculateAndSetPerformanceString(m_position);
            m_parentInstrument.VolumeControlManager.RegisterVolumeControlEnabledAdjustment(this);
        }

        protected void CalculateAndSetPerformanceString(int position)
        {
            // The performance string list is built once from the taper on first use and then
            // reused; the position must index within that list.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Called when [set position internally].
        /// </summary>
        /// <param name="e">The <see cref="Instrument.AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Called when [set position externally].
        /// </summary>
        /// <param name="e">The <see cref="Instrument.AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double hiaValue = Value;
            double hiaMinValue = double.MinValue;

            bool supportsStreaming = (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamerCingulateAudioReceive));
            WirelessRemoteStyle style = ((IFittingMdaV2)ParentInstrument.FittingMDA).WirelessRemoteStyle;
            // The expected state is on only when the device supports streaming and the fitting
            // data already chose the high-performing remote; otherwise it is off.
            hiaMinValue = (supportsStreaming && style == WirelessRemoteStyle.HighPerformingRemote) ? (double)OnOff.On : (double)OnOff.Off;

            int currentPosition = Position;
            int newPosition = Taper.FindNearestPositionForValue(hiaMinValue);

            if (currentPosition == newPosition)
            {
                if (!trusted && (hiaValue != hiaMinValue))
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, newPosition, newPosition));
                }
            }
            else if (trusted)
            {
                SetPositionInternallyWithoutParameterChanges(newPosition);
                CalculateAndSetPerformanceString(newPosition);
                // This refresh also runs once more after the branch, so a trusted change refreshes
                // twice.
                ParentInstrument.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();
            }
            else
            {
                SetPositionInternally(newPosition);
            }

            ParentInstrument.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // [33303] - track whether we were on / off prior to changing
            IFittingMdaV2 myMda = (IFittingMdaV2)ParentHIAInstrument.FittingMDA;
            // The remote style is captured before any change so that turning off resets it to
            // NoRemote only if this adapter had set it; another remote style is left alone.
            WirelessRemoteStyle formerPosition = myMda.WirelessRemoteStyle;

            // set my mda parameter
            if (e.NewPosition == (int)OnOff.On)
            {
                myMda.WirelessRemoteStyle = WirelessRemoteStyle.HighPerformingRemote;
            }
            else if (formerPosition == WirelessRemoteStyle.HighPerformingRemote)
            {
                myMda.WirelessRemoteStyle = WirelessRemoteStyle.None;
            }

            // Give priority to LightningAdapter over CPEDs
            ParentHIAInstrument.SetParamValue(MemoryTypeID.Advanced, ParamIdentifier.WirelessStreamer_ArmMode, 1);
            ParentInstrument.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // GOT-25629 - Non-Power used where the AutoStreaming On/Off is not Manual
            CommonAdjustmentFunctions.HandleCpedOrLightningAdapterEnabled(HIAAutoStreamingEnabledAdjustment.AudioStreamers.LightningAdapter, (e.NewPosition == (int)OnOff.On), base.ParentInstrument);
        }
    }
}
