/*
 * Speech audiogram whose type (SRT, MCL, UCL or WR) is fixed at construction and chooses its XML
 * element name. New results are copied into the single inherited point instead of replacing it.
 */
using System.Xml;

namespace Zenrovio.AudiogramModule.Data
{
    /// <summary>
    /// Summary description for SpeechAudiometryAudiogram.
    /// </summary>
    public class SpeechAudiometryAudiogram : SpeechAudiogramBase
    {
        #region Fields

        private SpeechAudiogramType m_type;

        #endregion Fields

        #region Constructors

        public SpeechAudiometryAudiogram(SpeechAudiogramType audiogramType, MeasuringCondition measCond)
            : base(measCond)
        {
            m_type = audiogramType;
        }

        #endregion Constructors

        #region Public Properties & Methods

        public override SpeechAudiogramType AudiogramType
        {
            get { return m_type; }
        }

        /// <summary>
        /// Copies the four values into the existing point so its hookup stays intact. Each value
        /// that actually differs raises SpeechPointChanged, so one call can raise up to four
        /// SpeechAudiogramChanged events. Arguments that are not a SpeechPoint are ignored.
        /// </summary>
        public override void AddPoint(object point)
        {
            SpeechPoint speechPoint = point as SpeechPoint;
            if (speechPoint != null)
            {
                Point.Intensity1 = speechPoint.Intensity1;
                Point.Intensity2 = speechPoint.Intensity2;
                Point.Words = speechPoint.Words;
                Point.ScorePct = speechPoint.ScorePct;
            }
        }

        /// <summary>
        /// Maps the type to an element name; for example SRT gives "SpeechSRTAudiogram".
        /// </summary>
        public override XmlElement CurveAsXml(XmlDocument doc)
        {
            XmlElement curve = null;

            switch (m_type)
            {
                case SpeechAudiogramType.MCL:

                    curve = CurveAsXml(doc, "SpeechMCLAudiogram");

                    break;

                case SpeechAudiogramType.UCL:

                    curve = CurveAsXml(doc, "SpeechUCLAudiogram");

                    break;

                case SpeechAudiogramType.SRT:

                    curve = CurveAsXml(doc, "SpeechSRTAudiogram");

                    break;
            }

            return curve;
        }

        #endregion Public Properties & Methods
    }
}
