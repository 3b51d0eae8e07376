using System.Data;

namespace Zenrovio.Hia.Audiology.Data
{
	/// <summary>
	/// Troubleshooting data: categories, complaints, their actions, and which ones an instrument
	/// disables.
	/// </summary>
	public interface IExpertAssistantData
    {
        #region Methods
		
		/// <summary>
		/// Gets the Categories and their associated complaints.
		/// </summary>
		/// <param name="productFamilyID">The Product Family ID of the selected instrument.</param>
        /// <param name="styleID">The Style ID of the selected instrument.</param>
		/// <param name="circuitFeaturePkgID">The CircuitFeaturePkg ID of the selected instrument.</param>
		/// <returns>A data set containing the categories and their associated complaints.</returns>
		DataSet GetCategoriesAndComplaints(int productFamilyID, int styleID, int circuitFeaturePkgID);
		
		/// <summary>
		/// Gets the Actions for the Complaint and descendent complaints.
		/// </summary>
		/// <param name="complaintStartID">The Complaint start ID.</param>
		/// <returns>A data set containing the complaints starting with the given complaint ID and 
		/// and their associated actions</returns>
		DataSet GetComplaintActions(int complaintStartID);
		
		/// <summary>
		/// Gets the set of complaints and actions (checks) that are disabled for this instrument (PFID, SID, CFPID).
		/// </summary>
		/// <param name="productFamilyID">The Product Family ID of the instrument</param>
		/// <param name="styleID">The Style ID of the instrument</param>
		/// <param name="circuitFeaturePkgID">The Circuit Feature Package ID of the instrument.</param>
		/// <returns>
		/// A data set containing the set of complaints and actions(checks) that 
		/// are disabled for this instrument (PFID, SID, CFPID.
		/// </returns>
		DataSet GetProductComplaintMap(int productFamilyID, int styleID, int circuitFeaturePkgID);
        #endregion
    }
}
