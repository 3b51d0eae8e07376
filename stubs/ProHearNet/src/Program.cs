// Stand-in for the ProHear.NET host program's start of its fitting plug-in (Zenrovio.Inspire.Host.ProHearNET), which no registry serves: it starts
// the plug-in with a port name, reaches the plug-in's connector over that IPC channel and has it execute with the
// host's proxy, a user logged in and a client chosen.
using System;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using Zenrovio.ModuleInterfaces;

namespace ProHearNet
{
    internal static class Program
    {
        /// <summary>
        /// The module ID that the plug-in is registered with (Zenrovio Fitting).
        /// </summary>
        private const int ModuleID = 589836;

        /// <summary>
        /// Starts the plug-in at the path given and has it execute a new fitting (no session or action to reload);
        /// ends the plug-in when it returns.
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: ProHearNet.exe <plug-in exe>");
                return 1;
            }

            // The proxy crosses to the plug-in by reference, which calls it back over the host's own channel as long
            // as the host runs.
            string portName = "ProHearNet" + Process.GetCurrentProcess().Id;
            LifetimeServices.LeaseTime = TimeSpan.Zero;
            ChannelServices.RegisterChannel(new IpcChannel(portName + "Host"), false);

            Process plugin = Process.Start(args[0], "/portname " + portName);
            IFittingSystemConnector connector = (IFittingSystemConnector)Activator.GetObject(
                typeof(IFittingSystemConnector), "ipc://" + portName + "/connector.rem");

            // Waits until the plug-in's channel answers.
            for (;;)
            {
                try
                {
                    bool executing = connector.Executing;
                    break;
                }
                catch (RemotingException) when (!plugin.HasExited)
                {
                    Thread.Sleep(100);
                }
            }

            OfficeSystemProxy proxy = new OfficeSystemProxy
            {
                CurrentUser = new User(1, "Dr. Hale", "DH"),
                CurrentClient = new Client("Doe", "Jane", new DateTime(1950, 3, 4))
            };
            connector.Execute(proxy, ModuleID, -1, -1);

            if (!plugin.HasExited)
            {
                plugin.Kill();
            }
            return 0;
        }
    }
}
