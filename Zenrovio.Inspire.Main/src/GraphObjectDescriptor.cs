using System.Linq;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Attached as a graph object's Tag to give its legend position. Lower values appear earlier in
    /// the legend.
    /// </summary>
    public class GraphObjectDescriptor
    {
        private int m_legendSortingOrder;

        public GraphObjectDescriptor(int legendSortOrder)
        {
            m_legendSortingOrder = legendSortOrder;
        }

        public int LegendSortingOrder
        {
            get { return m_legendSortingOrder; }
        }

        /// <summary>
        /// The values are spaced apart so new entries can be inserted between groups without
        /// renumbering. Only relative order matters. Values such as MultilevelCurveBase are
        /// starting points that callers may offset, so the gaps after them should be kept free.
        /// </summary>
        public struct LegendSortOrder
        {
            // safe (i.e. inaccurate) points
            public const int MaximumOutputCurve = 0;

            // general target
            public const int LoudTargetCurve = 10;
            public const int LoudResponseCurve = 20;

            public const int AverageTargetCurve = 30;
            public const int AverageResponseCurve = 40;

            public const int SoftTargetCurve = 50;
            public const int SoftResponseCurve = 60;

            public const int MultilevelCurveBase = 70;

            public const int LoudInputStimulusCurve = 80;
            public const int AverageInputStimulusCurve = 90;
            public const int SoftInputStimulusCurve = 100;
            public const int MulticurveInputStimulusCurve = 110;

            public const int FrequencyTranslationRange = 130;

            // hearing loss
            public const int ThresholdCurve = 150;
            public const int UCLCurve = 155;
            public const int UCLPredictedCurve = 156;
            public const int BoneThresholdCurve = 160;
            public const int IndicatorDropPointCurve = 165;

            public const int RealTimeDataCurve = 170;

            // matrix regions
            public const int MaxOutputAdjustmentRegion = 190;
            public const int LoutTargetRegion = 195;
            public const int LoudAdjustmentRegion = 200;
            public const int AverageTargetRegion = 205;
            public const int BandAdjustmentRegion = 210;
            public const int SoftTargetRegion = 215;
            public const int SoftAdjustmentRegion = 220;
            public const int RealTimeDataRegion = 230;

            // manual directionality
            public const int DirectionalityCurve = 240;

            // FDA warning region
            public const int FDAWarningRegion = 250;

            // Speech spectrum region
            public const int SpeechSpectrumRegion = 260;

            // Max Stable Gain (MSG) determination test-specific points
            // These curves are displayed in color order from Blue->Yello->Orange->Red

            // Full On Gain Curve (at band 30)
            public const int MSG_FullOnGainCurve = 1000;

            // Directional and Omni Test result curves
            public const int MSG_MaxStableGain_OmniCurve = 1010;
            public const int MSG_MaxStableGain_DirectionalCurve = 1020;

            // Threshold Kneepoint Gain Curve (at band 30)
            public const int MSG_ThresholdKneepointGainCurve = 1030;

            // Max stable gain curve dependencies
            public const int MSG_MaximumOutputCurve = 1040;
            public const int MSG_LoudResponseCurve = 1050;
            public const int MSG_AverageResponseCurve = 1060; // hidden
            public const int MSG_SoftResponseCurve = 1070;  // hidden

            // MSG Feedback Region
            public const int MSG_PotentialFeedbackRegion = 1200;

            //Feature Lab Fitting Accuracy
            public const int RealEarMeasuredCurve = 2000;
            public const int RealEarAverageCurve = 2010;
            public const int RealEarCustomCurve = 2020;

            // RealEar Fitting Accuracy Region
            public const int RealEarFittingAccuracyRegion = 2200;

            //Other Settings
            public const int Exclude = int.MaxValue;
        }
    }
}
