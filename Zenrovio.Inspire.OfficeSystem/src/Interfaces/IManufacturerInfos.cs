using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.Interfaces
{
  /// <summary>
  /// A holder of manufacturer info for the presence of complex
  /// build flavors - such as cloud building blocks.
  /// </summary>
  public interface IManufacturerInfos
  {
    /// <summary>
    /// The info for this build, set by one of the Set methods.
    /// </summary>
    IManufacturerInfo InspireManufacturerInfo { get; }
    /// <summary>
    /// Extra infos, used when filtering sessions.
    /// </summary>
    List<IManufacturerInfo> AdditionalManufacturerInfo { get; }
    IManufacturerInfo GetByDocumentType_HIMSA_GUID(Guid DocumentType_HIMSA_GUID);
    /// <summary>
    /// Lookups take the raw numbers stored in IManufacturerInfo.
    /// </summary>
    IManufacturerInfo GetByDataFormatCodePrivate(int DataFormatCodePrivate);
    IManufacturerInfo GetByModuleID(int ModulueID);    
    IManufacturerInfo GetByModuleName(string moduleName);
    IManufacturerInfo GetByManufacturerName(string manufacturerName);
    /// <summary>
    /// Each Set method picks the InspireManufacturerInfo by a different key.
    /// </summary>
    void SetInspireManufacturerInfoByModuleName(string moduleName);
    void SetInspireManufacturerInfoByModuleID(int moduleID);
    void SetInspireManufacturerInfoByManufacturerGUID(Guid manufacturerGUID);
    /// <summary>
    /// Adds to AdditionalManufacturerInfo by manufacturer name.
    /// </summary>
    void AddAdditionalManufacturerInfoForFilteringSessions(string manufacureName);
  }
}
