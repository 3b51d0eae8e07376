/*
 * Picks and runs the auto-center strategy that matches a display-curve type. The constructor maps
 * five curve types to five strategy objects, each built lazily by its own property on first use.
 * Because the constructor reads every property, all five exist once construction ends. Each
 * CalculateAutoCenter looks up the strategy by the generic type argument, runs it and returns it,
 * so callers read YAxisMin and YAxisMax from the result.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class AutoCenterStrategyHandler
    {
        /// <summary>
        /// Must be assigned before any strategy property is read, because each property hands this
        /// manager to the strategy it creates.
        /// </summary>
        private FittingDataManager m_dataManager;
        private AutoCenterGainGraphingStrategy m_gainGraphingStrategy;
        private AutoCenterMulticurveGainGraphingStrategy m_multicurveGainGraphingStrategy;
        private AutoCenterOutputGraphingStrategy m_outputGraphingStrategy;
        private AutoCenterVerifyGraphingStrategy m_verifyGraphingStrategy;
        private AutoCenterMulticurveOutputGraphingStrategy m_multicurveOutputGraphingStrategy;
        /// <summary>
        /// Keyed by exact curve type; each key maps to one shared strategy, so repeated calls reuse
        /// that strategy's per-ear state.
        /// </summary>
        private Dictionary<Type, AutoCenterStrategyBase> _AutoCenterStrategies = new Dictionary<Type, AutoCenterStrategyBase>();

        public AutoCenterStrategyHandler(FittingDataManager dataManager)
        {
            // This assignment comes first because the property reads below create strategies with
            // m_dataManager.
            m_dataManager = dataManager;
            _AutoCenterStrategies[typeof(ModelOutputCurves)] = OutputGraphingStrategy;
            _AutoCenterStrategies[typeof(ModelGainCurves)] = GainGraphingStrategy;
            _AutoCenterStrategies[typeof(ModelMulticurveOutputCurves)] = MulticurveOutputGraphingStrategy;
            _AutoCenterStrategies[typeof(ModelMulticurveGainCurves)] = MulticurveGainGraphingStrategy;
            _AutoCenterStrategies[typeof(VerifyLoudnessCurves)] = VerifyGraphingStrategy;  
        }

        protected FittingDataManager FittingDataManager
        {
            get
            {
                return m_dataManager;
            }
        }

        /// <summary>
        /// Creates the strategy on first read and returns the same instance afterwards; the other
        /// four strategy properties follow the same pattern.
        /// </summary>
        private AutoCenterGainGraphingStrategy GainGraphingStrategy
        {
            get
            {
                if (m_gainGraphingStrategy == null)
                {
                    m_gainGraphingStrategy = new AutoCenterGainGraphingStrategy(this.m_dataManager);
                }

                return m_gainGraphingStrategy;
            }
        }

        private AutoCenterMulticurveGainGraphingStrategy MulticurveGainGraphingStrategy
        {
            get
            {
                if (m_multicurveGainGraphingStrategy == null)
                {
                    m_multicurveGainGraphingStrategy = new AutoCenterMulticurveGainGraphingStrategy(this.m_dataManager);
                }

                return m_multicurveGainGraphingStrategy;
            }
        }

        private AutoCenterOutputGraphingStrategy OutputGraphingStrategy
        {
            get
            {
                if (m_outputGraphingStrategy == null)
                {
                    m_outputGraphingStrategy = new AutoCenterOutputGraphingStrategy(this.m_dataManager);
                }

                return m_outputGraphingStrategy;
            }
        }

        private AutoCenterVerifyGraphingStrategy VerifyGraphingStrategy
        {
            get
            {
                if (m_verifyGraphingStrategy == null)
                {
                    m_verifyGraphingStrategy = new AutoCenterVerifyGraphingStrategy(this.m_dataManager);
                }

                return m_verifyGraphingStrategy;
            }
        }

        private AutoCenterMulticurveOutputGraphingStrategy MulticurveOutputGraphingStrategy
        {
            get
            {
                if (m_multicurveOutputGraphingStrategy == null)
                {
                    m_multicurveOutputGraphingStrategy = new AutoCenterMulticurveOutputGraphingStrategy(this.m_dataManager);
                }

                return m_multicurveOutputGraphingStrategy;
            }
        }

        /// <summary>
        /// The lookup uses typeof(T), the compile-time type argument, not the runtime type of the
        /// curves. A call made with T as IModelCurves, or as any type not in the map, finds nothing
        /// and returns null without calculating.
        /// </summary>
        public AutoCenterStrategyBase CalculateAutoCenter<T>(Target leftTarget, Target rightTarget, T leftDisplayCurves, T rightDisplayCurves) where T : IModelCurves
        {
            Type curvesType = typeof(T);
            AutoCenterStrategyBase autoCenterStrategyBase; 
            if (_AutoCenterStrategies.TryGetValue(curvesType, out autoCenterStrategyBase))
            {
                autoCenterStrategyBase.CalculateAutoCenter(leftTarget, rightTarget, leftDisplayCurves, rightDisplayCurves);
            }
            
            // On a failed lookup, TryGetValue sets the out variable to null, which is what is
            // returned.
            return autoCenterStrategyBase;
        }

        /// <summary>
        /// Uses the same exact-type lookup as the Target overload and returns null on a miss, but
        /// passes the target curves straight through.
        /// </summary>
        public AutoCenterStrategyBase CalculateAutoCenter<T>(Curve leftSoftTarget, Curve leftLoudTarget, Curve rightSoftTarget, Curve rightLoudTarget, T leftDisplayCurves, T rightDisplayCurves) where T : IModelCurves
        {
            Type curvesType = typeof(T);
            AutoCenterStrategyBase autoCenterStrategyBase;
            if (_AutoCenterStrategies.TryGetValue(curvesType, out autoCenterStrategyBase))
            {
                autoCenterStrategyBase.CalculateAutoCenter(leftSoftTarget, leftLoudTarget, rightSoftTarget, rightLoudTarget, leftDisplayCurves, rightDisplayCurves);
            }
            return autoCenterStrategyBase;
        }
    }
}
