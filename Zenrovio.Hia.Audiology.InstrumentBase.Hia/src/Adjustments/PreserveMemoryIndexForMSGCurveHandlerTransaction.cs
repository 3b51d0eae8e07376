using System;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Keeps the current memory index of a max-stable-gain curve handler: the index it holds when
    /// the transaction starts is put back when the transaction is disposed, so a caller may point
    /// the handler at another memory in between.
    /// </summary>
    public sealed class PreserveMemoryIndexForMSGCurveHandlerTransaction : IDisposable
    {
        private readonly IMaxStableGainCurveHandler _handler;
        private readonly int _memoryIndex;
        private bool _disposed;

        public PreserveMemoryIndexForMSGCurveHandlerTransaction(IMaxStableGainCurveHandler handler)
        {
            _handler = handler;
            if (_handler != null)
            {
                _memoryIndex = _handler.CurrentMemoryIndex;
            }
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            if (_handler != null)
            {
                _handler.CurrentMemoryIndex = _memoryIndex;
            }
        }
    }
}
