/*
 * Declares two catalog item queries that return DataSets: one selected by instrument
 * configuration, creation date and work order type, and one by catalog item ID.
 */
using System;
using System.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Resources;


namespace Zenrovio.Hia.Audiology.Data
{
	public interface IAudiologyCatalogItemData
	{
		System.Data.DataSet GetCatalogItem(int ProductLineIncludeID, int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope, DateTime createdDate, int workOrderType);
		System.Data.DataSet GetCatalogItemData(int CatalogItemID);
	}
}
