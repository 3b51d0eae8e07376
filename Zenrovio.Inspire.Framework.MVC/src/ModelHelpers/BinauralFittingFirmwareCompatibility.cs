/*
 * Decides whether a left and a right hearing instrument can be fitted together and, if not, which
 * side needs a firmware upgrade and whether upgrading would resolve it. Three checks run in order:
 * config compatibility, then equal CPED support, then equal BluWave 3 support. Each time a check
 * flags a side, that side's working version is replaced with its post-upgrade version, so later
 * checks judge the projected pair. The outcome is returned as an UpgradeRequiredInfo.
 * FirmwareConfigCompatibility and FirmwareCompatibilityInfo are property holders that supply the
 * inputs, and the latter returns the current version whenever no upgrade is available.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.MVC.ModelHelpers
{
    public static class BinauralFittingFirmwareCompatibility
    {
        public static UpgradeRequiredInfo CheckForFirmwareCompatiblity(
            IFirmwareConfigCompatibility fwConfigCompatibility,
            IFirmwareCompatibilityInfo leftFirmware,
            IFirmwareCompatibilityInfo rightFirmware,
            AudiologyInstrumentConfig leftAIC,
            AudiologyInstrumentConfig rightAIC)
        {
            // Working versions start at the installed firmware and are swapped for post-upgrade
            // versions as the checks flag each side.
            Version leftVersion = leftFirmware.CurrentFirmwareVersion;
            Version rightVersion = rightFirmware.CurrentFirmwareVersion;
            bool isUpgradeAvail = false;
            // sideHelper collects sides flagged by the config check, and familySideHelper collects
            // sides flagged by the CPED and BluWave 3 checks; whether familySideHelper stays empty
            // later sets the starting availability.
            SideHelper sideHelper = new SideHelper(Side.None);
            SideHelper familySideHelper = new SideHelper(Side.None);

            // Look first at the device firmware to determine if an upgrade is required and/or available.
            bool leftNeedsUpdateBasedOnConfig;
            bool rightNeedsUpdateBasedOnConfig;
            bool configFwCompatible = fwConfigCompatibility.CanFirmwareConfigsBeFitTogether(out leftNeedsUpdateBasedOnConfig, out rightNeedsUpdateBasedOnConfig);
            if (!configFwCompatible)
            {
                if (leftNeedsUpdateBasedOnConfig)
                {
                    leftVersion = leftFirmware.GetFirmwareVersionAfterUpgradeIfAvailable();
                    sideHelper.Add(Side.Left);
                    // Version compares by value, so an equal result means this side had no upgrade
                    // to offer; the flag then forces IsUpgradeAvailable to false further down.
                    if (leftVersion == leftFirmware.CurrentFirmwareVersion)
                    {
                        isUpgradeAvail = true;
                    }
                }
                if (rightNeedsUpdateBasedOnConfig)
                {
                    rightVersion = rightFirmware.GetFirmwareVersionAfterUpgradeIfAvailable();
                    sideHelper.Add(Side.Right);
                    if (rightVersion == rightFirmware.CurrentFirmwareVersion)
                    {
                        isUpgradeAvail = true;
                    }
                }
            }

            // Next, make sure the devices are in the same CPED class. First tryy the upgrades (if available)
            // and then just use options if no upgrades are available.
            bool upgradeLeftForCPED;
            bool upgradeRightForCPED;
            if (!AudiologyInstrumentBuilder.DoFirmwareVersionsHaveEqualCPEDSupport(leftVersion, rightVersion, out upgradeLeftForCPED, out upgradeRightForCPED))
            {
                if (upgradeLeftForCPED)
                {
                    // A side already projected by the config check gets the same post-upgrade
                    // version again, so repeating the replacement changes nothing for it.
                    leftVersion = leftFirmware.GetFirmwareVersionAfterUpgradeIfAvailable();
                    familySideHelper.Add(Side.Left);
                }
                if (upgradeRightForCPED)
                {
                    rightVersion = rightFirmware.GetFirmwareVersionAfterUpgradeIfAvailable();
                    familySideHelper.Add(Side.Right);
                }
            }

            // Finally, confirm compatibility with BluWave 3.
            bool upgradeLeftForBluWave;
            bool upgradeRightForBluWave;
            // Runs on the possibly projected versions, so an upgrade already chosen for CPED can
            // also satisfy this check.
            if (!AudiologyInstrumentBuilder.DoFirmwareVersionsHaveEqualBluWave3Support(leftVersion, rightVersion, leftAIC, rightAIC, out upgradeLeftForBluWave, out upgradeRightForBluWave))
            {
                if (upgradeLeftForBluWave)
                {
                    leftVersion = leftFirmware.GetFirmwareVersionAfterUpgradeIfAvailable();
                    familySideHelper.Add(Side.Left);
                }
                if (upgradeRightForBluWave)
                {
                    rightVersion = rightFirmware.GetFirmwareVersionAfterUpgradeIfAvailable();
                    familySideHelper.Add(Side.Right);
                }
            }

            // Combine the results of the firmware compatibility and the family compatibility.
            sideHelper.Add(familySideHelper.Side);
            Side side = sideHelper.Side;

            if (side == Side.None)
            {
                return new UpgradeRequiredInfo()
                {
                    UpgradeRequiredSide = Side.None
                };
            }
            else
            {
                // Example: only the config check flags the left side, and the left side has an
                // upgrade. familySideHelper is empty and isUpgradeAvail stays false, so the result
                // is the left side with IsUpgradeAvailable true. Had the left side no upgrade,
                // isUpgradeAvail would be set and this would become false.
                bool upgradeAvail = (familySideHelper.Side == Side.None);
                if (isUpgradeAvail)
                    upgradeAvail = false;
                if (upgradeLeftForCPED || upgradeRightForCPED)
                {
                    // Repeats the CPED check on the projected versions and ORs the result in, so
                    // availability can turn true again even after the config flag cleared it; the
                    // out flags are overwritten here but not read afterward.
                    upgradeAvail |= AudiologyInstrumentBuilder.DoFirmwareVersionsHaveEqualCPEDSupport(leftVersion, rightVersion, out upgradeLeftForCPED, out upgradeRightForCPED);
                }
                if (upgradeLeftForBluWave || upgradeRightForBluWave)
                {
                    upgradeAvail |= AudiologyInstrumentBuilder.DoFirmwareVersionsHaveEqualBluWave3Support(leftVersion, rightVersion, leftAIC, rightAIC, out upgradeLeftForBluWave, out upgradeRightForBluWave);
                }

                return new UpgradeRequiredInfo()
                {
                    UpgradeRequiredSide = side,
                    IsUpgradeAvailable = upgradeAvail
                };
            }
        }
    }

    /// <summary>
    /// Result holder: the side or sides needing an upgrade and whether upgrading is reported as
    /// able to make the pair fittable.
    /// </summary>
    public class UpgradeRequiredInfo : IUpgradeRequiredInfo
    {
        public Side UpgradeRequiredSide { get; set; }
        public bool IsUpgradeAvailable { get; set; }
    }

    /// <summary>
    /// Wraps a left and a right firmware configuration for the config check that
    /// CheckForFirmwareCompatiblity runs first.
    /// </summary>
    public class FirmwareConfigCompatibility : IFirmwareConfigCompatibility
    {
        public IFirmwareConfiguration RightConfig { get; set; }
        public IFirmwareConfiguration LeftConfig { get; set; }

        public bool CanFirmwareConfigsBeFitTogether(out bool leftNeedsUpdateBasedOnConfig, out bool rightNeedsUpdateBasedOnConfig)
        {
            return AudiologyInstrumentBuilder.BinauralFittingCompatibility(
                LeftConfig, RightConfig, out leftNeedsUpdateBasedOnConfig, out rightNeedsUpdateBasedOnConfig);
        }
    }

    /// <summary>
    /// Firmware state of one instrument; PostUpgradeFirmwareVersion is returned only when
    /// IsUpgradeAvailable is true.
    /// </summary>
    public class FirmwareCompatibilityInfo : IFirmwareCompatibilityInfo
    {
        public Version CurrentFirmwareVersion { get; set; }
        public bool IsUpgradeAvailable { get; set; }
        public Version PostUpgradeFirmwareVersion { get; set; }

        public Version GetFirmwareVersionAfterUpgradeIfAvailable()
        {
            return IsUpgradeAvailable ? PostUpgradeFirmwareVersion : CurrentFirmwareVersion;
        }
    }
}
