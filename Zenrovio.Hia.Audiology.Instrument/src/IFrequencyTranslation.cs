/*
 * Exposes frequency translation results: splitting frequency, target region and modeled S-spectra.
 * It also raises a change event that a settable flag can suppress.
 */
using System;
using Zenrovio.Framework;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IFrequencyTranslation
    {
        double SplittingFrequency{ get; }
        double[] TargetRegion { get; }
        CurveCalculation ModeledSSpectra { get; }

        event EventHandler FrequencyTranslationChanged;
        bool SuppressFrequencyTranslationChangedEvent { get; set; }
        Curve GetSSpectra( );
    }
}
