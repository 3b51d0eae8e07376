/*
 * Fitting condition for instruments loaded from cloud data, built on the simulated condition. The
 * constructor creates a single cloud information object, starts the audiogram scenario on the
 * composer, and subscribes to the instrument's voice indicator download event, whose requests go
 * on to InspireCloudServer. The overrides report the cloud source, treat every side as originally
 * live, and return the same cloud information for any side. Dispose must be called to detach the
 * event handler.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.Remoting;

namespace Zenrovio.Inspire.Framework.MVC.ModelHelpers
{
    class CloudInstrumentFittingCondition : SimulatedInstrumentFittingCondition, IDisposable
    {
        private ICloudFittableItem _fittableItem;
        private ICloudHearingAidData _cloudHearingAidData;
        private IAudiologyInstrument _audiologyInstrument;

        /// <summary>
        /// Created once with status Ready and returned for every side.
        /// </summary>
        private FittingInstrumentCloudInformation _fittingInstrumentCloudInformation;


        public CloudInstrumentFittingCondition(IAudiologyInstrument ai, Side side, Audiogram audiogram, AudiogramSource audiogramSource, AudiogramComposer audiogramComposer, ICloudHearingAidData cloudAidData, ICloudFittableItem fittableItem, ICloudPatient associatedPatient)
            : base(ai, side, audiogramComposer)
        {
            _audiologyInstrument = ai;
            _cloudHearingAidData = cloudAidData;
            _fittableItem = fittableItem;

            _fittingInstrumentCloudInformation = new FittingInstrumentCloudInformation()
            {
                CloudHearingAidData = _cloudHearingAidData,
                AssociatedPatient = associatedPatient,
                DataStatus = CloudDataStatus.Ready
            };

            // Any source other than Simulated is treated as a patient audiogram.
            AudiogramMode audiogramMode = (audiogramSource == AudiogramSource.Simulated) ? AudiogramMode.Simulated : AudiogramMode.Patient;
            AudiogramComposer.StartLoadedFromOfficeSystemFittingScenario(side, ai, audiogram, audiogramMode);

            // Through this handler the instrument keeps a reference to this condition until
            // Dispose removes it.
            ai.RemoteFittingVoiceIndicatorDownloadRequested += new EventHandler<RemoteFittingVoiceIndicatorDownloadEventArgs>(RemoteFittingVoiceIndicatorDownloadRequested);
        }

        void RemoteFittingVoiceIndicatorDownloadRequested(object sender, RemoteFittingVoiceIndicatorDownloadEventArgs e)
        {
            // Passes the side, block index and voice bytes through unchanged to the static server
            // method.
            InspireCloudServer.OnRemoteFittingVoiceIndicatorDownloadRequested(e.Side, e.IndexInMemoryBlock, e.VoiceDataBytes);
        }

        public override FittingInstrumentSource GetContextInitializeCondition(Side side)
        {
            return FittingInstrumentSource.Cloud;
        }

        public override FittingFormula GetFittingFormula(Side side)
        {
            // Assumes the fitting MDA of the instrument for the side implements IFittingMdaV1.
            // Otherwise the cast throws InvalidCastException.
            return ((IFittingMdaV1)GetAudiologyInstrument(side).FittingMDA).FittingFormula;
        }

        /// <summary>
        /// Returns true for every side, with the argument ignored.
        /// </summary>
        public override bool WasSideOriginallyLive(Side side)
        {
            return true;
        }

        public override FittingInstrumentCloudInformation GetCloudInformation(Side side)
        {
            return _fittingInstrumentCloudInformation;
        }

        public void Dispose()
        {
            // A newly created delegate still removes the subscription, because delegates compare
            // equal by target and method.
            _audiologyInstrument.RemoteFittingVoiceIndicatorDownloadRequested -= new EventHandler<RemoteFittingVoiceIndicatorDownloadEventArgs>(RemoteFittingVoiceIndicatorDownloadRequested);
        }
    }
}
