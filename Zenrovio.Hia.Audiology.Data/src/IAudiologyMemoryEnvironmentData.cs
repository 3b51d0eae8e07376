using System;
using System.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Resources;

namespace Zenrovio.Hia.Audiology.Data
{
	/// <summary>
	/// This interface allows Infomatix access to the database of environment memory offsets
	/// </summary>
	public interface IAudiologyMemoryEnvironmentData
    {
        #region Methods

        /// <summary>
        /// Retrieves data on environment memory offsets, based on the ProductFamilyID and StyleId
        /// returns a data set of EnvironmentAdjustments, EnvironmentMemory and EnvironmentHeader
        /// tables. 
        /// </summary>
        /// <param name="productFamilyID">
        /// Product family instrument to lookup
        /// </param>
        /// <param name="environmentID">
        /// Environment id if null passed, will grab all the envioronments
        /// </param>
        /// <param name="styleID">
        /// Style of the instrument to lookup
        /// </param>
        /// <returns>
        /// A data set storing the instruments info.
        /// </returns>
        System.Data.DataSet GetMemoryEnvironmentOffsets(int productFamilyID, int environmentID, int styleID);
        #endregion
    }
}
