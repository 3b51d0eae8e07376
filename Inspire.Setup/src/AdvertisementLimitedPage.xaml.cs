using System.Windows.Controls;

namespace Inspire.Setup
{
    /// <summary>
    /// Shown while installing for locales without translated slides: only the first of the
    /// manufacturer's slides, without changing.
    /// </summary>
    public partial class AdvertisementLimitedPage : Page
    {
        public AdvertisementLimitedPage(string slides, string targetAudience)
        {
            InitializeComponent();
            var files = SlideFiles.Find(slides, targetAudience);
            if (files.Count > 0)
            {
                SlideFiles.Show(Slide, files[0]);
            }
        }
    }
}
