/*
 * Binary adjustment for DTMF remote programming that mirrors the Global P_DTMF_FUNC_EN parameter.
 * After the parent is set the taper is loaded by name. Syncing maps the stored value to the
 * nearest taper position, and both internal and external position changes write the taper value
 * back and refresh the performance string through ChangeThingsThatAffectMyself.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Switches remote programming through DTMF tones on or off.
    /// </summary>
    public class HIADTMFRemoteProgrammingEnable : HIAInstrumentAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Position of the adjustment when the feature is on.
        /// </summary>
        public const int PositionOn = 1;

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            // A new array on every read, listing hearing-aid-only and BtCros devices.
            get { return new CrosBiCrosDeviceType[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BtCros }; }
        }

        public HIADTMFRemoteProgrammingEnable() : base()
        {
            // Key for the taper lookup and the performance strings.
            m_name = "DTMFRemoteProgrammingEnable";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.RemoteProgramming);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.RemoteProgramming);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Binary; }
        }

        protected override void OnParentSet()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double myValue = Value;
            double trueValue = ParentHIAInstrument.GetParamValue(MemoryTypeID.Global, ParamIdentifier.P_DTMF_FUNC_EN);
            int oldPosition = Position;
            // The nearest position is taken, so a stored value between two taper values still maps
            // to one of them.
            int newPosition = Taper.FindNearestPositionForValue(trueValue);
            if (oldPosition == newPosition)
            {
                // Same position but another stored value: the parameter is rewritten from the
                // taper unless the caller trusts the parameters.
                if (!trusted && myValue != trueValue)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else if (trusted)
            {
                // Trusted values stay as stored; only the position moves, and the performance
                // string is set here since no write runs.
                SetPositionInternallyWithoutParameterChanges(newPosition);
                CalculateAndSetPerformanceString(newPosition);
            }
            else
            {
                // Otherwise the base setter handles the move.
                SetPositionInternally(newPosition);
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Writes the taper value of the new position, the same parameter the sync step reads.
            ParentHIAInstrument.SetParamValue(MemoryTypeID.Global, ParamIdentifier.P_DTMF_FUNC_EN, Taper[e.NewPosition]);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected void CalculateAndSetPerformanceString(int position)
        {
            // Filled once from Name and the taper; the taper must already be loaded.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            // The list is indexed by position, so it needs an entry per taper position.
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
