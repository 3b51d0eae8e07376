using Zenrovio.Shared.Controls.WPF;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.TreeListViewControl;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser
{    
    /// <summary>
    /// Interaction logic for PatientBrowserView.xaml
    /// </summary>
    public partial class PatientBrowserView
    {
        /// <summary>
        /// Initializes a new instance of the PatientBrowserView class.
        /// </summary>
        public PatientBrowserView()
        {
            // Builds the XAML-defined controls, so the search box field used by the Loaded handler
            // is only set after this call.
            InitializeComponent();

            //Subscribe to Loaded event to set focus to Search box on the main Browser window
            Loaded += PatientBrowserView_Loaded;
        }

        /// <summary>
        /// If Patient Browser is loaded, set the primary focus to its Search box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PatientBrowserView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is set on Loaded rather than in the constructor because the box cannot take
            // keyboard focus before it is in the visual tree.
            _searchBox.Focus(); //Set the primary focus to the Search textbox
        }

        /// <summary>
        /// Handles Search Click event; calls the DoSearch method 
        /// of the PatientBrowserViewModel parameterized with the 
        /// term found in the TEXT property of the Search control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {
            // Upon search event, call the search method.
            //Cast the DataContext object of this User Control to the PatientBrowserViewModel type
            var datacontext = DataContext as PatientBrowserViewModel;
            //Cast the UI control sender to the SearchTextBox type
            var searchbox = sender as SearchTextBox;

            // Both casts must succeed; a missing view model or another sender type makes the
            // search a silent no-op.
            if (datacontext == null || searchbox == null) return; //Exit if cast fails

            //Execute the PatientBrowserViewModel.DoSearch method with the Text property of Search control
            //as the parameter
            datacontext.DoSearch(searchbox.Text);           
        }

        //if user double clicks on a patient in the list view, treat it
        //like they hit OK
        private void HandlePatientListViewDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //cast the DC of this user control to the proper VM
            var dataContext = DataContext as PatientBrowserViewModel;

            //if cast succeeds, execute the SelectPatientCommand method
            dataContext?.SelectPatientCommand.Execute(null);
        }

        //on mouse double-click in popup area where the Audiogram is located,
        //prevent default expander action; don't close/open the expander
        private void Expander_OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled in the preview (tunnelling) phase stops the double-click
            // before the expander sees it, so it neither opens nor closes.
            e.Handled = true;
        }
        /// <summary>
        /// Handles event when a patient item in Patient Browser listing has focus.
        /// The event is passed from the XAML definition of a UI control. 
        /// Method brings the expander and underlying session listing to focus.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandlePatientItemSelected(object sender, RoutedEventArgs e)
        {
            // Any failure while scrolling or focusing the item is swallowed so that a selection
            // change never surfaces an error to the user.
            try
            {
                //Validate the UI control to be of type TreeListViewItem
                var treelistviewitem = sender as TreeListViewItem;

                //If cast succeeds, assess whether to bring the Expander control into focus
                if (treelistviewitem != null && treelistviewitem.IsSelected && !treelistviewitem.IsFocused && !treelistviewitem.IsVisible)
                {
                    // Only a selected item that is neither focused nor visible is acted on; items
                    // already on screen or focused are left alone to avoid focus jumps.
                    treelistviewitem.BringIntoView();  //Call method BringIntoView 
                    // Focus follows the scroll so keyboard navigation continues from the item just
                    // brought into view.
                    treelistviewitem.Focus();          //Set focus to the TreeListViewItem
                }
            }
            catch (Exception)
            {
                // Gracefully ignore exception
            }
        }
    }


}
