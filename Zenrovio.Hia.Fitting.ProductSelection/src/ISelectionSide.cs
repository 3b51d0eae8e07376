using System;
using System.ComponentModel;


namespace Zenrovio.Hia.Fitting.ProductSelection
{
    /// <summary>
    /// Interface for one member of our selection primitives.
    /// </summary>
    public interface ISelectionSide
    {
        /// <summary>
        /// Gets whether or not the 'selected' side of a selection primitive has any data.
        /// </summary>
        bool HasSelection { get;}

        /// <summary>
        /// Gets whether or not a specific state is saved.
        /// </summary>
        bool AttemptedDeserializationSuccessful { get; }

        /// <summary>
        /// PreCheck whether we are about to change state (e.g. save).
        /// </summary>
        bool OkayToChangeState();

        /// <summary>
        /// Let this object know that a state change is finished.
        /// </summary>
        void DoneChangingState();

        /// <summary>
        /// Event to be raised on precheck if we are about to change state.
        /// </summary>
        event CancelEventHandler StateChanging;

        /// <summary>
        /// Event to be raised on a state change.
        /// </summary>
        event EventHandler StateChanged;

        /// <summary>
        /// Gets or sets a value indicating whether we're firing the state-change event.
        /// </summary>
        bool RaiseStateChangedEvent { get; set; }

        /// <summary>
        /// Clear any selection we have.
        /// </summary>
        void ClearSelection();        
    }   
}
