/*
 * Describes a monaural fitting whose instrument source is Live. The side always counts as
 * originally live, and there is no data log or captured real-time data. The public constructor
 * always starts a new live-fitting audiogram scenario for the side. Derived classes can skip that
 * scenario through the protected constructor.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// A guideline for a new live fitting, but there are also derived subclasses that include a number of common functionalities.  Deriving from this
    /// should prevent the necessity of providing duplicate functionality all over the place in case of subtle changes
    /// </summary>
    public class NewLiveFittingCondition : MonauralFittingCondition
    {        
        /// <summary>
        /// GetInitialDirtyState returns this unchanged for any side.
        /// </summary>
        private bool _InitialDirtyState;

        public NewLiveFittingCondition(IAudiologyInstrument ai, Side side, bool initialDirtyState, AudiogramComposer audiogramComposer) :
            this(ai, side, initialDirtyState, audiogramComposer, true)
        {
        }        

        protected NewLiveFittingCondition(IAudiologyInstrument ai, Side side, bool initialDirtyState, AudiogramComposer audiogramComposer, bool startAudiogramScenario) :
            base(ai, side, audiogramComposer)
        {
            _InitialDirtyState = initialDirtyState;
            if (startAudiogramScenario)
            {
                AudiogramComposer.StartNewLiveFittingScenario(side, ai);
            }
        }

        /// <summary>
        /// The base constructor calls this, so for a live fitting the instrument's IsCloudFitting
        /// is set to false.
        /// </summary>
        public override FittingInstrumentSource GetContextInitializeCondition(Side side)
        {
            return FittingInstrumentSource.Live;
        }

        public override FittingFormula GetFittingFormula(Side side)
        {
            // Uses the condition's own side rather than the argument, because the base lookup
            // throws for any other side. The cast throws if the MDA is not an IFittingMdaV1.
            return ((IFittingMdaV1)GetAudiologyInstrument(Side).FittingMDA).FittingFormula;
        }

        public override IDataLog GetDataLog(Side side)
        {
            return null;
        }

        public override bool GetInitialDirtyState(Side side)
        {
            return _InitialDirtyState;
        }

        public override bool WasSideOriginallyLive(Side side)
        {
            return true;
        }

        public override bool IsAudiometerAllowedAsDefaultView
        {
            get
            {
                IAudiologyInstrument ai = GetAudiologyInstrument(Side);
                // The audiometer is allowed when no instrument is returned, when the instrument
                // supports real-ear measurement, or when Inspire is not in full mode.
                return (ai == null) || ai.Definition.SupportsAudiologyFeature(AudiologyFeature.RealEarMeasurement) || (!AppController.Instance.InspireIsInFullMode);
            }
        }
        public override RealTimeCaptureCollection GetCapturedRealTimedata(Side side)
        {
            return null;
        }
    }
}
