/*
 * Drives the power-on indicator frequency in the CONTROL block. The taper holds pure-tone
 * frequencies plus one extra entry, the chimes TST specification index, appended in OnParentSet. A
 * parallel array records whether each position is a pure tone or a warble tone. Setting a position
 * writes either the chimes specification, count and repeat, or the pure-tone ones plus the chosen
 * frequency. Syncing from firmware reverses that mapping. The performance string list,
 * presentation array and voice flags built in OnParentSet must exist before any other override is
 * called.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// This class controls the Power On Beep Frequency.
    /// </summary>
    public class PowerOnIndicatorFrequencyAdjustment : HIAPowerOnBeepTonesFrequencyAdjustment, IIndicatorFrequency
    {
        /// <summary>
        /// One presentation type per taper position, including the appended chimes position. It is
        /// filled in OnParentSet.
        /// </summary>
        private IndicatorPresentationType[] _taperPresentationType;
        /// <summary>
        /// These TST lookups run as field initializers, before the constructor body executes.
        /// </summary>
        private readonly int _tstPureToneSpecificationIndex = CommonAdjustmentFunctions.GetToneSpecificationIndexInTST(IndicatorID.PowerOn, IndicatorPresentationType.PureTone);
        private readonly int _tstChimesSpecificationIndex = CommonAdjustmentFunctions.GetToneSpecificationIndexInTST(IndicatorID.PowerOn, IndicatorPresentationType.WarbleTone);
        private readonly int _tstPureToneCount = CommonAdjustmentFunctions.GetToneCountInTST(IndicatorID.PowerOn, IndicatorPresentationType.PureTone);
        private readonly int _tstChimesCount = CommonAdjustmentFunctions.GetToneCountInTST(IndicatorID.PowerOn, IndicatorPresentationType.WarbleTone);
        private readonly int _tstPureToneRepeatCount = CommonAdjustmentFunctions.GetToneRepeatCountInTST(IndicatorID.PowerOn, IndicatorPresentationType.PureTone);
        private readonly int _tstChimesRepeatCount = CommonAdjustmentFunctions.GetToneRepeatCountInTST(IndicatorID.PowerOn, IndicatorPresentationType.WarbleTone);

        /// <summary>
        /// Constructor
        /// </summary>
        public PowerOnIndicatorFrequencyAdjustment()
        {
            m_asToneParameter = ParamIdentifier.ENUM_NRControlStandbyBipTime;
            m_speechIndexParameter = ParamIdentifier.ENUM_UNDEFINED;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.ENUM_NRControlBipSel;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.ENUM_NRControlDivertLoudnesstarget;
            m_speechLevelParameter = ParamIdentifierAcoustic.InvalidType;
            m_frequencyFirmwareParameter = ParamIdentifier.ENUM_NRControlAttackTime;
            m_chanIndexFirmwareParameter = ParamIdentifier.ENUM_NRControlBipChanNum;
            m_indicatorAlertAdjustmentName = string.Empty;
            m_memoryTypeID = MemoryTypeID.ENUM_MEMORYTYPE_CONTROL;
            // Marks that this adjustment reports frequencies, which the base class reads.
            m_adjustmentSupportsFrequencies = true;
        }

        protected override void OnParentSet()
        {
            // Reloads the taper from the lookup. Anything appended earlier is replaced before the
            // chimes entry is added again.
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
            // Sized one larger than the lookup taper to hold the chimes slot. For example, 5 tones
            // give an array of 6.
            _taperPresentationType = new IndicatorPresentationType[Taper.Count + 1];
            int position;
            // The loop leaves position equal to the old taper count. That is the index the chimes
            // entry lands on, both in Taper and in this array.
            for (position = 0; position < _taperPresentationType.Length - 1; position++)
            {
                _taperPresentationType[position] = IndicatorPresentationType.PureTone;
            }
            Taper.Add(_tstChimesSpecificationIndex);
            // The list is built from the taper with the chimes index already appended, plus one
            // translated chimes label.
            m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(Name, new[] { AudiologyTranslator.GetString(AudiologyStringKeys.Chimes) }, Taper);
            _taperPresentationType[position] = IndicatorPresentationType.WarbleTone;
            m_performanceListFilled = true;
            // After the append the taper has at least one entry. It is enabled only when the
            // lookup supplied at least one tone.
            SetEnabled(Taper.Count > 1);

            // One false voice flag per taper position, chimes included.
            m_positionsForVoice.Clear();
            for (int voicePosition = 0; voicePosition < Taper.Count; voicePosition++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        /// <summary>
        /// Derives the position from firmware. If the stored specification index equals the chimes
        /// index, the position is the taper slot holding that index. Otherwise the pure-tone
        /// frequency from TST is matched to the nearest taper value.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            var hiaAudiologyInstrument = (HIAInstrument)ParentInstrument;

            double performanceStringValue = Value;
            // This stays at double.MinValue in the chimes branch, so the value comparison below
            // only carries meaning for pure tones.
            double newValue = double.MinValue;
            int currentPosition = Position;
            int possiblyCorrectPosition = int.MinValue;

            hiaAudiologyInstrument.GetParamValue(m_memoryTypeID, m_asToneParameter);

            if ((int)hiaAudiologyInstrument.GetParamValue(m_memoryTypeID, m_toneSpecificationIndexFirmwareParameter) == _tstChimesSpecificationIndex)
            {
                possiblyCorrectPosition = Taper.FindPositionForValue(_tstChimesSpecificationIndex);
            }
            else
            {
                newValue = hiaAudiologyInstrument.GetParamValue(MemoryTypeID.ENUM_MEMORYTYPE_TST, m_frequencyFirmwareParameter, _tstPureToneSpecificationIndex);
                possiblyCorrectPosition = Taper.FindNearestPositionForValue(newValue);
            }

            // The same position with an untrusted sync reapplies the position when the displayed
            // value differs from firmware. A differing position is adopted without parameter
            // writes when trusted, or through SetPositionInternally when not.
            if (currentPosition == possiblyCorrectPosition)
            {
                if (!trusted && performanceStringValue != newValue)
                {
                    // Position-change events are suppressed for the duration, and the caller's
                    // previous setting is restored afterwards.
                    bool suppressPositionChangeEvents = m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents;
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, possiblyCorrectPosition, possiblyCorrectPosition));
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = suppressPositionChangeEvents;
                }
            }
            else
            {
                if (trusted)
                {
                    bool suppressPositionChangeEvents = m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents;
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;
                    SetPositionInternallyWithoutParameterChanges(possiblyCorrectPosition);
                    // With no parameter changes made, the performance string has to be refreshed
                    // explicitly.
                    CalculateAndSetPerformanceString(possiblyCorrectPosition);
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = suppressPositionChangeEvents;
                }
                else
                {
                    bool suppressPositionChangeEvents = m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents;
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;
                    SetPositionInternally(possiblyCorrectPosition);
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = suppressPositionChangeEvents;
                }
            }
        }

        protected override void SetFrequencyParameters(int newPosition)
        {
            // Position 5 takes the chimes branch, and every other position takes the pure-tone
            // branch.
            if (newPosition == 5) //Chimes
            {
                ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_toneSpecificationIndexFirmwareParameter, _tstChimesSpecificationIndex);
                // The count and repeat values come from the TST lookups for the selected
                // presentation.
                ParentHIAInstrument.SetParamValue(m_memoryTypeID, ParamIdentifier.ENUM_NRControlBipTime2, _tstChimesCount);
                ParentHIAInstrument.SetParamValue(m_memoryTypeID, ParamIdentifier.ENUM_NRControlBipRepeat, _tstChimesRepeatCount);
            }
            else //Tones
            {
                ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_toneSpecificationIndexFirmwareParameter, _tstPureToneSpecificationIndex);
                ParentHIAInstrument.SetParamValue(m_memoryTypeID, ParamIdentifier.ENUM_NRControlBipTime2, _tstPureToneCount);
                ParentHIAInstrument.SetParamValue(m_memoryTypeID, ParamIdentifier.ENUM_NRControlBipRepeat, _tstPureToneRepeatCount);
                // The taper value at this position is the frequency handed to the shared pure-tone
                // helper.
                CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(ParentHIAInstrument, IndicatorID.PowerOn, m_memoryTypeID, Taper[newPosition]);
            }
        }

        protected override void CalculateAndSetPerformanceString(int position)
        {
            // Indexes the list built in OnParentSet, so the position must lie within the taper.
            SetPerformanceString(m_performanceStringList[position]);
        }

        protected override IndicatorPresentationType GetPresentationType(int position)
        {
            // Chimes positions report WarbleTone and all others report PureTone, as filled in
            // OnParentSet.
            return _taperPresentationType[position];
        }

        /// <summary>
        /// Reads the firmware frequency parameter for each tone tst specification index.
        /// </summary>
        /// <returns>Returns an array of frequencies (Hz)</returns>
        public int[] GetWarbleToneFrequencies()
        {
            // Reads _tstChimesCount consecutive TST entries from the chimes start index. For
            // example, start 10 and count 3 read entries 10, 11 and 12. Each value is truncated to
            // int.
            var toneFrequencies = new int[_tstChimesCount];

            for (int count = 0; count < _tstChimesCount; count++)
            {
                toneFrequencies[count] = (int)ParentHIAInstrument.GetParamValue(MemoryTypeID.ENUM_MEMORYTYPE_TST, m_frequencyFirmwareParameter, _tstChimesSpecificationIndex + count);
            }
            return toneFrequencies;
        }
    }
}
