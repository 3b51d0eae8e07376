// Stand-in for the office host's audiometric-data library (classes of the HIMSA audiometric standard XML), which no registry serves: the audiogram classes the callers read, filled from the standard's XML by XmlSerializer.
using System.IO;
using System.Xml.Serialization;

namespace AudioDataStandard
{
    public enum SignalOutput_Type
    {
        LeftEar,
        RightEar,
        LeftBone,
        RightBone
    }

    public enum PointStatus_Type
    {
        Normal,
        NoResponse
    }

    public class AudioMetricMeasurementConditions_Type
    {
        public SignalOutput_Type StimulusSignalOutput { get; set; }
    }

    public class TonePoints_Type
    {
        public int StimulusFrequency { get; set; }
        public double StimulusLevel { get; set; }
        public PointStatus_Type TonePointStatus { get; set; }
    }

    public class HIMSAAudiometricStandardToneThresholdAudiogram
    {
        public AudioMetricMeasurementConditions_Type AudMeasurementConditions { get; set; }

        [XmlElement("TonePoints")]
        public TonePoints_Type[] TonePoints { get; set; }
    }

    public class HIMSAAudiometricStandardUncomfortableLevel
    {
        public AudioMetricMeasurementConditions_Type AudMeasurementConditions { get; set; }

        [XmlElement("TonePoints")]
        public TonePoints_Type[] TonePoints { get; set; }
    }

    [XmlRoot("HIMSAAudiometricStandard")]
    public class HIMSAAudiometricStandard
    {
        [XmlElement("ToneThresholdAudiogram")]
        public HIMSAAudiometricStandardToneThresholdAudiogram[] ToneThresholdAudiogram { get; set; }

        [XmlElement("UncomfortableLevel")]
        public HIMSAAudiometricStandardUncomfortableLevel[] UncomfortableLevel { get; set; }

        [XmlElement(DataType = "base64Binary")]
        public byte[] PrivateAudiogramData { get; set; }
    }

    public static class AudiogramUtils
    {
        /// <summary>Reads an audiometric-standard XML document; null or empty text gives null.</summary>
        public static HIMSAAudiometricStandard DeSerializeStringToAudiometricData(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }

            using (StringReader reader = new StringReader(xml))
            {
                return (HIMSAAudiometricStandard)new XmlSerializer(typeof(HIMSAAudiometricStandard)).Deserialize(reader);
            }
        }
    }
}
