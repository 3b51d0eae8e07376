/*
 * Stands in as a module that carries just a module id and name: it has no protocols, no IMC server
 * and launches nothing, yet reports itself as set.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    internal class NullOfficeSystemModule : IModule
    {
        #region properties

        public int ModuleId { get; set; }

        public String Name { get; set; }

        public String Path { get; set; }

        public String IMCServer { get; }

        public List<IProtocol> Protocols
        {
            // Each read returns a new empty list, so items a caller adds are lost.
            get { return new List<IProtocol>(); }           
        }
        #endregion properties

        #region constructors

        public NullOfficeSystemModule(Int32 moduleId, string name)
        {
            ModuleId = moduleId;
            Name = name;
        }

        #endregion constructors

        #region methods

        public void LaunchIMCModule(IIMCClient imcClient)
        {
        }

        public bool IsSet()
        {
            return true;
        }

        #endregion methods
    }
}
