using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// SimulatedInstrumentFittingCondition
    /// </summary>
    internal class SimulatedInstrumentFittingCondition : MonauralFittingCondition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SimulatedInstrumentFittingCondition"/> class
        /// </summary>
        /// <param name="ai">IAudiologyInstrument</param>
        /// <param name="side">Side</param>
        /// <param name="audiogramComposer">AudiogramComposer</param>
        public SimulatedInstrumentFittingCondition(IAudiologyInstrument ai, Side side, AudiogramComposer audiogramComposer)
            : base(ai, side, audiogramComposer)
        {
            // Runs after the base constructor, so the simulated scenario starts only once the base
            // condition holds the instrument and side.
            AudiogramComposer.StartSimulatedFittingScenario(side, ai);
        }

        /// <summary>
        /// Allows subclasses to override the initialization condition of the instrument context.
        /// </summary>
        /// <param name="side">Instrument context Side to inspect</param>
        /// <returns>FittingInstrumentSource enumeration</returns>
        public override FittingInstrumentSource GetContextInitializeCondition(Side side)
        {
            // The instrument always comes from the provider, never from a connected aid, whatever
            // side is asked for.
            return FittingInstrumentSource.ChosenFromSimulation;
        }

        /// <summary>
        /// Retrieves the fitting formula from the FittingDataContext instance that has been defined by the 
        /// MonauralFittingCondition.
        /// </summary>
        /// <param name="side">FittingDataContext Side to inspect</param>
        /// <returns>FittingFormula</returns>
        public override FittingFormula GetFittingFormula(Side side)
        {
            // No formula is defined for a simulated fitting.
            return FittingFormula.Undefined;
        }

        /// <summary>
        /// DataLog Not applicible for Phone
        /// </summary>
        /// <param name="side">FittingDataContext Side to inspect</param>
        /// <returns>IDataLog</returns>
        public override IDataLog GetDataLog(Side side)
        {
            // A simulated instrument has no data log, so callers must accept null.
            return null;
        }

        /// <summary>
        /// Retrieves the initial dirty state of the fitting data that has been defined by the MonauralFittingCondition.
        /// </summary>
        /// <param name="side">FittingDataContext Side to inspect</param>
        /// <returns>Boolean - initial data context started with dirty state</returns>
        public override bool GetInitialDirtyState(Side side)
        {
            return false; // web service always wants a clean data context
        }

        /// <summary>
        /// Determines whether or not the side of the Audiology Instrument was originally online or not
        /// </summary>
        /// <param name="side">FittingDataContext Side to inspect - left or right</param>
        /// <returns>Boolean indicating was live or not</returns>
        public override bool WasSideOriginallyLive(Side side)
        {
            // The simulated aid was never connected, so no side counts as originally live.
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether then audiometer fit mode is allowed
        /// </summary>
        public override bool IsAudiometerAllowedAsDefaultView
        {
            get
            {
                IAudiologyInstrument ai = GetAudiologyInstrument(Side);
                // The audiometer view is allowed when there is no instrument, when the instrument
                // supports the audiometer feature, or when the application is not in full mode.
                return ai == null || (ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.Audiometer) || !AppController.Instance.InspireIsInFullMode);
            }
        }

        /// <summary>
        /// Gets the captured real time data for the instrument.
        /// </summary>
        /// <param name="side">Fitting data context side.</param>
        /// <returns>Realtime capture collection for the instrument if it exists.</returns>
        public override FittingLogicCore.RealTime.RealTimeCaptureCollection GetCapturedRealTimedata(Side side)
        {
            // No real-time capture exists for a simulated instrument, so callers must accept null.
            return null;
        }
    }
}
