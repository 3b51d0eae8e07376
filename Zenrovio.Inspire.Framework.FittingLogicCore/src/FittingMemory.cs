using System;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
namespace Zenrovio.Inspire.Framework.FittingLogicCore {
    /// <summary>
    /// Tracks one instrument memory's enabled state and forwards its environment changes to the
    /// owning instrument as model and target change notices.
    /// </summary>
    public class FittingMemory {
        private readonly FittingInstrument _FittingInstrument;
        private IMemory _CurrentMemory;
        private bool _IsEnabled;
        public FittingMemory(FittingInstrument fi) { this._FittingInstrument = fi; }

        /// <summary>
        /// Binds this fitting memory to an existing Memory.
        /// </summary>
        /// <param name="memory">The memory.</param>
        internal void BindToMemory(IMemory memory) {
            // Unhook the previous memory first so a rebind never leaves two memories raising
            // events into this object.
            if (_CurrentMemory != null) {
                _CurrentMemory.MemoryEnvironmentChanged -= CurrentMemory_MemoryEnvironmentChanged;
            }

            _CurrentMemory = memory;
            if (_CurrentMemory != null) {
                _CurrentMemory.MemoryEnvironmentChanged += CurrentMemory_MemoryEnvironmentChanged;

                // The transaction groups the enabled change and the forced model/targets notice,
                // so listeners handle them together rather than as separate updates.
                using (this._FittingInstrument.CreateEventTransaction()) {
                    IsEnabled = _CurrentMemory.Enabled;
                    _FittingInstrument.ForceModelAndTargetsChangedEvent();
                }
            }
        }

        /// <summary>
        /// Handles the MemoryEnvironmentChanged event of the _CurrentMemory object.
        /// </summary>
        /// <param name="memory">The changing memory.</param>
        private void CurrentMemory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment) {
            // An environment change can also change whether the memory is enabled, so the state is
            // read again before forcing the model and targets notice.
            IsEnabled = _CurrentMemory.Enabled;
            _FittingInstrument.ForceModelAndTargetsChangedEvent();
        }

        /// <summary>
        /// Gets a value indicating whether the memory is enabled.
        /// </summary>
        public bool IsEnabled {
            get {
                return _IsEnabled;
            }
            private set {
                // Only a real change raises IsEnabledChanged and the curves notice; setting the
                // same value again does nothing.
                if (_IsEnabled != value) {
                    _IsEnabled = value;
                    if (IsEnabledChanged != null) {
                        IsEnabledChanged(this, EventArgs.Empty);
                    }
                    this._FittingInstrument.ForceModelCurvesChangedEvent();
                }
            }
        }

        /// <summary>
        /// Event is raised when the enabled state (IsEnabled) changes.
        /// </summary>
        public event EventHandler IsEnabledChanged;
    }
}
