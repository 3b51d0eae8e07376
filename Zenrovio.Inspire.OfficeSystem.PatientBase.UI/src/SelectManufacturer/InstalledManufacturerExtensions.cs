using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.SelectManufacturer
{
    public static class InstalledManufacturerExtensions
    {
        /// <summary>
        /// The fitting module ids of installed manufacturers, named by their module name without
        /// "Fitting" (e.g. "Zenrovio" gives ZenrovioFitting); a name with no such module is left out.
        /// </summary>
        public static IList<ModuleIDEnum> GetManufacturerModuleIDs(this IEnumerable<string> installedManufacturers)
        {
            var moduleIds = new List<ModuleIDEnum>();
            foreach (string manufacturer in installedManufacturers)
            {
                ModuleIDEnum moduleId;
                if (Enum.TryParse(manufacturer + "Fitting", out moduleId))
                {
                    moduleIds.Add(moduleId);
                }
            }
            return moduleIds;
        }
    }
}
