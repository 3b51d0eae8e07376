using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Response curves at the soft, medium and loud inputs and the maximum output.
    /// </summary>
    public interface IResponseCurves
    {
        Curve SoftCurve { get; }
        Curve MediumCurve { get; }
        Curve LoudCurve { get; }
        Curve MaxCurve { get; }
        Curve SoftCurve_IgnoreAutoAccOffsets { get; }
        Curve MediumCurve_IgnoreAutoAccOffsets { get; }
        Curve LoudCurve_IgnoreAutoAccOffsets { get; }
    }
}
