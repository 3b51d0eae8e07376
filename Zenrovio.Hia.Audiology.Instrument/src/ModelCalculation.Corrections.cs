using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// What a calculation tells the model adapter beyond its type and levels: which steps its
    /// consumer wants, whether the engineering model may keep its front-stage result, and the
    /// correction curves computed once for this calculation.
    /// </summary>
    public partial class ModelCalculation
    {
        private readonly Dictionary<string, FixedFrequencySetCurve> m_correctionCurves = new Dictionary<string, FixedFrequencySetCurve>();

        /// <summary>
        /// True when the consumer asks for display smoothing (ModelConsumerType.DisplaySmoothing).
        /// </summary>
        public bool ApplyDisplaySmoothing
        {
            get { return (ConsumerType & ModelConsumerType.DisplaySmoothing) == ModelConsumerType.DisplaySmoothing; }
        }

        /// <summary>
        /// True when the consumer asks for the defined model modifications (ModelConsumerType.ModelModification).
        /// </summary>
        public bool ApplyModelModification
        {
            get { return (ConsumerType & ModelConsumerType.ModelModification) == ModelConsumerType.ModelModification; }
        }

        /// <summary>
        /// Passed to the engineering model as its cacheResult: true (the model's own default) keeps
        /// the front-stage result of a full input curve for later calls at the same level.
        /// </summary>
        public bool CacheEngineeringResult { get; set; } = true;

        /// <summary>
        /// The automatic acclimatization offsets of the model this calculation runs on; null when
        /// the model ignores them or has none.
        /// </summary>
        public Func<float[]> GetAutoAccOffsets
        {
            get { return m_model.GetAutoAccOffsets; }
        }

        /// <summary>
        /// Returns the curve cached under correctionName for this calculation, calling the delegate
        /// only the first time the name is asked for.
        /// </summary>
        public FixedFrequencySetCurve GetAndCacheCorrectionCurve(string correctionName, Func<Curve> getCurveIfNotAlreadyCached)
        {
            FixedFrequencySetCurve curve;
            if (!m_correctionCurves.TryGetValue(correctionName, out curve))
            {
                curve = new FixedFrequencySetCurve(getCurveIfNotAlreadyCached());
                m_correctionCurves[correctionName] = curve;
            }
            return curve;
        }
    }
}
