/*
 * Builds the fixed list of feature-fix services for one instrument, each constructed with that
 * same instrument. The method is an iterator, so each service is only created when enumeration
 * reaches it. Enumerating it again creates a new set of instances. Callers see the services in the
 * order of the yield statements.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    internal static class FeatureFixFactory
    {
        public static IEnumerable<IFeatureFixService> GetServices(IAudiologyInstrument instrument)
        {
            yield return new FeatureFixForAdaptiveDirectionalityService(instrument);
            yield return new FeatureFixForE2EDirectionalityIndriInchworm(instrument);
            yield return new FeatureFixForFrequencyTranslationUnavailableInstruments(instrument);
            yield return new FeatureFixForIndriInchwormAutostreamingMemory(instrument);
            yield return new FeatureFixForIndriTinnitusStimulus(instrument);
            yield return new FeatureFixForFrequencyTranslationParameters(instrument);
            yield return new FeatureFixForE2EParametersOnMonauralUnpairedFitting(instrument);
            yield return new FeatureFixForWirelessAccessoriesOnKoreaMuseDevices(instrument);
            yield return new FeatureFixForIncorrectGMRActivationOnNP5Devices(instrument);
            yield return new FeatureFixForBNROnMonauralUnpairedFitting(instrument);
            yield return new FeatureFixForGestureEnabledAdjustment(instrument);
            yield return new FeatureFixForRechargeableAutoPowerOffParameter(instrument);
            yield return new FeatureFixForLightningAdapterCPEDConflict(instrument);
            yield return new FeatureFixForCrosPowerOnDelay(instrument);
            yield return new FeatureFixForDisallowedIndicators(instrument);
            yield return new FeatureFixForFallManagement(instrument);
        }
    }
}
