/*
 * Builds the video chat user control after merging two resource dictionaries loaded from XAML
 * files in the configuration folder: one named after the current skin and a shared common one.
 */
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using OpenTok;
using static OpenTok.AudioDevice;
using static OpenTok.VideoCapturer;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.VideoChat
{
    public partial class VideoChatView : UserControl
    {
        public VideoChatView()
        {
            ResourceDictionary vcSkinOverrides = VideoChatView.LoadResourceDictionary(SkinResources.CurrentSkinName + "_VideoChat");
            ResourceDictionary vcSkinDefaults = VideoChatView.LoadResourceDictionary("Common_VideoChat");
            // Merged before InitializeComponent so resources the control's markup looks up are
            // already present when it loads.
            this.Resources.MergedDictionaries.Add(vcSkinOverrides);
            this.Resources.MergedDictionaries.Add(vcSkinDefaults);
            InitializeComponent();
        }

        private static ResourceDictionary LoadResourceDictionary(string name)
        {
            var fileName = System.IO.Path.Combine(AppSettings.ConfigPath, "VideoChat", "VideoChatSkins", string.Format(CultureInfo.InvariantCulture, "{0}.xaml", name));
            // A missing file yields an empty dictionary, so a skin without video chat overrides
            // still loads; e.g. the name "Common_VideoChat" resolves to
            // VideoChat/VideoChatSkins/Common_VideoChat.xaml under ConfigPath.
            if (File.Exists(fileName))
            {
                using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    return XamlReader.Load(stream) as ResourceDictionary;
                }
            }
            else
            {
                return new ResourceDictionary();
            }
        }
    }
}
