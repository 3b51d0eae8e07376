using System.Diagnostics.CodeAnalysis;

namespace Zenrovio.Inspire.Framework.Communications.CatalogOverride
{
    /// <summary>
    /// Defines a catalog for catalog override.
    /// </summary>
    public class CatalogDef : ICatalogDef
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the catalog ID.
        /// </summary>
        public int CatalogID
        {
            // Any integer is allowed. Duplicates are kept out only by CreateCatalogList.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this Catalog ID is the Inspire ID
        /// </summary>
        public bool IsInspireCatalogID
        {
            // This is true only for the entry built from the argument to CreateCatalogList.
            get;
            set;
        }

        #endregion
    }
}
