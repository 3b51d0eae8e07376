/*
 * A XAML markup extension that returns a string. It keeps the key handling of the framework
 * CatStringExtension base and overrides only the lookup, so keys resolve through
 * PatientBaseTranslator.
 */
using System.Linq;
using System.Windows.Markup;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.StringResources
{
    [MarkupExtensionReturnType(typeof(string))]
    public class CatStringExtension : Zenrovio.Inspire.Framework.GlobalResources.CatStringExtension
    {
        public CatStringExtension()
        {
        }

        /// <summary>
        /// Supports the positional XAML form, where the key is passed as the first argument.
        /// </summary>
        public CatStringExtension(string stringKey)
            : base(stringKey)
        {
        }

        /// <summary>
        /// Method to return the translation from PatientBaseTranslator.
        /// </summary>
        /// <returns>Translation string</returns>
        protected override string GetTranslation()
        {
            return PatientBaseTranslator.GetString(this.StringKey);
        }
    }
}
