/*
 * Presents a Noah Modules Module through IModule. When no module is wrapped, the getters return 0,
 * an empty string or an empty list. Protocols are copied into a new list of HimsaProtocolWrapper
 * objects on each read. Launching a module routes the caller's IIMCClient through an
 * IMCClientProxy, which the Himsa module receives in place of the caller's object.
 */
using System;
using System.Collections.Generic;
using Himsa.Noah.Modules;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    /// <summary>
    /// Wrapper class for Himsa Module, which is not visible to HI. An HI client knows only IModule.
    /// </summary>
    public class HimsaModuleWrapper : IModule
    {
        private Module _module;
        /// <summary>
        /// Holds the proxy handed to the module at the last launch, so the wrapper keeps a
        /// reference to it for as long as the wrapper lives. Each launch replaces it.
        /// </summary>
        private IMCClientProxy _imcClientProxy;

        public HimsaModuleWrapper(Module module)
        {
            _module = module;
        }

        public int ModuleId
        {
            get
            {
                if (null == _module)
                {
                    return 0;
                }
                return _module.ModuleId;
            }
            set
            {
                _module.ModuleId = value;
            }
        }

        public string Name
        {
            get
            {
                if (null == _module)
                {
                    return string.Empty;
                }
                return _module.Name;
            }
            set
            {
                _module.Name = value;
            }
        }

        public string Path
        {
            get
            {
                if (null == _module)
                {
                    return string.Empty;
                }
                return _module.Path;
            }
            set
            {
                _module.Path = value;
            }
        }

        public String IMCServer
        {
            get
            {
                if (null == _module)
                {
                    return string.Empty;
                }
                return _module.IMCServer;
            }
        }

        public List<IProtocol> Protocols
        {
            get
            {
                // A new list is built per call, so adding to or removing from it does not change
                // the module's protocols.
                List<IProtocol> returnValue = new List<IProtocol>();
                if (null == _module)
                {
                    return returnValue;
                }
                foreach (Protocol protocol in _module.Protocols)
                {
                    IProtocol noah4Protocol = new HimsaProtocolWrapper(protocol);
                    returnValue.Add(noah4Protocol);
                }
                return returnValue;
            }
        }

        public void LaunchIMCModule(IIMCClient imcClient)
        {
            if (null == _module)
            {
                return;
            }
            // The Himsa module takes a Himsa IIMCClient, so the caller's client is wrapped in the
            // proxy that translates between the two interfaces.
            _imcClientProxy = new IMCClientProxy(imcClient);
            _module.LaunchIMCModule(_imcClientProxy);
        }

        public bool IsSet()
        {
            return (null != _module);
        }

    }
}
