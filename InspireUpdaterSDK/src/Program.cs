using InspireUpdaterLogic;
using System.ServiceProcess;

namespace InspireUpdaterSDK
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // Runs one service in this process; ServiceBase.Run blocks until the service stops.
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new InspireUpdaterService()
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
