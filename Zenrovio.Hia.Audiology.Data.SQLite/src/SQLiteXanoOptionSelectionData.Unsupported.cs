using System;
using System.Data;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Data.SQLite
{
	// The base class declares these members abstract, and the Xano option store (OPTION, OPTION_GROUP, OPTION_TEMPLATE_*
	// tables) holds no circuit features,
	// images or part numbers to answer them; the program calls none of them on this data source.
	public partial class SQLiteXanoOptionSelectionData
	{
		public override IDataReader GetCircuitFeatureIDsFromOptionIDs(string commaSeparatedOptionIDList) { throw Unsupported(); }

		public override IDataReader GetCircuitFeaturePackageIDFromCircuitFeatureIDs(int[] circuitFeatureIDs) { throw Unsupported(); }

		public override IDataReader GetCircuitFeaturesWithinCircuitFeaturePackage(int circuitFeaturePackageID) { throw Unsupported(); }

		public override DataSet GetDefaultOptions(int ProductFamilyID, int StyleID, int PeakOutput, int Gain, string Slope) { throw Unsupported(); }

		public override IDataReader GetOptionBase64Image(int optionID) { throw Unsupported(); }

		public override DataTable GetOptionPropertyImages(string optionValueIDs) { throw Unsupported(); }

		public override string GetPartNumber(AudiologyInstrumentConfig aiConfig, int caseColorOptionID) { throw Unsupported(); }

		public override int TranslateCircuitFeaturePackageFromOptionLookup(int productFamilyID, int styleID, int mappedCircuitFeaturePackageID) { throw Unsupported(); }

		private static NotSupportedException Unsupported()
		{
			return new NotSupportedException("The Xano option store holds no such data.");
		}
	}
}
