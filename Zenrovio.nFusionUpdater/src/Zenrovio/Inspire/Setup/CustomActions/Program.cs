/*
 * Console entry point for the installer custom actions: the first argument picks register or
 * unregister, and the ExitCode from CustomActions becomes the process exit code.
 */
using System;
using System.Globalization;

namespace Zenrovio.Inspire.Setup.CustomActions
{
    internal static class Program
    {
        [STAThread]
        private static int Main(params string[] parameters)
        {
            var exitCode = ExitCode.Success;

            try
            {
                // Logs exceptions that escape this try block, such as ones thrown on other
                // threads.
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

                // With no arguments nothing runs and the exit code is Success. Arguments after the
                // first are ignored, and the match ignores case, so "/REGISTER" also works.
                if (parameters.Length > 0)
                {
                    switch (parameters[0].ToLower(CultureInfo.InvariantCulture))
                    {
                        case "/register":
                            exitCode = CustomActions.Register();
                            break;

                        case "/unregister":
                            exitCode = CustomActions.Unregister();
                            break;

                        // Any other first argument yields InvalidCommandLineArgument.
                        default:
                            exitCode = ExitCode.InvalidCommandLineArgument;
                            break;
                    }
                }
            }
            catch (Exception exception)
            { CustomActions.HandleException(exception, "Exception executing custom action."); }

            // If an exception was caught, exitCode keeps whatever value it held at that point,
            // normally Success.
            return (int)exitCode;
        }

        /// <summary>
        /// Unhandled exceptions will be stored in a log file.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        { CustomActions.HandleException((Exception)e.ExceptionObject, "Unhandled exception executing custom action."); }
    }
}
