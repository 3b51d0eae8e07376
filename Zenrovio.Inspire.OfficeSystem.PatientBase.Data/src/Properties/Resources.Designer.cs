#region

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

#endregion

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Properties
{
    /// <summary>
    /// Strongly-typed resource class for looking up localized strings.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        #region Private Fields

        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        #endregion

        #region Constructor

        internal Resources()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Gets or sets the culture used for resource lookups.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Gets the encryption key.
        /// </summary>
        internal static string EncryptionKey
        {
            get { return ResourceManager.GetString("EncryptionKey", resourceCulture); }
        }

        #endregion
    }
}
