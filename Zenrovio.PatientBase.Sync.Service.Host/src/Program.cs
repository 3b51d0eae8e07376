/*
 * Runs either as a Windows service or as a one-shot console job. Exactly two arguments with
 * "-standalone" first select console mode, where the second argument chooses provisioning or an
 * immediate sync through a new SyncManager. Any other arguments start SyncServiceHost under the
 * service control manager.
 */
using System;
using System.ServiceProcess;

using SyncContract = Zenrovio.PatientBase.Sync.Contract;
using System.Globalization;

namespace Zenrovio.PatientBase.Sync.Service.Host
{
    static class Program
    {
        static void Main(string[] args)
        {
            bool runStandalone = false;
            string standaloneOption = String.Empty;

            // The first argument must match "-standalone" exactly, case included, while the second
            // is lowercased. So "-standalone -SYNC" runs a sync, but "-Standalone -sync" starts
            // the service instead.
            if (args.Length == 2 && args[0] == "-standalone")
            {
                runStandalone = true;
                standaloneOption = args[1].ToLower(CultureInfo.InvariantCulture);
            }

            if (runStandalone)
            {
                if (standaloneOption != "-setup" && standaloneOption != "-sync")
                {
                    Console.WriteLine("Please enter an argument.");
                    Console.WriteLine("Usage: Host.exe -standalone -setup");
                    Console.WriteLine("       Host.exe -standalone -sync");
                    return;
                }

                // After Setup returns, the -sync test below is false, so Main ends without a sync.
                if (standaloneOption == "-setup")
                {
                    Setup();
                }

                if (standaloneOption == "-sync")
                {
                    Sync();
                    return;
                }
            }
            else
            {
                ServiceBase.Run(new SyncServiceHost());
            }
        }

        static void Setup()
        {
            try
            {
                SyncContract.ISync syncManager = new SyncManager();
                var sqlConnectionString = String.Empty;
                syncManager.Provision(sqlConnectionString, Guid.Empty, Guid.Empty);
            }
            catch (Exception e)
            {
                // Errors are printed, and the console waits for Enter so the message stays visible
                // before the process exits.
                Console.WriteLine(e.Message);
                Console.WriteLine("Press the enter key to continue...");
                Console.ReadLine();
            }
        }

        static void Sync()
        {
            try
            {
                SyncContract.ISync syncManager = new SyncManager();
                syncManager.SyncNow();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                Console.WriteLine("Press the enter key to continue...");
                Console.ReadLine();
            }
        }
    }
}
