/*
 * Resolves {Translate Key} in XAML by passing Key to LocalizationManager.Translate when the markup
 * is loaded, so the result is a plain string.
 */
using System;
using System.Windows.Markup;

namespace Zenrovio.Shared.Controls.WPF.Localization
{
    /// <summary>
    /// {Translate Key}: the translated text of Key through the LocalizationManager's translator.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class TranslateExtension : MarkupExtension
    {
        public TranslateExtension()
        {
        }

        public TranslateExtension(string key)
        {
            Key = key;
        }

        /// <summary>
        /// Lets XAML writers put Key back as the positional argument.
        /// </summary>
        [ConstructorArgument("key")]
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // A null or empty Key comes back unchanged.
            return LocalizationManager.Translate(Key);
        }
    }
}
