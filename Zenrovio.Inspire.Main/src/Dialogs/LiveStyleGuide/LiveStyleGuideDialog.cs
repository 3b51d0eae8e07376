/*
 * A resizable, 850 by 850 window centered on screen and shown in the taskbar, with a fixed title,
 * that hosts the style guide view.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Main.Dialogs.LiveStyleGuide
{
    public class LiveStyleGuideDialog : WPFDialog
    {
        public LiveStyleGuideDialog()
        {
            IsUsingModalWrapper = true;
            ShowInTaskbar = true;
            Content = new StyleGuideView();

            Title = "Style Guide";
            ResizeMode = ResizeMode.CanResize;
            // Manual sizing makes the fixed Width and Height apply instead of sizing to the
            // content.
            SizeToContent = SizeToContent.Manual;
            Width = 850;
            Height = 850;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }
}
