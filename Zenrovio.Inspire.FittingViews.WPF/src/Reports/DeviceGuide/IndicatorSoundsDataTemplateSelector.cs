/*
 * Turns a template name string into the DataTemplate resource with that key, looked up from the
 * container element. Non-string items, non-FrameworkElement containers, and missing or
 * non-template resources all give null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// chooses the pattern template in a sound indicator string
    /// </summary>
    public class IndicatorSoundsDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (!(item is string styleName))
            {
                return null;
            }

            if (!(container is FrameworkElement element))
            {
                return null;
            }

            return element.TryFindResource(styleName) as DataTemplate;
        }
    }
}
