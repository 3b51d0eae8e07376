namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Implemented by classes that need to link up to other memories and perform
    /// appropriate actions based on those linkages. For instance, when you create
    /// a new instrument, you must take all the latches into account, since the 
    /// enabled/visible/position states of the latched items depend on these latches.
    /// You cannot do this on either a Constructor or "NewInstrument" event because at that
    /// time, all the other memories to which each memory is latched are not yet
    /// created.  This interface allows a memory to operate on the fully built instrument.
    /// </summary>
    public interface IReconcileInitialState
    {
        /// <summary>
        /// This general-purpose method is used to align any data or statuses that can't be worked out at the time of the object's
        /// construction.
        /// </summary>
        void ReconcileInitialState();
    }
}
