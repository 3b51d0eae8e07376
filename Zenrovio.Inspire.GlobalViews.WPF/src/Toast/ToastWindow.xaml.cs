/*
 * Popup that follows its content: whenever the content's visibility changes, the popup repositions
 * and copies that visibility onto itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// Interaction logic for ToastWindow.xaml
    /// </summary>
    public partial class ToastWindow : PopupWindow
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ToastWindow() : base()
        {
            this.InitializeComponent();
            InitalizePopupWindow();
        }

        private void toastContent_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Repositioning first places the popup before its visibility is updated.
            this.RepositionWindow();
            if (null != this.toastContent)
            {
                try
                {
                    this.Visibility = this.toastContent.Visibility;
                }
                catch (InvalidOperationException)
                {
                    // The window has not yet been created. 
                }
            }
        }
    }
}
