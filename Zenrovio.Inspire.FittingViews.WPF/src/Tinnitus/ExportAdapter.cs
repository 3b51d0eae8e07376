using System;
using Zenrovio.Inspire.Framework.CustomMessageCore;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus
{
    /// <summary>
    /// Tinnitus cues mediator interface
    /// </summary>
    public interface ITinnitusCuesMediator
    {
        /// <summary>
        /// List of bools indicating which cells are hovered over in the tinnitus graph
        /// </summary>
        System.Collections.Generic.List<bool> HoveredIndexes { get; set; }

        /// <summary>
        /// List of bools indicating which cells are selected in the tinnitus graph
        /// </summary>
        System.Collections.Generic.List<bool> SelectedIndexes { get; set; }

        /// <summary>
        /// Boolean setting which determines whether the mediator should raise the Changed events 
        /// when the selection or hovered states are updated
        /// </summary>
        bool SuppressEvents { get; set; }

        /// <summary>
        /// Event to fire when selected indexes change
        /// </summary>
        event SelectionChangedHandler SelectedIndexesChanged;

        /// <summary>
        /// Event to fire when currently hovered indexes change
        /// </summary>
        event EventHandler HoveredIndexesChanged;

        /// <summary>
        /// Event to fire when stimulus gets updated
        /// </summary>
        event StimulusChangedHandler StimulusUpdated;

        /// <summary>
        /// Sets the SelectedIndexes list and fires off the SelectedIndexesChanged event
        /// </summary>
        void FireSelectedIndexesChanged(TinnitusSelectionChangedSource source);

        /// <summary>
        /// Sets the HoveredIndexes list and fires off the HoveredIndexesChanged event
        /// </summary>
        void FireHoveredIndexesChanged();

        /// <summary>
        /// Sets the Adjustment under the given side and updates all of the UI elements that change after the adjustment is updated
        /// </summary>
        /// <param name="side"></param>
        /// <param name="bandIndex"></param>
        void FireStimulusUpdated(Hia.Audiology.Side side, int bandIndex);

        /// <summary>
        /// Event to fire when selection cleared
        /// </summary>
        event System.EventHandler SelectionCleared;
    }

    /// <summary>
    /// Delegate used to notify interested class of the StimulusUpdated event
    /// </summary>
    /// <param name="o">Sender</param>
    /// <param name="e">Event Arguments</param>
    public delegate void StimulusChangedHandler(object o, TinnitusBandChangedEventArgs e);

    /// <summary>
    /// Delegate used to notify interested class of the SelectedIndexesChanged event
    /// </summary>
    /// <param name="o">Sender</param>
    /// <param name="e">Event Arguments</param>
    public delegate void SelectionChangedHandler(object o, TinnitusSelectionChangedEventArgs e);

    /// <summary>
    /// Enum: TinnitusSelectionChangedSource : the Tinnitus Graph or the Tinnitus Table
    /// </summary>
    public enum TinnitusSelectionChangedSource
    {
        /// <summary>
        /// Tinnitus Table Selection Changed source
        /// </summary>
        Table,

        /// <summary>
        /// Tinnitus Graph Selection Changed source
        /// </summary>
        Graph 
    }
}
