using System.Windows;
using System.Windows.Markup;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.Translation
{
    /// <summary>
    /// DeviceGuideTranslationExtension is a markup extension that allows
    /// static string resources from the Device Guide to be used in Xaml.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class DeviceGuideTranslationExtension : CatStringExtension
    {
        /// <summary>
        /// Initializes a new instance of DeviceGuideTranslationExtension.
        /// </summary>
        public DeviceGuideTranslationExtension()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of DeviceGuideTranslationExtension
        /// with the specified string key.
        /// </summary>
        public DeviceGuideTranslationExtension(string stringKey)
            : base()
        {
            // Assigns the overridable StringKey property so the base class and GetTranslation see
            // the key.
            StringKey = stringKey;
        }

        /// <summary>
        /// key for translating an Inspire string
        /// </summary>
        public override string StringKey { get; set; }

        /// <summary>
        /// fallback string to use in the designer
        /// </summary>
        public override string DesignerFallback { get; set; }

        protected override string GetTranslation()
        {
            // The designer path defers to the base, which can use DesignerFallback instead of the
            // runtime translator.
            if (WpfDesignerUtilities.IsInDesignMode())
            {
                return base.GetTranslation();
            }

            // The key is passed as a raw string, so a misspelt key is only detected at lookup
            // time.
            return DeviceGuidePageViewModel.DeviceGuideTranslator.GetInspireString(StringKey);
        }
    }
}
