/*
 * XML-serializable tables of acclimatization gain data, with lookups into them.
 * AutoAcclimatizationGainOffsets nests channel counts, then start levels, then PTA entries, each
 * holding a comma-separated list of offsets. SpecificGainOffsets walks that path, and GetAllPTAs
 * lists the PTAs at one level. AutoAcclimatizationGainIncrements keys comma-separated increment
 * lists by a total offset. Numeric attributes are exposed as int or double but kept as
 * invariant-culture strings behind each property.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.AutoAcclimatization
{
	[XmlRoot]     
	public class AutoAcclimatizationGainOffsets
	{
        private string versionField;

        private ChannelItem[] channelsField;

        [XmlElement]
        public string Version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }


        [XmlElement]
        public ChannelItem[] Channels
        {
            get
            {
                return this.channelsField;
            }
            set
            {
                this.channelsField = value;
            }
        }

        /// <summary>
        /// Returns the parsed offsets of the first matching channel, level and PTA entry, or a new
        /// 16-element array of zeros if any of the three lookups misses. A hit returns as many
        /// values as the stored list holds, which need not be 16. Channels, LevelSetting and
        /// GainOffsetItem must be non-null, since Where throws on a null source.
        /// </summary>
        public double[] SpecificGainOffsets(int channelCount, int startLevel, int PTA)
        {
            double[] specificGainOffsets = new double[16];
            ChannelItem channelItem = this.Channels.Where(x => x.Count == channelCount).FirstOrDefault();
            if (channelItem != null)
            {
                LevelSettingItem levelSettingItem = channelItem.LevelSetting.Where(x => x.Level == startLevel).FirstOrDefault();
                if (levelSettingItem != null)
                {
                    GainOffsetItem gainOffsetItem = levelSettingItem.GainOffsetItem.Where(x => x.PTA == PTA).FirstOrDefault();
                    if (gainOffsetItem != null)
                    {
                        specificGainOffsets = gainOffsetItem.ParsedGainOffsets;
                    }
                }
            }
            return specificGainOffsets;
        }

        /// <summary>
        /// Returns the PTAs in stored order, duplicates included, or an empty list when the channel
        /// count or start level is absent.
        /// </summary>
        public List<int> GetAllPTAs(int channelCount, int startLevel)
        {
            List<int> ptasInAutoacclimatizationGainOffsetSetting = new List<int>();
            ChannelItem channelItem = this.Channels.Where(x => x.Count == channelCount).FirstOrDefault();
            if (channelItem != null)
            {
                LevelSettingItem levelSettingItem = channelItem.LevelSetting.Where(x => x.Level == startLevel).FirstOrDefault();
                if (levelSettingItem != null)
                {
                    ptasInAutoacclimatizationGainOffsetSetting.AddRange(levelSettingItem.ParsedPTAs);
                }
            }
            return ptasInAutoacclimatizationGainOffsetSetting;
        }
    }

	[XmlType]     
    public class ChannelItem
    {
        private LevelSettingItem[] levelSettingField;

        private string countField;

        [XmlElement]
        public LevelSettingItem[] LevelSetting
        {
            get
            {
                return this.levelSettingField;
            }
            set
            {
                this.levelSettingField = value;
            }
        }

        /// <summary>
        /// Converts the stored string on every read. An absent value reads as 0 because
        /// Convert.ToInt32 maps a null string to 0, and non-numeric text throws FormatException.
        /// </summary>
        [XmlAttribute]
        public int Count
        {
            get
            {
                return Convert.ToInt32(this.countField, CultureInfo.InvariantCulture);
            }
            set
            {
                this.countField = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

    }

	[XmlType]     
	public class LevelSettingItem
	{
        private GainOffsetItem[] gainOffsetItemField;

        private string levelField;

        [XmlElement]
        public GainOffsetItem[] GainOffsetItem
        {
            get
            {
                return this.gainOffsetItemField;
            }
            set
            {
                this.gainOffsetItemField = value;
            }
        }

        [XmlAttribute]
        public int Level
        {
            get
            {
                return Convert.ToInt32(this.levelField, CultureInfo.InvariantCulture);
            }
            set
            {
                this.levelField = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Collects the PTA of each GainOffsetItem in order and throws if GainOffsetItem is null.
        /// </summary>
        [XmlIgnore]
        public int[] ParsedPTAs
        {
            get
            {
                return this.GainOffsetItem.Select(x => x.PTA).ToArray();
            }
        }
    }

	[XmlType]     
    public class GainOffsetItem
    {
        private string pTAField;

        private string gainOffsetsField;

        [XmlAttribute]
        public int PTA
        {
            get
            {
                return Convert.ToInt32(this.pTAField, CultureInfo.InvariantCulture);
            }
            set
            {
                this.pTAField = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        [XmlAttribute]
        public string GainOffsets
        {
            get
            {
                return this.gainOffsetsField;
            }
            set
            {
                this.gainOffsetsField = value;
            }
        }

        /// <summary>
        /// Splits on commas and parses each part as an invariant-culture double, so "1.5,-2,0"
        /// gives 1.5, -2 and 0. An empty part throws FormatException, and a null GainOffsets throws
        /// when Split is called.
        /// </summary>
        [XmlIgnore]
        public double[] ParsedGainOffsets
        {
            get
            {
                return this.GainOffsets.Split(new char[] { ',' }).Select(x => Convert.ToDouble(x, CultureInfo.InvariantCulture)).ToArray();
            }
        }

    }

    [XmlRoot]     
	public class AutoAcclimatizationGainIncrements
	{
        private string versionField;

        private AdaptationPlanItem[] adaptationPlanField;

        [XmlElement]
        public string Version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        [XmlElement]
        public AdaptationPlanItem[] AdaptationPlan
        {
            get
            {
                return this.adaptationPlanField;
            }
            set
            {
                this.adaptationPlanField = value;
            }
        }

        /// <summary>
        /// Matches TotalOffset by exact double equality, so 2.0 finds an entry stored as "2" but
        /// 2.0000001 does not. With no match it returns 16 zeros.
        /// </summary>
        public double[] SpecificGainIncrements(double totalGainOffset)
        {
            double[] specificGainIncrements = new double[16];

            AdaptationPlanItem adaptationPlanItem = this.AdaptationPlan.FirstOrDefault(x => x.TotalOffset == totalGainOffset);
            if (adaptationPlanItem != null)
            {
                specificGainIncrements = adaptationPlanItem.ParsedGainIncrements;

            }
            return specificGainIncrements;
        }
    }


    [XmlType]     
	public class AdaptationPlanItem
	{
        private string totalOffsetField;

        private string gainIncrementsForSixStepsField;

        /// <summary>
        /// Kept as invariant-culture text, so a stored "1.5" reads as 1.5 whatever decimal
        /// separator the current culture uses.
        /// </summary>
        [XmlAttribute]
        public double TotalOffset
        {
            get
            {
                return Convert.ToDouble(this.totalOffsetField, CultureInfo.InvariantCulture);
            }
            set
            {
                this.totalOffsetField = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        [XmlAttribute]
        public string GainIncrementsForSixSteps
        {
            get
            {
                return this.gainIncrementsForSixStepsField;
            }
            set
            {
                this.gainIncrementsForSixStepsField = value;
            }
        }


        /// <summary>
        /// Uses the same comma parsing as ParsedGainOffsets; the number of values is whatever the
        /// string holds.
        /// </summary>
        [XmlIgnore]
        public double[] ParsedGainIncrements
        {
            get
            {
                return this.GainIncrementsForSixSteps.Split(new char[] { ',' }).Select(x => Convert.ToDouble(x, CultureInfo.InvariantCulture)).ToArray();
            }
        }

    }
}
