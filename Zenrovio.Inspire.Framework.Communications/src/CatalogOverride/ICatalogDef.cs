namespace Zenrovio.Inspire.Framework.Communications.CatalogOverride
{
    /// <summary>
    /// Interface for intrument catalog definintion.
    /// </summary>
    public interface ICatalogDef
    {    
        /// <summary>
        /// the catalog to use for mapping catalog 
        /// </summary>
        int CatalogID { get; set; }

        /// <summary>
        /// Is the catalog id an Inspire catalog or not.
        /// </summary>
        bool IsInspireCatalogID { get; set; }        
    }
}
