/*
 * Base for response curves that serve soft, medium, loud and maximum-output curves from
 * calculation dictionaries that derived classes set. Each curve property finds, through
 * Corrections.DetermineInputLevel, the calculation whose key maps to the wanted input level and
 * returns that calculation's result. A second dictionary gives the soft, medium and loud curves
 * without auto-acclimatization offsets; there is no offset-free maximum-output curve. Derived
 * classes can ask whether those extra curves apply, which depends on a user preference and on the
 * instrument's feature state.
 */
using System.Collections.Generic;
using System.Linq;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public abstract class MainstayModelCurves : IResponseCurves
    {
        protected IAudiologyInstrument                 _iai;
        private   TargetTabUserPreferencesFacade       _targetPrefs = new TargetTabUserPreferencesFacade();

        public MainstayModelCurves( IAudiologyInstrument ai )
        {
            _iai = ai;
        }

        public IDictionary<int, CurveCalculation> CurveCalculations               { get; protected set; }
        public IDictionary<int, CurveCalculation> CurveCalculations_IgnoreAutoAccOffsets { get; protected set; }

        /// <summary>
        /// Takes the first entry, in dictionary enumeration order, whose key maps to the requested
        /// level. When none match, FirstOrDefault yields a default pair whose Value is null, so
        /// null comes back. The two dictionaries differ when they are unset: a missing offset-free
        /// dictionary gives null, but a missing main dictionary gives a new empty Curve.
        /// </summary>
        private Curve GetCurveResult( InputLevel inputLevel, bool ignoreAutoAcc = false )
        {
            CurveCalculation result;

            if(ignoreAutoAcc)
            {
                if( CurveCalculations_IgnoreAutoAccOffsets != null )
                {
                    result = CurveCalculations_IgnoreAutoAccOffsets
                            .FirstOrDefault( kv => Corrections.DetermineInputLevel( kv.Key ) == inputLevel).Value;

                if( result != null)
                    {
                        Curve curveResult = result.GetResult();
                        return curveResult;
                    }
                }
                return null;
            }

            if (CurveCalculations == null)
            {
                Curve curveResult = new Curve();
                return curveResult;
            }

            result = CurveCalculations
                    .FirstOrDefault( kv => Corrections.DetermineInputLevel( kv.Key ) == inputLevel).Value;
            if( result != null)
            {
                Curve curveResult = result.GetResult();
                return curveResult;
            }
            return null;
        }

        public Curve SoftCurve          => GetCurveResult( Hia.Audiology.InputLevel.Soft );
        public Curve MediumCurve        => GetCurveResult( Hia.Audiology.InputLevel.Average );
        public Curve LoudCurve          => GetCurveResult( Hia.Audiology.InputLevel.Loud );
        public Curve MaxCurve           => GetCurveResult( Hia.Audiology.InputLevel.MaximumOutput );

        public Curve SoftCurve_IgnoreAutoAccOffsets   => GetCurveResult( Hia.Audiology.InputLevel.Soft, true );
        public Curve MediumCurve_IgnoreAutoAccOffsets => GetCurveResult( Hia.Audiology.InputLevel.Average, true );
        public Curve LoudCurve_IgnoreAutoAccOffsets   => GetCurveResult( Hia.Audiology.InputLevel.Loud, true );

        /// <summary>
        /// The user preference is checked first. The feature is fetched only when the alternate
        /// curve mode is enabled and the instrument definition supports auto-acclimatization, and
        /// the result is then whatever the feature reports for being on.
        /// </summary>
        protected bool NeedsAutoAccCurves()
        {
            if (!_targetPrefs.EnableAutoAcclimatizationAltCurveMode) return false;

            if (_iai.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
            {
                Hia.Audiology.Feature.AutoAcclimatization.Interfaces.IAutoAcclimatizationFeature feature =
                    Hia.Audiology.InstrumentBase.Tatra100.Public.IAudiologyInstrumentFeatureExtension
                                .GetFeature<Hia.Audiology.Feature.AutoAcclimatization.Interfaces.IAutoAcclimatizationFeature>(_iai);
                return feature.IsAutoAcclimatizationOn;
            }
            return false;
        }
    }
}
