// Stand-in for HIMSA's NOAH 4 module SDK, which no registry serves: registering a module in the module list of the NOAH 4 host (NoahHost).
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
    /// Adds and removes modules in the host's module list. Registering a module again replaces it;
    /// unregistering an unknown module changes nothing.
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
            Module module = new Module
            {
                ModuleId = data.ManufacturerModuleId,
                Name = data.ModuleName,
                Path = data.ExePath,
                IMCServer = data.IMCServer,
                ManufacturerId = data.ManufacturerId
            };
            if (data.Protocols != null)
            {
                module.Protocols.AddRange(data.Protocols);
            }
            UnRegisterModule(data.ManufacturerId, data.ManufacturerModuleId);
            NoahHost.Modules.Add(module);
        }

        public void UnRegisterModule(int manufacturerId, int moduleId)
        {
            NoahHost.Modules.RemoveAll(m => m.ManufacturerId == manufacturerId && m.ModuleId == moduleId);
        }

        public void Dispose()
        {
        }
    }
}
