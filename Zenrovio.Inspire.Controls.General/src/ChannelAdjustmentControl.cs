/*
 * Wires the focus events of a dual-thumb track bar to the base control's selected and unselected
 * events, so listeners learn which inner adjustment the user is working on.
 * ManageAdjustmentSelections attaches six handlers: the bottom thumb stands for "GSoft", the top
 * thumb for "GLoud", and the filled center bar for both. Each handler comes from
 * CreateEventHandler, which captures one raise method and a list of names, and raises one
 * AdjustmentEventArgs per name in the order given.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// Base class for an ChannelAdjustmentControl. Contains common funtionality for an ChannelAdjustmentControl
    /// </summary>
    public class ChannelAdjustmentControl<T> : GenericAdjustmentControlBase<T> where T : IToolTipAdjustment
    {
        /// <summary>
        /// Helper function to manage showing which thumb is selected on a DualThumnbTrackBar
        /// </summary>
        /// <param name="dualThumbTrackBar">DualThumbTrackBar for the adjustmentcontrol</param>
        /// <param name="side">Side of the ear this controls adjustment is for</param>
        protected void ManageAdjustmentSelections(DualThumbTrackBar dualThumbTrackBar, Side side)
        {
            // Handlers are added with += and nothing here removes them, so calling this method
            // twice on the same track bar makes every focus change raise each event twice.
            dualThumbTrackBar.BottomThumbGotFocus += CreateEventHandler(
                                                                        side,
                                                                        new FireAdjustmentSelectionEvent(OnAdjustmentSelected),
                                                                        "GSoft");
            dualThumbTrackBar.BottomThumbLostFocus += CreateEventHandler(
                                                                        side,
                                                                        new FireAdjustmentSelectionEvent(OnAdjustmentUnselected),
                                                                        "GSoft");
            dualThumbTrackBar.TopThumbGotFocus += CreateEventHandler(
                                                                        side,
                                                                        new FireAdjustmentSelectionEvent(OnAdjustmentSelected),
                                                                        "GLoud");
            dualThumbTrackBar.TopThumbLostFocus += CreateEventHandler(
                                                                        side,
                                                                        new FireAdjustmentSelectionEvent(OnAdjustmentUnselected),
                                                                        "GLoud");
            // The center bar raises two events per focus change, "GSoft" first and then "GLoud",
            // so a listener sees two selections or two unselections for a single focus move.
            dualThumbTrackBar.FilledCenterBarGotFocus += CreateEventHandler(
                                                                       side,
                                                                       new FireAdjustmentSelectionEvent(OnAdjustmentSelected),
                                                                       "GSoft",
                                                                       "GLoud");
            dualThumbTrackBar.FilledCenterBarLostFocus += CreateEventHandler(
                                                                       side,
                                                                       new FireAdjustmentSelectionEvent(OnAdjustmentUnselected),
                                                                       "GSoft",
                                                                       "GLoud");
        }

        /// <summary>
        /// Each call returns a new delegate that ignores its sender and event data and captures the
        /// params array of names.
        /// </summary>
        private EventHandler CreateEventHandler(Side side, 
                                                FireAdjustmentSelectionEvent fireEvent, 
                                                params string[] adjustmentNames)
        {
            return (sender, e) =>
            {
                foreach (string adjName in adjustmentNames)
                {
                    // A new event-args object is built for every name on every firing.
                    fireEvent(new AdjustmentEventArgs(adjName));
                }
            };
        }

        /// <summary>
        /// This signature matches OnAdjustmentSelected and OnAdjustmentUnselected, so either can be
        /// passed in as the method to call.
        /// </summary>
        protected delegate void FireAdjustmentSelectionEvent(AdjustmentEventArgs e);
    }
}
