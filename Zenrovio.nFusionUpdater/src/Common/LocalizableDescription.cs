using System;
using System.ComponentModel;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// A Description whose text is the translation of the key given, looked up in the "Updater"
    /// string set when it is read.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        public LocalizableDescriptionAttribute(string key)
            : base(key)
        {
        }

        public override string Description
        {
            get { return UpdaterTranslator.GetString(DescriptionValue); }
        }
    }
}
