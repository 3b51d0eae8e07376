using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Holds the instrument model's coupler for the length of a using block: the coupler is set
    /// without model events on entry (to the one given, or kept as it is) and the coupler found on
    /// entry is put back, again without events, on Dispose, so curves read inside the block are
    /// taken for that coupler and nothing inside the block leaves the model on another one.
    /// </summary>
    public sealed class ModelChangedSentry : IDisposable
    {
        private readonly Model _model;
        private readonly Coupler _savedCoupler;
        private bool _disposed;

        public ModelChangedSentry(IAudiologyInstrument instrument)
            : this(instrument, instrument.Model.Coupler)
        {
        }

        public ModelChangedSentry(IAudiologyInstrument instrument, Coupler coupler)
        {
            _model = instrument.Model;
            _savedCoupler = _model.Coupler;
            _model.SetCouplerWithOutEvents(coupler);
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _model.SetCouplerWithOutEvents(_savedCoupler);
        }
    }
}
