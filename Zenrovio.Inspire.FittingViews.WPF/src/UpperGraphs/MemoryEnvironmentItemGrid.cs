/*
 * Grid that drives the IOptionAdjustmentChoice in its data context from the mouse. Hovering turns
 * on a selection preview until the pointer leaves, and a left press selects the choice and records
 * a memory change for tracking. When the data context is anything else, nothing is set, and the
 * base handling always runs afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.DataTracking;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(MemoryEnvironmentItemGrid))]
    public class MemoryEnvironmentItemGrid : Grid
    {
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            IOptionAdjustmentChoice adjustment = this.DataContext as IOptionAdjustmentChoice;
            // A choice that leads to a child adjustment is neither selected nor tracked by a press
            // here.
            if (adjustment != null && adjustment.ChildAdjustment == null)
            { 
                adjustment.IsSelected = true;
                TrackData.TrackMemoryChanged(adjustment.ID.ToString(), "Environment Baloons");
            }
            
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            IOptionAdjustmentChoice adjustment = this.DataContext as IOptionAdjustmentChoice;
            if (adjustment != null)
            {
                // Cleared again in OnMouseLeave, so the preview lasts only while the pointer is
                // over the grid.
                adjustment.IsSelectionPreviewed = true;
            }

            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            IOptionAdjustmentChoice adjustment = this.DataContext as IOptionAdjustmentChoice;
            if (adjustment != null)
            {
                adjustment.IsSelectionPreviewed = false;
            }

            base.OnMouseLeave(e);
        }

    }
}
