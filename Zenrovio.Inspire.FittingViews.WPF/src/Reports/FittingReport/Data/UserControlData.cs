/*
 * One labelled report row that stores right, ear-to-ear and left entries in one fixed three-slot
 * list, so the list serializes as a single array.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data
{
    public class UserControlData
    {
        public UserControlData()
        {
            // The constructor fills all three slots, because the accessors below index positions
            // 0, 1 and 2 directly.
            RightEarToEarAndLeftData = new List<LabelAndValue>
            {
                new LabelAndValue(),
                new LabelAndValue(),
                new LabelAndValue()
            };
        }

        [XmlAttribute]
        public string Label { get; set; }
        [XmlArray("UserControlData.RightEarToEarAndLeftData")]
        public List<LabelAndValue> RightEarToEarAndLeftData { get; set; }

        /// <summary>
        /// Slot 0 is right, 1 is ear-to-ear and 2 is left. A list shorter than three entries makes
        /// these accessors throw ArgumentOutOfRangeException.
        /// </summary>
        [XmlIgnore]
        public LabelAndValue RightData { get { return RightEarToEarAndLeftData[0]; } set { RightEarToEarAndLeftData[0] = value; } }
        [XmlIgnore]
        public LabelAndValue EarToEarData { get { return RightEarToEarAndLeftData[1]; } set { RightEarToEarAndLeftData[1] = value; } }
        [XmlIgnore]
        public LabelAndValue LeftData { get { return RightEarToEarAndLeftData[2]; } set { RightEarToEarAndLeftData[2] = value; } }
    }
}
