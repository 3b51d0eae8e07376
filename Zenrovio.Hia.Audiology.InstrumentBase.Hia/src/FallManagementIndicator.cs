/*
 * Defines fall-management indicators that share one class and differ only by ID. The ID picks the
 * sound key. A voice indicator takes the global speech default level, while a tone indicator takes
 * the global tone default raised by five and clamped to its level taper. Every instance is always
 * available and is switched on when positions are to be set.
 */
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class FallManagementIndicator : HIAIndicator
    {
        /// <summary>
        /// Added to the global tone default in DefaultLevel; the sum may then be clamped down or
        /// up.
        /// </summary>
        private const int ToneLevelOffset = 5;

        public FallManagementIndicator(IndicatorID indicatorId, IAdjustment enable, IAdjustment level, IAdjustment frequency, IAdjustment alert)
            :base(indicatorId, enable,level,frequency,alert)
        { }

        public override string WaveFileKey
        {
            get
            {
                switch (ID)
                {
                    case IndicatorID.FallManagementFallPossible:
                    case IndicatorID.FallManagementWarnAvoidFall:
                    case IndicatorID.FallManagementCommunications:
                        // Builds the key from the voice set description and the enum name of the
                        // ID. For example, a description D with FallManagementCommunications gives
                        // D_FallManagementCommunications_v2.
                        return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_v2", VoiceSetEnglishDescription, ID);
                    case IndicatorID.FallManagementConfirmCommFailure:
                        return "FallManagement_CommunicationFailure_v2";
                    default:
                        // Any other ID given to the constructor makes reading this key throw.
                        throw new InvalidOperationException(
                            string.Format(CultureInfo.InvariantCulture,
                                "Need to define WaveFileKey for indicator id {0}.", ID));
                }
            }
        }

        public override double DefaultLevel
        {
            get
            {
                if (IsVoice)
                {
                    return m_parentInstrument.IndicatorMgr.GlobalSpeech.DefaultLevel;
                }
                else
                {
                    var defaultTonesLevel = m_parentInstrument.IndicatorMgr.GlobalTones.DefaultLevel + ToneLevelOffset;
                    // The clamp bounds are the taper values at the lowest and highest enabled
                    // positions. For example, a global tone default of 10 gives 15, which becomes
                    // 12 if the top enabled position maps to 12.
                    var maxPositionValue = Level.Taper[Level.MaxEnabledPosition];
                    var minPositionValue = Level.Taper[Level.MinEnabledPosition];
                    if (defaultTonesLevel > maxPositionValue)
                    {
                        defaultTonesLevel = maxPositionValue;
                    }
                    else if (defaultTonesLevel < minPositionValue)
                    {
                        defaultTonesLevel = minPositionValue;
                    }
                    return defaultTonesLevel;
                }
            }
        }

        public override void CalculateAvailableStateAndEnabledPosition(Boolean setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            SetIndicatorAvailability(setEnabledPositionAlso);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        private void SetIndicatorAvailability(Boolean setEnabledPositionAlso)
        {
            SetIsIndicatorAvailableProperty(true);

            if (setEnabledPositionAlso)
            {
                ((IPositionAdjustment)Enable).Position = 1;
            }
        }
    }
}
