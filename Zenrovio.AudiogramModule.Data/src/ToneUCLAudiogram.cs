using System.Xml;

namespace Zenrovio.AudiogramModule.Data
{
    /// <summary>
    /// Pure tone uncomfortable level curve; built like ToneMCLAudiogram.
    /// </summary>
    public class ToneUCLAudiogram : PureToneAudiogram
    {
        #region Constructors

        public ToneUCLAudiogram(MeasuringCondition measCond)
            : base(measCond)
        {
            // Side comes from output 1, the tested ear; anything but ACL counts as Right.
            Side = MeasCond.SignalOutput1 == SignalOutput.ACL ? Side.Left : Side.Right;
            CurveType = PureToneAudiogramType.UCL;
        }

        #endregion Constructors

        #region Properties & Methods

        public override XmlElement CurveAsXml(XmlDocument doc)
        {
            return CurveAsXml(doc, "ToneUCLAudiogram");
        }

        /// <summary>
        /// UCL curves hold one intensity, so Intensity2 is cleared to -32767, as for MCL curves.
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
