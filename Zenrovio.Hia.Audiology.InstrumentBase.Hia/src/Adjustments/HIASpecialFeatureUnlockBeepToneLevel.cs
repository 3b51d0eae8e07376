/*
 * Adjusts the special-feature unlock tone level for CROS/BiCROS fittings. The constructor supplies
 * HIABeepTonesLevelAdjustmentBase with the special-feature acoustic, speech and speech-level
 * parameters and with the partner frequency name. On a position change, a taper position marked
 * disabled is refused unless the adjustment is syncing. Otherwise the lock tone and speech levels
 * are written and the change passes to the base. AdditionalPositionChangeLogic mirrors the DTMF
 * level adjustment by copying global average levels when beep tones are supported and no
 * StandbyBeepTonesLevel adjustment exists.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Control level of unlocking tones used in Special Feature for mixed binaural fittings (CROS/BiCROS)
    /// </summary>
    public class HIASpecialFeatureUnlockBeepToneLevel : HIABeepTonesLevelAdjustmentBase, ICrosBiCrosAdjustment
    {
        #region Constructor
        /// <summary>
        /// Constructor for HIASpecialFeatureUnlockBeepToneLevel.
        /// </summary>
        public HIASpecialFeatureUnlockBeepToneLevel()
        {
            m_name = "SpecialFeatureBeepToneLevel";

            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.__WMVCNFCPROPLUSBCOSBEEPLEVELCH0;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.__WMVCNFCPROPLUSBCOSV2LEVELCH0;

            m_speechLevelFirmwareParameter = Engineering.Firmware.ParamIdentifier._PWMVCNFCPROPLUSBCOSV2LEVELCH;
            // Must equal the m_name of HIASpecialFeatureBeepToneFrequency.
            m_indicatorFrequencyAdjustmentName = "SpecialFeatureBeepToneFrequency";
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

            // The enabled check applies only outside syncing; during a sync any taper position is
            // applied.
            if (m_syncingAdjustment == false && m_taper.EnabledStates[e.NewPosition] == false)
            {
                // Restoring OldPosition cancels the change; neither the lock levels nor the base
                // are written on this path.
                e.NewPosition = e.OldPosition;
            }
            else
            {
                // Unlike HIADTMFUnlockBeepToneLevel, this writes unconditionally, with no check of
                // SpecialFeatureBeepToneEnabled.
                SetDTMFLockParameters(hiaInstrument, e.NewPosition);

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
            // These are the same two parameters HIADTMFUnlockBeepToneLevel writes; that adjustment
            // skips its write while SpecialFeatureBeepToneEnabled is enabled.
            hiaInstrument.SetParamValue(m_memoryTypeID, ParamIdentifierAcoustic.__WMVCNFTELILVLCH0, 0, m_taper[newPosition]); //0 is the right index because pw commands.
            ProductType productType = ParentInstrument.Definition.AudiologyInstrumentConfig.ShellCode.ConvertToProductType();
            // The ceiling depends on the product type converted from the shell code.
            double maxSpeechLevel = hiaInstrument.MaxIndicatorSpeechLevelIn_dB(productType);

            // Only the speech level is clamped; for example, a taper value of 90 against a maximum
            // of 82 writes 82, and a value of 75 writes 75.
            double levelToSet = Math.Min(m_taper[newPosition], maxSpeechLevel);
            hiaInstrument.SetParamValue(m_memoryTypeID, ParamIdentifierAcoustic.__WMVCNFTELIV2LVLCH0, 0, levelToSet);
        }


        /// <summary>
        /// Does nothing unless beep tones are supported and the instrument has no
        /// StandbyBeepTonesLevel adjustment.
        /// </summary>
        protected override void AdditionalPositionChangeLogic()
        {
            // When both conditions hold, the indicator manager's current average tone and speech
            // levels, not this adjustment's taper value, go into the two global level parameters.
            if (this.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BeepTones) && 
                (((HIAInstrument)(this.ParentInstrument)).Adjustments["StandbyBeepTonesLevel"] == null) )
            {
                ((HIAInstrument)(this.ParentInstrument)).SetParamValue(m_memoryTypeID, ParamIdentifierAcoustic.__WMVCNFTONELVLCH0, 0, ((HIAInstrument)(this.ParentInstrument)).IndicatorMgr.GlobalTones.CurrentAverageLevel());
                ((HIAInstrument)(this.ParentInstrument)).SetParamValue(m_memoryTypeID, ParamIdentifierAcoustic.__WMVCNFTELIVOCLCH0, 0, ((HIAInstrument)(this.ParentInstrument)).IndicatorMgr.GlobalSpeech.CurrentAverageLevel());
            }
        }

        #endregion Protected Functions

        #region ICrosBiCrosAdjustment Members

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                // A new array is returned on every call; only these two device types are reported.
                return new CrosBiCrosDeviceType[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BtCros };
            }
        }

        #endregion
    }
}
