using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.FittingViews.WPF.Memories;

namespace Zenrovio.Inspire.FittingViews.WPF.CommonViews
{
    /// <summary>
    /// Picks the message the memory screen shows in place of its memory list: circuits that differ
    /// between the ears, a single memory, or no phone or loop memory. The memory screen's view model
    /// is the item, or else the data context of the element being templated.
    /// </summary>
    public class MemoriesTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Template_CircuitsAreDifferent { get; set; }

        public DataTemplate Template_SingleMemory { get; set; }

        public DataTemplate Template_PhoneOrLoop { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            MemoryStandardViewModel viewModel = item as MemoryStandardViewModel ??
                (container as FrameworkElement)?.DataContext as MemoryStandardViewModel;
            if (viewModel == null)
            {
                return base.SelectTemplate(item, container);
            }
            if (viewModel.CircuitsAreDifferent)
            {
                return Template_CircuitsAreDifferent;
            }
            if (viewModel.IsSingleMemory)
            {
                return Template_SingleMemory;
            }
            if (!viewModel.HasPhoneOrLoopOptions)
            {
                return Template_PhoneOrLoop;
            }
            return base.SelectTemplate(item, container);
        }
    }
}
