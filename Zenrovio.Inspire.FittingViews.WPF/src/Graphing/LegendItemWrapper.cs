using System.Windows;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    /// <summary>
    /// Holder of actual DependencyObject that will be added to the LegendViewer children collection.
    /// Provides association with GraphControl LegendViewer.
    /// </summary>
    /// <remarks>
    /// Unfortunately necessary as ItemsSource for the legend will not accept
    /// DependencyObjects directly in the collection.  This recognizes them with a
    /// side event as not having a parent and attempts to add them to the GraphControl's Resources
    /// collection.  However, Resource collection lookup does not work within Templates
    /// so no luck there.
    /// The solution is to just wrap the actual objects in the collection.
    /// </remarks>
    public class LegendItemWrapper : PropertyChangedViewModel
    {
        /// <summary>
        /// Parent object to this legend item.
        /// </summary>
        public DependencyObject ActualItem
        {
            get;
            set;
        }

        /// <summary>
        /// ActualItem's dataContext if existing.
        /// </summary>
        public object ActualItemDataContext
        {
            get;
            set;
        }

        /// <summary>
        /// Private legend text.
        /// </summary>
        private string _legendText;

        /// <summary>
        /// Text object for associated item.
        /// </summary>
        public string LegendText
        {
            get
            {
                return _legendText;
            }

            set
            {
                // The change notification fires only on an actual change, so setting the same text
                // again causes no refresh.
                if (_legendText != value)
                {
                    _legendText = value;
                    RaisePropertyChanged(() => LegendText);
                }
            }
        }

        /// <summary>
        /// Sort order index used for sorting legend items
        /// in their display Canvas.
        /// </summary>
        public int SortOrder
        {
            get;
            set;
        }

        /// <summary>
        /// Custom DataTemplate for non-text label, if requested.
        /// </summary>
        public DataTemplate NonTextLabelTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Two wrappers are equal when their legend texts are equal.
        /// </summary>
        /// <param name="obj">Object to compare with.</param>
        /// <returns>True if obj is a wrapper with the same legend text.</returns>
        public override bool Equals(object obj)
        {
            // Equality uses only the legend text, so two elements with the same text compare
            // equal, for example inside Remove or Contains.
            LegendItemWrapper wrapper = obj as LegendItemWrapper;
            if (wrapper == null)
            {
                return false;
            }

            if (wrapper.LegendText != this.LegendText)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hash code based on the legend text.
        /// </summary>
        /// <returns>Hash code of the legend text.</returns>
        public override int GetHashCode()
        {
            // Throws NullReferenceException when LegendText is null, which a wrapper created here
            // never has, since it always gets non-empty text.
            return this.LegendText.GetHashCode();
        }
    }
}
