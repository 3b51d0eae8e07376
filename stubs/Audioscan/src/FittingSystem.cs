// Stand-in for the Audioscan fitting-system, simulator and network-scanner API, which no registry serves: no Verifit answers here, so a scan finds no equipment and no command reaches a fitting system.
using System;
using System.Collections.Generic;
using System.Net;
using Audioscan.Common;
using Audioscan.Speechmap;

namespace Audioscan.FittingSystem
{
    public interface IFittingSystem
    {
        event EventHandler<Exceptions.ApplicationException> onApplicationException;
        event EventHandler<Exceptions.ServerException> onServerException;
        event EventHandler<Exceptions.UnknownException> onUnknownException;
        event EventHandler<IEquipment> onServerInfo;
        event EventHandler<IConfigurations> onGetConfiguration;
        event EventHandler<bool> onSetConfiguration;

        bool getServerInfo();
        bool GetConfiguration();
        bool SetConfiguration(IMaxTMSPL maxTmspl);
        ISpeechmap getSpeechmap();
    }

    public interface IConfigurations
    {
        List<IMaxTMSPL> maxtmspl { get; }
    }

    /// <summary>A maximum test-signal level the equipment offers, keyed by its dB value.</summary>
    public interface IMaxTMSPL
    {
        string key { get; }
    }

    /// <summary>
    /// A Verifit's fitting system at a network address. No connection is made here: each command
    /// returns false (not sent), so no completion event ever follows.
    /// </summary>
    public class FittingSystem : IFittingSystem
    {
        protected FittingSystem(IEquipment equipment)
        {
            Equipment = equipment;
        }

        public event EventHandler<Exceptions.ApplicationException> onApplicationException;
        public event EventHandler<Exceptions.ServerException> onServerException;
        public event EventHandler<Exceptions.UnknownException> onUnknownException;
        public event EventHandler<IEquipment> onServerInfo;
        public event EventHandler<IConfigurations> onGetConfiguration;
        public event EventHandler<bool> onSetConfiguration;

        protected IEquipment Equipment { get; }

        public static IFittingSystem getFittingSystem(IPAddress address, int port, string apiKey)
        {
            return new FittingSystem(new Equipment { ipaddress = address, service = new Service { port = port } });
        }

        public virtual bool getServerInfo()
        {
            return false;
        }

        public bool GetConfiguration()
        {
            return false;
        }

        public bool SetConfiguration(IMaxTMSPL maxTmspl)
        {
            return false;
        }

        /// <summary>A Speechmap session needs a connected fitting system, which there never is here.</summary>
        public ISpeechmap getSpeechmap()
        {
            throw new InvalidOperationException("The fitting system is not connected.");
        }

        protected void RaiseServerInfo(IEquipment equipment)
        {
            onServerInfo?.Invoke(this, equipment);
        }
    }
}

namespace Audioscan.FittingSimulator
{
    /// <summary>
    /// The SDK's local Verifit simulator. It names itself (the model it was made for, serial "0000", which
    /// the program's AudioscanRemTool.VF_SimulatedSN tells a simulator by, this machine) but has no
    /// measurement engine: every other command returns false (not sent).
    /// </summary>
    public class FittingSimulator : FittingSystem.FittingSystem
    {
        public FittingSimulator(string model)
            : base(new Equipment { model = new Model { label = model }, serial = "0000", ipaddress = IPAddress.Loopback, service = new Service { enabled = true } })
        {
        }

        public override bool getServerInfo()
        {
            RaiseServerInfo(Equipment);
            return true;
        }
    }
}

namespace Audioscan.NetworkScanner
{
    public interface INetworkScanner
    {
        event EventHandler onDone;

        List<IEquipment> getServerList();

        void onStart(IPAddress from, IPAddress to, string service);
    }

    /// <summary>Scans an address range for Verifits; none answers here, so each scan ends with an empty list.</summary>
    public class NetworkScanner : INetworkScanner
    {
        private readonly List<IEquipment> _servers = new List<IEquipment>();

        public event EventHandler onDone;

        public List<IEquipment> getServerList()
        {
            return _servers;
        }

        public void onStart(IPAddress from, IPAddress to, string service)
        {
            onDone?.Invoke(this, EventArgs.Empty);
        }
    }
}
