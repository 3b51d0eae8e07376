using System;
using System.Globalization;
using Inspire.InstallProcess;
using Microsoft.Win32;

namespace Inspire.Setup.ViewModel
{
    internal class OperatingSystem
    {
        private string versionLocation = @"Software\Microsoft\Windows NT\CurrentVersion";

        #region os consts
        private const int xpSP = 3;
        private const int win2003 = 2;
        private const int vistaSP = 2;
        private const int win7SP = 1;
        private const int win2008 = 0;
        private const int win2008r2 = 1;
        #endregion

        #region methods
        /// <summary>
        /// Stores the service pack number on the shared mode before the check, because WarningValid
        /// reads it later.
        /// </summary>
        internal bool Valid()
        {
            // assuming .net is installed, or can be installed
            Log4Wrap l = new Log4Wrap(typeof(OperatingSystem));

            string sp = Environment.OSVersion.ServicePack;
            l.Log("Service pack", sp);
            ProgramArgumentMode.Instance.ServicePackNumber = ServicePackNumber(sp);

            return OSCheck(ProgramArgumentMode.Instance.OSVersion, ProgramArgumentMode.Instance.ServicePackNumber);
        }

        internal bool WarningValid()
        {
            return OSWarningCheck(ProgramArgumentMode.Instance.OSVersion, ProgramArgumentMode.Instance.ServicePackNumber);
        }

        internal bool OSWarningCheck(double version, int servicePackNumber) 
        {
            return false;
        }

        private bool OSCheck(double version, int servicePackNumber)
        {
            Log4Wrap l = new Log4Wrap(typeof(OperatingSystem));
            l.Log("--- Win version: " + version + " Service Pack: " + servicePackNumber);

            bool isServer = IsServerEdition();
            // The OS passes on 6.1 with SP1 or later, or on anything above 6.1. The server test
            // adds nothing beyond the client test.
            bool win7Client = version == 6.1 && servicePackNumber >= win7SP;
            bool win8Client = version > 6.1;
            bool win7Server = isServer && version == 6.1 && servicePackNumber >= win7SP;

            return win7Client || win8Client || win7Server;
        }

        public bool IsServerEdition()
        {
            return ProgramArgumentMode.Instance.IsServer;
        }

        /// <summary>
        /// A blank or non-numeric service pack gives 0. For example, "Service Pack 1" gives 1.
        /// </summary>
        private int ServicePackNumber(string servicePack)
        {
            try
            {
                // the SP is stored at the end of the string with a space between
                // the mark and itself.  ex："Service pack 10"
                string[] splitArray = servicePack.Split(' ');
                return Int32.Parse(splitArray[splitArray.Length - 1], CultureInfo.InvariantCulture);
            }
            catch
            {
                //smooth's it out and doesn't break when testing on a dev machine that may
                //be running the Server OS and doesn't have a SP installed.  
                return 0;
            }
        }

        // this is the hard coded key value for the Version key.
        private string Read(string key)
        {
            TheRegistry tr = new TheRegistry();
            return tr.ReadRegistryValueHKLM(versionLocation, key);
        }
        #endregion

    }
}
