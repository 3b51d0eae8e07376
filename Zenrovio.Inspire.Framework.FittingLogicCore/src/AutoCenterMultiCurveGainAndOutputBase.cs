/*
 * Computes one ear's 100-unit y window from a single curve: the one at the active memory index of
 * a MulticurveCurves object. The target argument is ignored, and there is no separate rules step
 * in this class.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public abstract class AutoCenterMultiCurveGainAndOutputBase : AutoCenterBase
    {
        public AutoCenterMultiCurveGainAndOutputBase()
        {
            // N/A
        }

        /// <summary>
        /// displayCurves must be a MulticurveCurves; otherwise the as cast yields null and the
        /// indexer throws. activeMemoryIndex must be a valid index into it.
        /// </summary>
        public override void CalculateAutoCenter(Target target, IModelCurves displayCurves, int activeMemoryIndex)
        {
            var multicurveCurves = displayCurves as MulticurveCurves;
            var displayCurve = multicurveCurves[activeMemoryIndex];
            int minimumTarget500Test1000Test = int.MaxValue;
            int maximumTarget500Test1000Test = int.MinValue;
            for (int i = 0; i < displayCurve.Count; i++)
            {
                maximumTarget500Test1000Test = System.Math.Max(maximumTarget500Test1000Test, System.Convert.ToInt32(displayCurve.GetByIndex(i)));
                int localKey = System.Convert.ToInt32(displayCurve.GetKey(i));
                // The minimum is taken only from the 125 and 6000 keys. If neither key is present,
                // the minimum falls back to the maximum after the loop.
                if (localKey == 125 || localKey == 6000)
                {
                    minimumTarget500Test1000Test = System.Math.Min(minimumTarget500Test1000Test, System.Convert.ToInt32(displayCurve.GetByIndex(i)));
                }
            }
            if (minimumTarget500Test1000Test == int.MaxValue)
            {
                minimumTarget500Test1000Test = maximumTarget500Test1000Test;
            }
            // Example: maximum 80 and minimum 40 give (100 - 40) / 2 = 30 and a midpoint of (80 +
            // 40) / 2 = 60, so RoundToNearest10(60) = 60 is added to 30, and 90 is rounded and
            // validated as the top. When neither key is present the span is 0, so the top is 50
            // above the rounded maximum.
            m_YAxisMax = EnsureValidYAxisMax(RoundToNearest10(((100 - (maximumTarget500Test1000Test - minimumTarget500Test1000Test)) / 2) + RoundToNearest10((maximumTarget500Test1000Test + minimumTarget500Test1000Test) / 2)));
            m_YAxisMin = (m_YAxisMax - 100);
        }
    }
}
