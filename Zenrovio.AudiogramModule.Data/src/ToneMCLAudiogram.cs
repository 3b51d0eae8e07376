/*
 * Tone curve of type MCL that takes its side from its measuring condition and keeps only one
 * intensity per point.
 */
using System.Xml;

namespace Zenrovio.AudiogramModule.Data
{
    /// <summary>
    /// Summary description for ToneMCLAudiogram.
    /// </summary>
    public class ToneMCLAudiogram : PureToneAudiogram
    {
        #region Constructors

        public ToneMCLAudiogram(MeasuringCondition measCond)
            : base(measCond)
        {
            // The side is Left only when SignalOutput1 is ACL, and any other output gives Right.
            // CreateToneMCLAudiogram puts ACL first for the left side, so the two agree.
            Side = MeasCond.SignalOutput1 == SignalOutput.ACL ? Side.Left : Side.Right;
            CurveType = PureToneAudiogramType.MCL;
        }

        #endregion Constructors

        #region Properties & Methods

        public override XmlElement CurveAsXml(XmlDocument doc)
        {
            return CurveAsXml(doc, "ToneMCLAudiogram");
        }

        /// <summary>
        /// Sets Intensity2 to -32767 on the caller's own TonePoint before passing it on, so the
        /// caller's object changes too; a point passed with Intensity2 of 40 comes back holding
        /// -32767. A null argument, or one that is not a TonePoint, goes to the base unchanged.
        /// </summary>
        public override void AddPoint(object point)
        {
            TonePoint tonePoint = point as TonePoint;

            if (tonePoint != null)
            {
                tonePoint.Intensity2 = -32767;
            }
            base.AddPoint(point);
        }

        #endregion Properties & Methods
    }
}
