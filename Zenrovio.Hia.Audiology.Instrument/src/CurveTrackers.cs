using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    // The curve trackers keep, by name, the curves that one step of the advanced real-ear
    // measurement loads, calculates or stores, so that a technical view can show them afterwards.

    /// <summary>
    /// The input stimulus factors of an advanced real-ear measurement.
    /// </summary>
    public class AREInputStimulusCurveTrackers
    {
        public Dictionary<string, Curve> StimulusFactors { get; set; } = new Dictionary<string, Curve>();
    }

    /// <summary>
    /// The responses of a measurement that is only measured, not matched.
    /// </summary>
    public class MeasureOnlyCurveTrackers
    {
        public Dictionary<string, Curve> StimulusFactors { get; set; } = new Dictionary<string, Curve>();
        public Dictionary<string, Curve> LoadResponses { get; set; } = new Dictionary<string, Curve>();
    }

    /// <summary>
    /// The first measurement: the responses loaded, the model error calculated, stored and loaded again.
    /// </summary>
    public class FirstMeasureAndCalculateErrorCurveTrackers
    {
        public Dictionary<string, Curve> LoadResponses { get; set; } = new Dictionary<string, Curve>();
        public Dictionary<string, Curve> CalculateError { get; set; } = new Dictionary<string, Curve>();
        public Dictionary<string, Curve> StoreError { get; set; } = new Dictionary<string, Curve>();
        public Dictionary<string, Curve> LoadError { get; set; } = new Dictionary<string, Curve>();
    }

    /// <summary>
    /// The responses of the second measurement.
    /// </summary>
    public class SecondMeasureCurveTrackers
    {
        public Dictionary<string, Curve> LoadResponses { get; set; } = new Dictionary<string, Curve>();
    }

    /// <summary>
    /// The responses stored and loaded again when an instrument is deserialized.
    /// </summary>
    public class DeserializeResponseCurveTrackers
    {
        public Dictionary<string, Curve> StoreResponses { get; set; } = new Dictionary<string, Curve>();
        public Dictionary<string, Curve> LoadResponses { get; set; } = new Dictionary<string, Curve>();
    }

    /// <summary>
    /// The model error stored and loaded again when an instrument is deserialized.
    /// </summary>
    public class DeserializeErrorCurveTrackers
    {
        public Dictionary<string, Curve> StoreError { get; set; } = new Dictionary<string, Curve>();
        public Dictionary<string, Curve> LoadError { get; set; } = new Dictionary<string, Curve>();
    }

    /// <summary>
    /// The model error and responses loaded when an instrument is read.
    /// </summary>
    public class LoadAREFromReadCurveTrackers
    {
        public Dictionary<string, Curve> LoadError { get; set; } = new Dictionary<string, Curve>();
        public Dictionary<string, Curve> LoadResponses { get; set; } = new Dictionary<string, Curve>();
    }

    /// <summary>
    /// The model error loaded again after a failed measurement.
    /// </summary>
    public class ReloadAREModelErrorAfterFailureCurveTrackers
    {
        public Dictionary<string, Curve> LoadError { get; set; } = new Dictionary<string, Curve>();
    }
}
