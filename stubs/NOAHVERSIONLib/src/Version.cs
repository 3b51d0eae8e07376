// Stand-in for the NOAH 3 version COM type library, which no registry serves: no NOAH 3 client is installed here,
// so creating the version object fails as an unregistered COM class does.
using System;
using System.Runtime.InteropServices;

namespace NOAHVERSIONLib
{
    [CoClass(typeof(VersionClass))]
    public interface Version
    {
        void GetNoahClientVersionMS(ref int pVersionMS);
        void GetNoahClientVersionLS(ref int pVersionLS);
    }

    public class VersionClass : Version
    {
        // REGDB_E_CLASSNOTREG: the class of the installed NOAH 3 client is not registered.
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        public VersionClass()
        {
            throw NotInstalled();
        }

        public void GetNoahClientVersionMS(ref int pVersionMS)
        {
            throw NotInstalled();
        }

        public void GetNoahClientVersionLS(ref int pVersionLS)
        {
            throw NotInstalled();
        }

        private static COMException NotInstalled()
        {
            return new COMException("No NOAH 3 client is installed: the NOAH version class is not registered.", REGDB_E_CLASSNOTREG);
        }
    }
}
