/*
 * Stores the experience manager level in the fitting data, and on a change by the fitter shifts
 * the gain of each band in every enabled memory by a per-frequency offset. The offset depends on
 * the patient's PTA, the mean of the side's ATL curve at 500, 1000, 2000 and 4000 Hz. Offset
 * tables come from ExperienceManagerLevel.xml, which is read once per instance into a hashtable
 * keyed by level and then by PTA. Level 2 keeps its offsets at zero, and moving to level 3 or more
 * applies no offset. An internal set only stores the level, while an external set also applies the
 * band offsets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Adjustment class for HIA experience manager level.
    /// </summary>
    public class HIAExperienceManagerLevelAdjustment : HIAInstrumentAdjustmentBase, ISwapFitAction
    {
        /// <summary>
        /// Cache of the offset file: each key is the file's Level attribute as an int, and each
        /// value is a hashtable from PTA string to a comma-separated gain-offset string. It is
        /// filled on first use and never reloaded, so the band count from that first read holds for
        /// this instance's lifetime.
        /// </summary>
        private Hashtable hashExpMgrLevels;
        public HIAExperienceManagerLevelAdjustment()
        {
            m_name = "ExperienceManagerLevel";
            // Default level 2 is the level whose offset array stays all zeros.
            m_position = 2;
            m_undoTextType = UndoTextType.EnabledItemsInFirmware;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.V2_HigherHigher_ExperienceManagerLevelAdjustmentUndoText);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.V2_HigherHigher_ExperienceManagerLevelAdjustmentUndoText);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Continuous; }
        }

        /// <summary>
        /// The taper comes from the parent's lookup, so this setup runs only once a parent is set;
        /// the tooltips and the performance string for the default position are prepared here too.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            LoadToolTipList();
            CalculateAndSetPerformanceString(m_position);
        }

        /// <summary>
        /// Four entries in order: the Low, Medium and High tooltips, then a general one.
        /// </summary>
        private void LoadToolTipList()
        {
            IList<string> newToolTipList = new List<string>()
                                            {
                                                AudiologyTranslator.GetString(AudiologyStringKeys.HIAExperienceManagerLevelAdjustmentToolTip_Low),
                                                AudiologyTranslator.GetString(AudiologyStringKeys.HIAExperienceManagerLevelAdjustmentToolTip_Medium),
                                                AudiologyTranslator.GetString(AudiologyStringKeys.HIAExperienceManagerLevelAdjustmentToolTip_High),
                                                AudiologyTranslator.GetString(AudiologyStringKeys.V2_HigherHigher_ExperienceManagerLevelAdjustmentToolTip),
                                            };

            m_ToolTipList = newToolTipList.ToArray();
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            var myInstrument = (HIAInstrument)ParentInstrument;

            double savedValue = base.Value;
            // The level lives in the fitting data rather than in an instrument parameter, so the
            // sync reads it from FittingMDA.
            double parameterValue = ((IFittingMdaV1)myInstrument.FittingMDA).ExperienceManagerLevel;

            int currPosition = base.Position;
            int newPosition = base.Taper.FindNearestPositionForValue(parameterValue);

            // value hasn't been changed since last set position
            if (currPosition == newPosition)
            {
                if (!trusted)
                {
                    if (savedValue != parameterValue)
                    {
                        this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currPosition, newPosition, newPosition));
                    }
                }
            }
            else
            {
                // parameter value is different than value seen last time
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    base.SetPositionInternally(newPosition);
                }
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// The level is stored first; the competitive-fit hook and the band offsets then work from
        /// e.OldPosition and e.NewPosition rather than from the stored level.
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// The position itself is stored as the level, cast to uint, so position 3 stores level 3.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ((IFittingMdaV1)ParentInstrument.FittingMDA).ExperienceManagerLevel = (uint)e.NewPosition;

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// The performance string is refreshed again after the offsets, for the same new position.
        /// </summary>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            DoCompetitiveFit(e);
            PerformExperienceLevelOffset(e);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Offsets are computed once for the OldPosition to NewPosition change and then applied to
        /// every enabled memory, with all writes inside one adjustment-change transaction.
        /// </summary>
        private void PerformExperienceLevelOffset(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (e.NewPosition >= 3)
            {
                // only perform offset for low, medium, high EML
                return;
            }

            using (ParentInstrument.BeginAdjustmentChangeTransaction())
            {
                HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;

                // The returned array is indexed by position in the model's MSG frequency list,
                // because the band loop looks it up with indices from Array.IndexOf on
                // msgFrequencies.
                int[] levelOffsetGain = GetRelativePositionForExperienceManagerByBand(hiaInstrument, e.OldPosition, e.NewPosition);
                int[] msgFrequencies = ParentInstrument.Model.MSGFrequencies;

                bool linkedMemoryActivated = false;
                // ### Apply gain offsets to each memory that is standard or linked to standard
                foreach (IMemory hiaMemory in hiaInstrument.GetAllMemoriesWithStarNormalFirst())
                {
                    // ignore disabled memories
                    if (!hiaMemory.Enabled)
                    {
                        continue;
                    }

                    // ### IF linked, only let the first linked memory activate
                    bool isLinkedMemory = hiaInstrument.Memories.LinkedMemories.Contains(hiaMemory);

                    // Only the first enabled linked memory, in star-normal-first order, gets the
                    // offset; later linked memories are skipped.
                    if (isLinkedMemory)
                    {
                        if (linkedMemoryActivated)
                        {
                            continue;
                        }
                        else
                        {
                            linkedMemoryActivated = true;
                        }
                    }

                    // Adjacent-channel enforcement is suppressed while this memory's bands move;
                    // the constraint is then applied once, after all of its bands have changed.
                    using (hiaInstrument.GetAdjacentChannelConstraintEnforcer().BeginEnforcementSuppressionScope())
                    {
                        for (int i = 0; i < hiaMemory.Bands.Count; ++i)
                        {
                            // Holds the MSG-frequency indices that fall inside this band, with -1
                            // marking unused slots; its size is the firmware DSP band count.
                            int[] offsetValueByBand = Enumerable.Repeat(-1, hiaInstrument.Model.FrequencySetProvider.MaxFirmwareDSPBands).ToArray();
                            int j = 0;
                            IAdjustment bandAdjustment = hiaMemory.Adjustments["Band" + i];
                            // ### Proceed as if a ratio adjustment
                            HIABandAdjustment hiaBandAdjustment = (HIABandAdjustment)bandAdjustment;

                            int low = hiaMemory.Bands[i].LowFrequency;
                            int high = hiaMemory.Bands[i].HighFrequency;
                            //NOTE: takes the max (or, when lowering the level, the min) value in the band, could be refined to utilize median or other value
                            foreach (var freq in msgFrequencies)
                            {
                                // Both edges are inclusive, so a frequency on a shared edge counts
                                // for both bands, e.g. 1000 Hz joins both a band ending at 1000
                                // and one starting there.
                                if (freq >= low && freq <= high)
                                {
                                    offsetValueByBand[j] = Array.IndexOf(msgFrequencies, freq);
                                    ++j;
                                }
                            }

                            IList<int> levelOffsetValuesToUseByBand = new List<int>();

                            foreach (var item in offsetValueByBand.Where(item => item != -1))
                            {
                                levelOffsetValuesToUseByBand.Add(levelOffsetGain[item]);
                            }

                            // Raising the level takes the largest gain among the band's
                            // frequencies, while lowering or keeping it takes the smallest. For
                            // example, raising with gains 2 and 4 gives 4, and the band position
                            // drops by 4. Max and Min need at least one MSG frequency inside the
                            // band.
                            int levelOffsetFinalValue = (e.NewPosition - e.OldPosition > 0 ? levelOffsetValuesToUseByBand.Max() : levelOffsetValuesToUseByBand.Min());

                            // ### Offset by the ExperienceManagerLevel Gain value
                            hiaBandAdjustment.Position -= levelOffsetFinalValue;
                        }
                    }
                    // Apply adjacent channel constraint
                    hiaMemory.ApplyAdjacentChannelConstraint();
                }
            }
        }

        /// <summary>
        /// Hook called before the band offsets on every external change; it does nothing here.
        /// </summary>
        protected virtual void DoCompetitiveFit(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        /// Performance strings are built once from the taper and then indexed by position.
        /// </summary>
        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(base.Name, base.Taper);
                m_performanceListFilled = true;
            }
            base.SetPerformanceString(m_performanceStringList[position]);
        }

        #region Calculating offset

        /// <summary>
        /// This method will try to calculate the ptaValue from audiogram.
        /// </summary>
        /// <param name="hia">Instrument on which the offset has to be applied.</param>
        /// <param name="pta">Value of PTA calculated from audiogram.</param>
        /// <returns>if ptaValue is calculated.</returns>
        private static bool TryCalculatePTA(HIAInstrument hia, out double pta)
        {
            // The PTA needs all four frequencies; if the curve lacks any one of them, no PTA is
            // produced.
            ReadOnlyCollection<int> frequencies = new List<int> { 500, 1000, 2000, 4000 }.AsReadOnly();
            double ptaSum = 0;

            IFittingMdaV1 iFittingMda = ((IFittingMdaV1)hia.FittingMDA);
            // The ATL curve for this instrument's side is taken from a copy of the audiogram and
            // converted with TranslateATLCurve before sampling.
            Curve ptaAudiogram = Audiogram.TranslateATLCurve(iFittingMda.GetAudiogramCopy(true).GetATLCurve(hia.Side));

            foreach (int frequency in frequencies)
            {
                if (!ptaAudiogram.ContainsKey(frequency))
                {
                    pta = 0;
                    return false;
                }
                ptaSum += ptaAudiogram[frequency];
            }
            // Plain mean, e.g. thresholds 40, 50, 60 and 70 give a PTA of 55.
            pta = ptaSum / frequencies.Count;

            return true;
        }

        /// <summary>
        /// This method will calculate the relative position for the 
        /// current and the new experiencemanager positions.
        /// </summary>
        /// <param name="hia">Instrument on which the offset has to be applied.</param>
        /// <param name="currentLevel">Current Experience Manager Level.</param>
        /// <param name="newLevel">New Experience Manager Level.</param>
        /// <returns>offset between the two levels.</returns>
        private int[] GetRelativePositionForExperienceManagerByBand(HIAInstrument hia, int currentLevel, int newLevel)
        {
            // Zero offsets are the fallback: they are returned when no PTA can be computed or when
            // either level has no table entry.
            int[] offsetByBand = Enumerable.Repeat(0, hia.Model.FrequencySetProvider.MaxFirmwareDSPBands).ToArray();

            double pta;
            if (!TryCalculatePTA(hia, out pta))
            {
                // Failed to calculate PTA, so returning zero offset.
                return offsetByBand;
            }

            // positionfortheHigherLevel receives the current level's gains and
            // positionfortheLowerLevel receives the new level's; a level of 2 leaves its array at
            // zero.
            int[] positionfortheHigherLevel = Enumerable.Repeat(0, hia.Model.FrequencySetProvider.MaxFirmwareDSPBands).ToArray(); ;
            int[] positionfortheLowerLevel = Enumerable.Repeat(0, hia.Model.FrequencySetProvider.MaxFirmwareDSPBands).ToArray(); ;

            // The file is read only on first need, using the band count of this instrument's
            // model.
            if (hashExpMgrLevels == null)
            {
                hashExpMgrLevels = new Hashtable();
                ReadExperienceManagerFile(this.hashExpMgrLevels, hia.Model.FrequencySetProvider.MaxFirmwareDSPBands);
            }

            // check if the levels are valid 
            if (((currentLevel == 2) || hashExpMgrLevels.ContainsKey(currentLevel + 1)) &&
                ((newLevel == 2) || hashExpMgrLevels.ContainsKey(newLevel + 1)))
            {
                // Table lookups use level + 1 as the key, so the file's Level attribute is one
                // higher than the position; level 2 needs no lookup.
                if (currentLevel != 2)
                {
                    PopulateDspBands(pta, currentLevel, positionfortheHigherLevel);
                }
                if (newLevel != 2)
                {
                    PopulateDspBands(pta, newLevel, positionfortheLowerLevel);
                }

                // Both default to offsetByBand itself, which is all zeros here, so any transition
                // not listed below, including staying at the same level, yields zeros.
                int[] startPosition = offsetByBand;
                int[] endPosition = offsetByBand;

                // Low to Medium and Medium to Low give the new level's gains minus the current
                // level's. Low or Medium to High give the negated current gains. High to Low or
                // Medium give the new level's gains.
                switch (currentLevel)
                {
                    case ((int)ExperienceManagerLevel.Low):

                        switch (newLevel)
                        {
                            case ((int)ExperienceManagerLevel.Medium):
                                startPosition = positionfortheHigherLevel;
                                endPosition = positionfortheLowerLevel;
                                break;
                            case ((int)ExperienceManagerLevel.High):
                                startPosition = positionfortheHigherLevel;
                                break;
                        }
                        break;
                    case ((int)ExperienceManagerLevel.Medium):

                        switch (newLevel)
                        {
                            case ((int)ExperienceManagerLevel.Low):
                                startPosition = positionfortheHigherLevel;
                                endPosition = positionfortheLowerLevel;
                                break;
                            case ((int)ExperienceManagerLevel.High):
                                startPosition = positionfortheHigherLevel;
                                break;
                        }
                        break;
                    case ((int)ExperienceManagerLevel.High):

                        switch (newLevel)
                        {
                            case ((int)ExperienceManagerLevel.Low):
                                endPosition = positionfortheLowerLevel;
                                break;
                            case ((int)ExperienceManagerLevel.Medium):
                                endPosition = positionfortheLowerLevel;
                                break;
                        }
                        break;
                }
                // Start or end may alias offsetByBand; the result is still correct because each
                // index is read before it is written, e.g. an aliased end gives 0 - start[i].
                for (int i = 0; i < offsetByBand.Length; i++)
                {
                    // NOTE: firmware defines reverse gain. CamM is -1 * firmware gain
                    offsetByBand[i] = endPosition[i] - startPosition[i];
                }
            }
            return offsetByBand;
        }

        /// <summary>
        /// Populates the dsp bands.
        /// </summary>
        /// <param name="pta">Calculated PTA.</param>
        /// <param name="level">ExperienceManagerLevel.</param>
        /// <param name="positions">Position.</param>
        private void PopulateDspBands(double pta, int level, int[] positions)
        {
            // Picks this level's PTA table, finds the best PTA key in it, and fills positions in
            // place from that key's offset string.
            Hashtable htOuter = (Hashtable)hashExpMgrLevels[level + 1];
            string key = FindBestKeyForPTA(pta, htOuter);
            string value = (string)htOuter[key];
            SetDspBandsValueByGainOffsets(positions, value);
        }

        /// <summary>
        /// Locates the key that best fits the PTA provided.
        /// </summary>
        /// <param name="pta">pta value.</param>
        /// <param name="htIndex">PTA to GainOffsets</param>
        /// <returns>Closest matching PTA key.</returns>
        private string FindBestKeyForPTA(double pta, Hashtable htIndex)
        {
            // Chooses the smallest key not below the PTA, falling back to the largest key when
            // every key is below it. For example, keys 30, 50 and 70 give 70 for PTA 55, 30 for
            // PTA 20, and 70 for PTA 80. An empty table yields an empty string.
            int highest = int.MinValue;
            int lowest = int.MaxValue;
            string keyStringHighest = string.Empty;
            string keyStringBest = string.Empty;

            foreach (var k in htIndex.Keys)
            {
                int keyInt = Convert.ToInt32(k, CultureInfo.InvariantCulture);
                if ((pta <= keyInt) && (keyInt <= lowest))
                {
                    lowest = keyInt;
                    keyStringBest = (string)k;
                }

                if (keyInt > highest)
                {
                    highest = keyInt;
                    keyStringHighest = (string)k;
                }
            }

            if (keyStringBest == string.Empty)
            {
                keyStringBest = keyStringHighest;
            }
            return keyStringBest;
        }

        /// <summary>
        /// Sets the dspband value by gain offsets.
        /// </summary>
        /// <param name="positions">Adjustment position.</param>
        /// <param name="gainOffsets">Gain offset values as a comma separated string.</param>
        private void SetDspBandsValueByGainOffsets(int[] positions, string gainOffsets)
        {
            // If we enter this method it should create the File Hashtable, so it is expected not to be null.
            int[] values = gainOffsets.Split(',').Select(n => int.Parse(n.Trim(), CultureInfo.InvariantCulture) / -2).ToArray();

            // Each offset was parsed with the invariant culture and integer-divided by -2,
            // truncating toward zero, e.g. "6" gives -3, "5" gives -2 and "-3" gives 1. The count
            // must equal the positions length, the firmware DSP band count, or
            // InvalidDataException is thrown.
            if (values.Length != positions.Length)
            {
                string message = String.Format(CultureInfo.InvariantCulture, "SetDspBandsValueByGainOffsets values array length {0} does not match expected positions array length {1}", values.Length, positions.Length);
                throw new InvalidDataException(message);
            }

            // Copies into the caller's array, which is how PopulateDspBands fills the array it was
            // given.
            values.CopyTo(positions, 0);
        }

        /// <summary>
        /// Reads the experience level manager file and populates the results into the given <paramref name="hashEML"/> table.
        /// </summary>
        /// <param name="hashEML">Provide a Hashtable to hold the file values.</param>
        /// <param name="dspBandCount">The count of bands used during the search.</param>
        private void ReadExperienceManagerFile(Hashtable hashEML, int dspBandCount)
        {
            string expMgrLevelFile = Path.Combine(SDKAppSettings.ConfigPath, "ExperienceManagerLevel.xml");
            using (XmlTextReader reader = new XmlTextReader(expMgrLevelFile))
            {
                // External resources referenced by the file are not resolved while reading it.
                reader.XmlResolver = null;

                // The file must open with an ExperienceManagerLevel element followed by a Version
                // of exactly "2"; anything else throws InvalidDataException.
                if (!reader.IsStartElement("ExperienceManagerLevel"))
                {
                    throw new InvalidDataException("ExperienceManagerLevel.xml is missing ExperienceManagerLevel node");
                }
                reader.ReadStartElement();

                if (!reader.IsStartElement("Version"))
                {
                    throw new InvalidDataException("ExperienceManagerLevel.xml is missing Version node");
                }
                string versionStr = reader.ReadElementString();
                if (versionStr != "2")
                {
                    throw new InvalidDataException("ExperienceManagerLevel.xml is not version 2");
                }

                // the remaining nodes should just be zero or more HardwareChannels
                reader.Read();
                ReadHardwareChannels(reader, hashEML, dspBandCount);
            }
        }

        private static void ReadHardwareChannels(XmlTextReader reader, Hashtable hashEML, int dspBandCount)
        {
            // Reads consecutive HardwareChannels elements. A block whose Count differs from the
            // DSP band count is skipped by moving to its next sibling, and a missing Count
            // converts to 0. If two blocks match, their repeated Level keys make Hashtable.Add
            // throw.
            while (reader.IsStartElement("HardwareChannels"))
            {
                int channelCount = Convert.ToInt32(reader.GetAttribute("Count"), CultureInfo.InvariantCulture);
                if (channelCount != dspBandCount)
                {
                    reader.ReadToNextSibling("HardwareChannels");
                }
                else
                {
                    reader.Read();
                    reader.MoveToContent();
                    ReadLevelSettings(reader, hashEML);
                }
            }
        }

        /// <summary>
        /// Walks LevelSettings, then each LevelSetting with a Level attribute, then its
        /// GainOffsetItem elements with PTA and GainOffsets attributes; any missing attribute
        /// throws ArgumentNullException.
        /// </summary>
        private static void ReadLevelSettings(XmlTextReader reader, Hashtable hashEML)
        {
            while (reader.IsStartElement("LevelSettings"))
            {
                reader.Read();
                while (reader.IsStartElement("LevelSetting"))
                {
                    string levelStr = reader.GetAttribute("Level");
                    if (levelStr == null)
                    {
                        throw new ArgumentNullException("levelStr", "ReadLevelSettings LevelSetting is missing Level attribute");
                    }
                    // Level is stored as an int key, so lookups with an int level + 1 match it.
                    int level = XmlConvert.ToInt32(levelStr);

                    reader.Read();
                    Hashtable htGainOffset = new Hashtable();

                    while (reader.IsStartElement("GainOffsetItem"))
                    {
                        string pta = reader.GetAttribute("PTA");
                        if (pta == null)
                        {
                            throw new ArgumentNullException("pta", "ReadLevelSettings GainOffsetItem is missing PTA attribute");
                        }
                        string gainOffsets = reader.GetAttribute("GainOffsets");
                        if (gainOffsets == null)
                        {
                            throw new ArgumentNullException("gainOffsets", "ReadLevelSettings GainOffsetItem is missing GainOffsets attribute");
                        }
                        // PTA keys stay strings and FindBestKeyForPTA converts them to integers at
                        // lookup; a repeated PTA within one level makes Hashtable.Add throw.
                        htGainOffset.Add(pta, gainOffsets);
                        reader.Read();
                        reader.MoveToContent();
                    }
                    hashEML.Add(level, htGainOffset);
                    // End tags are consumed only when the reader sits on one, closing the
                    // LevelSetting here and the LevelSettings below before the loops test for the
                    // next start element.
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.ReadEndElement();
                        reader.MoveToContent();
                    }
                }
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    reader.ReadEndElement();
                    reader.MoveToContent();
                }
            }
        }

        #endregion //calculating offset

        /// <summary>
        /// Succeeds only if the source implements ISwapFitAction and its PushPositionInto reports
        /// success; otherwise the result is false.
        /// </summary>
        public virtual bool TrySwapFitPosition(IAdjustment sourceAdjustment)
        {
            var sourceSwapFitAdj = sourceAdjustment as ISwapFitAction;
            return sourceSwapFitAdj != null && sourceSwapFitAdj.PushPositionInto(this);
        }

        /// <summary>
        /// TrySwapFitPosition from another instance of this class therefore returns false unless a
        /// subclass overrides this.
        /// </summary>
        public virtual bool PushPositionInto(IAdjustment destinationAdjustment)
        {
            // Do nothing as EML does not exist in Cam-L-yo.
            return false;
        }
    }
}
