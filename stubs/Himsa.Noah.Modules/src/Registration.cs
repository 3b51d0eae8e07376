// Stand-in for HIMSA's NOAH 4 module SDK, which no registry serves: registering a module in the NOAH 4 host's module database, which is not installed here.
using System;
using System.Collections.Generic;

namespace Himsa.Noah.Modules.Registration
{
    public class DataType
    {
        public short DataTypeCode { get; set; }

        public short DataFmtStd { get; set; }
    }

    public class ModuleAlias
    {
        public short ManufacturerId { get; set; }

        public short ModuleId { get; set; }
    }

    /// <summary>
    /// What a module tells the host about itself when it registers.
    /// </summary>
    public class RegistrationData : IDisposable
    {
        public string ModuleName { get; set; }

        public int ModuleCategory { get; set; }

        public string ExePath { get; set; }

        public int ManufacturerId { get; set; }

        public int ManufacturerModuleId { get; set; }

        public string ButtonDLLPath { get; set; }

        public string HelpPath { get; set; }

        public string PrintHandler { get; set; }

        public bool Show { get; set; }

        public List<DataType> ActionMake { get; set; }

        public List<DataType> ActionShow { get; set; }

        public List<Himsa.Noah.Modules.Protocol> Protocols { get; set; }

        public List<ModuleAlias> ModuleAlias { get; set; }

        public string IMCServer { get; set; }

        public string UninstallCmd { get; set; }

        public string Version { get; set; }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Adds and removes modules in the host's module database.
    /// </summary>
    public class Registration : IDisposable
    {
        public void RegisterModule(RegistrationData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (string.IsNullOrEmpty(data.ModuleName) || string.IsNullOrEmpty(data.ExePath))
            {
                throw new ArgumentException("A module needs a name and an executable path.", nameof(data));
            }
            throw NoahHost.NotRunning();
        }

        public void UnRegisterModule(int manufacturerId, int moduleId)
        {
            throw NoahHost.NotRunning();
        }

        public void Dispose()
        {
        }
    }
}
