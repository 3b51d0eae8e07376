/*
 * A dialog body whose two buttons record the user's choice on the IWarningViewModel set as
 * DataContext. Each button then sets DialogResult on the host window: true for OK, false for
 * cancel.
 */
using Zenrovio.Inspire.Framework.MVC;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    /// <summary>
    /// Interaction logic for MessageControl.xaml
    /// </summary>
    public partial class MessageControl : UserControl
    {
        public MessageControl()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as IWarningViewModel).Cancel = true;

            // Window.GetWindow returns null when the control is not hosted in a window. In that
            // case only the view model's Cancel flag records the choice.
            if (Window.GetWindow(this) != null)
            {
                Window.GetWindow(this).DialogResult = false;
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as IWarningViewModel).Cancel = false;

            if (Window.GetWindow(this) != null)
            {
                // Setting DialogResult on a window opened with ShowDialog closes it and hands this
                // value back to the caller.
                Window.GetWindow(this).DialogResult = true;
            }
        }
    }
}
