/*
 * Controls whether the tone indicator is enabled for one memory, chosen by a zero-based index. The
 * names of the matching frequency and level adjustments are derived from that same index. When the
 * parent is set, it resolves the memory type and taper and builds a list of performance strings
 * indexed by taper position. A position change writes the firmware enable value and, on a real
 * change, recomputes the cue level. Only when the instrument supports the tinnitus feature does a
 * change also recalculate global indicators, set newly enabled indicators to the average level,
 * and refresh memory names.
 */
using System;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using System.Globalization;
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument.Services;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class MemoryIndicatorEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase
    {
        private MemoryIndicatorManager _memoryIndicatorManager;
        private readonly int _memoryIndex;

        /// <summary>
        /// All derived names use index + 1. For index 2 they are "Memory3IndicatorEnabled",
        /// "Memory3IndicatorFrequency" and "Memory3IndicatorLevel", which must match the names the
        /// sibling adjustments build.
        /// </summary>
        public MemoryIndicatorEnabledAdjustment(int memoryIndex)
        {
            _memoryIndex = memoryIndex;
            m_name = String.Format(CultureInfo.InvariantCulture, "Memory{0}IndicatorEnabled", _memoryIndex + 1);
            m_enabledFirmwareParameter = ParamIdentifier.MEMORYN_INDICATOR_1_3_TONES_ENABLED;
            m_frequencyAdjustmentName = String.Format(CultureInfo.InvariantCulture,
                "Memory{0}IndicatorFrequency", _memoryIndex + 1);
            m_levelAdjustmentName = String.Format(CultureInfo.InvariantCulture,
                "Memory{0}IndicatorLevel", _memoryIndex + 1);
            m_ToolTipTextBase = AudiologyTranslator.GetString(
                AudiologyStringKeys.HIDDEN_TONE_INDICATOR_AUDIOLOGY_TOOLTIP_TEXT);
        }

        /// <summary>
        /// The memory type is resolved before the taper and performance strings are set up. The
        /// list is built from this taper, so its indexes line up with positions, and the flag marks
        /// it as ready.
        /// </summary>
        protected override void OnParentSet()
        {
            _memoryIndicatorManager = ((TeslaInstrument) m_parentInstrument).MemoryIndicatorMgr;
            m_memoryTypeID = _memoryIndicatorManager.GetIndicatorMemoryTypeID(_memoryIndex);
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
            m_performanceStringList =
                ((HIAInstrument) m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
            m_performanceListFilled = true;
        }

        public override AdjustmentType AdjustmentType => AdjustmentType.Level;

        /// <summary>
        /// Unlike the cue adjustment, the untrusted path replays the change even when position and
        /// firmware already agree, so firmware is always rewritten on an untrusted sync.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double enabledFirmwareValue = 0;

            // Check the firmware value.
            enabledFirmwareValue = ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_enabledFirmwareParameter);

            int currentPosition = Position;
            int desiredPosition = Taper.FindNearestPositionForValue(enabledFirmwareValue);

            if (currentPosition != desiredPosition)
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(desiredPosition);
                    SetPerformanceString(desiredPosition);
                }
                else
                {
                    SetPositionInternally(desiredPosition);
                }
            }
            else
            {
                if (!trusted)
                {
                    OnSetPositionInternally(
                        new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, desiredPosition,
                            desiredPosition));
                }
            }
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The enable value is written before the cue level is recomputed, so the recomputation
            // sees the new state.
            ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_enabledFirmwareParameter, Taper[e.NewPosition]);
            if (e.NewPosition != e.OldPosition)
            {
                CommonAdjustmentFunctions.SetCueIndicatorLevel(ParentInstrument, m_memoryTypeID);
            }

            SetPerformanceString(e.NewPosition);
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var definition = ParentInstrument.Definition;
            if (definition.SupportsAudiologyFeature(AudiologyFeature.TeslaHearingTinnitus))
            {
                if (ParentInstrument.IndicatorMgr != null)
                {
                    ParentInstrument.IndicatorMgr.RecalcGlobal();

                    // Only a move from 0 to 1 counts as newly enabled. A move from 1 to 0, or a
                    // replay at the same position, leaves the level untouched.
                    if (e.OldPosition == 0 && e.NewPosition == 1)
                    {
                        ParentInstrument.IndicatorMgr.SetNewlyEnabledIndicatorToAverageLevel(m_levelAdjustmentName);
                    }
                }

                // The naming service may not be registered. In that case the null-conditional call
                // skips the refresh.
                var nameServ = ParentInstrument.ExternalServices.GetService<IMemoryEnvironmentNamingService>();
                nameServ?.RefreshMemoryNames();
            }
        }

        private void SetPerformanceString(int position)
        {
            // The position indexes the list built in OnParentSet, so it must lie within the
            // taper's range.
            base.SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
