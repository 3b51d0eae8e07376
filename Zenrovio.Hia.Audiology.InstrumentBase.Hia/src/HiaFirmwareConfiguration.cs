using System;
using System.Globalization;
using Firmware = Zenrovio.Hia.Engineering.Firmware.FirmwareConfig;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Firmware configuration - wrapper for firmware 
    /// </summary>
    public class HiaFirmwareConfiguration : IFirmwareConfiguration, IComparable, IFirmwareFeatureSupport
    {
        #region Member Variables
        /// <summary>
        /// The wrapped firmware object; every comparison, feature check and equality test reads its
        /// five version fields, and none of them guard against it being null.
        /// </summary>
        private readonly Firmware _firmwareConfig;
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="HiaFirmwareConfiguration"/> class.
        /// </summary>
        /// <param name="firmwareConfig">The firmware instance.</param>
        public HiaFirmwareConfiguration(Firmware firmwareConfig)
        {
            // Stored as given, without a null check, so a null argument only fails later when a
            // member is first read.
            _firmwareConfig = firmwareConfig;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// String representation of this hia firmware configuration.
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // Each field is padded to two digits, so platform 6, version 1, firmware 4, breaking
            // 5, compatible 0 prints as "06.01.04.05.00".
            return string.Format(CultureInfo.InvariantCulture,
                "{0}.{1}.{2}.{3}.{4}",
                _firmwareConfig.PlatformID.ToString("D2", CultureInfo.InvariantCulture),
                _firmwareConfig.PlatformVersion.ToString("D2", CultureInfo.InvariantCulture),
                _firmwareConfig.FirmwareID.ToString("D2", CultureInfo.InvariantCulture),
                _firmwareConfig.FittingBreakingVersion.ToString("D2", CultureInfo.InvariantCulture),
                _firmwareConfig.FittingCompatibleVersion.ToString("D2", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Identifies if this instance is compatible with the other firmware configuration.
        /// </summary>
        /// <param name="otherFirmwareConfig">The other firmware configuration.</param>
        /// <returns>true if compatible, false otherwise.</returns>
        public bool IsCompatibleWith(IFirmwareConfiguration otherFirmwareConfig)
        {
            bool ret = false;
            // A direct cast, so an IFirmwareConfiguration of another type throws
            // InvalidCastException here instead of returning false.
            HiaFirmwareConfiguration otherConfiguration = (HiaFirmwareConfiguration)otherFirmwareConfig;

            // Must have the same FirmwareID, PlatformID, and PlatformVersion.
            if ((_firmwareConfig.FirmwareID == otherConfiguration.FirmwareConfig.FirmwareID) &&
                (_firmwareConfig.PlatformID == otherConfiguration.FirmwareConfig.PlatformID) &&
                (_firmwareConfig.PlatformVersion == otherConfiguration.FirmwareConfig.PlatformVersion))
            {
                // Top two bytes must equal.
                if (_firmwareConfig.FittingBreakingVersion == otherConfiguration.FirmwareConfig.FittingBreakingVersion)
                {
                    // Same platform, platform version, firmware ID and breaking version is
                    // compatible whatever the compatible versions are.
                    ret = true;
                }
                else if (_firmwareConfig.PlatformID == 12 && // Muse
                         _firmwareConfig.FirmwareID == 2)
                {
                    // For platform 12 with firmware 2, breaking versions 3 and 5 are accepted as a
                    // pair in either order; no other mismatch passes.
                    if ((_firmwareConfig.FittingBreakingVersion == 3 && otherConfiguration.FirmwareConfig.FittingBreakingVersion == 5) ||
                        (_firmwareConfig.FittingBreakingVersion == 5 && otherConfiguration.FirmwareConfig.FittingBreakingVersion == 3))
                    {
                        ret = true;
                    }
                }
                else if (_firmwareConfig.PlatformID == 6 && // Tatra 2
                         ((_firmwareConfig.FittingBreakingVersion == 5 &&
                           otherConfiguration.FirmwareConfig.FittingBreakingVersion == 6) ||
                          (_firmwareConfig.FittingBreakingVersion == 6 &&
                           otherConfiguration.FirmwareConfig.FittingBreakingVersion == 5)))
                {
                    // For platform 6, breaking versions 5 and 6 are accepted as a pair in either
                    // order, on any firmware ID.
                    ret = true;
                }
            }
            else if (_firmwareConfig.PlatformID == 5)
            {
                // The other config can have a lower FirmwareID if this instance is a Tatra 1.2 instrument.
                if (otherConfiguration.FirmwareConfig.PlatformID == _firmwareConfig.PlatformID &&
                    otherConfiguration.FirmwareConfig.FirmwareID <= _firmwareConfig.FirmwareID &&
                    _firmwareConfig.FirmwareID >= 3)
                {
                    // This branch runs only when the IDs differ; the other device may have a lower
                    // firmware ID but never a higher one, and this one must be at least 3. It is
                    // not symmetric: 5/3 against 5/4 is compatible one way and not the other.
                    ret = true;
                }
            }
            else if (_firmwareConfig.PlatformID == 6 && _firmwareConfig.PlatformVersion == 1)
            {
                // The firmware is tatra2 past firmware 4 or less.  Check to make sure the other
                // configuration is 6 or less.  No Hematite.
                if (otherConfiguration.FirmwareConfig.PlatformID == _firmwareConfig.PlatformID &&
                    otherConfiguration.FirmwareConfig.PlatformVersion == _firmwareConfig.PlatformVersion &&
                    otherConfiguration.FirmwareConfig.FirmwareID != 7 &&
                    _firmwareConfig.FirmwareID != 7 &&
                    otherConfiguration.FirmwareConfig.FirmwareID <= _firmwareConfig.FirmwareID &&
                    _firmwareConfig.FirmwareID <= 6)
                {
                    // Firmware 7 on either side is excluded, and this side must be at most 6 and
                    // not below the other, so 6/4 is compatible with 6/3 but not the reverse.
                    ret = true;
                }
            }

            // Any combination not matched above, including a different platform, is incompatible.
            return ret;
        }

        /// <summary>
        /// Determines whether this instance is compatible for fitting together with the other firmware configuration. 
        /// </summary>
        /// <param name="otherFirmwareConfig">The other firmware configuration.</param>
        /// <returns>true if compatible, false otherwise.</returns>
        public bool IsCompatibleForFittingTogether(IFirmwareConfiguration otherFirmwareConfig)
        {
            bool okAfterUpgrade = false;

            // Overload for callers that only need the result; the upgrade hint is discarded.
            return IsCompatibleForFittingTogether(otherFirmwareConfig, out okAfterUpgrade);
        }

        /// <summary>
        /// Determines whether this instance is compatible for fitting together with the other firmware configuration and 
        /// whether they will be compatible after a firmware upgrade. 
        /// </summary>
        /// <param name="otherFirmwareConfig">The other firmware configuration.</param>
        /// <param name="okAfterUpgrade">Is compatible after upgrade differences are resolved.</param>
        /// <returns>true if compatible, false otherwise.</returns>
        public bool IsCompatibleForFittingTogether(IFirmwareConfiguration otherFirmwareConfig,
                                                   out bool okAfterUpgrade)
        {
            okAfterUpgrade = false;
            // Direct cast; another IFirmwareConfiguration type throws InvalidCastException.
            HiaFirmwareConfiguration otherConfiguration = (HiaFirmwareConfiguration)otherFirmwareConfig;

            // Only platforms 6, 10 and 11 have rules; every other platform is treated as
            // compatible with any device, whatever its platform.
            switch (_firmwareConfig.PlatformID)
            {
                case 6: // Tatra2
                    switch (_firmwareConfig.FirmwareID)
                    {
                        case 4: // Tatra 2 FW4
                            if (otherConfiguration.FirmwareConfig.FirmwareID == 4)
                            {
                                // On platform 6, firmware 4 fits together only with firmware 4;
                                // firmware 5 on the other side is reported as fine after an
                                // upgrade.
                                return true;
                            }
                            else
                            {
                                if (otherConfiguration.FirmwareConfig.FirmwareID == 5)
                                {
                                    okAfterUpgrade = true;
                                }
                                return false;
                            }
                        case 5:
                        case 6:
                        // Firmware 5, 6 and 7 form one group that fits together with any other
                        // member of it; firmware 4 on the other side needs an upgrade.
                        case 7:
                            // Any firmware config newer than 5 is compatible.
                            // Hematite is FW 7.
                            if (otherConfiguration.FirmwareConfig.FirmwareID >= 5 &&
                                otherConfiguration.FirmwareConfig.FirmwareID <= 7)
                            {
                                return true; // Compatible
                            }
                            else
                            {                                
                                if (otherConfiguration.FirmwareConfig.FirmwareID == 4)
                                {
                                    okAfterUpgrade = true;
                                }
                                return false;
                            }
                        case 10:
                        case 11:
                            // Firmware 10 and 11 accept any other firmware ID of 10 or more, with
                            // no upgrade hint when this fails.
                            if (otherConfiguration.FirmwareConfig.FirmwareID >= 10) //New rules for Tatra2FW10
                            {
                                return true;
                            }
                            return false;
                    }
                    // Other platform 6 firmware IDs are treated as compatible without further
                    // checks.
                    return true;
                case 10:
                case 11:
                    // Only platforms 10 and 11 continue to the breaking-version rules below.
                    break;
                default:
                    return true;
            }

            //check if both hearing system are same type and same platforms              
            if ((_firmwareConfig.PlatformID == otherConfiguration.FirmwareConfig.PlatformID) &&
                (_firmwareConfig.PlatformVersion == otherConfiguration.FirmwareConfig.PlatformVersion) &&
                (_firmwareConfig.FirmwareID == otherConfiguration.FirmwareConfig.FirmwareID))
            {
                // this code is to compare the FW <=10 center function configuration to FW>=11 center function
                if (_firmwareConfig.FittingBreakingVersion <= 10 ||
                    otherConfiguration.FirmwareConfig.FittingBreakingVersion <= 10) // quick compare first
                {
                    // Use Center Function compatability
                    bool isCenterFunctionConfig = false;
                    // A device uses the center function layout when breaking version is above 10,
                    // or exactly 10 with compatible version 2 or more; 10.01 does not, 10.02 and
                    // 11.00 do.
                    if (_firmwareConfig.FittingBreakingVersion > 10 ||
                        (_firmwareConfig.FittingBreakingVersion == 10 && _firmwareConfig.FittingCompatibleVersion >= 2))
                    {
                        isCenterFunctionConfig = true;
                    }
                    bool otherIsCenterFunctionConfig = false;
                    if (otherConfiguration.FirmwareConfig.FittingBreakingVersion > 10 ||
                        (otherConfiguration.FirmwareConfig.FittingBreakingVersion == 10 && otherConfiguration.FirmwareConfig.FittingCompatibleVersion >= 2))
                    {
                        otherIsCenterFunctionConfig = true;
                    }
                    // Identical firmware with different layouts can be fixed by an upgrade, so the
                    // hint is set and the result is false.
                    if (isCenterFunctionConfig != otherIsCenterFunctionConfig)
                    {
                        okAfterUpgrade = true;
                        return false;
                    }
                }
            }

            // Runs after the layout check, so any remaining breaking-version mismatch that
            // involves version 10 also asks for an upgrade.
            if ((_firmwareConfig.PlatformID == otherConfiguration.FirmwareConfig.PlatformID) &&
                (_firmwareConfig.PlatformVersion == otherConfiguration.FirmwareConfig.PlatformVersion) &&
                (_firmwareConfig.FirmwareID == otherConfiguration.FirmwareConfig.FirmwareID) &&
                (_firmwareConfig.FittingBreakingVersion != otherConfiguration.FirmwareConfig.FittingBreakingVersion))//breaking versions are different
            {                                                                                                    //this code is necessary to account for any breaking changes in FW10
                if ((_firmwareConfig.FittingBreakingVersion == 10) ||
                    (otherConfiguration.FirmwareConfig.FittingBreakingVersion == 10))//catctch any FW10
                {                                                                  //After we have accounted for Center fcn, just forced upgrade on any breaking version 10.
                    okAfterUpgrade = true;
                    return false;
                }
            }

            // Whatever is left needs an exact match on the four fields; differing only in
            // compatible version is still allowed.
            if ((_firmwareConfig.PlatformID != otherConfiguration.FirmwareConfig.PlatformID) ||
                (_firmwareConfig.PlatformVersion != otherConfiguration.FirmwareConfig.PlatformVersion) ||
                (_firmwareConfig.FirmwareID != otherConfiguration.FirmwareConfig.FirmwareID) ||
                (_firmwareConfig.FittingBreakingVersion != otherConfiguration.FirmwareConfig.FittingBreakingVersion))
            {
                // Must be the same platform/firmware and the breaking version needs to be the same.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether both configurations share the same platform.  For instance, our DataLog
        /// hardware interface supports several different instruments at the same time as long as 
        /// they're all on the same platform.
        /// </summary>
        /// <param name="otherFirmwareConfig">The other firmware configuration.</param>
        /// <returns>
        ///   <c>true</c> if [is instrument on same platform] [the specified instrument]; otherwise, <c>false</c>.
        /// </returns>
        public bool PlatformEqual(IFirmwareConfiguration otherFirmwareConfig)
        {
            HiaFirmwareConfiguration otherConfiguration = (HiaFirmwareConfiguration)otherFirmwareConfig;
            // Delegates to the firmware object's own platform rule; a direct cast, so other types
            // throw.
            return _firmwareConfig.PlatformEqual(otherConfiguration.FirmwareConfig);
        }

        /// <summary>
        /// Serialize this object into a string.
        /// </summary>
        /// <returns>The resulting string.</returns>
        public string Serialize()
        {
            return _firmwareConfig.Serialize();
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Compares this instance to another objects firmware configuration.
        /// </summary>
        /// <param name="obj">The object to compare against.</param>
        /// <returns>
        /// <c>-1</c> if this object is less than obj, <c>1</c> if greater, <c>0</c> if equal.
        /// </returns>
        public int CompareTo(object obj)
        {
            if (!(obj is HiaFirmwareConfiguration))
            {
                // Only this type can be ranked; null also lands here because 'is' is false for
                // null.
                throw new ArgumentException("A HiaFirmwareConfiguration object is required for comparison.");
            }

            HiaFirmwareConfiguration compareInstrument = (HiaFirmwareConfiguration)obj;
            // Equality and order come from the wrapped firmware object, not from the five fields
            // that operator == compares.
            if (_firmwareConfig.Equals(compareInstrument.FirmwareConfig))
            {
                return 0;
            }
            else if (_firmwareConfig < compareInstrument.FirmwareConfig)
            {
                return -1;
            }
            
            return 1;
        }
        #endregion

        #region IEquatable Members
        /// <summary>
        /// Equality override.
        /// </summary>
        /// <param name="obj">The other instance.</param>
        /// <returns>True if equal according to the current hierarchy.</returns>
        public override bool Equals(object obj)
        {
            // Defers to operator ==, which compares five version fields directly.
            return obj is HiaFirmwareConfiguration && this == (HiaFirmwareConfiguration)obj;
        }

        /// <summary>
        /// Equality operator.
        /// </summary>
        /// <param name="config1">Left config.</param>
        /// <param name="config2">Right config.</param>
        public static bool operator ==(HiaFirmwareConfiguration config1, HiaFirmwareConfiguration config2)
        {
            // Not null-safe; a null operand throws NullReferenceException, including a comparison
            // of a value with null.
            if (config1._firmwareConfig.PlatformID == config2.FirmwareConfig.PlatformID &&
                config1._firmwareConfig.PlatformVersion == config2.FirmwareConfig.PlatformVersion &&
                config1._firmwareConfig.FirmwareID == config2.FirmwareConfig.FirmwareID &&
                config1._firmwareConfig.FittingBreakingVersion == config2.FirmwareConfig.FittingBreakingVersion &&
                config1._firmwareConfig.FittingCompatibleVersion == config2.FirmwareConfig.FittingCompatibleVersion)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Not eq operator.
        /// </summary>
        /// <param name="config1">Left config.</param>
        /// <param name="config2">Right config.</param>
        public static bool operator !=(HiaFirmwareConfiguration config1, HiaFirmwareConfiguration config2)
        {
            return !(config1 == config2);
        }

        /// <summary>
        /// Less than operator.
        /// </summary>
        /// <param name="config1">Left config.</param>
        /// <param name="config2">Right config.</param>
        public static bool operator <(HiaFirmwareConfiguration config1, HiaFirmwareConfiguration config2)
        {
            // Goes through CompareTo, so a null right operand throws ArgumentException.
            return (config1.CompareTo(config2) < 0);
        }

        /// <summary>
        /// Greater than operator.
        /// </summary>
        /// <param name="config1">Left config.</param>
        /// <param name="config2">Right config.</param>
        public static bool operator >(HiaFirmwareConfiguration config1, HiaFirmwareConfiguration config2)
        {
            return (config1.CompareTo(config2) > 0);
        }

        /// <summary>
        /// Less than equal to.
        /// </summary>
        /// <param name="config1">Left config.</param>
        /// <param name="config2">Right config.</param>
        public static bool operator <=(HiaFirmwareConfiguration config1, HiaFirmwareConfiguration config2)
        {
            // Equal means all five fields match, which can differ from CompareTo returning 0.
            return (config1 == config2 || config1 < config2);
        }

        /// <summary>
        /// Greater than equal to.
        /// </summary>
        /// <param name="config1">Left config.</param>
        /// <param name="config2">Right config.</param>
        public static bool operator >=(HiaFirmwareConfiguration config1, HiaFirmwareConfiguration config2)
        {
            return (config1 == config2 || config1 > config2);
        }

        /// <summary>
        /// Type-specific equality method.
        /// </summary>
        /// <param name="other">The other instance to compare this with.</param>
        /// <returns>True if equal, else false.</returns>
        public bool Equals(HiaFirmwareConfiguration other)
        {
            // If we got a null instance, it ain't eq.
            if ((object)other == null)
            {
                return false;
            }

            // If both instances are the same instnace, then yeppers we are equal.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Otherwise, compare member variables.
            return object.Equals(other._firmwareConfig, _firmwareConfig);
        }
        #endregion

        /// <summary>
        /// Gets the hash code of the instance.
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the wrapped object, so it agrees with Equals(HiaFirmwareConfiguration) rather
            // than with operator ==.
            return _firmwareConfig != null ? _firmwareConfig.GetHashCode() : 0;
        }

        /// <summary>
        /// Returns whether the instrument uses a Denver/Apollo or Duluth/Seattle GA-based firmware
        /// </summary>
        /// <returns></returns>
        public bool IsDenverOrDuluthFirmware()
        {
            bool ret = _firmwareConfig.IsTatra2FWconfig();
            return ret;
        }

        #region IFirmwareFeatureSupport Implementation
        /// <summary>
        /// Gets whether the firmware supports tatra 1.2 features.
        /// </summary>
        public bool SupportsTatra1_2Features
        {
            get
            {
                return ((FirmwareConfig.PlatformID == 5 || FirmwareConfig.PlatformID == 6) && FirmwareConfig.FirmwareID >= 3);
            }
        }

        /// <summary>
        /// Gets whether the firmware supports evanston features.
        /// </summary>
        public bool SupportsEvanstonFeatures
        {
            get
            {
                // Firmware ID 31 is excluded even though it meets the minimum of 5.
                return (FirmwareConfig.PlatformID == 5 
                    || FirmwareConfig.PlatformID == 6) && (FirmwareConfig.FirmwareID >= 5)
                    && FirmwareConfig.FirmwareID != 31;
            }
        }

        /// <summary>
        /// Gets whether the firmware supports florence features.
        /// </summary>
        [Obsolete("SupportsFlorenceFeatures is obsolete and will not return the correct value in all cases (The Hawk product).  " +
            "The correct functionality can be found in the SupportsFlorenceFeatures() extension method on the AudiologyInstrumentDefinition")]
        public bool SupportsFlorenceFeatures
        {
            get
            {
                // Platform 5 needs firmware 9 or more, platform 6 needs 10 or more; ID 31 is
                // excluded on both.
                return (FirmwareConfig.PlatformID == 5 && 
                    FirmwareConfig.FirmwareID >= 9 && 
                    FirmwareConfig.FirmwareID != 31) || 
                    (FirmwareConfig.PlatformID == 6 && 
                    FirmwareConfig.FirmwareID >= 10 && 
                    FirmwareConfig.FirmwareID != 31);
            }
        }

        /// <summary>
        /// Gets whether the firmware supports Orela 2.5 features.
        /// </summary>
        public bool SupportsOrela2_5Features
        {
            get
            {
                // True from the named definition version upward, inclusive.
                return FirmwareConfig.CompareFWDefVersion(Engineering.Firmware.FWDefVersion.Orela_1_02_05) >= 0;
            }
        }


        /// <summary>
        /// Static Xanadu Firmware Config used to determine if a firmware instance is Xanadu or greater.
        /// </summary>
        private static Firmware FaradayXanaduOrGreaterConfig =
            new Firmware(12, 15, 10, 1) { FittingCompatibleVersion = 0 };

        /// <summary>
        /// Static Xanadu Firmware Config used to determine if a firmware instance is Xanadu or greater.
        /// </summary>
        private static Firmware HopperXanaduOrGreaterConfig =
            new Firmware(6, 16, 11, 0) { FittingCompatibleVersion = 0 };

        /// <summary>
        /// Gets whether the firmware supports Xanadu features.
        /// </summary>
        public bool SupportsXanaduFeatures
        {
            get
            {
                // Each platform is compared only against its own threshold, so a firmware of
                // another kind never matches by accident.
                return ((_firmwareConfig.IsHopperFWconfig() && _firmwareConfig.CompareTo(HopperXanaduOrGreaterConfig) >= 0) ||
                    (_firmwareConfig.IsFaradayFWconfig() && _firmwareConfig.CompareTo(FaradayXanaduOrGreaterConfig) >= 0));          
            }
        }
        #endregion IFirmwareFeatureSupport Implementation

        /// <summary>
        /// Gets the hia firmware configuration.
        /// </summary>
        public Firmware FirmwareConfig
        {
            get { return _firmwareConfig; }
        }

        /// <summary>
        /// Gets the firmware ID.
        /// </summary>
        public int FirmwareID
        {
            get
            {
                return FirmwareConfig.FirmwareID;
            }
        }

        /// <summary>
        /// Gets the platform ID.
        /// </summary>
        public int PlatformID
        {
            get
            {
                return FirmwareConfig.PlatformID;
            }
        }

        /// <summary>
        /// Gets whether this instance is a SASSI configuration.
        /// </summary>
        public bool IsSaSSI
        {
            get
            {
                return FirmwareConfig.IsSaSSI;
            }
        }

        /// <summary>
        /// Gets whether this instance is a Hearing Aid Adjustment configuration.
        /// </summary>
        public bool IsRSL
        {
            get
            {
                return FirmwareConfig.IsRSL;
            }
        }
    }
}
