using System.Data;

namespace Zenrovio.Hia.Audiology.Data {
    /// <summary>
    /// Methods for retrieving Audiology Instrument data for use in Product Selection
    /// </summary>
    public interface IRecommendData {
        /// <summary>
        /// Retrieves Questions to Display
        /// </summary>
        IDataReader GetQuestions();

        /// <summary>
        /// Retrieves Answers to Display
        /// </summary>
        IDataReader GetAnswers();

        /// <summary>
        /// Retrieves the product ids associated to a catalog and product type
        /// </summary>
        IDataReader GetProducts(int catalogID, int productType);

        /// <summary>
        /// Retrieves the Product Answer Mappings for to use in searching for the right Product Family to Recommend.
        /// </summary>
        IDataReader GetProductAnswers();

        /// <summary>
        /// Returns the styles by catalog and product type
        /// </summary>
        IDataReader GetStyles(int catalogID, int productType);

        /// <summary>
        /// Retrieves Color Swatch Images for every style 
        /// </summary>
        IDataReader GetStyleColorSwatchImages();

        /// <summary>
        /// Retrieve the RG_ProductType table
        /// </summary>
        IDataReader GetProductTypes();

        /// <summary>
        /// Retrieves the RG_ProductAccessory table by ProductTypeID
        /// </summary>
        IDataReader GetProductAccessories(int productType);
    }
}
