/*
 * Declares indicator-tone adjustments of three kinds (enabled switch, frequency, level) for the
 * Tinnitus and Balance Min, Max and Step indicators. The constructors only fill protected
 * base-class fields: firmware parameter ids, tooltip text, memory type and the names of related
 * adjustments. The HIA beep-tone base classes do the device work. Adjustments refer to each other
 * by name string, so each such name must equal the target's m_name exactly. Frequency and enabled
 * adjustments load their taper from the parent instrument's TaperLookup in OnParentSet, keyed by
 * m_name. Tinnitus classes use MemoryTypeID.UserWEnd and report HearingAidOnly and BiCros; Balance
 * classes keep the base memory type and report BiCros only.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// Frequency adjustment for the Balance Max indicator tone; it is the target named by
    /// BalanceMaxIndicatorTonesLevelAdjustment.m_indicatorFrequencyAdjustmentName.
    /// </summary>
    public class BalanceMaxIndicatorTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, ICrosBiCrosAdjustment, IIndicatorFrequency
    {
        public BalanceMaxIndicatorTonesFrequencyAdjustment()
        {
            // This string is both the TaperLookup key used in OnParentSet and the name sibling
            // adjustments use to find this one, so renaming it means changing both.
            m_name = "BalanceMaxIndicatorTonesFrequency";
            m_frequencyFirmwareParameter = ParamIdentifier.UnlnkdCtrlBkMaxIndFreq;
            m_chanIndexFirmwareParameter = ParamIdentifier.UnlnkdCtrlBkMaxIndBeepChan;
            m_sineGeneratorEnableFirmwareParameter = ParamIdentifier.UnlnkdCtrlBkMaxIndBeepSineGenEna;
            m_uniqueToneEnableFirmwareParameter = ParamIdentifier.UnlnkdCtrlBkMaxIndBeepUniqueEna;
            m_asToneParameter = ParamIdentifier.UnlnkdCtrlBkMaxIndBeepAS;
            // This is the same acoustic level identifier the matching level adjustment writes, so
            // the frequency and level adjustments address one shared level parameter.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.UnlnkdCtrlBkMaxIndBeepLvl;
            // Constant values stored beside the sine-generator and unique-tone parameter ids
            // above; the base class decides how they are applied.
            m_sineGenEnable = 1;
            m_uniqueEnable = 0;
            m_adjustmentSupportsFrequencies = true;
            // Created empty here so OnParentSet can clear it and refill it with one entry per
            // taper position.
            m_positionsForVoice = new List<bool>();
            m_ToolTipTextBase = "zzz Adjust Balance Max indicator tones frequency";
        }

        /// <summary>
        /// Runs when a parent instrument is attached and loads the taper, then the display strings,
        /// then the enabled state, then the voice flags. The taper comes first because its Count
        /// drives the last two steps.
        /// </summary>
        protected override void OnParentSet()
        {
            // A parent that is not an HIAInstrument (including null) leaves the taper, string list
            // and voice flags unchanged and the enabled state untouched.
            if (!(ParentInstrument is HIAInstrument hiaDevice)) return;
            m_taper = hiaDevice.TaperLookup.GetAdjustmentTaper(m_name);
            m_performanceStringList = hiaDevice.TaperLookup.FillPerformanceStringList(Name, Taper);
            // The first entry of the filled list becomes the current display string, so the list
            // must hold at least one entry.
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            // With fewer than two taper positions there is nothing to choose, so the adjustment is
            // disabled. For example, a 3-position taper enables it and yields three false voice
            // flags.
            SetEnabled(m_taper.Count > 1);

            // Clearing first keeps the list length equal to the current taper's Count when
            // OnParentSet runs again for another parent, instead of appending to old entries.
            m_positionsForVoice.Clear();
            for (var i = 0; i < m_taper.Count; i++)
                m_positionsForVoice.Add(false);
        }

        /// <summary>
        /// Expression-bodied, so each read returns a new one-element array.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        => new[] { CrosBiCrosDeviceType.BiCros };

        /// <summary>
        /// Returns a new array on each call, so a caller changing it does not affect later calls.
        /// Min and Max indicators use three frequencies here, Step indicators two.
        /// </summary>
        public virtual int[] GetWarbleToneFrequencies()
        {
            return new int[] { 500, 1500, 2000 };
        }
    }

    /// <summary>
    /// Level adjustment for the Tinnitus Max indicator tone; it is linked by name to a frequency
    /// adjustment and shares that adjustment's acoustic level identifier.
    /// </summary>
    public class TinnitusMaxIndicatorTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase, ICrosBiCrosAdjustment
    {
        public TinnitusMaxIndicatorTonesLevelAdjustment()
        {
            m_name = "TinnitusMaxIndicatorTonesLevel";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.TinnitusMaxIndBeepLvl;
            m_indicatorFrequencyAdjustmentName = "TinnitusMaxIndicatorTonesFrequency";
            // The Tinnitus classes here set this memory type, while the Balance classes leave the
            // base-class value.
            m_memoryTypeID = MemoryTypeID.UserWEnd;
        }

        /// <summary>
        /// Tinnitus adjustments list HearingAidOnly as well as BiCros.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        => new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BiCros };
    }

    /// <summary>
    /// Level adjustment for the Balance Max indicator tone, linked by name to
    /// BalanceMaxIndicatorTonesFrequencyAdjustment and reusing its acoustic level identifier.
    /// </summary>
    public class BalanceMaxIndicatorTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase, ICrosBiCrosAdjustment
    {
        public BalanceMaxIndicatorTonesLevelAdjustment()
        {
            m_name = "BalanceMaxIndicatorTonesLevel";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.UnlnkdCtrlBkMaxIndBeepLvl;
            m_indicatorFrequencyAdjustmentName = "BalanceMaxIndicatorTonesFrequency";
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        => new[] { CrosBiCrosDeviceType.BiCros };
    }

    /// <summary>
    /// Enabled switch for the Tinnitus Min indicator tone, tied by name to its frequency and level
    /// adjustments.
    /// </summary>
    public class TinnitusMinIndicatorTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {
        public TinnitusMinIndicatorTonesEnabledAdjustment()
        {
            m_name = "TinnitusMinIndicatorTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.TinnitusMinIndBeepEna;
            // These two names must match the m_name values of
            // TinnitusMinIndicatorTonesFrequencyAdjustment and
            // TinnitusMinIndicatorTonesLevelAdjustment.
            m_frequencyAdjustmentName = "TinnitusMinIndicatorTonesFrequency";
            m_levelAdjustmentName = "TinnitusMinIndicatorTonesLevel";
            m_ToolTipTextBase = "zzz Enable/Disable Tinnitus Min Indicator Tones";
            m_memoryTypeID = MemoryTypeID.UserWEnd;
        }

        /// <summary>
        /// Loads only the taper; unlike the frequency adjustments it sets no display strings, voice
        /// flags or enabled state.
        /// </summary>
        protected override void OnParentSet()
        {
            // A direct cast, so the parent must be an HIAInstrument: another type throws
            // InvalidCastException, and a null parent fails on the TaperLookup access.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        => new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BiCros };
    }

    /// <summary>
    /// Enabled switch for the Balance Min indicator tone, tied by name to the Balance Min frequency
    /// and level adjustments.
    /// </summary>
    public class BalanceMinIndicatorTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {
        public BalanceMinIndicatorTonesEnabledAdjustment()
        {
            m_name = "BalanceMinIndicatorTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.UnlnkdCtrlBkMinIndBeepEna;
            m_frequencyAdjustmentName = "BalanceMinIndicatorTonesFrequency";
            m_levelAdjustmentName = "BalanceMinIndicatorTonesLevel";
            m_ToolTipTextBase = "zzz Enable/Disable Balance Min Indicator Tones";
        }

        protected override void OnParentSet()
        {
            // Same direct-cast precondition as the other enabled adjustments: the parent must be
            // an HIAInstrument.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        => new[] { CrosBiCrosDeviceType.BiCros };
    }

    /// <summary>
    /// Frequency adjustment for the Tinnitus Min indicator tone. Its wiring matches the Balance Max
    /// frequency adjustment apart from the Tinnitus parameter ids, the UserWEnd memory type and the
    /// extra HearingAidOnly device type.
    /// </summary>
    public class TinnitusMinIndicatorTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, ICrosBiCrosAdjustment, IIndicatorFrequency
    {
        public TinnitusMinIndicatorTonesFrequencyAdjustment()
        {
            m_name = "TinnitusMinIndicatorTonesFrequency";
            m_frequencyFirmwareParameter = ParamIdentifier.TinnitusMinIndFreq;
            m_chanIndexFirmwareParameter = ParamIdentifier.TinnitusMinIndBeepChan;
            m_sineGeneratorEnableFirmwareParameter = ParamIdentifier.TinnitusMinIndBeepSineGenEna;
            m_uniqueToneEnableFirmwareParameter = ParamIdentifier.TinnitusMinIndBeepUniqueEna;
            m_asToneParameter = ParamIdentifier.TinnitusMinIndBeepAS;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.TinnitusMinIndBeepLvl;
            m_sineGenEnable = 1;
            m_uniqueEnable = 0;
            m_adjustmentSupportsFrequencies = true;
            m_positionsForVoice = new List<bool>();
            m_ToolTipTextBase = "zzz Adjust Tinnitus Min indicator tones frequency";
            // Kept equal to the memory type of the Tinnitus Min enabled and level adjustments.
            m_memoryTypeID = MemoryTypeID.UserWEnd;
        }

        /// <summary>
        /// Same steps and order as the other frequency adjustments: taper, display strings, enabled
        /// state when the taper has more than one position, then one false voice flag per position.
        /// </summary>
        protected override void OnParentSet()
        {
            if (!(ParentInstrument is HIAInstrument hiaDevice)) return;
            m_taper = hiaDevice.TaperLookup.GetAdjustmentTaper(m_name);
            m_performanceStringList = hiaDevice.TaperLookup.FillPerformanceStringList(Name, Taper);
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            SetEnabled(m_taper.Count > 1);

            m_positionsForVoice.Clear();
            for (var i = 0; i < m_taper.Count; i++)
                m_positionsForVoice.Add(false);
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        => new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BiCros };

        public virtual int[] GetWarbleToneFrequencies()
        {
            return new int[] { 500, 1500, 2000 };
        }
    }

    /// <summary>
    /// Frequency adjustment for the Balance Min indicator tone; it leaves the memory type at the
    /// base default, like the other Balance classes.
    /// </summary>
    public class BalanceMinIndicatorTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, ICrosBiCrosAdjustment, IIndicatorFrequency
    {
        public BalanceMinIndicatorTonesFrequencyAdjustment()
        {
            m_name = "BalanceMinIndicatorTonesFrequency";
            m_frequencyFirmwareParameter = ParamIdentifier.UnlnkdCtrlBkMinIndFreq;
            m_chanIndexFirmwareParameter = ParamIdentifier.UnlnkdCtrlBkMinIndBeepChan;
            m_sineGeneratorEnableFirmwareParameter = ParamIdentifier.UnlnkdCtrlBkMinIndBeepSineGenEna;
            m_uniqueToneEnableFirmwareParameter = ParamIdentifier.UnlnkdCtrlBkMinIndBeepUniqueEna;
            m_asToneParameter = ParamIdentifier.UnlnkdCtrlBkMinIndBeepAS;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.UnlnkdCtrlBkMinIndBeepLvl;
            m_sineGenEnable = 1;
            m_uniqueEnable = 0;
            m_adjustmentSupportsFrequencies = true;
            m_positionsForVoice = new List<bool>();
            m_ToolTipTextBase = "zzz Adjust Balance Min indicator tones frequency";
        }

        protected override void OnParentSet()
        {
            if (!(ParentInstrument is HIAInstrument hiaDevice)) return;
            m_taper = hiaDevice.TaperLookup.GetAdjustmentTaper(m_name);
            m_performanceStringList = hiaDevice.TaperLookup.FillPerformanceStringList(Name, Taper);
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            // The enabled state is derived from the taper length, so a one-position taper leaves
            // this adjustment disabled.
            SetEnabled(m_taper.Count > 1);

            m_positionsForVoice.Clear();
            for (var i = 0; i < m_taper.Count; i++)
                m_positionsForVoice.Add(false);
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        => new[] { CrosBiCrosDeviceType.BiCros };

        /// <summary>
        /// Same three-frequency set as the Max and Tinnitus Min indicators.
        /// </summary>
        public virtual int[] GetWarbleToneFrequencies()
        {
            return new int[] { 500, 1500, 2000 };
        }
    }

    /// <summary>
    /// Level adjustment for the Tinnitus Min indicator tone; its acoustic level identifier equals
    /// the one set on TinnitusMinIndicatorTonesFrequencyAdjustment.
    /// </summary>
    public class TinnitusMinIndicatorTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase, ICrosBiCrosAdjustment
    {
        public TinnitusMinIndicatorTonesLevelAdjustment()
        {
            m_name = "TinnitusMinIndicatorTonesLevel";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.TinnitusMinIndBeepLvl;
            m_indicatorFrequencyAdjustmentName = "TinnitusMinIndicatorTonesFrequency";
            m_memoryTypeID = MemoryTypeID.UserWEnd;
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        => new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BiCros };
    }

    /// <summary>
    /// Level adjustment for the Balance Min indicator tone, linked by name to
    /// BalanceMinIndicatorTonesFrequencyAdjustment.
    /// </summary>
    public class BalanceMinIndicatorTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase, ICrosBiCrosAdjustment
    {
        public BalanceMinIndicatorTonesLevelAdjustment()
        {
            m_name = "BalanceMinIndicatorTonesLevel";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.UnlnkdCtrlBkMinIndBeepLvl;
            m_indicatorFrequencyAdjustmentName = "BalanceMinIndicatorTonesFrequency";
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        => new[] { CrosBiCrosDeviceType.BiCros };
    }

    /// <summary>
    /// Enabled switch for the Tinnitus Step indicator tone, tied by name to the Tinnitus Step
    /// frequency and level adjustments.
    /// </summary>
    public class TinnitusStepIndicatorTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {
        public TinnitusStepIndicatorTonesEnabledAdjustment()
        {
            m_name = "TinnitusStepIndicatorTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.TinnitusStepIndBeepEna;
            m_frequencyAdjustmentName = "TinnitusStepIndicatorTonesFrequency";
            m_levelAdjustmentName = "TinnitusStepIndicatorTonesLevel";
            m_ToolTipTextBase = "zzz Enable/Disable Tinnitus Steps Indicator Tones";
            m_memoryTypeID = MemoryTypeID.UserWEnd;
        }

        protected override void OnParentSet()
        {
            // Only the taper is loaded, keyed by m_name; the parent must be an HIAInstrument.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        => new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BiCros };
    }

    /// <summary>
    /// Enabled switch for the Balance Step indicator tone; it reports BiCros only and keeps the
    /// base memory type.
    /// </summary>
    public class BalanceStepIndicatorTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {
        public BalanceStepIndicatorTonesEnabledAdjustment()
        {
            m_name = "BalanceStepIndicatorTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.UnlnkdCtrlBkStepIndBeepEna;
            m_frequencyAdjustmentName = "BalanceStepIndicatorTonesFrequency";
            m_levelAdjustmentName = "BalanceStepIndicatorTonesLevel";
            m_ToolTipTextBase = "zzz Enable/Disable Balance Steps Indicator Tones";
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        => new[] { CrosBiCrosDeviceType.BiCros };
    }

    /// <summary>
    /// Frequency adjustment for the Tinnitus Step indicator tone. It differs from the Min and Max
    /// frequency adjustments in the two-entry warble frequency set it returns.
    /// </summary>
    public class TinnitusStepIndicatorTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, ICrosBiCrosAdjustment, IIndicatorFrequency
    {
        public TinnitusStepIndicatorTonesFrequencyAdjustment()
        {
            m_name = "TinnitusStepIndicatorTonesFrequency";
            m_frequencyFirmwareParameter = ParamIdentifier.TinnitusStepIndFreq;
            m_chanIndexFirmwareParameter = ParamIdentifier.TinnitusStepIndBeepChan;
            m_sineGeneratorEnableFirmwareParameter = ParamIdentifier.TinnitusStepIndBeepSineGenEna;
            m_uniqueToneEnableFirmwareParameter = ParamIdentifier.TinnitusStepIndBeepUniqueEna;
            m_asToneParameter = ParamIdentifier.TinnitusStepIndBeepAS;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.TinnitusStepIndBeepLvl;
            m_sineGenEnable = 1;
            m_uniqueEnable = 0;
            m_adjustmentSupportsFrequencies = true;
            m_positionsForVoice = new List<bool>();
            m_ToolTipTextBase = "zzz Adjust Tinnitus Steps indicator tones frequency";
            m_memoryTypeID = MemoryTypeID.UserWEnd;
        }

        protected override void OnParentSet()
        {
            if (!(ParentInstrument is HIAInstrument hiaDevice)) return;
            m_taper = hiaDevice.TaperLookup.GetAdjustmentTaper(m_name);
            m_performanceStringList = hiaDevice.TaperLookup.FillPerformanceStringList(Name, Taper);
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            SetEnabled(m_taper.Count > 1);

            m_positionsForVoice.Clear();
            for (var i = 0; i < m_taper.Count; i++)
                m_positionsForVoice.Add(false);
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        => new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BiCros };

        public virtual int[] GetWarbleToneFrequencies()
        {
            // Step indicators return two frequencies rather than the three used by the Min and Max
            // indicators.
            return new int[] { 1500, 2000 };
        }
    }

    /// <summary>
    /// Frequency adjustment for the Balance Step indicator tone, built the same way as the Tinnitus
    /// Step one but with Balance parameter ids and BiCros only.
    /// </summary>
    public class BalanceStepIndicatorTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, ICrosBiCrosAdjustment, IIndicatorFrequency
    {
        public BalanceStepIndicatorTonesFrequencyAdjustment()
        {
            m_name = "BalanceStepIndicatorTonesFrequency";
            m_frequencyFirmwareParameter = ParamIdentifier.UnlnkdCtrlBkStepIndFreq;
            m_chanIndexFirmwareParameter = ParamIdentifier.UnlnkdCtrlBkStepIndBeepChan;
            m_sineGeneratorEnableFirmwareParameter = ParamIdentifier.UnlnkdCtrlBkStepIndBeepSineGenEna;
            m_uniqueToneEnableFirmwareParameter = ParamIdentifier.UnlnkdCtrlBkStepIndBeepUniqueEna;
            m_asToneParameter = ParamIdentifier.UnlnkdCtrlBkStepIndBeepAS;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.UnlnkdCtrlBkStepIndBeepLvl;
            m_sineGenEnable = 1;
            m_uniqueEnable = 0;
            m_adjustmentSupportsFrequencies = true;
            m_positionsForVoice = new List<bool>();
            m_ToolTipTextBase = "zzz Adjust Balance Steps indicator tones frequency";
        }

        protected override void OnParentSet()
        {
            if (!(ParentInstrument is HIAInstrument hiaDevice)) return;
            m_taper = hiaDevice.TaperLookup.GetAdjustmentTaper(m_name);
            m_performanceStringList = hiaDevice.TaperLookup.FillPerformanceStringList(Name, Taper);
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            SetEnabled(m_taper.Count > 1);

            m_positionsForVoice.Clear();
            for (var i = 0; i < m_taper.Count; i++)
                m_positionsForVoice.Add(false);
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        => new[] { CrosBiCrosDeviceType.BiCros };

        /// <summary>
        /// Same two-frequency set as the Tinnitus Step indicator.
        /// </summary>
        public virtual int[] GetWarbleToneFrequencies()
        {
            return new int[] { 1500, 2000 };
        }
    }

    /// <summary>
    /// Level adjustment for the Tinnitus Step indicator tone, sharing its acoustic level identifier
    /// with TinnitusStepIndicatorTonesFrequencyAdjustment.
    /// </summary>
    public class TinnitusStepIndicatorTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase, ICrosBiCrosAdjustment
    {
        public TinnitusStepIndicatorTonesLevelAdjustment()
        {
            m_name = "TinnitusStepIndicatorTonesLevel";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.TinnitusStepIndBeepLvl;
            m_indicatorFrequencyAdjustmentName = "TinnitusStepIndicatorTonesFrequency";
            m_memoryTypeID = MemoryTypeID.UserWEnd;
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        => new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BiCros };
    }

    /// <summary>
    /// Level adjustment for the Balance Step indicator tone, linked by name to
    /// BalanceStepIndicatorTonesFrequencyAdjustment and reporting BiCros only.
    /// </summary>
    public class BalanceStepIndicatorTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase, ICrosBiCrosAdjustment
    {
        public BalanceStepIndicatorTonesLevelAdjustment()
        {
            m_name = "BalanceStepIndicatorTonesLevel";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.UnlnkdCtrlBkStepIndBeepLvl;
            m_indicatorFrequencyAdjustmentName = "BalanceStepIndicatorTonesFrequency";
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        => new[] { CrosBiCrosDeviceType.BiCros };
    }
}
