using System.Text;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// This class represents the HIA specific telecoil mic attenuation adjustment that drives parameters.
    /// </summary>
    public class HIATelecoilMicAttenuationAdjustment : HIAMemoryAdjustmentBase
    {
        #region constructors

        /// <summary>
        /// Constructor for the HIA Telecoil Mic Attenuation adjustment.
        /// </summary>
        public HIATelecoilMicAttenuationAdjustment()
            : base()
        {
            m_name = "TelecoilMicAttenuation";

            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ToolTip_TMicAttenuation);
            m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Undo_TMicAttenuation);
        }

        #endregion

        #region properties 

        /// <summary>
        /// Called after this adjustment has been added to an instrument
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        /// <summary>
        /// Called as a result of a controller setting the position internally
        /// calls change things that affect myself
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// This is called as a result of the UI or external source setting the position 
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Virtual function to be overridden by classes deriving from HIAAdjustmentBase.
        /// </summary>
        /// <param name="trusted">if the parameters are trusted.</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)m_parentInstrument;
            double oldValue = Value;
            int oldPosition = Position;
            MemoryTypeID memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            double paramValue = ((HIAInstrument)m_parentInstrument).GetParamValue(memoryTypeID, ParamIdentifier.TMicAttenuationGain);

            // The stored gain is snapped to the nearest taper position, so values between taper
            // points map to the closest one.
            int newPosition = Taper.FindNearestPositionForValue(paramValue);

            if (oldPosition != newPosition)
            {
                // setting attenuation must compute dependent parameters
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                }
                else
                {
                    SetPositionInternally(newPosition);
                }
            }
            else
            {
                if (trusted == false)
                {
                    // Position matches but the stored gain is off the taper point, so the gain is
                    // rewritten from the taper.
                    if (oldValue != paramValue)
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                    }
                }
            }
            CalculateAndSetPerformanceString(newPosition);
        }

        /// <summary>
        /// Adjustment type specifies if this is an assistance or controller adjustment
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Assistance; }
        }

        #endregion

        #region internal methods

        /// <summary>
        /// All effects that have been split off into another function to be called when the position is set
        /// externally.
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = ((HIAInstrument)ParentMemory.ParentInstrument);
            MemoryTypeID memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);            

            // setting attenuation must compute dependent parameters         
            double paramValue = Taper[e.NewPosition];
            instrument.SetParamValue(memoryTypeID, ParamIdentifier.TMicAttenuationGain, paramValue);

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Changes to other adjustments that this adjustment needs to perform are handled using this 
        /// function. Specifically the MT enable and feedback cancellation adjustments.
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        private void ChangeThingsThatAffectOtherAdjustments(
            AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAEnableMTAdjustment enableMTAdjustment = ParentMemory.Adjustments["EnableMT"] as HIAEnableMTAdjustment;
            HIAFeedbackCancellationAdjustment feedbackCancellation = ParentMemory.Adjustments["FeedbackCancellation"] as HIAFeedbackCancellationAdjustment;
            HIAFBCMidFrequencyManagementAdjustment fbcMidFrequencyManagement = ParentMemory.Adjustments["FeedbackCancellationMidFrequencyManagement"] as HIAFBCMidFrequencyManagementAdjustment;

            if (enableMTAdjustment != null)
            {
                // Position 4 turns EnableMT off; any other position turns it on.
                int enableMTPosition = e.NewPosition == 4 ? 0 : 1;
                enableMTAdjustment.SetPositionInternally(enableMTPosition);
            }

            if (feedbackCancellation != null)
            {
                // Leaving position 4 restores feedback cancellation and its sensitivity from the
                // STAR normal memory, since position 4 may have forced them off.
                if (e.NewPosition != 4)
                {
                    // set feedback cancellation to the STAR normal memory
                    if (e.OldPosition == 4)
                    {
                        int starNormalMemIndex = m_parentInstrument.FindStarNormalMemoryIndex();
                        IMemory starNormalMem = m_parentInstrument.GetMemory(starNormalMemIndex);
                        feedbackCancellation.SetPositionInternally(((IPositionAdjustment)starNormalMem.Adjustments["FeedbackCancellation"]).Position);
                        if (ParentMemory.Adjustments["FeedbackCancellationSensitivity"] != null)
                        {
                            HIAFBCSensitivityAdjustment feedbackSensitivity = (HIAFBCSensitivityAdjustment)ParentMemory.Adjustments["FeedbackCancellationSensitivity"];
                            feedbackSensitivity.SetPositionInternally(((IPositionAdjustment)starNormalMem.Adjustments["FeedbackCancellationSensitivity"]).Position);
                            // Sensitivity taper states depend on its new position, so they are
                            // refreshed after it is set.
                            feedbackSensitivity.RefreshTaperEnabledStates();
                        }
                    }

                    feedbackCancellation.SetEnabledInternal(true);
                }
                else
                {
                    IAdjustment telecoilContol;
                    IAdjustment autocoilSensitivity;

                    telecoilContol = ParentMemory.Adjustments["TelecoilEnabled"];
                    autocoilSensitivity = ParentMemory.Adjustments["AutocoilEnabled"];

                    // Feedback cancellation is forced off only when the telecoil control or the
                    // autocoil sensitivity is at position 1; otherwise it is left unchanged.
                    if (e.NewPosition == 4)
                    { // only set FBC to 0, when control or the autocoil sens is set to pos 1.
                        if (telecoilContol != null && ((IPositionAdjustment)telecoilContol).Position == 1 ||
                            autocoilSensitivity != null && ((IPositionAdjustment)autocoilSensitivity).Position == 1)
                        {
                            // set FBC to off
                            feedbackCancellation.SetPositionInternally(0);
                            feedbackCancellation.SetEnabledInternal(false);

                            // turn MidFreq off if FBC isn't enabled
                            if (fbcMidFrequencyManagement != null)
                            {
                                // The enabled state is updated before the position is zeroed so
                                // the mid frequency control reflects that feedback cancellation is
                                // off.
                                fbcMidFrequencyManagement.UpdateEnabledState(ParentMemory.MemoryEnvironment);
                                fbcMidFrequencyManagement.SetPositionInternally(0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method calculates a string to display in the performance
        /// box when the adjustment is set to a given position.
        /// </summary>
        /// <param name="position">Position of adjustment.</param>
        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.
                    FillPerformanceStringList(this.Name, this.Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        #endregion
    }
}
