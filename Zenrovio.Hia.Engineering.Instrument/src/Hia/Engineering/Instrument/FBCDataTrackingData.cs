/*
 * Holds one serializable snapshot of filter and gain data. It stores a bulk delay, a
 * directionality mode, sub-band filter coefficients, per-memory digital gains, a noise generator
 * level, impulse response vectors and validity flags, plus gain arrays for each mode with MSG off
 * and on, each with and without the FOG limit. No lengths are fixed here, so producer and reader
 * must agree on array sizes.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class FBCDataTrackingData
    {
        /// <summary>
        /// A public field, so XmlSerializer writes it. It starts at 2 on construction and is
        /// overwritten by whatever a deserialized document holds.
        /// </summary>
        public int Version = 2;

        public FBCDataTrackingData()
        {
        }

        public double BulkDelay { get; set; }

        public DirectionalityMode SubBandDirectionalityMode { get; set; }

        public double[][] SubBandFilterCoefficients { get; set; }

        public double[] OmniMSGOff { get; set; }

        public double[] OmniMSGOn { get; set; }

        public double[] DirMSGOff { get; set; }

        public double[] DirMSGOn { get; set; }

        public double[] HFDirMSGOff { get; set; }

        public double[] HFDirMSGOn { get; set; }

        public double[] OmniMSGOffFOGLimitOn { get; set; }

        public double[] OmniMSGOnFOGLimitOn { get; set; }

        public double[] DirMSGOffFOGLimitOn { get; set; }

        public double[] DirMSGOnFOGLimitOn { get; set; }

        public double[] HFDirMSGOffFOGLimitOn { get; set; }

        public double[] HFDirMSGOnFOGLimitOn { get; set; }

        public double[][] DigitalGainPerMemory { get; set; }

        public double NoiseGeneratorLevel { get; set; }

        public float[][] ImpulseResponseVectors { get; set; }

        public bool[] ValidityFlags { get; set; }

        /// <summary>
        /// The XmlEnum names equal the member names, so serialized text is "Omni" or "Directional";
        /// renaming a member keeps the stored text.
        /// </summary>
        public enum DirectionalityMode
        {
            [XmlEnum(Name="Omni")]
            Omni = 0,
            [XmlEnum(Name="Directional")]
            Directional = 1
        }
    }
}
