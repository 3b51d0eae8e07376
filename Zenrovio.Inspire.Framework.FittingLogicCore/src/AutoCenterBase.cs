using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public abstract class AutoCenterBase
    {
        public const int MAXIMUM_Y_AXIS = 150;
        public const int MINIMUM_Y_AXIS = 0;
        public const int Y_GRID_SPAN = 100;
        protected int m_YAxisMax = 100;
        protected int m_YAxisMin;

        public abstract void CalculateAutoCenter(Target target, IModelCurves displayCurves, int activeMemoryIndex);

        /// <summary>
        ///   Constructor
        /// </summary>
        public AutoCenterBase()
        {
        }

        protected int RoundToNearest10(int valueToRound)
        {
            // Rounds half up, to the nearest multiple of 10 for values of -5 or more: 44 gives 40
            // and 45 gives 50. With C# remainder on lower negatives, -16 gives -20 but -15 gives
            // -10.
            return valueToRound + 5 - (valueToRound + 5) % 10;
        }

        protected int RoundDownToNearest10(int valueToRound)
        {
            // For non-negative values: 47 gives 40. Negative values round toward zero, so -7 gives
            // 0.
            return valueToRound - valueToRound % 10;
        }

        protected int RoundUpToNearest10(int valueToRound)
        {
            // Always adds a step, even when the value is already a multiple of 10: 47 gives 50,
            // but 50 gives 60.
            return valueToRound + 10 - valueToRound % 10;
        }

        protected int EnsureValidYAxisMax(int calculatedYAxisMax)
        {
            int validYAxisMax = calculatedYAxisMax;

            // The ceiling check comes first: a max above YAxisCeiling is clamped to it, and only
            // otherwise is the floor checked. With the defaults, max 170 gives 150 and max 60
            // gives 100.
            if (calculatedYAxisMax > YAxisCeiling)
            {
                validYAxisMax = YAxisCeiling;
            }
            else if (calculatedYAxisMax - YGridSpan < YAxisFloor)
            {
                validYAxisMax = YAxisFloor + YGridSpan;
            }

            return validYAxisMax;
        }

        protected int EnsureValidYAxisMin(int calculatedYAxisMin)
        {
            // Moves the min up to a max, clamps that, then moves back down. With the defaults, min
            // 80 gives max 180, clamped to 150, so min 50; min -20 gives 80, raised to 100, so min
            // 0.
            return EnsureValidYAxisMax(calculatedYAxisMin + YGridSpan) - YGridSpan;
        }

        /// <summary>
        ///   This property retrieves the Auto Center Ceiling
        /// </summary>
        public virtual int YAxisCeiling
        {
            get { return MAXIMUM_Y_AXIS; }
        }

        /// <summary>
        ///   This property retrieves the Auto Center Floor
        /// </summary>
        public virtual int YAxisFloor
        {
            get { return 0; }
        }

        /// <summary>
        ///   This property retrieves the Auto Center grid span
        /// </summary>
        public virtual int YGridSpan
        {
            get { return Y_GRID_SPAN; }
        }

        /// <summary>
        ///   This property retrieves the Auto Center Floor
        /// </summary>
        public int YAxisMin
        {
            get { return m_YAxisMin; }
        }

        /// <summary>
        ///   This property retrieves the Auto Center Ceiling
        /// </summary>
        public int YAxisMax
        {
            get { return m_YAxisMax; }
        }

        /// <summary>
        ///   This function calculates the Y Axis min and max for the graph.
        /// </summary>
        /// <param name = "softTargetCurve">The soft target curve</param>
        /// <param name = "loudTargetCurve">The loud target curve</param>
        /// <param name = "displayCurves">Gain and (MPO) output curves</param>
        /// <param name = "activeMemoryIndex">The memory index</param>
        public virtual void CalculateAutoCenter(Curve softTargetCurve, Curve loudTargetCurve, IModelCurves displayCurves, int activeMemoryIndex)
        {
        }

        public virtual void ApplyRules(AutoCenterResponseVisibilityCriteria responseVisibilityCriteria)
        {
        }

        /// <summary>
        /// 	This function calculates the Y Max calibrated across a binaural target. This logic has been modified to make sure that the Y Axis is calibrated appropriately for binaural targets.
        /// </summary>
        /// <param name="responseVisibilityCriteria">Criteria to control which curves are visible</param>
        /// <param name="otherSideAutoCenter">The AutoCenter for the other ear</param>
        public virtual void NegotiateAutoCenter(AutoCenterResponseVisibilityCriteria responseVisibilityCriteria, AutoCenterBase otherSideAutoCenter)
        {
        }


        /// <summary>
        ///   This function calculates the Y Max calibrated across a binaural target. This logic has been modified to make sure that the Y Axis is calibrated appropriately for binaural targets.
        /// </summary>
        /// <param name = "otherSideAutoCenter">The AutoCenter for the other ear</param>
        public virtual void NegotiateAutoCenter(AutoCenterBase otherSideAutoCenter)
        {
            if (m_YAxisMax != otherSideAutoCenter.m_YAxisMax)
            {
                // Averages both maxima, rounds to 10, and applies the result to both ears, each
                // keeping one grid span: 120 and 95 give 107, rounded to 110, so both ears show 10
                // to 110. The result is not clamped to the ceiling or floor.
                int calculatedYAxisMax = RoundToNearest10((m_YAxisMax + otherSideAutoCenter.m_YAxisMax) / 2);
                m_YAxisMax = calculatedYAxisMax;
                m_YAxisMin = m_YAxisMax - YGridSpan;
                otherSideAutoCenter.m_YAxisMax = m_YAxisMax;
                otherSideAutoCenter.m_YAxisMin = m_YAxisMin;
            }
        }
    }
}
