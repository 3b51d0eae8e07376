/*
 * Drives the cue-alert setting for one memory indicator, chosen by a zero-based memory index. The
 * memory type is not known until the parent instrument is set, when the Tesla memory indicator
 * manager resolves it and the taper is looked up by name. Position changes write the taper value
 * for the new position into that memory. The cue indicator level is recomputed only when the
 * position really moves. Syncing maps the firmware value to the nearest taper position, either
 * silently or by replaying the full change path.
 */
using System;
using System.Globalization;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class MemoryIndicatorCueEnabledAdjustment : HIABeepTonesAlertAdjustmentBase, IVoiceParameterTokenizer
    {
        /// <summary>
        /// Zero-based index. Names shown to users and looked up in the taper use index + 1.
        /// </summary>
        private readonly int _memoryIndex;
        private MemoryIndicatorManager _memoryIndicatorManager;

        public MemoryIndicatorCueEnabledAdjustment(int memoryIndex)
        {
            _memoryIndex = memoryIndex;
            // For example, index 0 gives "Memory1IndicatorCueEnabled". The taper lookup in
            // OnParentSet depends on this exact name.
            m_name = string.Format(CultureInfo.InvariantCulture, "Memory{0}IndicatorCueEnabled", _memoryIndex + 1);
            m_alertFirmwareParameter = ParamIdentifier.MEMORYN_INDICATOR_1_3_CUE_ALERT_ALERT;
        }

        /// <summary>
        /// m_memoryTypeID is unset until this runs, so no parameter access may happen before the
        /// parent is assigned. The parent must be both an HIAInstrument and a TeslaInstrument, or
        /// the casts throw.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument) m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            _memoryIndicatorManager = ((TeslaInstrument) m_parentInstrument).MemoryIndicatorMgr;
            m_memoryTypeID = _memoryIndicatorManager.GetIndicatorMemoryTypeID(_memoryIndex);
        }

        /// <summary>
        /// When trusted, only the position and performance string move and firmware is left as it
        /// is. When untrusted, the normal change path runs, which writes the taper value back to
        /// firmware.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double currentFirmwareValue = Value;
            double desiredFirmwareValue = ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_alertFirmwareParameter);
            int currentPosition = Position;
            int desiredPosition = Taper.FindNearestPositionForValue(desiredFirmwareValue);

            if (currentPosition != desiredPosition)
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(desiredPosition);
                    CalculateAndSetPerformanceString(desiredPosition);
                }
                else
                {
                    SetPositionInternally(desiredPosition);
                }
            }
            else if (!trusted && currentFirmwareValue != desiredFirmwareValue)
            {
                OnSetPositionInternally(
                    new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, desiredPosition, desiredPosition));
            }
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The alert parameter is written before the additional-parameters hook, so overrides
            // such as the low-battery mirror copy the new value.
            SetAlertParameter(e.NewPosition);
            ChangeThingsThatAffectMyself_AdditionalParameters(e);
            if (e.NewPosition != e.OldPosition)
            {
                CommonAdjustmentFunctions.SetCueIndicatorLevel(ParentInstrument, m_memoryTypeID);
            }

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected void SetAlertParameter(int newPosition)
        {
            // Taper[newPosition] converts the position to its firmware value. The position must
            // lie within the taper.
            ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_alertFirmwareParameter, Taper[newPosition]);
        }

        VoiceStateToken IVoiceParameterTokenizer.GetCurrentStateToken()
        {
            return new VoiceStateToken(Name, new List<ParameterToken>
            {
                new ParameterToken(m_memoryTypeID, m_alertFirmwareParameter, 0,
                    ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_alertFirmwareParameter))
            });
        }

        /// <summary>
        /// Resets only this memory's alert parameter, the single value the token captures.
        /// </summary>
        void IVoiceParameterTokenizer.ClearVoiceState()
        {
            ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_alertFirmwareParameter, 0);
        }
    }
}
