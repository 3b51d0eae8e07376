/*
 * Keeps a fixed set of response curves taken once from another IResponseCurves, holding the result
 * of CloneCurve for each one, and returns them through the same interface. The fields are set only
 * in the constructor, so this object never sees the source return different curves later.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class ClonedCurves : IResponseCurves
    {
        private readonly Curve _SoftCurve;
        private readonly Curve _MediumCurve;
        private readonly Curve _LoudCurve;
        private readonly Curve _MaxCurve;
        private readonly Curve _SoftCurve_IgnoreAutoAccOffsets;
        private readonly Curve _MediumCurve_IgnoreAutoAccOffsets;
        private readonly Curve _LoudCurve_IgnoreAutoAccOffsets;


        public ClonedCurves(IResponseCurves curves)
        {
            // The four main curves are dereferenced directly, so the source must supply all of
            // them, and a null one throws here.
            _SoftCurve = curves.SoftCurve.CloneCurve();
            _MediumCurve = curves.MediumCurve.CloneCurve();
            _LoudCurve = curves.LoudCurve.CloneCurve();
            _MaxCurve = curves.MaxCurve.CloneCurve();


            // These three may be null on the source, and the null-conditional call leaves them
            // null instead of throwing.
            _SoftCurve_IgnoreAutoAccOffsets = curves.SoftCurve_IgnoreAutoAccOffsets?.CloneCurve();
            _MediumCurve_IgnoreAutoAccOffsets = curves.MediumCurve_IgnoreAutoAccOffsets?.CloneCurve();
            _LoudCurve_IgnoreAutoAccOffsets = curves.LoudCurve_IgnoreAutoAccOffsets?.CloneCurve();
        }

        public Curve SoftCurve => _SoftCurve;

        public Curve MediumCurve => _MediumCurve;

        public Curve LoudCurve => _LoudCurve;

        public Curve MaxCurve => _MaxCurve;
        public Curve SoftCurve_IgnoreAutoAccOffsets => _SoftCurve_IgnoreAutoAccOffsets;

        public Curve MediumCurve_IgnoreAutoAccOffsets => _MediumCurve_IgnoreAutoAccOffsets;

        public Curve LoudCurve_IgnoreAutoAccOffsets => _LoudCurve_IgnoreAutoAccOffsets;
    }
}
