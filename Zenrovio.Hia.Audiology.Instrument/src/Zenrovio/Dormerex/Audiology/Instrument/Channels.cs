using System;
using System.Collections.ObjectModel;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Represents a collection of channels in a <see cref="IMemory"/> object.
    /// </summary>
    public class Channels : ObservableCollection<IChannel>, IDisposable
    {
        #region IDisposable Members

        public void Dispose()
        {
            // Only empties the collection; the channels themselves are not disposed here.
            this.Clear();
        }

        #endregion
    }
}
