// Gives a UI element (Zenrovio.Inspire.CounselingTools's SoundIconCheckBox) web permission to the asset that it shows.
using System.Windows;

namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// Ties UI elements to the web assets that they show.
    /// </summary>
    public static class WebIntegration
    {
        /// <summary>
        /// The asset path that an element holds web permission to.
        /// </summary>
        private static readonly DependencyProperty WebPermissionProperty =
            DependencyProperty.RegisterAttached("WebPermission", typeof(string), typeof(WebIntegration));

        /// <summary>
        /// Gives the element web permission to the asset at assetPath; an element holds one permission, the latest.
        /// </summary>
        public static void AddWebPermissionToUiElement(FrameworkElement element, string assetPath)
        {
            if (element == null)
            {
                return;
            }
            element.SetValue(WebPermissionProperty, assetPath);
        }
    }
}
