using System;
using System.Xml;

namespace Zenrovio.AudiogramModule.Data
{
    /// <summary>
    /// Pure tone threshold curve (air, bone, sound field or aided sound field). Keeps the pure tone
    /// average of the 500, 1000 and 2000 Hz thresholds and reports when it changes.
    /// </summary>
    public class ToneTHRAudiogram : PureToneAudiogram
    {
        #region Fields

        /// <summary>
        /// -32767 while any of the three frequencies has no threshold.
        /// </summary>
        private short m_pureToneAverage = -32767;

        #endregion Fields

        #region Events

        public event PureToneAverageChangedEventHandler PureToneAverageChanged;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Curve type and side are read back from the outputs that SessionData sets for each kind:
        /// AC for air, BC for bone, FF for sound field (aided when condition 1 is Aided). Output 1
        /// is the tested ear.
        /// </summary>
        public ToneTHRAudiogram(MeasuringCondition measCond)
            : base(measCond)
        {
            switch (MeasCond.SignalOutput1)
            {
                case SignalOutput.BCL:
                case SignalOutput.BCR:
                    CurveType = PureToneAudiogramType.Bone;
                    break;

                case SignalOutput.FFL:
                case SignalOutput.FFR:
                    CurveType = MeasCond.Condition1 == Condition.Aided ? PureToneAudiogramType.SFA : PureToneAudiogramType.SF;
                    break;

                default:
                    CurveType = PureToneAudiogramType.Air;
                    break;
            }

            Side = (MeasCond.SignalOutput1 == SignalOutput.ACL ||
                    MeasCond.SignalOutput1 == SignalOutput.BCL ||
                    MeasCond.SignalOutput1 == SignalOutput.FFL) ? Side.Left : Side.Right;
        }

        #endregion Constructors

        #region Properties & Methods

        public override XmlElement CurveAsXml(XmlDocument doc)
        {
            return CurveAsXml(doc, "ToneTHRAudiogram");
        }

        /// <summary>
        /// Average of the 500, 1000 and 2000 Hz thresholds, rounded to whole dB; the event is
        /// raised only when the value changes.
        /// </summary>
        protected override void CalculatePureToneAverage()
        {
            short intensity500 = GetIntensityForPoint(500);
            short intensity1000 = GetIntensityForPoint(1000);
            short intensity2000 = GetIntensityForPoint(2000);
            short average = -32767;

            if (intensity500 != -32767 && intensity1000 != -32767 && intensity2000 != -32767)
            {
                average = (short)Math.Round((intensity500 + intensity1000 + intensity2000) / 3.0);
            }

            if (average != m_pureToneAverage)
            {
                m_pureToneAverage = average;
                OnPureToneAverageChanged(new PureToneAverageEventArgs(CurveType, Side, average));
            }
        }

        protected virtual void OnPureToneAverageChanged(PureToneAverageEventArgs e)
        {
            if (PureToneAverageChanged != null)
            {
                PureToneAverageChanged(this, e);
            }
        }

        #endregion Properties & Methods
    }

    public class PureToneAverageEventArgs : System.EventArgs
    {
        private PureToneAudiogramType m_curveType;
        private Side m_side;
        private short m_pureToneAverage;

        public PureToneAverageEventArgs(PureToneAudiogramType curveType, Side side, short pureToneAverage)
        {
            m_curveType = curveType;
            m_side = side;
            m_pureToneAverage = pureToneAverage;
        }

        public PureToneAudiogramType CurveType
        {
            get { return m_curveType; }
        }

        public Side Side
        {
            get { return m_side; }
        }

        /// <summary>
        /// Average in dB, or -32767 when it cannot be formed.
        /// </summary>
        public short PureToneAverage
        {
            get { return m_pureToneAverage; }
        }
    }
}
