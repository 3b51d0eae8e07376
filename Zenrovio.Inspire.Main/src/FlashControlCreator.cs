/*
 * Checks once whether a COM object with a fixed class id can be created, and caches the answer for
 * the rest of the process.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Determines whether the Flash ActiveX control can be created.
    /// </summary>
    public class FlashControlCreator
    {
        private static bool _canCreateSet = false;
        private static bool _canCreateFlashControl = false;
        public static bool CanCreateFlashControl
        {
            get
            {
                // After the first call the cached answer is returned without creating anything
                // again.
                if (_canCreateSet)
                {                    
                    return _canCreateFlashControl;
                }

                try
                {
                    Guid clsid = new Guid("{D27CDB6E-AE6D-11CF-96B8-444553540000}");
                    // Creates a throwaway instance only to see whether creation succeeds; it is
                    // released at once.
                    object shockwave = Activator.CreateInstance(Type.GetTypeFromCLSID(clsid));
                    if (shockwave != null)
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(shockwave);
                        _canCreateFlashControl = true;
                    }
                }
                catch  
                {
                }

                // Set even when creation threw, so a failure is cached as false and not retried.
                _canCreateSet = true;
                return _canCreateFlashControl;
            }
        }
    }
}
