using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// HIA doesn't have notifications for directionality changed.
    /// </summary>
    public class HIADirectionalityManager : IDirectionalityManager
    {
        /// <summary>
        /// The parent memory
        /// </summary>
        protected IMemory _parentMemory;

        /// <summary>
        /// The parent instrument
        /// </summary>
        protected HIAInstrument _parentInstrument;

        /// <summary>
        /// The directionality adjustment
        /// </summary>
        protected HIADirectionalityAdjustment _directionalityAdjustment;

        /// <summary>
        /// Class initializer.
        /// </summary>
        /// <param name="parentMemory">The parent memory.</param>
        public HIADirectionalityManager(IMemory parentMemory)
        {
            // The constructor needs the memory's parent instrument to be an HIAInstrument and the
            // "Directionality" entry to be an HIADirectionalityAdjustment; any other type throws
            // InvalidCastException during construction.
            _parentMemory = parentMemory;
            _parentInstrument = (HIAInstrument)parentMemory.ParentInstrument;
            // Only this lookup and cast happen here, so a failure to find the adjustment surfaces
            // when the manager is built rather than on first use.
            _directionalityAdjustment = (HIADirectionalityAdjustment)_parentMemory.Adjustments["Directionality"];
        }

        /// <summary>
        /// Set directionality's internal member values based on the current adjustment position without scaling its effect.
        /// </summary>
        public virtual void SetParametersForCurrentAdjustmentPositions()
        {
            //Do Nothing -  Directionality notifications are deprecated. 
        }

        /// <summary>
        /// Informs the Directionality Manager that there may have been a change in which Directionality adjustment 
        /// positions should be exposed on the instrument memory.
        /// </summary>
        public virtual void RefreshEnabledStates()
        {
            // The null-conditional call makes this a no-op when no directionality adjustment was
            // stored.
            _directionalityAdjustment?.RefreshEnabledStates();
        }

        /// <summary>
        /// Gets the directional and natural ear state from the firmware configuration parameters.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.NotImplementedException">HIADirectionalityManager doesn't implement GetDirectionalAndNaturalEarStateFromParameters</exception>
        public virtual Tuple<DirectionalityMode, bool> GetDirectionalAndNaturalEarStateFromParameters()
        {
            // Callers must not route through this base manager for the firmware directionality
            // state; a subclass has to override it or the call throws.
            throw new NotImplementedException("HIADirectionalityManager doesn't implement GetDirectionalAndNaturalEarStateFromParameters");
        }

        /// <summary>
        /// NaturalEar is not active
        /// </summary>
        public virtual bool IsNaturalEarActive => false;
    }
}
