/*
 * Maps a data interface name to the namespace-qualified name of its SQLite implementation class.
 * Resolve compares the name against a fixed set of cases, and each case returns one type name in
 * the Zenrovio.Hia.Audiology.Data.SQLite namespace. The result is only a string, so the class is
 * looked up and created elsewhere. A name that is not listed produces an empty string.
 */
using Zenrovio.Framework.Data;

namespace Zenrovio.Hia.Audiology.Data.SQLite
{
  public class SQLiteClassNameResolver : IClassNameResolver
  {
    /// <summary>
    /// Matching is exact and case-sensitive, because a C# switch on a string compares ordinally, so
    /// "iaudiologyparametersdata" matches nothing. A null interfaceName matches no case and also
    /// yields the empty string.
    /// </summary>
    public string Resolve(string interfaceName)
    {
      // Empty is the result for any name that has no case, so callers have to test for an empty
      // string rather than for null.
      string nameSpaceQualifiedType = string.Empty;
      switch (interfaceName)
      {
        case "IAudiologyEarmoldSelectionData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteAudiologyEarmoldSelectionData";
          break;

        case "IAudiologyAdapterData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteAudiologyAdapterData";
          break;

        // The implementation name differs from the interface name here:
        // ILassenInstrumentBuilderData maps to SQLiteLassen1InstrumentBuilderData.
        case "ILassenInstrumentBuilderData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteLassen1InstrumentBuilderData";
          break;

        case "IAudiologyOptionSelectionData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteAudiologyOptionSelectionData";
          break;

        case "IExpertAssistantData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteExpertAssistantData";
          break;

        case "IAudiologyMemoryEnvironmentData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteAudiologyMemoryEnvironmentData";
          break;

        case "IAudiologyParametersData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteAudiologyParametersData";
          break;

        // The class name drops "Audiology": IAudiologyTargetGenerationData maps to
        // SQLiteTargetGenerationData.
        case "IAudiologyTargetGenerationData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteTargetGenerationData";
          break;

        case "IAudiologyNamingData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteAudiologyNamingData";
          break;

        case "IProductSelectionData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteProductSelectionData";
          break;

        case "IRecommendData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteRecommendData";
          break;

        case "IRepairSelectionData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteRepairSelectionData";
          break;

        case "IAudiologyCatalogItemData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteAudiologyCatalogItemData";
          break;

        case "IAudiologyGeneralData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteAudiologyGeneralData";
          break;

        case "IAudiologyFirmwareData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteAudiologyFirmwareData";
          break;

        case "IAudiologyProductFamilyBrandConversion":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteAudiologyProductFamilyBrandConversion";
          break;

        case "IGenericData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteGenericData";
          break;

        case "IXanoOptionSelectionData":
          nameSpaceQualifiedType = $"Zenrovio.Hia.Audiology.Data.SQLite.SQLiteXanoOptionSelectionData";
          break;
      }
      return nameSpaceQualifiedType;
    }
  }
}
