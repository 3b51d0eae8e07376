/*
 * Maps manufacturer names to ModuleIDEnum values by appending "Fitting" and parsing the result.
 * Each value is kept once, and names that do not parse are silently skipped.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem
{
    public static class EnumExtensions
    {
        public static List<ModuleIDEnum> GetManufacturerModuleIDs(List<string> manufacturers)
        {
            var modIDs = new List<ModuleIDEnum>();

            foreach (var m in manufacturers)
            {
                try
                {
                    // For example "X" is parsed as "XFitting". Enum.Parse throws for an unknown
                    // name, and the empty catch below drops that entry.
                    ModuleIDEnum mid = (ModuleIDEnum)Enum.Parse(typeof(ModuleIDEnum), m + "Fitting");
                    if(!modIDs.Contains(mid))
                        modIDs.Add(mid);
                }
                catch (Exception)
                {
                }
            }
            return modIDs;
        }
    }
}
