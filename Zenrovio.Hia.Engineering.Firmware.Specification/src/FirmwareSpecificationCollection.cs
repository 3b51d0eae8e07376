/*
 * Keeps one cached firmware specification per firmware config and builds config-file lookups from
 * a config's identifiers. GetFirmwareSpecification checks the static dictionary under a lock and
 * creates a FirmwareSpecification only on a miss, so each key gets one instance across threads.
 * LoadConfigFileEntry copies the config's IDs and versions into loader keys as invariant-culture
 * strings and lets the loader choose the entry.
 */
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification
{
    /// <summary>
    ///     The collection of FirmwareSpecifications
    /// </summary>
    public static class FirmwareSpecificationCollection
    {
        /// <summary>
        /// Guards every read and write of the static dictionary; both lock blocks below use it.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// The firmware specifications
        /// </summary>
        private static readonly Dictionary<FirmwareConfig, IFirmwareSpecification> FirmwareSpecifications = new Dictionary<FirmwareConfig, IFirmwareSpecification>();

        /// <summary>
        /// Get the firmware specification for a given firmware ID, platform ID, and platform version.
        /// </summary>
        /// <param name="configFileEntry">Firmware configuration file entry.</param>
        /// <returns>IFirmwareSpecification.</returns>
        public static IFirmwareSpecification GetFirmwareSpecification( FirmwareConfigFileEntry configFileEntry )
        {
            // The entry serves as the dictionary key through its FirmwareConfig form, so entries
            // with equal configs share one specification.
            FirmwareConfig firmwareConfig = configFileEntry;
            // Fast path returns a cached specification under the lock.
            IFirmwareSpecification firmwareSpecification;
            lock (_lock) {
                if (FirmwareSpecifications.TryGetValue( firmwareConfig, out firmwareSpecification )) {
                    return firmwareSpecification;
                }
            }
            lock (_lock) {
                // A second thread may have added this key between the two lock blocks, so the
                // lookup repeats here; without it, Add would throw on a duplicate key. If the
                // constructor throws, nothing is cached.
                if (!FirmwareSpecifications.TryGetValue( firmwareConfig, out firmwareSpecification )) {
                    firmwareSpecification = new FirmwareSpecification( configFileEntry );
                    FirmwareSpecifications.Add( firmwareConfig, firmwareSpecification );
                }
                return firmwareSpecification;
            }
        }

        /// <summary>
        /// Load the optimal firmware configuration file entry.
        /// </summary>
        /// <param name="firmwareConfig">The firmware config.</param>
        public static FirmwareConfigFileEntry LoadConfigFileEntry( FirmwareConfig firmwareConfig )
        {
            FirmwareConfigLoader firmwareConfigLoader = new FirmwareConfigLoader();
            firmwareConfigLoader.Keys.Set( "FirmwareId", firmwareConfig.FirmwareID.ToString( CultureInfo.InvariantCulture ) );
            firmwareConfigLoader.Keys.Set( "PlatformId", firmwareConfig.PlatformID.ToString( CultureInfo.InvariantCulture ) );
            firmwareConfigLoader.Keys.Set( "PlatformVersion", firmwareConfig.PlatformVersion.ToString( CultureInfo.InvariantCulture ) );
            // The value -1 marks an unset version. For example, FittingBreakingVersion 2 with
            // FirmwareDatabaseVersion 5 sets FittingBreakingVersion=2 and
            // FirmwareDatabaseVersion=5, and no compatible-version key.
            if (firmwareConfig.FittingBreakingVersion != -1) {
                firmwareConfigLoader.Keys.Set( "FittingBreakingVersion", firmwareConfig.FittingBreakingVersion.ToString( CultureInfo.InvariantCulture ) );
            }
            if (firmwareConfig.FirmwareDatabaseVersion != -1) {
                firmwareConfigLoader.Keys.Set( "FirmwareDatabaseVersion", firmwareConfig.FirmwareDatabaseVersion.ToString( CultureInfo.InvariantCulture ) );
            }
            else {
                firmwareConfigLoader.Keys.Set( "FittingBreakingVersion", firmwareConfig.FittingBreakingVersion.ToString( CultureInfo.InvariantCulture ) );
                firmwareConfigLoader.Keys.Set( "FittingCompatibleVersion", firmwareConfig.FittingCompatibleVersion.ToString( CultureInfo.InvariantCulture ) );
            }
            return firmwareConfigLoader.SelectConfigEntry( true );
        }
    }
}
