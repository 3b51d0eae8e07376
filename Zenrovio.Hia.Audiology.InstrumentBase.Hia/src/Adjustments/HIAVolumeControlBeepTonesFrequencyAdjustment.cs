using System.Collections.Generic;
using System.Text;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;
using log4net;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    #region HIAVolumeControlBeepTonesFrequencyAdjustment
    /// <summary>
    /// Adjustment to control the VolumeControl Beep Tones Frequency setting, which controls the vcBeep_toneFreq firmware parameter
    /// </summary>
    /// <notes>
    /// This Adjustment is linked by name to HIAVolumeControlBeepTonesLevelAdjustment
    /// </notes>
    public class HIAVolumeControlBeepTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="HIAVolumeControlBeepTonesFrequencyAdjustment"/> class.
        /// Volume Control Beep Tones Frequency Adjustment will get created here.
        /// </summary>
        public HIAVolumeControlBeepTonesFrequencyAdjustment()
        {
            // m_name is using firmware naming to make it easier to follow down in the base class
            m_name = "VolumeControlBeepTonesFrequency";
            // Stored for the base class; this adjustment never reads it itself.
            m_asToneParameter = ParamIdentifier.vcBeep_asToneFreq;

            // Ttool Tip Text
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIA_VC_BEEP_FREQUENCY);

            // The tone frequency is written to vcBeep_toneFreq, and the level is taken from the
            // shared cue-level acoustic section.
            m_frequencyFirmwareParameter = ParamIdentifier.vcBeep_toneFreq;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.TONE_CUE_LEVEL_BY_CP_SECTION;
            // This must equal the m_name of HIAVolumeControlBeepTonesLevelAdjustment, because the
            // two adjustments find each other by name.
            m_indicatorLevelAdjustmentName = "VolumeControlBeepTonesLevel";

            // Starts false; only the pre-5.3 firmware branch in OnParentSet turns it on.
            m_adjustmentSupportsFrequencies = false;

            // Stays empty until OnParentSet adds one entry per taper position.
            m_positionsForVoice = new List<bool>();
            m_memoryTypeID = MemoryTypeID.M6_179_VOLUME_CONTROL_MEM;
        }
        #endregion

        /// <summary>
        /// Returns the frequencies used to warble the beep.
        /// </summary>
        public virtual int[] GetWarbleToneFrequencies()
        {
            // Fixed warble pair in Hz. A new array is built on each call, so a caller that changes
            // it does not affect later calls.
            return new int[]{ 1500, 2000 };
        }

        /// <summary>
        /// Needs the parent instrument to read the firmware version, which is why this runs here
        /// and not in the constructor.
        /// </summary>
        protected override void OnParentSet()
        {
            // A result of zero or more means the firmware is 5.3 or later; those instruments use
            // the plain taper name with a localized performance text.
            if (((HIAInstrument)ParentInstrument).EngineeringInstrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.V_5_3) >= 0)
            {
                m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(this.Name, new string[] { AudiologyTranslator.GetString(AudiologyStringKeys.HIA_VC_PERC_1_0_FREQMZ_2_0_FREQ_KHZ) }, Taper);
            }
            else
            {
                // Older firmware looks up a separate taper whose name gets a suffix, giving
                // "VolumeControlBeepTonesFrequency_1_0_Firmware".
                m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name + "_1_0_Firmware");
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(this.Name, Taper);
                m_adjustmentSupportsFrequencies = true;
            }

            // Assumes the lookup returned at least one string; an empty list throws here.
            m_performanceString = (string)m_performanceStringList[0];
            m_performanceListFilled = true;
            // A taper with a single position leaves nothing to choose, so the control is disabled.
            this.SetEnabled(Taper.Count > 1);
            // Cleared first so that a second parent assignment does not append a second set of
            // flags.
            m_positionsForVoice.Clear();
            for (int i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }

    }
    #endregion

    #region HIAVolumeControlBeepTonesLevelAdjustment
    /// <summary>
    /// Adjustment that controls the Volume Control Beep Tones Level setting.
    /// </summary>
    /// <notes>
    /// This Adjustment is linked by name to HIAVolumeControlBeepTonesFrequencyAdjustment
    /// </notes>
    public class HIAVolumeControlBeepTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="HIAVolumeControlBeepTonesLevelAdjustment"/> class.
        /// Volume Control Beep Tones Level Adjustment will get created here.
        /// </summary>
        public HIAVolumeControlBeepTonesLevelAdjustment()
        {
            // m_name is using firmware naming to make it easier to follow down in the base class
            m_name = "VolumeControlBeepTonesLevel";

            // Tool Tip Text
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIA_VC_BEEP_LEVEL);

            // Uses the same cue-level section as the frequency adjustment, so both act on the same
            // firmware data.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.TONE_CUE_LEVEL_BY_CP_SECTION;
            // Must equal the frequency adjustment's m_name for the name link to resolve.
            m_indicatorFrequencyAdjustmentName = "VolumeControlBeepTonesFrequency";
            m_memoryTypeID = MemoryTypeID.M6_179_VOLUME_CONTROL_MEM;
        }
        #endregion

    }
    #endregion
}
