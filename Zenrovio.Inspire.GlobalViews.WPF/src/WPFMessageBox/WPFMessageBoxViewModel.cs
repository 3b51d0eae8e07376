/*
 * View model for a custom message box. Setting the icon converts a MessageBoxImage into a system
 * icon bitmap stored in ImgSource. Setting the button list gives each button a command that stores
 * its return value in Result and raises CloseCommandExecuted, which the view listens to in order
 * to close before reading Result. MessageText, ImgSource and Result are plain auto-properties with
 * no change notification, so RefreshBindings raises a blanket change after they are set.
 */
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.WPFMessageBox
{
    public class WPFMessageBoxViewModel : PropertyChangedViewModel
    {
        public WPFMessageBoxViewModel()
        {
            ImgSource = null;
        }
        public string MessageText { get; set; }

        private MessageBoxImage _WPFMessageBoxIcon;
        public MessageBoxImage WPFMessageBoxIcon
        {
            get { return _WPFMessageBoxIcon; }
            set
            {
                _WPFMessageBoxIcon = value;
                Bitmap bm = null;

                // In WPF, Error and Stop share Hand's value, Warning shares Exclamation's and
                // Information shares Asterisk's, so those map to the same icons. Anything else
                // leaves bm null.
                switch (value)
                {
                    case MessageBoxImage.Hand:
                        bm = SystemIcons.Error.ToBitmap();
                        break;
                    case MessageBoxImage.Exclamation:
                        bm = SystemIcons.Exclamation.ToBitmap();
                        break;
                    case MessageBoxImage.Asterisk:
                        bm = SystemIcons.Information.ToBitmap();
                        break;
                    case MessageBoxImage.Question:
                        bm = SystemIcons.Question.ToBitmap();
                        break;
                    case MessageBoxImage.None:
                        break;
                }
                if (bm != null)
                {
                    // GetHbitmap creates a GDI bitmap that the caller owns. The BitmapSource
                    // copies its pixels, so the handle is deleted right after; without that, each
                    // icon change would leak a GDI handle.
                    IntPtr hBitmap = bm.GetHbitmap();
                    ImgSource = Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());

                    DeleteObject(hBitmap);
                }
                else
                {
                    ImgSource = null;
                }
            }
        }

        private List<WPFMessageBoxButton> _ButtonList;
        public List<WPFMessageBoxButton> ButtonList
        {
            get { return _ButtonList; }
            set 
            {
                // Commands are wired before the list is stored, each one capturing its own
                // button's return value. A null list throws here.
                foreach (WPFMessageBoxButton button in value)
                {
                    WPFMessageBoxButton temp = button;
                    button.ButtonCommand = new DelegateCommand((sender) =>
                    {
                        ButtonClick_Command(temp.ButtonReturnValue);
                    });
                }
                _ButtonList = value; 
            }
        }

        public ImageSource ImgSource { get; set; }

        public object Result { get; set; }

        private void ButtonClick_Command(Object returnValue)
        {
            // Result is set before the event is raised so handlers can read it.
            Result = returnValue;
            FireCloseCommandExecuted();
        }

        public event EventHandler CloseCommandExecuted;
        private void FireCloseCommandExecuted()
        {
            // With no subscriber, a click only records Result and nothing closes.
            if (CloseCommandExecuted != null)
            {
                CloseCommandExecuted(this, new EventArgs());
            }
        }

        /// <summary>
        /// Frees the GDI handle created by GetHbitmap above.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        public void RefreshBindings()
        {
            // A null property name is the WPF signal for "all properties changed," refreshing the
            // auto-properties that do not notify on their own.
            OnPropertyChanged(null);
        }
    }
}
