using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Opal12
{
    /// <summary>
    /// Provides instrument state for a Tatra instrument.
    /// </summary>
    [Export(typeof (IAudiologyInstrumentProvider<TatraInstrument>))]
    internal class TatraInstrumentStateProvider : IInstrumentStateProvider
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraInstrumentStateProvider"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        [ImportingConstructor]
        public TatraInstrumentStateProvider(TatraInstrument instrument)
        {
            // The instrument is held for the provider's lifetime; both properties re-query it on
            // every read, so results reflect the current memory set.
            TatraInstrument = instrument;
        }

        #endregion

        #region Private Properties

        private TatraInstrument TatraInstrument { get; set; }

        #endregion

        #region IInstrumentStateProvider Members

        /// <summary>
        /// Gets the available memories in sorted order.
        /// </summary>
        /// <value>
        /// The available memories.
        /// </value>
        public IEnumerable<int> AvailableMemories
        {
            // Sorted by MemoryIndex so callers get ascending indices regardless of the order
            // GetAllMemories returns. For example, memories 2, 0, 1 come back as 0, 1, 2.
            get { return TatraInstrument.GetAllMemories().OrderBy(m => m.MemoryIndex).Select(memory => memory.MemoryIndex); }
        }

        /// <summary>
        /// Gets the linked memories.
        /// </summary>
        /// <value>
        /// The linked memories.
        /// </value>
        public IEnumerable<int> LinkedMemories
        {
            // Returned in the order the linked-memories collection holds them, without the sorting
            // applied to AvailableMemories.
            get { return TatraInstrument.Memories.LinkedMemories.Select(memory => memory.MemoryIndex); }
        }

        #endregion
    }
}
