/*
 * Combines the pre-install checks into one pass or fail answer. Met returns true at once for a
 * forced install. Otherwise it runs the office-system, operating-system, version and admin checks
 * in that order and stops at the first failure. The same AllProgramInstallRequirements methods are
 * also passed one by one to the requirements list.
 */
using System;
using Inspire.InstallProcess;

namespace Inspire.Setup.ViewModel
{
    public static class ProgramInstallRequirements
    {
        internal static bool Met()
        {
            if (ProgramArgumentMode.Instance.IsForced)
            {
                return true;
            }
            AllProgramInstallRequirements all = new AllProgramInstallRequirements();
            return all.OfficeSystemRequirement() && all.OperatingSystemRequirement() && all.VersionRequirement() && all.IsAdmin();
        }

        internal static bool OSWarningNeeded()
        {
            OperatingSystem operatingSystem = new OperatingSystem();
            // OSWarningCheck returns false for any input, so this returns false.
            return operatingSystem.WarningValid();
        }
    }

    internal class AllProgramInstallRequirements
    {
        internal bool OfficeSystemRequirement()
        {
            // if not standalone
            // product must pass office system check.
            bool result = true;
            if(!ProgramArgumentMode.Instance.IsStandAlone)
            {
                OfficeSystem oSystem = new OfficeSystem();
                // Only non-standalone installs run the office-system check; a standalone install
                // passes.
                result = oSystem.Exists();
            }
            return result;
        }

        internal bool OperatingSystemRequirement()
        {
            OperatingSystem os = new OperatingSystem();
            // Valid also stores the parsed service pack number on ProgramArgumentMode.Instance as
            // a side effect.
            return os.Valid();
        }

        internal bool VersionRequirement()
        {
            // With no previous version the check passes. Otherwise the current version must be
            // equal or newer: current 2.1 over previous 2.0 passes, while 2.0 over 2.1 fails.
            if(null != ProgramArgumentMode.Instance.PreviousVersion)
            {
                if (ProgramArgumentMode.Instance.CurrentVersion >= ProgramArgumentMode.Instance.PreviousVersion)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        internal bool IsAdmin() 
        {
            return ProgramArgumentMode.Instance.IsAdmin;
        }
    }
}
