/*
 * Simulates an install to exercise the progress path. It marks the item as executing, steps
 * PercentageComplete up over about one second, then marks it complete without touching any files.
 */
using System.Threading;
using Microsoft.Win32;

namespace Inspire.InstallProcess
{
    class TestInstall
    {
        private InstallItem _installData;

        public TestInstall(InstallItem installData)
        {
            _installData = installData; 
        }

        public void Execute()
        {
            _installData.InstallState = InstallItem.State.Executing;
            _installData.InstallCache = InstallItem.Caching.Installing;

            // Reports 0, 10 and so on up to 90, each after a 100 ms sleep, then 100 after the
            // loop.
            for (int i = 0; i < 10; i++)
            {
                Thread.Sleep(100);
                PercentComplete(i * 10);
            }            
            PercentComplete(100);

            _installData.InstallState = InstallItem.State.Complete;
        }

        private void PercentComplete(int percentage)
        {
            _installData.PercentageComplete = percentage;
        }
    }
}
