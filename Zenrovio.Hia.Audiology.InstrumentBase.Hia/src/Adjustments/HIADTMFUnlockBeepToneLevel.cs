/*
 * Adjusts the unlock tone level. The constructor names the acoustic and speech level parameters
 * and the paired frequency adjustment for HIABeepTonesLevelAdjustmentBase. On a position change,
 * ChangeThingsThatAffectMyself refuses a taper position marked disabled unless the adjustment is
 * syncing. Otherwise it writes the lock tone and speech levels, but only when no enabled
 * SpecialFeatureBeepToneEnabled adjustment exists, and then hands the change to the base.
 * AdditionalPositionChangeLogic copies the indicator manager's average tone and speech levels into
 * global parameters when beep tones are supported and no StandbyBeepTonesLevel adjustment exists.
 */
using System;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Control level of unlocking tones.
    /// </summary>
    public class HIADTMFUnlockBeepToneLevel : HIABeepTonesLevelAdjustmentBase
    {
        #region Constructor
        /// <summary>
        /// Constructor for HIADTMFUnlockBeepToneLevel.
        /// </summary>
        public HIADTMFUnlockBeepToneLevel()
        {
            m_name = "DTMFUnlockBeepToneLevel";

            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.__WMVCNFTELIV1LVLCH0;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.__WMVCNFTELIV2LVLCH0;
            m_speechLevelFirmwareParameter = Engineering.Firmware.ParamIdentifier._PWMVCNFTELIV2LVLCH;
            // Must equal the m_name of HIADTMFUnlockBeepToneFrequency.
            m_indicatorFrequencyAdjustmentName = "DTMFUnlockBeepToneFrequency";
            m_memoryTypeID = Engineering.Firmware.Memory.MemoryTypeID.ALGORITHM;
        }

        #endregion Constructor

        #region Protected Functions

        /// <summary>
        /// This method will be called only when the adjustment is 
        /// actually changed, either internally or externally
        /// </summary>
        /// <param name="e"></param>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;

            // While m_syncingAdjustment is true the enabled check is skipped, so any taper
            // position is applied.
            if (m_syncingAdjustment == false && m_taper.EnabledStates[e.NewPosition] == false)
            {
                // Rewriting NewPosition to OldPosition rejects the change; the base is not called
                // on this path, so nothing is written.
                e.NewPosition = e.OldPosition;
            }
            else
            {
                // True when the adjustment is absent or present but disabled; when it is enabled,
                // HIASpecialFeatureUnlockBeepToneLevel writes the same two level parameters
                // instead.
                if (ParentInstrument.Adjustments["SpecialFeatureBeepToneEnabled"] == null || 
                    (ParentInstrument.Adjustments["SpecialFeatureBeepToneEnabled"] != null && 
                    !ParentInstrument.Adjustments["SpecialFeatureBeepToneEnabled"].Enabled))
                {
                    SetDTMFLockParameters(hiaInstrument, e.NewPosition);
                }

                // Runs whether or not the lock levels were written above.
                base.ChangeThingsThatAffectMyself(e);
            }
        }

        /// <summary>
        /// Changes the indicator level and speech level for DTMF Lock Indicator
        /// </summary>
        /// <param name="hiaInstrument">hiaInstrument object</param>
        /// <param name="newPosition">newPosition</param>
        protected virtual void SetDTMFLockParameters(HIAInstrument hiaInstrument, int newPosition)
        {
            // The tone level takes the taper value unclamped, at index 0.
            hiaInstrument.SetParamValue(m_memoryTypeID, ParamIdentifierAcoustic.__WMVCNFTELILVLCH0, 0, m_taper[newPosition]); //0 is the right index because pw commands.
            // The product type, derived from the shell code, decides the speech-level ceiling.
            ProductType productType = ParentInstrument.Definition.AudiologyInstrumentConfig.ShellCode.ConvertToProductType();
            double maxSpeechLevel = hiaInstrument.MaxIndicatorSpeechLevelIn_dB(productType);

            // The speech level is capped at the product maximum; for example, a taper value of 85
            // with a maximum of 80 writes 80, while a value of 70 writes 70.
            double levelToSet = Math.Min(m_taper[newPosition], maxSpeechLevel);
            hiaInstrument.SetParamValue(m_memoryTypeID, ParamIdentifierAcoustic.__WMVCNFTELIV2LVLCH0, 0, levelToSet);
        }


        /// <summary>
        /// Writes the global tone and speech levels only when beep tones are supported and no
        /// StandbyBeepTonesLevel adjustment exists; otherwise it does nothing.
        /// </summary>
        protected override void AdditionalPositionChangeLogic()
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;

            // Default logic
            if (this.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BeepTones) && 
                hiaInstrument.Adjustments["StandbyBeepTonesLevel"] == null)
            {
                // Both values are averages taken from the instrument's indicator manager at this
                // moment, not values from this adjustment's taper.
                double currentIndicatorTonesLevel = hiaInstrument.IndicatorMgr.GlobalTones.CurrentAverageLevel();
                double currentIndicatorSpeechLevel = hiaInstrument.IndicatorMgr.GlobalSpeech.CurrentAverageLevel();

                hiaInstrument.SetParamValue(m_memoryTypeID, ParamIdentifierAcoustic.__WMVCNFTONELVLCH0, 0, currentIndicatorTonesLevel);
                hiaInstrument.SetParamValue(m_memoryTypeID, ParamIdentifierAcoustic.__WMVCNFTELIVOCLCH0, 0, currentIndicatorSpeechLevel);
            }
        }

        #endregion Protected Functions
    }
}
