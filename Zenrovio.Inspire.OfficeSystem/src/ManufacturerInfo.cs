/*
 * Describes one manufacturer module through settable properties, a derived Noah4ModuleName and
 * four lookups that map the Manufacturer enum to fixed strings: installer name, icon file,
 * shortcut or launch file and resource executable. Every lookup is a switch that returns
 * String.Empty for any enum value it does not list. A new Manufacturer member therefore gives
 * empty strings until a case is added to all four switches. ZenrovioCloud has its own installer
 * name and an .exe launch file, but it reuses Zenrovio's icon and resource executable.
 */
using System;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem
{
  public class ManufacturerInfo : IManufacturerInfo
  {
    public Guid DocumentType_HIMSA_GUID { get; set; }

    public int ModuleID { get; set; }

    public int ManufacturerCode { get; set; }
    public int DataFormatCodePrivate { get; set; }
    public ModuleType ModuleType { get; set; }
    public string VersionDisplayText { get; set; }
    public string ManufacturerName { get; set; }
    public Manufacturer Manufacturer { get; set; }
    public bool Noah4ShowModuleFlag { get; set; }

    public Zenrovio.Inspire.OfficeSystem.Interfaces.Noah4ModuleCategory Noah4ModuleCategory { get; set; }

    /// <summary>
    /// If provided will replace default naming convention that "ModuleName = mfrName + ' Inspire'".
    /// </summary>
    public string Noah4ModuleNameOverride { get; set; }

    public ManufacturerInfo()
    {
      // Only the category gets an explicit start value. The Guid is Guid.Empty, the ints are 0,
      // the strings are null and Manufacturer and ModuleType hold their enum's zero value until
      // set.
      Noah4ModuleCategory = Zenrovio.Inspire.OfficeSystem.Interfaces.Noah4ModuleCategory.Unknown;
    }

    /// <summary>
    /// Read-only and worked out on every read, so it follows later changes to ManufacturerName or
    /// the override.
    /// </summary>
    public string Noah4ModuleName
    {
      get
      {
        // Both null and "" fall back to the default, but a whitespace-only override such as " " is
        // returned unchanged. For example, ManufacturerName "Britevo" with no override gives
        // "Britevo Inspire". A null ManufacturerName gives " Inspire", because concatenating null
        // adds nothing.
        if (String.IsNullOrEmpty(Noah4ModuleNameOverride))
        {
          return ManufacturerName + " Inspire";
        }

        return Noah4ModuleNameOverride;
      }
    }



    /// <summary>
    /// Returns the installer name for the current Manufacturer. Each value is a literal and is not
    /// built from the enum name, so it must be kept up to date by hand.
    /// </summary>
    public string GetManufacturerInstallerName()
    {
      switch (Manufacturer)
      {
        case OfficeSystem.Manufacturer.Brarilio:
          return "Brarilio";

        // The PrinovanGroup installer name carries a "LanraVel" prefix, which its icon, shortcut
        // and resource names do not.
        case OfficeSystem.Manufacturer.PrinovanGroup:
          return "LanraVelPrinovanGroup";

        case OfficeSystem.Manufacturer.LanraVelGeneral:
          return "LanraVelGeneral";

        case OfficeSystem.Manufacturer.SyleDor:
          return "SyleDor";

        case OfficeSystem.Manufacturer.TaldaVan:
          return "TaldaVan";

        case OfficeSystem.Manufacturer.Zenrovio:
          return "Zenrovio";

        case OfficeSystem.Manufacturer.KIND:
          return "KIND";

        case OfficeSystem.Manufacturer.Britevo:
          return "Britevo";

        case OfficeSystem.Manufacturer.Mivenix:
          return "Mivenix";

        case OfficeSystem.Manufacturer.Melbeto:
          return "Melbeto";

        case OfficeSystem.Manufacturer.Pelvitix:
          return "Pelvitix";

        case OfficeSystem.Manufacturer.Torlavia:
          return "Torlavia";

        case OfficeSystem.Manufacturer.Telriria:
          return "Telriria";

        case OfficeSystem.Manufacturer.SyleVo:
          return "SyleVo";

        case OfficeSystem.Manufacturer.Torrefen:
          return "Torrefen";

        case OfficeSystem.Manufacturer.Dravenia:
          return "Dravenia";
        case Manufacturer.ZenrovioCloud:
          return "ZenrovioCloud";
        // Any enum value without a case, including the default zero value if it is not listed,
        // yields an empty string rather than an exception.
        default:
          return String.Empty;
      }
    }


    /// <summary>
    /// Returns a bare icon file name with no directory. Most follow "Inspire_" + identifier +
    /// ".ico", but the names are literals, so exceptions such as "Inspire_LanraVel.ico" and
    /// "Inspire_Syledor.ico" exist.
    /// </summary>
    public string GetManufacturerIconPath()
    {
      switch (Manufacturer)
      {
        case OfficeSystem.Manufacturer.Brarilio:
          return "Inspire_Brarilio.ico";

        case OfficeSystem.Manufacturer.PrinovanGroup:
          return "Inspire_PrinovanGroup.ico";

        case OfficeSystem.Manufacturer.LanraVelGeneral:
          return "Inspire_LanraVel.ico";

        case OfficeSystem.Manufacturer.SyleDor:
          return "Inspire_Syledor.ico";

        case OfficeSystem.Manufacturer.TaldaVan:
          return "Inspire_TaldaVan.ico";

        case OfficeSystem.Manufacturer.Zenrovio:
          return "Inspire_Zenrovio.ico";

        case OfficeSystem.Manufacturer.KIND:
          return "Inspire_KIND.ico";

        case OfficeSystem.Manufacturer.Britevo:
          return "Inspire_Britevo.ico";

        case OfficeSystem.Manufacturer.Mivenix:
          return "Inspire_Mivenix.ico";

        case OfficeSystem.Manufacturer.Melbeto:
          return "Inspire_Melbeto.ico";

        case OfficeSystem.Manufacturer.Pelvitix:
          return "Inspire_Pelvitix.ico";

        case OfficeSystem.Manufacturer.Torlavia:
          return "Inspire_Torlavia.ico";

        case OfficeSystem.Manufacturer.Telriria:
          return "Inspire_Telriria.ico";

        case OfficeSystem.Manufacturer.SyleVo:
          return "Inspire_SyleVo.ico";

        case OfficeSystem.Manufacturer.Torrefen:
          return "Inspire_Torrefen.ico";

        case OfficeSystem.Manufacturer.Dravenia:
          return "Inspire_Dravenia.ico";


        // ZenrovioCloud reuses the Zenrovio icon.
        case OfficeSystem.Manufacturer.ZenrovioCloud:
          return "Inspire_Zenrovio.ico";


        default:
          return String.Empty;
      }
    }

    /// <summary>
    /// Returns a file name. For most values it is a ".lnk" name with a spaced display form, such as
    /// "Inspire - Prinovan Group.lnk", instead of the enum name.
    /// </summary>
    public string GetManufacturerShortcutPath()
    {
      switch (Manufacturer)
      {
        case OfficeSystem.Manufacturer.Brarilio:
          return "Inspire - Brarilio.lnk";

        case OfficeSystem.Manufacturer.PrinovanGroup:
          return "Inspire - Prinovan Group.lnk";

        case OfficeSystem.Manufacturer.LanraVelGeneral:
          return "Inspire - LanraVel General.lnk";

        case OfficeSystem.Manufacturer.SyleDor:
          return "Inspire - SyleDor.lnk";

        case OfficeSystem.Manufacturer.TaldaVan:
          return "Inspire - TaldaVan.lnk";

        case OfficeSystem.Manufacturer.Zenrovio:
          return "Inspire - Zenrovio.lnk";

        case OfficeSystem.Manufacturer.KIND:
          return "Inspire - KIND.lnk";


        case OfficeSystem.Manufacturer.Britevo:
          return "Inspire - Britevo.lnk";


        case OfficeSystem.Manufacturer.Mivenix:
          return "Inspire - Mivenix.lnk";


        case OfficeSystem.Manufacturer.Melbeto:
          return "Inspire - Melbeto.lnk";

        case OfficeSystem.Manufacturer.Pelvitix:
          return "Inspire - Pelvitix.lnk";

        case OfficeSystem.Manufacturer.Torlavia:
          return "Inspire - Torlavia.lnk";

        case OfficeSystem.Manufacturer.Telriria:
          return "Inspire - Telriria.lnk";

        case OfficeSystem.Manufacturer.SyleVo:
          return "Inspire - SyleVo.lnk";

        case OfficeSystem.Manufacturer.Torrefen:
          return "Inspire - Torrefen.lnk";

        case OfficeSystem.Manufacturer.Dravenia:
          return "Inspire - Dravenia.lnk";

        // For ZenrovioCloud this returns an executable name rather than a .lnk file, so callers
        // cannot assume a shortcut.
        case Manufacturer.ZenrovioCloud:
          return "Zenrovio.Inspire.Cloud.SystemTray.exe";

        default:
          return String.Empty;
      }
    }

    /// <summary>
    /// Returns an executable name in the form "Zenrovio.Noah4Resource." + identifier + ".exe". Two
    /// enum values can map to the same file, as ZenrovioCloud does.
    /// </summary>
    public string GetManufacturerNoah4ResourcePath()
    {
      switch (Manufacturer)
      {
        case OfficeSystem.Manufacturer.Brarilio:
          return "Zenrovio.Noah4Resource.Brarilio.exe";

        case OfficeSystem.Manufacturer.PrinovanGroup:
          return "Zenrovio.Noah4Resource.PrinovanGroup.exe";

        case OfficeSystem.Manufacturer.LanraVelGeneral:
          return "Zenrovio.Noah4Resource.LanraVelGeneral.exe";

        case OfficeSystem.Manufacturer.SyleDor:
          return "Zenrovio.Noah4Resource.SyleDor.exe";

        case OfficeSystem.Manufacturer.TaldaVan:
          return "Zenrovio.Noah4Resource.TaldaVan.exe";

        case OfficeSystem.Manufacturer.Zenrovio:
          return "Zenrovio.Noah4Resource.Zenrovio.exe";

        case OfficeSystem.Manufacturer.KIND:
          return "Zenrovio.Noah4Resource.KIND.exe";

        case OfficeSystem.Manufacturer.Britevo:
          return "Zenrovio.Noah4Resource.Britevo.exe";

        case OfficeSystem.Manufacturer.Mivenix:
          return "Zenrovio.Noah4Resource.Mivenix.exe";

        case OfficeSystem.Manufacturer.Melbeto:
          return "Zenrovio.Noah4Resource.Melbeto.exe";

        case OfficeSystem.Manufacturer.Pelvitix:
          return "Zenrovio.Noah4Resource.Pelvitix.exe";

        case OfficeSystem.Manufacturer.Torlavia:
          return "Zenrovio.Noah4Resource.Torlavia.exe";

        case OfficeSystem.Manufacturer.Telriria:
          return "Zenrovio.Noah4Resource.Telriria.exe";

        case OfficeSystem.Manufacturer.SyleVo:
          return "Zenrovio.Noah4Resource.SyleVo.exe";

        case OfficeSystem.Manufacturer.Torrefen:
          return "Zenrovio.Noah4Resource.Torrefen.exe";

        case OfficeSystem.Manufacturer.Dravenia:
          return "Zenrovio.Noah4Resource.Dravenia.exe";

        // ZenrovioCloud shares the Zenrovio resource executable.
        case Manufacturer.ZenrovioCloud:
          return "Zenrovio.Noah4Resource.Zenrovio.exe";

        default:
          return String.Empty;
      }
    }
  }
}
