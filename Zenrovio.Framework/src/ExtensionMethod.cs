namespace Zenrovio.Framework
{
    /// <summary>
    /// This enum defines the different ExtensionMethods that are supported by the
    /// framework.
    /// </summary>
    public enum ExtensionMethod
    {
        /// <summary>
        /// No equivalent value				
        /// </summary>
        HorizontalExtension = 0,

        /// <summary>
        /// No equivalent value				
        /// </summary>
        ExtrapolateEndPoints = 1,

        /// <summary>
        /// No equivalent value				
        /// </summary>
        ExtrapolateEndPointsWithLimits = 2,

        /// <summary>
        /// No extension of its own: points outside the source follow the end segment.
        /// </summary>
        NONE = 3,

        /// <summary>
        /// Points outside the source follow the end segment (linear extrapolation).
        /// </summary>
        LINEAR_EXTEND = 4,

        /// <summary>
        /// Points outside the source take the end value.
        /// </summary>
        Flat = 5,

        /// <summary>
        /// Missing source points are passed over; outside points are limited as with
        /// ExtrapolateEndPointsWithLimits.
        /// </summary>
        LimitingIgnoreNulls = 6,

        /// <summary>
        /// A missing (-32767) source point fails the conversion instead of being interpolated across.
        /// </summary>
        FailIfNull = 7,

        /// <summary>
        /// Resampling of finished curves onto a finer frequency set; outside points follow the end
        /// segment.
        /// </summary>
        ConvertToHighRes = 8,

        /// <summary>
        /// Names that the target generation code uses; outside points follow the end segment.
        /// </summary>
        LowEndFirst = 9,
        HighEndFirst = 10,
        LinearParametricLinear = 11,
        ReInterpolateNarrow = 12,
        Sinusoid = 13,
        UnalteredOriginalExtended = 14,
        Unknown = 15,

        /// <summary>
        /// Names that the instrument code uses; outside points follow the end segment.
        /// </summary>
        Mean = 16,
        Model = 17,
        BoundaryExtendFromClosestPointOfSourceCurve = 18,
        Linear = LINEAR_EXTEND,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Default = 19,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        MirrorScale = 20,
        PreseverEnergySum = 21
    }
}
