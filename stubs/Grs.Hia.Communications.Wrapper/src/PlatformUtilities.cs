// Stand-in for the Grs.Hia.Communications.Wrapper platform utilities, which no registry serves: the ProFit fitting program is not installed here, so no ProFit path is found and no other manufacturer installer is named.
namespace Grs.Hia.Communications.Wrapper
{
    public static class PlatformUtilities
    {
        /// <summary>The ProFit program's install path; null, as ProFit is not installed here.</summary>
        public static string GetProFitPath()
        {
            return null;
        }

        /// <summary>The manufacturer installer ProFit launches for the given one; without ProFit it is the given one.</summary>
        public static string GetProFitManufacturerToLaunch(string manufacturerInstallerName)
        {
            return manufacturerInstallerName;
        }
    }
}
