/*
 * Forwards memory environment changes of a Tatra instrument as feature notifications. Construction
 * stores the instrument and subscribes to MemoryEnvironmentChanged on each memory present at that
 * time. Each event is rebroadcast with the memory index and the old and new environments as
 * integers.
 */
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra
{
    /// <summary>
    /// Provides an IMemoryEnvironmentChangeNotification for a tatra instrument.
    /// </summary>
    [Export(typeof (IFeatureNotificationCenter<IMemoryEnvironmentChangeNotification>))]
    internal class TatraMemoryEnvironmentChangeNotificationCenter : FeatureNotificationCenter<IMemoryEnvironmentChangeNotification>
    {
        private TatraInstrument _instrument;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraMemoryEnvironmentChangeNotificationCenter"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        [ImportingConstructor]
        public TatraMemoryEnvironmentChangeNotificationCenter(TatraInstrument instrument)
        {
            _instrument = instrument;
            // Must follow the assignment, because Initialize enumerates the instrument's memories.
            Initialize();
        }

        #endregion

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // Only memories returned here are watched, and a repeated call adds duplicate
            // handlers.
            foreach (var memory in _instrument.GetAllMemories())
            {
                memory.MemoryEnvironmentChanged += Memory_MemoryEnvironmentChanged;
            }
        }

        #region Event Handlers

        private void Memory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            // The event supplies the new environment before the old one, but the broadcast takes
            // the old one first.
            this.BroadcastEnvironmentChangedNotification(memory.MemoryIndex, (int) oldEnvironment, (int) newEnvironment);
        }

        #endregion
    }
}
