/*
 * Entry point that runs one UpdaterService under the Windows service controller; any exception
 * from it is logged and then rethrown.
 */
using System;
using System.ServiceProcess;
using Zenrovio.nFusionUpdater.Common;

namespace Zenrovio.nFusionUpdater.WindowsService
{
    static class Program
    {
		#region Main

		static void Main(params string[] parameters)
		{
			try
			{
				ServiceBase[] servicesToRun = new ServiceBase[] { new UpdaterService() };
				ServiceBase.Run(servicesToRun);
			}
			catch (Exception ex)
			{
				ErrorLog.LogException(ex, "WindowsService installer Main()");
				throw;
			}
		}

		#endregion
    }
}
