using System.Windows.Controls;
using System.Windows;
using System.Windows.Ink;

namespace Zenrovio.Inspire.CounselingTools
{
    public partial class DrawingUserControl : UserControl
    {
        #region DependancyProperties

        /// <summary>
        ///     DependancyProperty instance for the
        ///     SelectedDrawingCategory dependancy
        ///     property.
        /// </summary>
        public static readonly DependencyProperty SelectedDrawingCategoryProperty =
            DependencyProperty.Register("SelectedDrawingCategory", typeof(DrawingCategory), typeof(DrawingUserControl),
            new FrameworkPropertyMetadata(
            new PropertyChangedCallback(DrawingUserControl.SelectedDrawingCategory_PropertyChanged)));


        /// <summary>
        /// Identifies the IsShowToggle dependency property.
        /// </summary>
        public static readonly DependencyProperty IsShowToggleProperty =
            DependencyProperty.Register("IsShowToggle", typeof(bool), typeof(DrawingUserControl),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(DrawingUserControl.IsShowToggle_PropertyChanged)));
        #endregion

        #region Dependancy Callbacks and related methods

        /// <summary>
        ///     Callback invoked when the SelectedDrawingCategory Dependancy Property is set.
        ///     This method will update the drawing category panel.
        /// </summary>
        /// <param name="sender">
        ///     The UiElement instance that is the source of the 
        ///     SelectedDrawingCategory property changed notification.
        /// </param>
        /// <param name="e">
        ///     The DependancyPropertyChangedEventArgs instance containing
        ///     the event data.
        /// </param>
        private static void SelectedDrawingCategory_PropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            // The "as" cast yields null for any other sender, which would throw here; the property
            // is registered only on this type.
            DrawingUserControl component = sender as DrawingUserControl;
            component.UpdatePostrophes();
        }

        /// <summary>
        ///     Callback invoked when the IsShowToggle DependancyProperty is set. This method will update
        ///     the drawing category panel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void IsShowToggle_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Both properties funnel into UpdatePostrophes, so either change refreshes the panel.
            DrawingUserControl component = sender as DrawingUserControl;
            component.UpdatePostrophes();
        }

        #endregion Dependancy Callbacks and related methods


        #region Properties
        public bool IsShowToggle
        {
            get { return (bool)GetValue(IsShowToggleProperty); }
            set { SetValue(IsShowToggleProperty, value); }
        }

        /// <summary>
        /// Property wrapper for the SelectedDrawingCategory dependancy property.
        /// </summary>
        public DrawingCategory SelectedDrawingCategory
        {
            get { return (DrawingCategory)GetValue(SelectedDrawingCategoryProperty); }
            set { SetValue(SelectedDrawingCategoryProperty, value); }
        }

        /// <summary>
        /// Visible only for the NotSpeechSounds category. It reads SelectedDrawingCategory
        /// directly, which must not be null when this is evaluated.
        /// </summary>
        public Visibility DisplayDrawingCategory
        {
            get
            {
                if (SelectedDrawingCategory.DrawingCategoryType == DrawingCategoryType.NotSpeechSounds)
                {
                    return Visibility.Visible;
                }
                else { return Visibility.Collapsed; }                
            }
        }

        


        #endregion
    }
}
