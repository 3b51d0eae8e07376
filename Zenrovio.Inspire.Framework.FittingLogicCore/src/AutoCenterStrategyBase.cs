/*
 * Coordinates the left and right per-ear auto-center objects that subclasses supply and exposes
 * one y axis range for the graph. Both CalculateAutoCenter overloads reset the range to 0 to 100
 * and run the per-ear calculation for each ear that the data manager's SupportedSide covers. They
 * then copy the range from that single side or, for binaural, from the left side after a
 * negotiation call. ApplyCriteriaRules is the second step: it applies visibility rules per ear
 * and, for binaural, merges both ears into one range.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public abstract class AutoCenterStrategyBase : IAutoCenterResult
    {
        private FittingDataManager m_dataManager;
        /// <summary>
        /// Reported through IAutoCenterResult. Each public call resets the range to 0 to 100, so a
        /// SupportedSide other than Left, Right or Binaural leaves that default.
        /// </summary>
        protected int m_YAxisMin;
        protected int m_YAxisMax;

        protected abstract AutoCenterBase LeftAutoCenter { get; }

        protected abstract AutoCenterBase RightAutoCenter { get; }

        public AutoCenterStrategyBase(FittingDataManager dataManager)
        {
            m_dataManager = dataManager;
        }

        protected FittingDataManager FittingDataManager
        {
            get
            {
                return m_dataManager;
            }
        }

        /// <summary>
        /// Returns null for any Side other than Left or Right.
        /// </summary>
        public AutoCenterBase GetAutoCenterBase(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return RightAutoCenter;
                case Side.Left:
                    return LeftAutoCenter;
            }

            return null;
        }

        public int YAxisMin
        {
            get
            {
                return m_YAxisMin;
            }
        }

        public int YAxisMax
        {
            get
            {
                return m_YAxisMax;
            }
        }

        /// <summary>
        /// An ear with null display curves is skipped, but its old window is still copied out if
        /// that side is reported. For binaural, the negotiation call does nothing in the
        /// AutoCenterGainAndOutputBase family, so the reported range is the left ear's own.
        /// </summary>
        public void CalculateAutoCenter(Target leftTarget, Target rightTarget, IModelCurves leftDisplayCurves, IModelCurves rightDisplayCurves)
        {
            m_YAxisMin = 0;
            m_YAxisMax = m_YAxisMin + 100;

            if (null != leftDisplayCurves && 
                (FittingDataManager.SupportedSide == Side.Left || FittingDataManager.SupportedSide == Side.Binaural))
            {
                // The instrument's current memory index is passed on; among the classes here, only
                // the multicurve base reads it.
                LeftAutoCenter.CalculateAutoCenter(leftTarget, leftDisplayCurves, this.FittingDataManager.GetInstrument(Side.Left).CurrentMemoryIndex);
            }

            if (null != rightDisplayCurves &&
                (FittingDataManager.SupportedSide == Side.Right || FittingDataManager.SupportedSide == Side.Binaural))
            {
                RightAutoCenter.CalculateAutoCenter(rightTarget, rightDisplayCurves, this.FittingDataManager.GetInstrument(Side.Right).CurrentMemoryIndex);
            }

            switch (FittingDataManager.SupportedSide)
            {
                case Side.Left:
                    m_YAxisMin = LeftAutoCenter.YAxisMin;
                    m_YAxisMax = LeftAutoCenter.YAxisMax;
                    break;

                case Side.Right:
                    m_YAxisMin = RightAutoCenter.YAxisMin;
                    m_YAxisMax = RightAutoCenter.YAxisMax;
                    break;

                case Side.Binaural:
                    RightAutoCenter.NegotiateAutoCenter(LeftAutoCenter);
                    m_YAxisMin = LeftAutoCenter.YAxisMin;
                    m_YAxisMax = LeftAutoCenter.YAxisMax;
                    break;
            }
        }

        /// <summary>
        /// Unlike the Target overload, display curves are not checked for null here, so each
        /// covered ear needs them.
        /// </summary>
        public void CalculateAutoCenter(Curve leftSoftTarget, Curve leftLoudTarget, Curve rightSoftTarget, Curve rightLoudTarget, IModelCurves leftDisplayCurves, IModelCurves rightDisplayCurves)
        {
            m_YAxisMin = 0;
            m_YAxisMax = m_YAxisMin + 100;

            if (FittingDataManager.SupportedSide == Side.Left || FittingDataManager.SupportedSide == Side.Binaural)
            {
                LeftAutoCenter.CalculateAutoCenter(leftSoftTarget, leftLoudTarget, leftDisplayCurves, this.FittingDataManager.GetInstrument(Side.Left).CurrentMemoryIndex);
            }

            if (FittingDataManager.SupportedSide == Side.Right || FittingDataManager.SupportedSide == Side.Binaural)
            {
                RightAutoCenter.CalculateAutoCenter(rightSoftTarget, rightLoudTarget, rightDisplayCurves, this.FittingDataManager.GetInstrument(Side.Right).CurrentMemoryIndex);
            }

            switch (FittingDataManager.SupportedSide)
            {
                case Side.Left:
                    m_YAxisMin = LeftAutoCenter.YAxisMin;
                    m_YAxisMax = LeftAutoCenter.YAxisMax;
                    break;

                case Side.Right:
                    m_YAxisMin = RightAutoCenter.YAxisMin;
                    m_YAxisMax = RightAutoCenter.YAxisMax;
                    break;

                case Side.Binaural:
                    RightAutoCenter.NegotiateAutoCenter(LeftAutoCenter);
                    m_YAxisMin = LeftAutoCenter.YAxisMin;
                    m_YAxisMax = LeftAutoCenter.YAxisMax;
                    break;
            }
        }

        /// <summary>
        /// Must follow a CalculateAutoCenter call, because ApplyRules starts from the bounds that
        /// call stored. For binaural, both ears apply their rules first; then the right ear
        /// negotiates with the left, which can rewrite the left window, and the left window is
        /// reported. If both tops already match, negotiation changes nothing and the left window is
        /// reported as ruled.
        /// </summary>
        public void ApplyCriteriaRules(AutoCenterResponseVisibilityCriteria responseVisibilityCriteria)
        {
            m_YAxisMin = 0;
            m_YAxisMax = m_YAxisMin + 100;

            switch (FittingDataManager.SupportedSide)
            {
                case Side.Left:
                    LeftAutoCenter.ApplyRules(responseVisibilityCriteria);
                    m_YAxisMin = LeftAutoCenter.YAxisMin;
                    m_YAxisMax = LeftAutoCenter.YAxisMax;
                    break;

                case Side.Right:
                    RightAutoCenter.ApplyRules(responseVisibilityCriteria);
                    m_YAxisMin = RightAutoCenter.YAxisMin;
                    m_YAxisMax = RightAutoCenter.YAxisMax;
                    break;

                case Side.Binaural:
                    LeftAutoCenter.ApplyRules(responseVisibilityCriteria);
                    RightAutoCenter.ApplyRules(responseVisibilityCriteria);
                    RightAutoCenter.NegotiateAutoCenter(responseVisibilityCriteria, LeftAutoCenter);
                    m_YAxisMin = LeftAutoCenter.YAxisMin;
                    m_YAxisMax = LeftAutoCenter.YAxisMax;
                    break;
            }
        }
    }
}
