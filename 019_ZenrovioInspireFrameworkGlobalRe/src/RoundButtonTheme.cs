#region Imports

using System.Reflection;

#endregion Imports

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Zenrovio themed button theme chooser
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum RoundButtonTheme
    {
        /// <summary>
        /// Primary button look
        /// </summary>
        PrimaryButton,

        /// <summary>
        /// InnerButton look
        /// </summary>
        SecondaryButton
    }
}
