using System;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Instrument
{
    // ---------------------------------------------------------------
    /// <summary>
    /// This class contains the helper functions used to determine
    /// if devices are compatible so they can be paired or if a device
    /// can be fit to two different ears 
    /// </summary>
    public partial class AudiologyInstrumentBuilder
    {
        //-------------------------------------------------------------------------------------
        private static CompatibilityFailureReason CheckCompatibilityForRomeProducts(
            AudiologyInstrumentConfig config1,
            AudiologyInstrumentConfig config2,
            CrosBiCrosDeviceType    crosType1,
            CrosBiCrosDeviceType    crosType2,
            bool isSimulate = false)
        {
            // Devices from different product families are rejected before any tier or CROS rule is
            // applied.
            if (!config1.ProductFamily.IsSameAnimalNameAs(config2.ProductFamily))
                return CompatibilityFailureReason.Generic;

            ProductTier tier1 = config1.ProductFamily.Tier();
            ProductTier tier2 = config2.ProductFamily.Tier();

            // If one of the devices is a bic cros or cros, then:
            //    Make sure devices are in US or Canada target Aud
            //    both devices not in the Budget tier, or both devices part of the cros system
            if (crosType1.IsPartOfCrosSystem() ||
                crosType2.IsPartOfCrosSystem())
            {
                // Make sure we are targeting US or Canada
                if (CommonFunctions.IsUSOrCanadaTargetAudience())
                {
                    // Neither device is in the budget tier, so its all good
                    if ((!(tier1 == ProductTier.Budget)) &&
                        (!(tier2 == ProductTier.Budget)))
                        return CompatibilityFailureReason.None;

                    // At least one device is in the Budget tier, only allowed when both devices are part of the cros system
                    if (!isSimulate && crosType1.IsPartOfCrosSystem() && crosType2.IsPartOfCrosSystem())
                        return CompatibilityFailureReason.None;

                    return CompatibilityFailureReason.Generic; // A device in the Budget Tier without both devices in the cros system is not allowed
                }
                // Outside the US or Canada a CROS pairing is accepted without any tier check,
                // including Budget devices.
                return CompatibilityFailureReason.None; // We are not in the Us or Canada, just let it be
            }

            //if both devices are in the same product tier, accept the fit/match
            if (tier1 == tier2)
                return CompatibilityFailureReason.None;

            else if ((tier1 == ProductTier.Dependable) || (tier1 == ProductTier.Standard) || (tier1 == ProductTier.Premium))
            {
                if ((tier2 == ProductTier.Dependable) || (tier2 == ProductTier.Standard) || (tier2 == ProductTier.Premium))
                    return CompatibilityFailureReason.None;
            }

            // Reached when the tiers differ and at least one of them is outside Dependable,
            // Standard and Premium.
            return CompatibilityFailureReason.Generic;
        }
        //-------------------------------------------------------------------------------------
        private static CompatibilityFailureReason CheckCROSCompatibility(AudiologyInstrumentConfig config1, 
                                                                         AudiologyInstrumentConfig config2,
                                                                         CrosBiCrosDeviceType crosDeviceType1,
                                                                         CrosBiCrosDeviceType crosDeviceType2, 
                                                                         bool isSimulate, bool deviceOneIsDemoUnit, 
                                                                         bool deviceTwoIsDemoUnit)
        {
            //Check whether neither of the devices are a cros device...accept
            if (crosDeviceType1 != CrosBiCrosDeviceType.Cros && crosDeviceType2 != CrosBiCrosDeviceType.Cros)
                return CompatibilityFailureReason.None;

            //Check whether both devices are either cros or bicros...do not accept
            if (crosDeviceType1 == crosDeviceType2)
                return CompatibilityFailureReason.IsSameCROSside;

            // check if the con are incompatible from a product family stand point
            switch (config1.ProductFamily)
            {
                case ProductFamily.AlumaTriIIIx:
                case ProductFamily.AlumaTriIII:
                case ProductFamily.AztecIIIx:
                case ProductFamily.AztecIII:
                case ProductFamily.Huron44III:

                case ProductFamily.AlumaTriIIx_INS:
                case ProductFamily.AlumaTriII_INS:
                case ProductFamily.AztecIIx_INS:
                case ProductFamily.AztecII_INS:
                case ProductFamily.Huron44II_INS:

                case ProductFamily.DaytonaV620:
                case ProductFamily.DaytonaV651:
                case ProductFamily.DaytonaV660:
                case ProductFamily.MustangV630:
                case ProductFamily.MustangV670:
                case ProductFamily.MustangV680:
                case ProductFamily.SanJoseV635:
                case ProductFamily.SanJoseV675:
                case ProductFamily.SanJoseV685:
                case ProductFamily.WoodyIII850:
                case ProductFamily.WoodyIII860:
                case ProductFamily.WoodyIII870:
                case ProductFamily.PhoenixRite:
                case ProductFamily.PhoenixBTE:
                case ProductFamily.Alfred:
                case ProductFamily.Anni:

                case ProductFamily.Alfred_R600RTE:
                case ProductFamily.Anni_R900RTE:
                case ProductFamily.CIC_D:
                case ProductFamily.CIC_LIN:
                case ProductFamily.MiniBTE_LIN:
                case ProductFamily.ITE_LIN:
                case ProductFamily.HalfShell_LIN:
                case ProductFamily.Equinox_LIN:
                case ProductFamily.Equest2rLIN:
                case ProductFamily.Equest2LIN:
                case ProductFamily.Equest2_D:
                case ProductFamily.Equest2_SD:
                case ProductFamily.Eq1:
                case ProductFamily.Eq1_R:
                case ProductFamily.Sirius:
                case ProductFamily.Sirius_R:
                case ProductFamily.Natura:
                case ProductFamily.Natura_D:
                case ProductFamily.Natura_SD:
                case ProductFamily.Natura_R:
                case ProductFamily.Natura_RIE:
                case ProductFamily.NATURA_VI:
                case ProductFamily.NATURA_VIR:
                case ProductFamily.Polaris:
                case ProductFamily.Polaris_R:
                case ProductFamily.Evos_14:
                case ProductFamily.Evos_16:
                case ProductFamily.Evos_18:
                case ProductFamily.DSL50Airio:
                case ProductFamily.DSL50Airio_R:
                case ProductFamily.CX3_01D:
                case ProductFamily.CX3_01S:
                case ProductFamily.CX3_07:
                case ProductFamily.CX3_11:
                case ProductFamily.CX3_30:
                case ProductFamily.CX3_61:
                case ProductFamily.CX3_70:
                case ProductFamily.CX3_71:
                case ProductFamily.CXD90:
                case ProductFamily.CXD90S:
                case ProductFamily.CXD70:
                case ProductFamily.CXD70S:
                case ProductFamily.CXD63:
                    //Check whether styles are the same...do not accept
                    if (config1.Style != config2.Style)
                        return CompatibilityFailureReason.CrosStyle; //4;

                    // The styles already match at this point, so in simulation both devices share
                    // a style; an Unknown product type for that style is still rejected.
                    if (isSimulate)
                    {
                        if (config1.Style.ConvertToProductType() == ProductType.Unknown ||
                            config2.Style.ConvertToProductType() == ProductType.Unknown)
                        {
                            return CompatibilityFailureReason.CrosStyle; //4;
                        }
                    }

                    //Check whether both devices, if cros, have the same CP capabilities...do not accept
                    if (CommonFunctions.CircuitFeaturePackageHasAV(config1.CircuitFeaturePackageID) != CommonFunctions.CircuitFeaturePackageHasAV(config2.CircuitFeaturePackageID))
                        return CompatibilityFailureReason.CROSSCPMismatch;//5;

                    // Disallow the simulation of Kind devices
                    if (config1.IsKINDDemoDevice() != config2.IsKINDDemoDevice())
                        return CompatibilityFailureReason.Generic;

                    // Disallow a manga demo unit cros and a non manga demo unit unit cros
                    if (deviceOneIsDemoUnit != deviceTwoIsDemoUnit)
                        return CompatibilityFailureReason.Generic;

                    // if we are here, the fit is good - allow the fit
                    return CompatibilityFailureReason.None; //0;
            }
            // Any first-device family not in the list above cannot take part in a pairing that
            // includes a Cros device.
            return CompatibilityFailureReason.Generic;//1;
        }
        //---------------------------------------------------------------------------------------------------------
        private static bool IsConfigAnOpal1or2(AudiologyInstrumentConfig config)
        {
            // Opal 1 and Opal 2 families are grouped together by this check.
            return ((config.ProductFamily.IsOpalOneProductFamily()) || (config.ProductFamily.IsOpalTwoProductFamily()));
        }

        //-------------------------------------------------------------------------------------
        // This function returns true if the two product family devices firmware can be upgraded to
        // have equal CPED support. If so, inst1NeedsUpgrade is set to true if instrument 1 is the one
        // that is lacking CPED support. if inst1NeedsUpgrade == false, then inst2NeedsUpgrade == true. It is
        // possible for both instruments to not have CPED Support but both can be upgraded to Support it.
        public static bool DoFirmwareVersionsHaveEqualCPEDSupport(Version firmwareVersion1,
                                                             Version firmwareVersion2, out bool inst1NeedsUpgrade, out bool inst2NeedsUpgrade)
        {
            inst1NeedsUpgrade = false;
            inst2NeedsUpgrade = false;

            // Level 6 is the CPED level passed to every support check in this method; changing it
            // changes all of them together.
            int cpedLevel = 6;

            bool canHaveSameCPEDSupport = true;

            // The result starts as true, so any pair where either firmware is not major version 2
            // skips every test and counts as having equal CPED support, with neither upgrade flag
            // set.
            if ((firmwareVersion1.Major == 2) && (firmwareVersion2.Major == 2))
            {
                //if neither firmware version supports cpeds, CPED support is equal
                if ((!AudienceLocaleSupportedFeature.CPEDSupported(cpedLevel, firmwareVersion1)) && (!AudienceLocaleSupportedFeature.CPEDSupported(cpedLevel, firmwareVersion2)))
                {
                    canHaveSameCPEDSupport = true;
                }

                // if both instruments have cpeds, then things are equal, too
                else if ((firmwareVersion1.Minor == 10 || firmwareVersion1.Minor == 11) && (firmwareVersion2.Minor == 10 || firmwareVersion2.Minor == 11))
                {
                    if ((AudienceLocaleSupportedFeature.CPEDSupported(cpedLevel, firmwareVersion1)) && (AudienceLocaleSupportedFeature.CPEDSupported(cpedLevel, firmwareVersion2)))
                    {
                    }
                    else
                    {
                        // Only one side supports CPED here, so the device without it is the one
                        // flagged for upgrade. At most one flag is ever set.
                        canHaveSameCPEDSupport = false;
                        if ((AudienceLocaleSupportedFeature.CPEDSupported(cpedLevel, firmwareVersion1)))
                        {
                            inst2NeedsUpgrade = true;
                        }
                        else
                        {
                            inst1NeedsUpgrade = true;
                        }
                    }
                }

                // if both instruments have cpeds, then things are equal, too
                else if ((firmwareVersion1.Minor == 6 || firmwareVersion1.Minor == 7) && (firmwareVersion2.Minor == 6 || firmwareVersion2.Minor == 7))
                {
                    if ((AudienceLocaleSupportedFeature.CPEDSupported(cpedLevel, firmwareVersion1)) && (AudienceLocaleSupportedFeature.CPEDSupported(cpedLevel, firmwareVersion2)))
                    {
                    }
                    else
                    {
                        canHaveSameCPEDSupport = false;
                        if ((AudienceLocaleSupportedFeature.CPEDSupported(cpedLevel, firmwareVersion1)))
                        {
                            inst2NeedsUpgrade = true;
                        }
                        else
                        {
                            inst1NeedsUpgrade = true;
                        }
                    }
                }

                else
                    canHaveSameCPEDSupport = false;
            }

            return canHaveSameCPEDSupport;
        }
        //-------------------------------------------------------------------------------------
        // This function returns true if the two instruments can have file's programmed to them
        // or have them transfered between each other.
        // If the return value is false, then a file can be upgraded to the level of the other instrument
        // So it should indicate which file needs to be upgraded
        // Basically if device one is bluwave 3 capable, and device two is not then the file
        // belonging to instrument two needs to be upgraded to bluwave 3...
        public static bool DoFirmwareVersionsHaveEqualBluWave3Support(Version firmwareVersion1,
                                                                      Version firmwareVersion2,
                                                                      AudiologyInstrumentConfig aic1,
                                                                      AudiologyInstrumentConfig aic2,
                                                                      out bool inst1NeedsUpgrade, out bool inst2NeedsUpgrade)
        {
            inst1NeedsUpgrade = false;
            inst2NeedsUpgrade = false;

            bool inst1BW3Enabled = false;
            bool inst2BW3Enabled = false;

            inst1BW3Enabled = InstrumentConfigSupportsBluWave3(aic1, firmwareVersion1);
            inst2BW3Enabled = InstrumentConfigSupportsBluWave3(aic2, firmwareVersion2);

            if (inst1BW3Enabled)
            {
                if (inst2BW3Enabled)
                    return true;
                else
                {
                    inst2NeedsUpgrade = true;
                    return false;
                }
            }
            else
            {
                if (inst2BW3Enabled)
                {
                    inst1NeedsUpgrade = true;
                    return false;
                }
            }

            // Reached only when neither device supports BluWave 3: support is equal, the result is
            // true and both upgrade flags stay false.
            return true;
        }
        //-----------------------------------------------------------------------------
        public static bool InstrumentConfigSupportsBluWave3(AudiologyInstrumentConfig aic, Version FWversion)
        {
            // Family and group checks come first, so an excluded family is never BluWave 3
            // capable, whatever its firmware version.
            if ((aic.ProductFamilyGroup == ProductFamilyGroup.Unknown) ||
                (aic.ProductFamilyGroup == ProductFamilyGroup.Pre_thirteen) ||
                (aic.ProductFamily.IsTopazOneProductFamily()) ||
                (aic.ProductFamily.IsTopazTwoProductFamily()) ||
                (aic.ProductFamily.IsTopazThreeProductFamily()) ||
                (aic.ProductFamily.IsOpalProductFamily()))
            {
                return false;
            }

            // 1.6.13.2 and above
            if (FWversion.Major == 1 && FWversion.Minor == 6 && FWversion.Build == 13)
            {
                if (FWversion.Revision < 2)
                    return false;
            }
            else if (FWversion.Major == 1 && FWversion.Minor == 6 && FWversion.Build < 13)
            {
                return false;
            }

            // 1.9.3.2 and above
            else if (FWversion.Major == 1 && FWversion.Minor == 9 && FWversion.Build == 3)
            {
                if (FWversion.Revision < 2)
                    return false;
            }
            else if (FWversion.Major == 1 && FWversion.Minor == 9 && FWversion.Build < 3)
            {
                return false;
            }

            // 2.10.4.1 and above
            else if (FWversion.Major == 2 && FWversion.Minor == 10 && FWversion.Build == 4)
            {
                if (FWversion.Revision < 1)
                    return false;
            }
            else if (FWversion.Major == 2 && FWversion.Minor == 10 && FWversion.Build < 4)
            {
                return false;
            }

            // 2.20.4.3 and above
            else if (FWversion.Major == 2 && FWversion.Minor == 20 && FWversion.Build == 4)
            {
                if (FWversion.Revision < 3)
                    return false;
            }
            else if (FWversion.Major == 2 && FWversion.Minor == 20 && FWversion.Build < 4)
            {
                return false;
            }

            // 1.21.2.1 and above
            else if (FWversion.Major == 1 && FWversion.Minor == 21 && FWversion.Build == 2)
            {
                if (FWversion.Revision < 1)
                    return false;
            }
            else if (FWversion.Major == 1 && FWversion.Minor == 21 && FWversion.Build < 2)
            {
                return false;
            }


            // Both this branch and the fall-through return true, so a 0.0 version with Build -1 (a
            // Version built from only major and minor) is treated as supporting BluWave 3, the
            // same as any version not ruled out above.
            if ((FWversion.Major == 0) && (FWversion.Minor == 0) && (FWversion.Build == -1))
            {
                return true;
            }
            return true;
        }

        //-----------------------------------------------------------------------------
        public static bool AllowCrosBiCros(AudiologyInstrumentConfig audConfig)
        {
            // This family list must match the one in CheckCROSCompatibility. A family listed there
            // but not here would pass compatibility while CROS/BiCROS stays disallowed.
            switch (audConfig.ProductFamily)
            {
                case ProductFamily.AlumaTriIIIx:
                case ProductFamily.AlumaTriIII:
                case ProductFamily.AztecIIIx:
                case ProductFamily.AztecIII:
                case ProductFamily.Huron44III:

                case ProductFamily.AlumaTriIIx_INS:
                case ProductFamily.AlumaTriII_INS:
                case ProductFamily.AztecIIx_INS:
                case ProductFamily.AztecII_INS:
                case ProductFamily.Huron44II_INS:

                case ProductFamily.DaytonaV620:
                case ProductFamily.DaytonaV651:
                case ProductFamily.DaytonaV660:
                case ProductFamily.MustangV630:
                case ProductFamily.MustangV670:
                case ProductFamily.MustangV680:
                case ProductFamily.SanJoseV635:
                case ProductFamily.SanJoseV675:
                case ProductFamily.SanJoseV685:
                case ProductFamily.WoodyIII850:
                case ProductFamily.WoodyIII860:
                case ProductFamily.WoodyIII870:
                case ProductFamily.PhoenixRite:
                case ProductFamily.PhoenixBTE:
                case ProductFamily.Alfred:
                case ProductFamily.Anni:

                case ProductFamily.Alfred_R600RTE:
                case ProductFamily.Anni_R900RTE:
                case ProductFamily.CIC_D:
                case ProductFamily.CIC_LIN:
                case ProductFamily.MiniBTE_LIN:
                case ProductFamily.ITE_LIN:
                case ProductFamily.HalfShell_LIN:
                case ProductFamily.Equinox_LIN:
                case ProductFamily.Equest2rLIN:
                case ProductFamily.Equest2LIN:
                case ProductFamily.Equest2_D:
                case ProductFamily.Equest2_SD:
                case ProductFamily.Eq1:
                case ProductFamily.Eq1_R:
                case ProductFamily.Sirius:
                case ProductFamily.Sirius_R:
                case ProductFamily.Natura:
                case ProductFamily.Natura_D:
                case ProductFamily.Natura_SD:
                case ProductFamily.Natura_R:
                case ProductFamily.Natura_RIE:
                case ProductFamily.NATURA_VI:
                case ProductFamily.NATURA_VIR:
                case ProductFamily.Polaris:
                case ProductFamily.Polaris_R:
                case ProductFamily.Evos_14:
                case ProductFamily.Evos_16:
                case ProductFamily.Evos_18:
                case ProductFamily.DSL50Airio:
                case ProductFamily.DSL50Airio_R:
                case ProductFamily.CX3_01D:
                case ProductFamily.CX3_01S:
                case ProductFamily.CX3_07:
                case ProductFamily.CX3_11:
                case ProductFamily.CX3_30:
                case ProductFamily.CX3_61:
                case ProductFamily.CX3_70:
                case ProductFamily.CX3_71:
                case ProductFamily.CXD90:
                case ProductFamily.CXD90S:
                case ProductFamily.CXD70:
                case ProductFamily.CXD70S:
                case ProductFamily.CXD63:
                    {
                        // For listed families the application setting decides, so CROS/BiCROS can
                        // be switched off for all of them at once. Any other family is never
                        // allowed.
                        return SDKAppSettings.AllowCrosBiCros;
                    }
            }

            return false;
        }
    }
}
