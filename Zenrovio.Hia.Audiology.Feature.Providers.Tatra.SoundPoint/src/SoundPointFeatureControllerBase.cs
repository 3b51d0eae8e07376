/*
 * Applies a feature's parameter changes to SoundPointRAMActive memory and can restore the values
 * they replaced. The first DoFeatureChanges after Init or an undo records the current values of
 * the parameters that the subclass returns with savedParametersOnly set. Later calls keep that
 * first record, so undo goes back to the state before the feature was applied. UndoFeatureChanges
 * writes the record back and clears it. Both methods fire one data-changed notification after
 * their writes, and Init must run first.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    /// <summary>
    /// Base class for ISoundPointFeatureControllers.
    /// </summary>
    public abstract class SoundPointFeatureControllerBase : ISoundPointFeatureController
    {
        #region Protected Members

        protected IAudiologyInstrument _audiologyInstrument;
        protected HIAInstrument _hiaInstrument;
        protected int _memoryIndex;
        protected bool _isTinnitusSoundpoint;
        protected ParameterStates savedParameterValues;

        #endregion

        #region Public Methods

        /// <summary>
        /// Set members.
        /// </summary>
        public void Init(IAudiologyInstrument audInst, int memoryIndex, bool isTinnitusSoundpoint)
        {
            _audiologyInstrument = audInst;
            // Throws InvalidCastException if the instrument is not an HIAInstrument.
            _hiaInstrument = (HIAInstrument)_audiologyInstrument;
            _isTinnitusSoundpoint = isTinnitusSoundpoint;

            _memoryIndex = memoryIndex;
            savedParameterValues = new ParameterStates();
        }

        /// <summary>
        ///  Do the changes associated with this feature.
        /// </summary>
        public void DoFeatureChanges()
        {
            // Values are captured only while nothing is saved, so repeated calls do not overwrite
            // the original state.
            if (savedParameterValues.Count == 0)
            {
                foreach (var paramSet in GetFeatureParameterSets(savedParametersOnly: true))
                {
                    savedParameterValues.Add(
                        new ParameterState(paramSet.ParamIdentifier, paramSet.ChannelIndex,
                        _hiaInstrument.GetParamValue(MemoryTypeID.SoundPointRAMActive, paramSet.ParamIdentifier, paramSet.ChannelIndex)));
                }
            }

            foreach (var paramSet in GetFeatureParameterSets())
            {
                _hiaInstrument.SetParamValue(MemoryTypeID.SoundPointRAMActive, paramSet.ParamIdentifier, paramSet.ChannelIndex, paramSet.Value, false);
            }

            // Raised once after all writes rather than once for each parameter.
            _hiaInstrument.FireSoundPointRAMActiveDataChanged();
        }

        /// <summary>
        /// Removes any changes making in DoFeatureChanges. Change will be removed immediately.
        /// </summary>
        public void UndoFeatureChanges()
        {
            foreach (var paramset in savedParameterValues)
            {
                _hiaInstrument.SetParamValue(MemoryTypeID.SoundPointRAMActive, paramset.ParamIdentifier, paramset.ChannelIndex, paramset.Value, false);
            }

            // Clearing lets the next DoFeatureChanges record the values anew.
            savedParameterValues.Clear();
            _hiaInstrument.FireSoundPointRAMActiveDataChanged();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// With savedParametersOnly true, implementations return the parameters whose prior values
        /// must be recorded for undo.
        /// </summary>
        protected abstract IEnumerable<ParameterState> GetFeatureParameterSets(bool savedParametersOnly = false);

        #endregion
    }
}
