/*
 * Holds one row of acoustic plumbing data as a struct of public fields with no logic beyond a
 * short text form, so assigning or passing it copies every field value.
 */
using System.Globalization;

namespace Zenrovio.Hia.Engineering
{
    /// <summary>
    /// An object representation of a row in the AcousticPlumbingItem database table.
    /// </summary>
    public struct AcousticPlumbingItem
    {
        public int Id;
        public string Description;
        public int ModelMeasurementSet;
        public bool HasAdrsData;
        public int AdrsModelMeasurementSet;
        public uint MdaIndex;
        public int EarhookAndFilterValue;
        public AcousticPlumbingIconType Icon;
        public bool IsFittingDefault;
        public bool IsPediatricFittingDefaultGroup1;
        public bool IsPediatricFittingDefaultGroup2;
        public bool IsPediatricFittingDefaultGroup3;
        public bool IsMfgDefault;
        public bool IsCategoryDefault;
        public bool IsOccluded;
        public int DisplayOrder;
        public string StringKey;
        public int AcousticPlumbingItemCategory;
        public string CategoryStringKey;
        public bool IsThinTube;
        public bool SupportsIntegratedRealEarMeasurements;
        public AcousticPlumbingOcclusionType OcclusionType;
        public string ParameterSetXml;
        public AcousticPlumbingConnector Connector;

        public override string ToString()
        {
            // Only Id and ModelMeasurementSet appear, formatted with the invariant culture so the
            // text does not vary with machine locale; Id 7 with set 3 gives "ID = 7, MMS = 3".
            return "ID = " + Id.ToString(CultureInfo.InvariantCulture) + ", MMS = " + ModelMeasurementSet.ToString(CultureInfo.InvariantCulture);
        }
    }
}
