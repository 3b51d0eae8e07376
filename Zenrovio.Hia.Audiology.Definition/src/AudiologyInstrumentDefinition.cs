namespace Zenrovio.Hia.Audiology.Definition
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// This is the definition for the hearing aid.  This allows for an abstract
    /// way of determining device capabilities.  It also hides device versions from the core app.
    /// </summary>
    public class AudiologyInstrumentDefinition
    {
        private readonly Catalog _catalog;

        public AudiologyInstrumentConfig AudiologyInstrumentConfig { get; private set; }

        //Filled on first use so that later feature lookups are quick
        private HashSet<AudiologyFeature> features;

        /// <summary>
        /// Gets the catalog attribute of the HA.
        /// </summary>
        public Catalog Catalog
        {
            get
            {
                return _catalog;
            }
        }

        /// <summary>
        /// This is the collection of data that contains the hearing aid firmware configuration.
        /// This should be used to determine hearing aid capabilities.  The best practice is to create
        /// a method on the hearing aid class which indicates if a device supports a given feature, instead
        /// of creating a logical statement every time.  Do not check if the product speed is X.  Instead
        /// have a method like SupportsNewFeature() which checks to see if the product speed is X and returns 
        /// a boolean.
        /// </summary>
        public IFirmwareConfiguration FirmwareConfig { get; protected set; }

        /// <summary>
        /// This defines the circuit on the HA.
        /// </summary>
        public CircuitDefinition CircuitDefinition { get; private set; }

        /// <summary>
        /// Gets the number of bands that the hearing aid may contain.
        /// For Instance:  BTE412 -> 12 bands
        /// BTE13 -> 6 bands
        /// </summary>
        public virtual int BandCount
        {
            get
            {
                return AudiologyInstrumentConfig.BandCountFor();
            }
        }

        /// <summary>
        /// Gets the number of channels that the hearing aid may contain
        /// For instance: BTE412 -> 4 channels
        /// BTE13 -> 3 channels
        /// </summary>
        public virtual int ChannelCount
        {
            get
            {
                return AudiologyInstrumentConfig.ChannelCountFor();
            }
        }

        private static bool? DefaultExceptionalCaseHandler(AudiologyFeature feature)
        {
            return null;
        }

        /// <summary>
        /// Starts as a handler that always returns null, so every request falls through to the
        /// feature set until a hook is assigned.
        /// </summary>
        private Func<AudiologyFeature, bool?> exceptionalCaseHandler = AudiologyInstrumentDefinition.DefaultExceptionalCaseHandler;

        /// <summary>
        /// Initializes a new instance of the AudiologyInstrumentDefinition class.
        /// This class is the definition for a hearing aid. It should be a snapshot
        /// that is built on top of CC'd or defaulted values.  Core should only use
        /// this class when determining hearing aid capabilities.  NO UI SHOULD USE
        /// THIS CLASS'S FUNCTIONS
        /// </summary>
        /// <param name="instrumentConfig">The AudiologyInstrumentConfig.   This is part of the Definition.</param>
        /// <param name="firmwareConfig">The IFirmwareConfiguration.  This is part of the Definition.</param>
        /// <param name="circuitDefinition">The HiaCircuitDefinition.  This is part of the Definition.</param>
        public AudiologyInstrumentDefinition(AudiologyInstrumentConfig instrumentConfig, IFirmwareConfiguration firmwareConfig, CircuitDefinition circuitDefinition,
            Catalog catalog)
        {
            // The config is a struct, so a copy is stored and later changes to the caller's
            // variable have no effect here. Its Matrix instance is still shared.
            AudiologyInstrumentConfig = instrumentConfig;
            FirmwareConfig = firmwareConfig;
            CircuitDefinition = circuitDefinition;
            _catalog = catalog;
        }

        /// <summary>
        /// This may be used prior to any interrogation of the hearing aid.  Requests for features will
        /// consult the provided delegate before going through the normal processing routines.  If
        /// the delegate returns a true or false value then that value is the result of the support
        /// request.  If it returns null then standard processing is used.
        /// </summary>
        public Func<AudiologyFeature, bool?> ExceptionalAudiologyFeatureHook
        {
            private get { return exceptionalCaseHandler; }
            set
            {
                // Only one assignment is allowed, and every later set throws. Assigning
                // DefaultExceptionalCaseHandler itself does not count, because delegate equality
                // matches the same static method.
                if (exceptionalCaseHandler != AudiologyInstrumentDefinition.DefaultExceptionalCaseHandler)
                {
                    throw new InvalidOperationException("The ExceptionalAudiologyFeatureHook may not be reset once assigned.");
                }

                exceptionalCaseHandler = value;
            }
        }

        /// <summary>
        /// Method called by Core to determine if a device supports a given feature.
        /// It is the responsibility of other methods to modify the byte[] 
        /// that is read from the hearing aid to add/remove features that the hearing
        /// aid firmware does not natively support.  This allows the hearing aid to be the
        /// single source of truth for feature availability.
        /// </summary>
        /// <param name="feature">The feature to check on.</param>
        /// <returns>True if the feature is supported, false otherwise</returns>
        public virtual bool SupportsAudiologyFeature(AudiologyFeature feature)
        {
            //Loading this here seems strange, but there is a cascade of calls here
            // and this is a nice encapsulation of that.  AudiologyInstrumentDefinition built on primitive AIC.
            // "Definition" of "AIC" ... "Definition".  Also allows for alternate implementation during migration.
            if (features == null)
            {
                // Built from this definition at the first call. Later calls to
                // SetAudiologyInstrumentConfig or SetFitDepth clear it so it is rebuilt here.
                features = new HashSet<AudiologyFeature>(ProductFeatures.ForDefinition(this));
            }

            // The hook runs after the set is built and overrides it both ways. True grants a
            // feature missing from the set, and false withholds one that is in it.
            bool? exceptionalCaseResult = ExceptionalAudiologyFeatureHook(feature);
            if (exceptionalCaseResult == null)
            {
                return features.Contains(feature);
            }

            return (bool)exceptionalCaseResult;
        }

        /// <summary>
        /// Method used by Core to determine if a device supports a given circuit feature.
        /// This method gets its answer directly from the DSP config.  
        /// </summary>
        /// <param name="feature"></param>
        /// <returns></returns>
        public bool SupportsCircuitFeature(CircuitFeatures feature)
        {
            return CircuitDefinition.SupportsCircuitFeature(feature);
        }

        /// <summary>
        /// This method will return the calibrations that a device supports
        /// as a bit mask.  This is useful for calling when Core needs to check
        /// on all of the calibrations that are being supported.
        /// </summary>
        public CalibrationType CalibrationsSupported
        {
            get
            {
                return this.CalibrationsFor();
            }
        }

        /// <summary>
        /// Method used to set the fitting depth of design group 31 hearing aids.  This method is required
        /// because we already read in the audiology instrument configuration from the hearing aid and
        /// the core does not have access to the private setter.
        /// </summary>
        /// <param name="depth">The fit depth to set to.</param>
        public void SetFitDepth(FitDepth depth)
        {
            // The property returns a copy, so the change is made on a local and assigned back.
            // Modifying the property's result in place would not compile. If the FitDepthID setter
            // throws, the stored config stays as it was.
            AudiologyInstrumentConfig tempAIC = AudiologyInstrumentConfig;
            tempAIC.FitDepthID = (int)depth;
            AudiologyInstrumentConfig = tempAIC;
            features = null;
        }

        /// <summary>
        /// Method used to set the audiology Instrument Configuration of design group 31 hearing aids.  This method is required
        /// because we already read in the audiology instrument configuration from the hearing aid and
        /// the core does not have access to the private setter.
        /// </summary>
        /// <param name="config">The configuration to set to.</param>
        public void SetAudiologyInstrumentConfig(Definition.AudiologyInstrumentConfig config)
        {
            // No style or fit-depth check runs here. The value is stored exactly as given.
            AudiologyInstrumentConfig = config;
            features = null;
        }
    }
}
