using System.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Resources;

namespace Zenrovio.Hia.Audiology.Data
{
	/// <summary>
	/// Translates one product family and brand to another for the same physical instrument.
	/// </summary>
	public interface IAudiologyProductFamilyBrandConversion
    {
        #region Methods
	
		/// <summary>
        /// Returns the Product Family Remaps based on the given Product Family ID
        /// </summary>
        DataTable GetRemappedProductFamilyBrandInfo(
            int FromProductFamilyID, 
            int ToProductFamilyID,
            int StyleID, 
            int PeakOutput, 
            int Gain,
            int CircuitFeaturePackage, 
            int newCircuitFeaturePackage,
            int FromProductLineInclude);

        #endregion
	}
}
