/*
 * Computes one ear's vertical axis window, always 100 units tall, from target curves and displayed
 * response curves. CalculateAutoCenter stores a target-based window plus soft, loud and max-output
 * bounds in fields. ApplyRules, which must run afterwards, turns those fields into m_YAxisMin and
 * m_YAxisMax according to which responses are visible. Subclasses decide which curves count as
 * soft, loud and max through three abstract getters. For two ears, NegotiateAutoCenter widens one
 * side's stored bounds to the looser of both sides and copies the resulting window to the other
 * side.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{

    public abstract class AutoCenterGainAndOutputBase : AutoCenterBase
    {
        /// <summary>
        /// Target-based window: the top is rounded and validated, and the bottom is always 100
        /// below it.
        /// </summary>
        private int m_targetBasedYAxisMin;
        private int m_targetBasedYAxisMax;
        private int m_loudResponseBasedYAxisMax;
        /// <summary>
        /// Soft-response bound, taken only from the point whose key is 250.
        /// </summary>
        private int m_softResponseBasedYAxisMin;
        private int m_maxOutputBasedYAxisMax;
        private TargetMode m_targetModeEnum;
        /// <summary>
        /// Only the Target overload of CalculateAutoCenter sets this flag. The curve overload
        /// leaves the previous value in place, so ApplyRules can still start from the fixed 20 to
        /// 120 window after a curve-based calculation.
        /// </summary>
        private Boolean _MissingTargets = false;

        protected abstract Curve GetSoftCurve(IModelCurves displayCurves);
        protected abstract Curve GetLoudCurve(IModelCurves displayCurves);
        protected abstract Curve GetMaxCurve(IModelCurves displayCurves);

        public AutoCenterGainAndOutputBase(TargetMode targetModeEnum)
        {
            m_targetModeEnum = targetModeEnum;
        }

        /// <summary>
        /// Fits a 100-unit window around the span from the lowest soft target to the highest loud
        /// target, splitting the spare room evenly. Example: soft minimum 30 and loud maximum 90
        /// give a span of 60 and (100 - 60) / 2 = 20, so 110 goes to RoundToNearest10, and the
        /// bottom lands about 20 below the soft minimum. Integer division truncates, and a span
        /// above 100 makes the half negative, which puts the top below the loud maximum.
        /// </summary>
        private void CalculateTargetBasedCentering(Curve softCurve, Curve loudCurve)
        {
            int minimumSoftTarget = Int32.MaxValue;
            int maximumLoudTarget = Int32.MinValue;

            if (softCurve != null)
            {
                for (int i = 0; i < softCurve.Count; i++)
                {
                    minimumSoftTarget = Math.Min(minimumSoftTarget, Convert.ToInt32(softCurve.GetByIndex(i)));
                }
            }

            if (loudCurve != null)
            {
                for (int i = 0; i < loudCurve.Count; i++)
                {
                    maximumLoudTarget = Math.Max(maximumLoudTarget, Convert.ToInt32(loudCurve.GetByIndex(i)));
                }
            }

            m_targetBasedYAxisMax = EnsureValidYAxisMax(RoundToNearest10(((100 - (maximumLoudTarget - minimumSoftTarget)) / 2) + maximumLoudTarget));
            m_targetBasedYAxisMin = (m_targetBasedYAxisMax - 100);
        }

        /// <summary>
        /// softCurve must not be null. With no key-250 point the bound stays at 150, so the soft
        /// rule in ApplyRules, which only lowers the window, fires only when the window's bottom is
        /// above 150. A found value is rounded down, raised to at least 0, then validated.
        /// </summary>
        private void CalculateSoftResponseBasedCentering(Curve softCurve)
        {
            m_softResponseBasedYAxisMin = 150;

            for (int i = 0; i < softCurve.Count; i++)
            {
                if (softCurve.GetKey(i) == 250)
                {
                    m_softResponseBasedYAxisMin = EnsureValidYAxisMin(Math.Max(0, RoundDownToNearest10(Convert.ToInt32(softCurve.GetByIndex(i)))));
                    break;
                }
            }
        }

        /// <summary>
        /// loudCurve must not be null; the bound is the highest point after RoundUpToNearest10 and
        /// EnsureValidYAxisMax.
        /// </summary>
        private void CalculateLoudResponseBasedCentering(Curve loudCurve)
        {
            m_loudResponseBasedYAxisMax = 0;
            int loudResponseMaximumY = Int32.MinValue;

            for (int i = 0; i < loudCurve.Count; i++)
            {
                loudResponseMaximumY = Math.Max(loudResponseMaximumY, Convert.ToInt32(loudCurve.GetByIndex(i)));
            }

            m_loudResponseBasedYAxisMax = EnsureValidYAxisMax(RoundUpToNearest10(loudResponseMaximumY));
        }

        /// <summary>
        /// Works like the loud calculation, but for max output; it is called only with a non-null
        /// curve.
        /// </summary>
        private void CalculateMaxOutputBasedCentering(Curve maxOutputCurve)
        {
            m_maxOutputBasedYAxisMax = 0;
            int maxOutputMaximumY = Int32.MinValue;

            for (int i = 0; i < maxOutputCurve.Count; i++)
            {
                maxOutputMaximumY = Math.Max(maxOutputMaximumY, Convert.ToInt32(maxOutputCurve.GetByIndex(i)));
            }

            m_maxOutputBasedYAxisMax = EnsureValidYAxisMax(RoundUpToNearest10(maxOutputMaximumY));
        }

        /// <summary>
        /// When the target's mode differs from the mode given to the constructor, the target is
        /// switched to TargetMode.Output and refreshed before its curves are read. It is then set
        /// back and refreshed again, so the caller's target keeps its original mode. A null target
        /// skips the target-based step and leaves the old target-based fields in place.
        /// </summary>
        public override void CalculateAutoCenter(Target target, IModelCurves displayCurves, int activeMemoryIndex)
        {
            _MissingTargets = null == target;
            if (!_MissingTargets)
            {
                if (target.Mode != m_targetModeEnum)
                {
                    // Calculate "real target based" auto center
                    TargetMode originalMode = target.Mode;
                    target.Mode = TargetMode.Output;
                    target.Refresh();
                    CalculateTargetBasedCentering(target.SoftTargetCurve, target.LoudTargetCurve);

                    // Restore original mode
                    target.Mode = originalMode;
                    target.Refresh();
                }
                else
                {
                    CalculateTargetBasedCentering(target.SoftTargetCurve, target.LoudTargetCurve);
                }
            }

            // Response bounds are computed even without a target, because ApplyRules still uses
            // them.
            CalculateAutoCenterForResponseCurves(displayCurves, activeMemoryIndex);
        }

        /// <summary>
        /// Target curves arrive directly, so no mode switch happens and _MissingTargets is not
        /// touched.
        /// </summary>
        public override void CalculateAutoCenter(Curve softTargetCurve, Curve loudTargetCurve, IModelCurves displayCurves, int activeMemoryIndex)
        {
            CalculateTargetBasedCentering(softTargetCurve, loudTargetCurve);
            CalculateAutoCenterForResponseCurves(displayCurves, activeMemoryIndex);
        }

        private void CalculateAutoCenterForResponseCurves(IModelCurves displayCurves, int activeMemoryIndex)
        {
            CalculateSoftResponseBasedCentering(GetSoftCurve(displayCurves));
            CalculateLoudResponseBasedCentering(GetLoudCurve(displayCurves));

            Curve maxCurve = GetMaxCurve(displayCurves);
            if (maxCurve != null)
            {
                CalculateMaxOutputBasedCentering(maxCurve);
            }
            else
            {
                // A bound of 0 means the max-output rule in ApplyRules moves the window only if
                // its top is below 0.
                m_maxOutputBasedYAxisMax = 0;
            }
        }

        /// <summary>
        /// Each rule shifts the whole 100-unit window. Start from the target window, or 20 to 120
        /// without targets. A visible soft response below the bottom pulls the window down. A
        /// visible max output above the top pushes it up; otherwise a visible loud response above
        /// the top does. The top rules run last, so they win over the soft rule. Example: target
        /// window 10 to 110 and a visible soft bound of 0 give 0 to 100; a visible loud bound of
        /// 120 with max output hidden then gives 20 to 120. AverageResponseVisible is not read.
        /// </summary>
        public override void ApplyRules(AutoCenterResponseVisibilityCriteria responseVisibilityCriteria)
        {
            if (_MissingTargets)
            {
                m_YAxisMax = 120;
                m_YAxisMin = 20;
            }
            else
            {
                m_YAxisMax = m_targetBasedYAxisMax;
                m_YAxisMin = m_targetBasedYAxisMin;
            }

            if (responseVisibilityCriteria.SoftResponseVisible && m_softResponseBasedYAxisMin < m_YAxisMin)
            {
                m_YAxisMin = m_softResponseBasedYAxisMin;
                m_YAxisMax = m_YAxisMin + 100;
            }

            // While max output is visible, the loud rule is skipped even when the max rule does
            // not fire.
            if (responseVisibilityCriteria.MaxOutputVisible)
            {
                if (m_maxOutputBasedYAxisMax > m_YAxisMax)
                {
                    m_YAxisMax = m_maxOutputBasedYAxisMax;
                    m_YAxisMin = m_YAxisMax - 100;
                }
            }
            else if (responseVisibilityCriteria.LoudResponseVisible && m_loudResponseBasedYAxisMax > m_YAxisMax)
            {
                m_YAxisMax = m_loudResponseBasedYAxisMax;
                m_YAxisMin = m_YAxisMax - 100;
            }
        }

        /// <summary>
        /// AutoCenterStrategyBase.CalculateAutoCenter calls this overload for binaural fittings, so
        /// for these classes each ear keeps its own window there; merging happens in the overload
        /// below.
        /// </summary>
        public override void NegotiateAutoCenter(AutoCenterBase otherSideAutoCenter)
        {
            // Not Applicable to Vertical Auto Centering
        }

        /// <summary>
        /// The argument must be an AutoCenterGainAndOutputBase, or the as cast yields null and the
        /// field access throws. Only this side's stored bounds are widened; ApplyRules then
        /// recomputes this side's window, and the other side receives the window but keeps its own
        /// bounds.
        /// </summary>
        public override void NegotiateAutoCenter(AutoCenterResponseVisibilityCriteria responseVisibilityCriteria, AutoCenterBase otherSideAutoCenterBase)
        {
            AutoCenterGainAndOutputBase otherSideAutoCenter = otherSideAutoCenterBase as AutoCenterGainAndOutputBase;

            // Windows are always 100 tall here, so equal tops mean equal windows and nothing needs
            // merging.
            if (m_YAxisMax != otherSideAutoCenter.m_YAxisMax)
            {
                // Take the looser of the two corner point measurements
                m_softResponseBasedYAxisMin = Math.Min(m_softResponseBasedYAxisMin, otherSideAutoCenter.m_softResponseBasedYAxisMin);
                m_loudResponseBasedYAxisMax = Math.Max(m_loudResponseBasedYAxisMax, otherSideAutoCenter.m_loudResponseBasedYAxisMax);
                m_maxOutputBasedYAxisMax = Math.Max(m_maxOutputBasedYAxisMax, otherSideAutoCenter.m_maxOutputBasedYAxisMax);
                m_targetBasedYAxisMax = Math.Max(m_targetBasedYAxisMax, otherSideAutoCenter.m_targetBasedYAxisMax);
                m_targetBasedYAxisMin = Math.Min(m_targetBasedYAxisMin, otherSideAutoCenter.m_targetBasedYAxisMin);

                ApplyRules(responseVisibilityCriteria);

                otherSideAutoCenter.m_YAxisMax = m_YAxisMax;
                otherSideAutoCenter.m_YAxisMin = m_YAxisMin;
            }
        }
    }
}
