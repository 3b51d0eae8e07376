using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra
{
    /// <summary>
    /// Hearing aid hardware provider.
    /// </summary>
    [Export(typeof (IAudiologyInstrumentProvider<TatraInstrument>))]
    internal class TatraHearingAidHardwareProvider : IHearingAidHardwareProvider
    {
        private readonly TatraInstrument _instrument;

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraHearingAidHardwareProvider"/> class.
        /// </summary>
        /// <param name="tatraInstrument">The hearing aid instrument.</param>
        [ImportingConstructor]
        public TatraHearingAidHardwareProvider(TatraInstrument tatraInstrument)
        {
            _instrument = tatraInstrument;
        }


        #region IHearingAidHardwareProvider Members

        /// <summary>
        /// Determines whether the device is an open ear hearing aid.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if open ear; otherwise, <c>false</c>.
        /// </returns>
        public bool IsOpenEar
        {
            // Taken from the model, not from the definition's circuit features as IsSwitched is.
            get { return _instrument.Model.OpenEar; }
        }

        /// <summary>
        /// Determines if the device is a switched device.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is switched; otherwise, <c>false</c>.
        /// </returns>
        public bool IsSwitched
        {
            // True only when the instrument definition lists the SwitchedInstrument circuit
            // feature.
            get { return _instrument.Definition.SupportsCircuitFeature(CircuitFeatures.Switched); }
        }

        #endregion
    }
}
