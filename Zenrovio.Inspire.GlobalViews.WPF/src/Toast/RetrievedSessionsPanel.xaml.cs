/*
 * Code-behind for a list of retrieved session actions. A double-click on a row runs the OK
 * button's command, and a selection change marks only the chosen ActionViewModel as selected among
 * the ShowSessionsViewModel's RetrievedActions. Two dependency properties let the host show the
 * session type choice and relabel the OK button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// Interaction logic for RetrievedSessionsPanel.xaml
    /// </summary>
    public partial class RetrievedSessionsPanel : UserControl
    {
        public static readonly DependencyProperty ShowSessionTypeSelectionProperty =
        DependencyProperty.Register("ShowSessionTypeSelection", typeof(bool), typeof(RetrievedSessionsPanel), new UIPropertyMetadata(false));

        /// <summary>
        /// The default label is translated once, when the class is first initialized, so it follows
        /// the UI language of that moment.
        /// </summary>
        public static readonly DependencyProperty OkButtonTextProperty =
            DependencyProperty.Register("OkButtonText", typeof(string), typeof(RetrievedSessionsPanel), new UIPropertyMetadata(UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_btn_txt_Retrieve)));

        public RetrievedSessionsPanel()
        {
            InitializeComponent();
        }

        public bool ShowSessionTypeSelection
        {
            get { return (bool)GetValue(ShowSessionTypeSelectionProperty); }
            set { SetValue(ShowSessionTypeSelectionProperty, value); }
        }

        public string OkButtonText
        {
            get { return (string)GetValue(OkButtonTextProperty); }
            set { SetValue(OkButtonTextProperty, value); }
        }

        private void Action_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //If it is a double click anywhere on the row, just kick off the okButton, to cause that to happen
            if (e.ClickCount == 2)
            {
                // Executes the command directly, so a double-click acts like pressing OK.
                this.okButton.Command.Execute(null);
            }
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ActionViewModel selectedAction = (ActionViewModel) ((ListBox) sender).SelectedItem;
                
                ShowSessionsViewModel vm = this.DataContext as ShowSessionsViewModel;

                // Every action is cleared before the new one is set, so only one stays selected.
                foreach (ActionViewModel action in vm.RetrievedActions)
                {
                    action.IsSelected = false;
                }

                // If the selection becomes empty, this line throws after all rows were cleared;
                // the empty catch swallows that and any other failure, such as a DataContext of
                // another type.
                selectedAction.IsSelected = true;
            }
            catch
            {
            }
        }
    }
}
