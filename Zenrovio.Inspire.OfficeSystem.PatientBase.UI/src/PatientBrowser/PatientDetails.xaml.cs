using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor;
using System.Linq;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.TreeListViewControl;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser
{
    /// <summary>
    /// Interaction logic for PatientDetails.xaml
    /// </summary>
    public partial class PatientDetails
    {
        /// <summary>
        /// Initializes a new instance of the PatientDetails class.
        /// </summary>
        public PatientDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void SessionClick(object sender, MouseButtonEventArgs e)
        {
            // Only tree view items carry a session header; clicks from any other sender are
            // ignored.
            if (sender is TreeViewItem)
            {
                var session = (sender as TreeViewItem).Header as PatientBaseAction;
                if (session != null)
                {
                    // Data type code 1 takes the audiogram preview branch below; every other code
                    // returns the session to the browser's owner.
                    if (session.DataType.Code != 1)
                    {
                        // retrieve the data view model from the tree
                        var treeViewModel = DataContext as PatientBrowserViewModel;
                        // Both branches require the view model, a selected patient whose HasParent
                        // is false, permission to select a session, and a non-null session with
                        // blobs before acting.
                        if (treeViewModel != null)
                        {
                            // check that a patient is selected
                            if (!treeViewModel.SelectedPatient.HasParent)
                            {
                                if (treeViewModel.CanSelectPatientSession)
                                {
                                    // create the general session action
                                    var selected_session = treeViewModel.GetSessionActionWithBlobs(session);

                                    if (selected_session != null)
                                    {
                                        //Validation
                                        if (treeViewModel.ValidateModuleId(selected_session.ModuleId))
                                        {
                                            // pass this session back to the patient browser's owner
                                            PatientBaseRoot.Instance.PatientBrowserSessionAction = selected_session;
                                            // The session action is stored on the shared root
                                            // before the select command runs, so the owner can
                                            // read it once the dialog closes.
                                            PatientBaseRoot.Instance.PatientBrowserSessionSelected = true;
                                            // close the dialog
                                            treeViewModel.SelectPatientCommand.Execute(null);
                                        }                                        
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // handle this differently because we ALWAYS export the audiograms
                        // retrieve the data view model from the tree
                        var treeViewModel = DataContext as PatientBrowserViewModel;
                        if (treeViewModel != null)
                        {
                            // check that a patient is selected
                            if (!treeViewModel.SelectedPatient.HasParent)
                            {
                                if (treeViewModel.CanSelectPatientSession)
                                {
                                    // create the general session action
                                    var selected_session = treeViewModel.GetSessionActionWithBlobs(session);

                                    // Audiograms are only previewed here, never returned, so the
                                    // dialog stays open and no session is handed to the owner.
                                    if (selected_session != null)
                                    {
                                        // fake the step of doing an export, since we need the public data converted.
                                        var AudiogramData = new ReadonlyAudiogramData()
                                        {
                                            AudiogramByteData = selected_session.GetPublicData(),
                                            AudiogramDataFormat = (int)selected_session.DataType.Format
                                        };

                                        // The popup shows the public data converted as an export
                                        // would, together with the session's format code.
                                        ReadOnlyAudiogram.AudiogramData = AudiogramData;

                                        // open the audiogram window
                                        AudiogramPopup.PlacementTarget = sender as TreeViewItem;
                                        // The popup is anchored to the clicked tree item so it
                                        // opens next to the session row.
                                        AudiogramPopup.IsOpen = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any mouse click on the popup closes it.
        /// </summary>
        private void PopupClose(object sender, MouseButtonEventArgs e)
        {
            AudiogramPopup.IsOpen = false;
        }

        /// <summary>
        /// Toggle the tree expansion when clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Walks up from the clicked text to its tree item; this assumes the TextBlock sits
            // inside a TreeViewItem, because a null result would throw on the next line.
            var treeViewItem = FindParent<TreeViewItem>(sender as TextBlock);
            treeViewItem.IsExpanded = !treeViewItem.IsExpanded;
        }

        /// <summary>
        /// Searches the visual-tree ancestors recursively and returns the nearest one of type T, or
        /// null once the root is passed.
        /// </summary>
        public static T FindParent<T>(DependencyObject child)
        where T : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null) return null;

            T parent = parentObject as T;

            if (parent != null)
            {
                return parent;
            }
            else
            {
                return FindParent<T>(parentObject);
            }
        }
    }
}
