/*
 * Lists the kinds of sub-feature a fitting report can show. Values run in declaration order from
 * Memory at 0 to SpatialHearing at 14, so inserting a member shifts the number of every member
 * after it.
 */
using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data
{
    /// <summary>
    /// Enumeration defining the different types of sub-features
    /// </summary>
    public enum FittingReportSubFeatureType
    {
        Memory,
        ComfortClass,
        DirectionalityMode,
        DirectionalityPlus,
        Feedback,
        CrosMode,
        FrequencyLoweringGain,
        FrequencyLoweringStrength,
        TinnitusStimulus,
        SurfLink,
        RemoteMic,
        DaiSetting,
        DynamicFm,
        RollOff,
        SpatialHearing
    }
}
