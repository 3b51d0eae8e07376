using System;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.Framework.MVC
{
   /// <summary>
   /// A static class that provides access to find out what DefinitionType is appropriate for the 
   /// state of the system at the time it is called.
   /// </summary>
   public static class FirmwareDefinitionResolver
   {
      static private FirmwareDefinitionType _firmwareDefinitionType;

      /// <summary>
      /// Read once per process in the static constructor; a config change needs a restart to apply.
      /// </summary>
      static FirmwareDefinitionResolver()
      {
         // FDT is the fallback when the setting is missing or names no known type.
         _firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition;

         String overrideFirmwareType = System.Configuration.ConfigurationManager.AppSettings["FirmwareDefinitionType"];

         // If there is an AppSetting for the FirmwareDefinitionType
         if (overrideFirmwareType != null)
         {
            //... and it's an enumeration in the FirmwareDefinitionType
            if (Zenrovio.Framework.FirmwareDefinitionTypeStrings.Instance.StringToEnumMap.Contains(overrideFirmwareType))
            {
               _firmwareDefinitionType = (FirmwareDefinitionType)Zenrovio.Framework.FirmwareDefinitionTypeStrings.Instance.StringToEnumMap[overrideFirmwareType];
            }
         }
      }

      #region Properties

      static public FirmwareDefinitionType FirmwareDefinitionType
      {
         get { return _firmwareDefinitionType; }
      }

      #endregion
   }
}
