/*
 * Caches modeled 2cc coupler response curves per memory index and input level, computed from the
 * instrument model as output or gain depending on the view mode. Model change events mark a memory
 * as changed, and the next GetModeled2ccResponse call for it clears that memory's cached curves
 * before computing again. Plumbing or vent changes drop the whole cache. Dispose removes the four
 * handlers the constructor subscribes.
 */
using System;
using System.Collections.Generic;
using Instrument = Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    public class TeslaModeledGainResponseProvider : Instrument.IModeledGainResponseProvider, IDisposable
    {
        private readonly Audiology.Instrument.Model _model;
        private readonly ViewMode _mode;
        private const ModelConsumerType _modelConsumerType = ModelConsumerType.Display;
        /// <summary>
        /// Maps a memory index to its changed flag. The handler sets the flag to true, and
        /// GetModeled2ccResponse resets it to false.
        /// </summary>
        private Dictionary<int, bool> _modelChanged = new Dictionary<int, bool>();
        /// <summary>
        /// Maps a memory index to a second dictionary, which maps an input level to a cached curve.
        /// </summary>
        private readonly Dictionary<int,Dictionary<int, Audiology.Curve>> _modeledResponseMemoryInputLevelCurves = new Dictionary<int, Dictionary<int, Audiology.Curve>>();

        public TeslaModeledGainResponseProvider(Instrument.Model model, ViewMode mode)
        {
            _mode = mode;
            _model = model;
            _model.ModelAdapter.ModelChanged += _model_ModelChanged;
            _model.ModelAdapter.ModelChanging += _model_ModelChanged;
            _model.AcousticPlumbingItemChanged += _model_AcousticPlumbingItemChanged;
            _model.AcousticOptionWithVentItemChanged += _model_AcousticOptionWithVentItemChanged;
        }

        public Audiology.Curve GetModeled2ccResponse(int memoryIndex, int inputLevel)
        {
            // A memory with no flag entry counts as changed. On the first call no cache exists
            // yet, so nothing is cleared and no flag is added. On the second call the curves
            // cached by the first call are cleared and the flag becomes false.
            if (!_modelChanged.ContainsKey(memoryIndex) || _modelChanged[memoryIndex])
            {
                if (_modeledResponseMemoryInputLevelCurves.ContainsKey(memoryIndex))
                {
                    _modeledResponseMemoryInputLevelCurves[memoryIndex].Clear();
                    _modelChanged[memoryIndex] = false;
                }
            }

            if (!_modeledResponseMemoryInputLevelCurves.ContainsKey(memoryIndex))
            {
                _modeledResponseMemoryInputLevelCurves.Add(memoryIndex, new Dictionary<int, Audiology.Curve>());
            }

            var memoryResponseCurves = _modeledResponseMemoryInputLevelCurves[memoryIndex];

            if (!memoryResponseCurves.ContainsKey(inputLevel))
            {
                var curve = Get2ccResponseCurve(memoryIndex, inputLevel);
                memoryResponseCurves.Add(inputLevel, curve);
            }
            return memoryResponseCurves[inputLevel];
        }

        /// <summary>
        /// Clears the curves for one memory but leaves its changed flag as it is. An unknown index
        /// is ignored.
        /// </summary>
        public void ResetModeledData(int memoryIndex)
        {
            if (_modeledResponseMemoryInputLevelCurves.ContainsKey(memoryIndex))
            {
                _modeledResponseMemoryInputLevelCurves[memoryIndex].Clear();
            }
        }
        /// <summary>
        /// Temporarily switches the model to a TwoCC coupler and a Sinusoid stimulus without
        /// raising events. The finally block restores the previous values even if the model call
        /// throws.
        /// </summary>
        private Audiology.Curve Get2ccResponseCurve(int memoryIndex, int inputLevel)
        {
            var coupler = _model.Coupler;
            var inputStimulus = _model.InputStimulus;

            try
            {
                _model.SetCouplerWithOutEvents(Coupler.TwoCC);
                _model.SetInputStimulusWithOutEvents(InputStimulus.Sinusoid);

                // OutPut mode asks the model for acoustic output, and any other mode asks for
                // acoustic gain.
                return _mode == ViewMode.OutPut
                           ? _model.GetAcousticOutput(memoryIndex, _modelConsumerType, inputLevel)
                           : _model.GetAcousticGain(memoryIndex, _modelConsumerType, inputLevel);
            }
            finally
            {
                _model.SetCouplerWithOutEvents(coupler);
                _model.SetInputStimulusWithOutEvents(inputStimulus);
            }
        }

        /// <summary>
        /// Serves both ModelChanging and ModelChanged. It only marks the affected memory as
        /// changed, so the curves are cleared lazily on the next request.
        /// </summary>
        private void _model_ModelChanged(object sender, Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs e)
        {
            if (_modelChanged.ContainsKey(e.MemoryIndexAffected))
            {
                _modelChanged[e.MemoryIndexAffected] = true;
            }
            else
            {
                _modelChanged.Add(e.MemoryIndexAffected, true);
            }
        }

        private void _model_AcousticOptionWithVentItemChanged(object sender, EventArgs e)
        {
            // Clears every memory's curves, not just one, but leaves the changed flags untouched.
            _modeledResponseMemoryInputLevelCurves.Clear();
        }

        private void _model_AcousticPlumbingItemChanged(object sender, EventArgs e)
        {
            _modeledResponseMemoryInputLevelCurves.Clear();
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unsubscribing stops the model's events from holding a reference to this provider. When
        /// disposing is false, nothing is done.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                _model.ModelAdapter.ModelChanged -= _model_ModelChanged;
                _model.ModelAdapter.ModelChanging -= _model_ModelChanged;
                _model.AcousticPlumbingItemChanged -= _model_AcousticPlumbingItemChanged;
                _model.AcousticOptionWithVentItemChanged -= _model_AcousticOptionWithVentItemChanged;
            }
        }

        #endregion
    }
}
