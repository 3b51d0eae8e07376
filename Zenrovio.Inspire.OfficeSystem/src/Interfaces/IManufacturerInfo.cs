/*
 * Declares a manufacturer and module descriptor. It combines NOAH 4 registration data (document
 * type GUID, module ID, category, show flag) with manufacturer code, data format code, module
 * type, display text and name. Getters return icon, shortcut, resource and installer names.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem.Interfaces
{
  /// <summary>
  /// Provides basic manufacturer information
  /// </summary>
  public interface IManufacturerInfo
  {
    Guid DocumentType_HIMSA_GUID { get; set; }
    /// <summary>
    /// Typed as int, so ModuleIDEnum values need a cast; its Unknown member is int.MinValue.
    /// </summary>
    int ModuleID { get; set; }
    string Noah4ModuleName { get; }
    Noah4ModuleCategory Noah4ModuleCategory { get; set; }
    bool Noah4ShowModuleFlag { get; set; }
    int ManufacturerCode { get; set; }
    /// <summary>
    /// Typed as int rather than the DataFormatCodePrivate enum, so enum values must be cast.
    /// </summary>
    int DataFormatCodePrivate { get; set; }
    ModuleType ModuleType { get; set; }
    string VersionDisplayText { get; set; }
    string ManufacturerName { get; set; }
    Manufacturer Manufacturer { get; set; }
    string GetManufacturerIconPath();
    string GetManufacturerShortcutPath();
    string GetManufacturerNoah4ResourcePath();
    string GetManufacturerInstallerName();
  }
}
