/*
 * Builds the drawing control, binds it to its view model and hooks Loaded. It also shows or hides
 * the icon panel of the selected drawing category. The SelectedDrawingCategory and IsShowToggle
 * change callbacks both call UpdatePostrophes, so the panel is refreshed after either property
 * changes.
 */
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Ink;
using System.Collections;
using Zenrovio.Inspire.CounselingTools.HearingLossSimulator;

namespace Zenrovio.Inspire.CounselingTools
{
    public partial class DrawingUserControl : UserControl
    {

        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        public DrawingUserControl()
        {
            InitializeComponent();
            this.DataContext = this._drawingViewModel;
            this.Loaded += new RoutedEventHandler(DrawingUserControl_Loaded);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Update the Postrophes Stack Panel control.
        /// </summary>
        public void UpdatePostrophes()
        {
            if (this.IsShowToggle)
            {
                // SelectedDrawingCategory must be non-null whenever IsShowToggle is true, because
                // both its Icons and DisplayDrawingCategory dereference it.
                _drawingCategoryStackPanel.ItemsSource = this.SelectedDrawingCategory.Icons;
                // DisplayDrawingCategory is Visible only for the NotSpeechSounds category type, so
                // other categories stay collapsed even with the toggle on.
                _drawingCategoryStackPanel.Visibility = this.DisplayDrawingCategory;
            }
            else
            {
                _drawingCategoryStackPanel.Visibility = Visibility.Collapsed;
            }
        }



        #endregion
    }
}
