/*
 * Picks one of four templates for a BinauralOptionAdjustmentCompositeViewModel. A single-side item
 * gets the mixed monaural template when the container's visual parent has a
 * MemoryEnvironmentViewModel data context whose side is Binaural, and the monaural template
 * otherwise. A binaural item gets the binaural template only when the active adjustment displays
 * binaurally and both sides have selected a choice with the same name; otherwise it gets the mixed
 * binaural template. Any other item goes to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.UpperGraphs;
using System.Windows.Media;
using Zenrovio.Inspire.FittingViews.WPF.Memories;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
    public class ComboBoxDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            BinauralOptionAdjustmentCompositeViewModel adjustmentViewModel = item as BinauralOptionAdjustmentCompositeViewModel;
            if (adjustmentViewModel != null)
            {
                if (adjustmentViewModel.CurrentSide.IsSingleSide())
                {
                    // check if the parent of the container is a MemoryEnvironmentViewModel, and if the side of that is Binaural
                    // then if it is, this is a "Mixed" monaural - so return the mixed template.
                    ContentControl containerParent = VisualTreeHelper.GetParent(container) as ContentControl;
                    // Only the container's immediate visual parent is checked. If that parent is
                    // not a ContentControl, the plain monaural template is used.
                    if (containerParent != null)
                    {
                        MemoryEnvironmentViewModel memVm = containerParent.DataContext as MemoryEnvironmentViewModel;
                        if (memVm != null && memVm.CurrentSide == Side.Binaural)
                        {
                            return this.MixedMonauralDataTemplate;
                        }
                    }

                    return this.MonauralDataTemplate;
                }
                else
                {
                    // For example, left "Soft" and right "Loud" give the mixed binaural template
                    // even when ShouldDisplayBinaurally is true.
                    if (adjustmentViewModel.ActiveAdjustment.ShouldDisplayBinaurally && adjustmentViewModel.LeftAdjustment.SelectedChoice.Name == adjustmentViewModel.RightAdjustment.SelectedChoice.Name)
                    {
                        return this.BinauralDataTemplate;
                    }
                    else
                    {
                        return this.MixedBinauralDataTemplate;
                    }
                }
            }

            return base.SelectTemplate(item, container);
        }

        /// <summary>
        /// Each of these is returned as it stands, so an unset template makes SelectTemplate return
        /// null for its case.
        /// </summary>
        public DataTemplate MonauralDataTemplate { get; set; }

        public DataTemplate MixedMonauralDataTemplate { get; set; }

        public DataTemplate BinauralDataTemplate { get; set; }

        public DataTemplate MixedBinauralDataTemplate { get; set; }
    }
}
