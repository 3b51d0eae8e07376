using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    /// <summary>
    /// Represents a situation when 'Adaptive directionality involvement' feature requires an update.
    /// </summary>
    class FeatureFixForAdaptiveDirectionalityService : FeatureFixServiceBase
    {
        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        /// <param name="instrument">A reference to an instrument that will be fixed.</param>
        public FeatureFixForAdaptiveDirectionalityService(IAudiologyInstrument instrument) : base(instrument)
        {
        }

        /// <summary>
        /// The frame parameter ADAPTIVE_DIR_MIN_INVOLVE_DWO is expected to be 0 on every
        /// instrument, with no feature check.
        /// </summary>
        protected override void PopulateExpectedParamValues()
        {
            _paramValues.Add(new ExpectedParam
            {
                Mem = Engineering.Firmware.Memory.MemoryTypeID.Frame,
                ID = Engineering.Firmware.ParamIdentifier.ADAPTIVE_DIR_MIN_INVOLVE_DWO,
                Value = 0
            });
        }

        protected override void PostFixSynchronization()
        {
            // After the parameter is written, AADAvailable is re-read from parameters so its
            // position matches, if it exists.
            if (_instrument.Adjustments["AADAvailable"] != null)
            {
                ((HIAAdjustmentBase)_instrument.Adjustments["AADAvailable"])
                    .SyncPositionWithParameters(false);
            }
        }
    }
}
