/*
 * Sets up address-mapping channels on an engineering instrument for the identity and fitting MDA
 * regions, and copies fields from a wireless discovery MDA record into a WirelessAidDiscoveryInfo,
 * with one binder per record version. The two populate methods turn a memory block's base address,
 * which is relative to its parent block, into an absolute instrument address. They then write a
 * start address and a byte count for each discovery mapping into consecutive channel slots. Both
 * advance the caller's channelIndex by ref, so calling them one after another with the same
 * variable puts their entries next to each other without overlap. Binders from version 4 onward
 * also pick a firmware configuration for aidInfo when the configuration it already holds has
 * PlatformID 0. None of the binders reads its IByteBuffer parameter.
 */
using System.Linq;

using Zenrovio.Framework.IO;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Data;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary> Hearing Instrument products get their service from HIAProgrammingService </summary>
    public partial class HIAProgrammingService : IProgrammingService, System.IDisposable, IHearingAidFirmwareUpgradeProgress
    {
        /// <summary>
        /// Populate all Identity MDA Entries together to condense communication packets.
        /// </summary>
        /// <param name="engineeringInstrument">The Engineering Class which contains the data and code to interact with the firmware engineering instrument methods.</param>
        /// <param name="channelIndex">Pass by ref so adding on the return side isn't necessary.</param>
        internal virtual void PopulateIdentityMDAEntries(Engineering.Instrument.EngineeringInstrument engineeringInstrument, ref int channelIndex)
        {
            // The IdentityMda block's BaseInstrumentAddress is an offset inside its parent block,
            // so the parent block is also needed to get an absolute address.
            var engMemSpecIdentityMda = engineeringInstrument.FirmwareData.FindMemoryBlock(Engineering.Firmware.Memory.MemoryTypeID.IdentityMda);
            // The parent block is looked up by the ParentMemoryType that the IdentityMda spec
            // names, not by a fixed memory type, so the firmware data decides which block the
            // region lives in.
            var engMemSpecNvmImageVirtual = engineeringInstrument.FirmwareData.FindMemoryBlock(engMemSpecIdentityMda.ParentMemoryType);
            // Absolute address is the parent base plus the block's own base; for example, a parent
            // base of 4096 and an IdentityMda base of 512 give 4608.
            var identityMdaAddress = engMemSpecNvmImageVirtual.BaseInstrumentAddress + engMemSpecIdentityMda.BaseInstrumentAddress;
            // One channel is filled per entry in IdentityMDAWirelessDiscoveryPacketDataMappings;
            // an empty list writes nothing and leaves channelIndex unchanged.
            for (int i = 0; i < IdentityMDAWirelessDiscoveryPacketDataMappings.Count; i++)
            {
                // The channel's start address is the absolute region address plus the mapping's
                // offset; with the example above and an offset of 16, the channel starts at 4624.
                engineeringInstrument.SetParamValue(Engineering.Firmware.Memory.MemoryTypeID.AddressMappingDefinitionAdvance,
                 Engineering.Firmware.ParamIdentifier.StartAddress, channelIndex,
                 (identityMdaAddress + IdentityMDAWirelessDiscoveryPacketDataMappings[i].StartAddressOffset));
                // The byte count goes to the same channelIndex as the start address, so each
                // channel describes one contiguous range of the identity region.
                engineeringInstrument.SetParamValue(Engineering.Firmware.Memory.MemoryTypeID.AddressMappingDefinitionAdvance,
                    Engineering.Firmware.ParamIdentifier.NumberOfBytes, channelIndex, IdentityMDAWirelessDiscoveryPacketDataMappings[i].NumberOfBytes);
                // The index moves on only after both values are written; starting at 3 with four
                // mappings, channels 3 to 6 are filled and the caller sees 7 on return, the next
                // free slot.
                channelIndex = channelIndex + 1;
            }
        }

        /// <summary>
        /// Populate all Fitting MDA Entries together to condense communication packets.
        /// </summary>
        /// <param name="engineeringInstrument">The Engineering Class which contains the data and code to interact with the firmware engineering instrument methods.</param>
        /// <param name="channelIndex">Pass by ref so adding on the return side isn't necessary.</param>
        internal virtual void PopulateFittingMDAEntries(Engineering.Instrument.EngineeringInstrument engineeringInstrument, ref int channelIndex)
        {
            // Same address resolution as the identity method but for the FittingMda block; its
            // base is also relative to its parent block.
            var engMemSpecFittingMda = engineeringInstrument.FirmwareData.FindMemoryBlock(Engineering.Firmware.Memory.MemoryTypeID.FittingMda);
            // The parent may differ from the identity region's parent, so it is found again from
            // this block's own ParentMemoryType.
            var engMemSpecNvmImageVirtual = engineeringInstrument.FirmwareData.FindMemoryBlock(engMemSpecFittingMda.ParentMemoryType);
            // For example, a parent base of 8192 plus a FittingMda base of 256 gives an absolute
            // region address of 8448.
            var fittingMdaAddress = engMemSpecNvmImageVirtual.BaseInstrumentAddress + engMemSpecFittingMda.BaseInstrumentAddress;
            // Loops over the fitting mapping list; channels continue from whatever channelIndex
            // the caller passes, such as the value left by the identity method.
            for (int i = 0; i < FittingMDAWirelessDiscoveryPacketDataMappings.Count; i++)
            {
                // Start address is the fitting region address plus the mapping's offset, so with
                // the example above an offset of 32 gives 8480.
                engineeringInstrument.SetParamValue(Engineering.Firmware.Memory.MemoryTypeID.AddressMappingDefinitionAdvance,
                 Engineering.Firmware.ParamIdentifier.StartAddress, channelIndex,
                 (fittingMdaAddress + FittingMDAWirelessDiscoveryPacketDataMappings[i].StartAddressOffset));
                // The byte count shares the channel index with the start address just written,
                // pairing the two into one readable range.
                engineeringInstrument.SetParamValue(Engineering.Firmware.Memory.MemoryTypeID.AddressMappingDefinitionAdvance,
                    Engineering.Firmware.ParamIdentifier.NumberOfBytes, channelIndex, FittingMDAWirelessDiscoveryPacketDataMappings[i].NumberOfBytes);
                // After the loop the ref parameter holds the first channel not used, so any later
                // population step can continue from it.
                channelIndex = channelIndex + 1;
            }
        }
        /// <summary>
        /// Version 1 binder: copies product, matrix gain and peak output, style, serial, family,
        /// design group, circuit feature package, side, major, minor and build firmware numbers,
        /// customer name, auto-path flag, fitting formula and paired address. It sets no slope,
        /// revision, platform or node fields and does not touch the firmware configuration.
        /// </summary>
        private void Version1BindFields(IByteBuffer ByteBuffer, WirelessAidDiscoveryInfo aidInfo, IWirelessDiscoveryMda wirelessDiscoveryMda)
        {
            aidInfo.ProductLine = wirelessDiscoveryMda.ProductLineId;
            aidInfo.PeakOutput = wirelessDiscoveryMda.MatrixPeakOutput;
            aidInfo.MatrixGain = wirelessDiscoveryMda.MatrixGain;
            aidInfo.Style = wirelessDiscoveryMda.StyleId;
            aidInfo.SerialNumber = wirelessDiscoveryMda.SerialNumber;
            aidInfo.ProductFamilyID = wirelessDiscoveryMda.ProductFamilyId;
            aidInfo.DesignGroupID = wirelessDiscoveryMda.DesignGroupId;
            aidInfo.CircuitFeaturePackageID = wirelessDiscoveryMda.CircuitFeaturePackageId;
            aidInfo.Side = wirelessDiscoveryMda.Side;
            aidInfo.FirmwareVersionMajor = wirelessDiscoveryMda.FirmwareVersionMajor;
            aidInfo.FirmwareVersionMinor = wirelessDiscoveryMda.FirmwareVersionMinor;
            aidInfo.FirmwareVersionBuild = wirelessDiscoveryMda.FirmwareVersionBuild;
            aidInfo.CustomerName = wirelessDiscoveryMda.CustomerName;
            // Only a stored value of exactly 1 turns the auto-path flag on; 0, 2 or any other
            // value gives false.
            aidInfo.ShowAutoPath = (wirelessDiscoveryMda.ShowAutoPathUI == 1) ? true : false;
            // A C# cast to an enum does not check the number, so an ID with no named
            // FittingFormula member is still stored as that raw value without an exception.
            aidInfo.FittingFormula = (FittingFormula)wirelessDiscoveryMda.FittingFormulaID;
            // The paired instrument's address comes from the record's PairStarcomAddress field.
            aidInfo.PairedInstrumentAddress = wirelessDiscoveryMda.PairStarcomAddress;

        }
        /// <summary>
        /// Version 2 binder: copies the same fields as version 1; only the order of the assignments
        /// differs.
        /// </summary>
        private void Version2BindFields(IByteBuffer ByteBuffer, WirelessAidDiscoveryInfo aidInfo, IWirelessDiscoveryMda wirelessDiscoveryMda)
        {
            aidInfo.ProductLine = wirelessDiscoveryMda.ProductLineId;
            aidInfo.PeakOutput = wirelessDiscoveryMda.MatrixPeakOutput;
            aidInfo.MatrixGain = wirelessDiscoveryMda.MatrixGain;
            aidInfo.Style = wirelessDiscoveryMda.StyleId;
            aidInfo.SerialNumber = wirelessDiscoveryMda.SerialNumber;
            aidInfo.ProductFamilyID = wirelessDiscoveryMda.ProductFamilyId;
            aidInfo.DesignGroupID = wirelessDiscoveryMda.DesignGroupId;
            aidInfo.CircuitFeaturePackageID = wirelessDiscoveryMda.CircuitFeaturePackageId;
            aidInfo.Side = wirelessDiscoveryMda.Side;
            aidInfo.FirmwareVersionMajor = wirelessDiscoveryMda.FirmwareVersionMajor;
            aidInfo.FirmwareVersionMinor = wirelessDiscoveryMda.FirmwareVersionMinor;
            aidInfo.FirmwareVersionBuild = wirelessDiscoveryMda.FirmwareVersionBuild;
            aidInfo.ShowAutoPath = (wirelessDiscoveryMda.ShowAutoPathUI == 1) ? true : false;
            aidInfo.FittingFormula = (FittingFormula)wirelessDiscoveryMda.FittingFormulaID;
            aidInfo.CustomerName = wirelessDiscoveryMda.CustomerName;
            aidInfo.PairedInstrumentAddress = wirelessDiscoveryMda.PairStarcomAddress;
        }
        /// <summary>
        /// Version 3 binder: copies the same fields as version 2, in the same order.
        /// </summary>
        private void Version3BindFields(IByteBuffer ByteBuffer, WirelessAidDiscoveryInfo aidInfo, IWirelessDiscoveryMda wirelessDiscoveryMda)
        {
            aidInfo.ProductLine = wirelessDiscoveryMda.ProductLineId;
            aidInfo.PeakOutput = wirelessDiscoveryMda.MatrixPeakOutput;
            aidInfo.MatrixGain = wirelessDiscoveryMda.MatrixGain;
            aidInfo.Style = wirelessDiscoveryMda.StyleId;
            aidInfo.SerialNumber = wirelessDiscoveryMda.SerialNumber;
            aidInfo.ProductFamilyID = wirelessDiscoveryMda.ProductFamilyId;
            aidInfo.DesignGroupID = wirelessDiscoveryMda.DesignGroupId;
            aidInfo.CircuitFeaturePackageID = wirelessDiscoveryMda.CircuitFeaturePackageId;
            aidInfo.Side = wirelessDiscoveryMda.Side;
            aidInfo.FirmwareVersionMajor = wirelessDiscoveryMda.FirmwareVersionMajor;
            aidInfo.FirmwareVersionMinor = wirelessDiscoveryMda.FirmwareVersionMinor;
            aidInfo.FirmwareVersionBuild = wirelessDiscoveryMda.FirmwareVersionBuild;
            aidInfo.ShowAutoPath = (wirelessDiscoveryMda.ShowAutoPathUI == 1) ? true : false;
            aidInfo.FittingFormula = (FittingFormula)wirelessDiscoveryMda.FittingFormulaID;
            aidInfo.CustomerName = wirelessDiscoveryMda.CustomerName;
            aidInfo.PairedInstrumentAddress = wirelessDiscoveryMda.PairStarcomAddress;

        }
        /// <summary>
        /// Version 4 binder: adds matrix slope, firmware revision, the read permission flag, the
        /// FFU-in-progress flag, platform ID and version, firmware ID and the breaking and
        /// compatible fitting versions. It ends by choosing a firmware configuration when needed.
        /// </summary>
        private void Version4BindFields(IByteBuffer ByteBuffer, WirelessAidDiscoveryInfo aidInfo, IWirelessDiscoveryMda wirelessDiscoveryMda)
        {

            aidInfo.ProductLine = wirelessDiscoveryMda.ProductLineId;
            aidInfo.PeakOutput = wirelessDiscoveryMda.MatrixPeakOutput;
            aidInfo.MatrixGain = wirelessDiscoveryMda.MatrixGain;
            aidInfo.MatrixSlope = wirelessDiscoveryMda.MatrixSlope;
            aidInfo.Style = wirelessDiscoveryMda.StyleId;
            aidInfo.SerialNumber = wirelessDiscoveryMda.SerialNumber;
            aidInfo.ProductFamilyID = wirelessDiscoveryMda.ProductFamilyId;
            aidInfo.DesignGroupID = wirelessDiscoveryMda.DesignGroupId;
            aidInfo.CircuitFeaturePackageID = wirelessDiscoveryMda.CircuitFeaturePackageId;
            aidInfo.Side = wirelessDiscoveryMda.Side;
            aidInfo.FirmwareVersionMajor = wirelessDiscoveryMda.FirmwareVersionMajor;
            aidInfo.FirmwareVersionMinor = wirelessDiscoveryMda.FirmwareVersionMinor;
            aidInfo.FirmwareVersionBuild = wirelessDiscoveryMda.FirmwareVersionBuild;
            aidInfo.FirmwareVersionRevision = wirelessDiscoveryMda.FirmwareVersionRevision;
            aidInfo.ShowAutoPath = (wirelessDiscoveryMda.ShowAutoPathUI == 1) ? true : false;

            // Copied as is from the record with no conversion, unlike the auto-path flag above.
            aidInfo.AllowedToBeReadByAnyZenrovioInspire = wirelessDiscoveryMda.AllowedToBeReadByAnyZenrovioInspire;

            aidInfo.FittingFormula = (FittingFormula)wirelessDiscoveryMda.FittingFormulaID;
            aidInfo.CustomerName = wirelessDiscoveryMda.CustomerName;
            aidInfo.PairedInstrumentAddress = wirelessDiscoveryMda.PairStarcomAddress;
            aidInfo.FFUInProgress = wirelessDiscoveryMda.FFUInProgress;

            // These platform fields are copied into aidInfo, but the configuration test below
            // reads the PlatformID of the configuration aidInfo already holds, not this value.
            aidInfo.PlatformID = wirelessDiscoveryMda.PlatformID;
            aidInfo.PlatformVersion = wirelessDiscoveryMda.PlatformVersion;
            aidInfo.FirmwareID = wirelessDiscoveryMda.FirmwareID;

            // Breaking and compatible fitting versions are stored as read; this method does not
            // compare them with anything.
            aidInfo.FittingBreakingVersion = wirelessDiscoveryMda.FittingBreakingVersion;
            aidInfo.FittingCompatibleVersion = wirelessDiscoveryMda.FittingCompatibleVersion;

            // The cast requires aidInfo.FirmwareConfig to be a HiaFirmwareConfiguration; any other
            // type throws InvalidCastException here.
            var firmwareConfiguration = (HiaFirmwareConfiguration)aidInfo.FirmwareConfig;
            // A configuration with a nonzero PlatformID is kept as it is; only a PlatformID of 0
            // leads to one of the two setters being called.
            if (firmwareConfiguration.FirmwareConfig.PlatformID == 0)
            {

                // This test must come after FirmwareVersionMinor is copied above, since it reads
                // the value from aidInfo; a minor version of 2 or more takes the first branch,
                // while 0 or 1 takes the second.
                if (aidInfo.FirmwareVersionMinor > 1)
                {
                    // Called with the whole aidInfo, so the setter can use any field copied above.
                    SetEvanstonFirmwareConfig(aidInfo);
                }
                else
                {
                    // Reached for minor version 0 or 1 while the held configuration's PlatformID
                    // is 0.
                    SetPreEvanstonFirmwareConfig(aidInfo);
                }
            }
        }
        /// <summary>
        /// Version 5 binder: same fields and configuration choice as version 4, plus NodeAddress
        /// taken from the record's DeviceID.
        /// </summary>
        private void Version5BindFields(IByteBuffer ByteBuffer, WirelessAidDiscoveryInfo aidInfo, IWirelessDiscoveryMda wirelessDiscoveryMda)
        {
            aidInfo.ProductLine = wirelessDiscoveryMda.ProductLineId;
            aidInfo.PeakOutput = wirelessDiscoveryMda.MatrixPeakOutput;
            aidInfo.MatrixGain = wirelessDiscoveryMda.MatrixGain;
            aidInfo.MatrixSlope = wirelessDiscoveryMda.MatrixSlope;
            aidInfo.Style = wirelessDiscoveryMda.StyleId;
            aidInfo.SerialNumber = wirelessDiscoveryMda.SerialNumber;
            aidInfo.ProductFamilyID = wirelessDiscoveryMda.ProductFamilyId;
            aidInfo.DesignGroupID = wirelessDiscoveryMda.DesignGroupId;
            aidInfo.CircuitFeaturePackageID = wirelessDiscoveryMda.CircuitFeaturePackageId;
            aidInfo.Side = wirelessDiscoveryMda.Side;
            aidInfo.FirmwareVersionMajor = wirelessDiscoveryMda.FirmwareVersionMajor;
            aidInfo.FirmwareVersionMinor = wirelessDiscoveryMda.FirmwareVersionMinor;
            aidInfo.FirmwareVersionBuild = wirelessDiscoveryMda.FirmwareVersionBuild;
            aidInfo.FirmwareVersionRevision = wirelessDiscoveryMda.FirmwareVersionRevision;
            aidInfo.ShowAutoPath = (wirelessDiscoveryMda.ShowAutoPathUI == 1) ? true : false;

            aidInfo.AllowedToBeReadByAnyZenrovioInspire = wirelessDiscoveryMda.AllowedToBeReadByAnyZenrovioInspire;

            aidInfo.FittingFormula = (FittingFormula)wirelessDiscoveryMda.FittingFormulaID;
            aidInfo.CustomerName = wirelessDiscoveryMda.CustomerName;
            // Versions 5, 6BLE and 7BLE set NodeAddress; versions 4, 6 and 7 leave it untouched.
            aidInfo.NodeAddress = wirelessDiscoveryMda.DeviceID;
            aidInfo.PairedInstrumentAddress = wirelessDiscoveryMda.PairStarcomAddress;
            aidInfo.FFUInProgress = wirelessDiscoveryMda.FFUInProgress;

            aidInfo.PlatformID = wirelessDiscoveryMda.PlatformID;
            aidInfo.PlatformVersion = wirelessDiscoveryMda.PlatformVersion;
            aidInfo.FirmwareID = wirelessDiscoveryMda.FirmwareID;

            aidInfo.FittingBreakingVersion = wirelessDiscoveryMda.FittingBreakingVersion;
            aidInfo.FittingCompatibleVersion = wirelessDiscoveryMda.FittingCompatibleVersion;

            // Same cast and PlatformID 0 check as in version 4; a HiaFirmwareConfiguration is
            // required here too.
            var firmwareConfiguration = (HiaFirmwareConfiguration)aidInfo.FirmwareConfig;
            if (firmwareConfiguration.FirmwareConfig.PlatformID == 0)
            {

                // For example, firmware 1.3 picks the first setter and firmware 1.1 picks the
                // second.
                if (aidInfo.FirmwareVersionMinor > 1)
                {
                    SetEvanstonFirmwareConfig(aidInfo);
                }
                else
                {
                    SetPreEvanstonFirmwareConfig(aidInfo);
                }
            }
        }

        /// <summary>
        /// Version 6 binder: version 4's fields and configuration choice with AppId added; it sets
        /// no NodeAddress.
        /// </summary>
        private void Version6BindFields(IByteBuffer ByteBuffer, WirelessAidDiscoveryInfo aidInfo, IWirelessDiscoveryMda wirelessDiscoveryMda)
        {
            aidInfo.ProductLine = wirelessDiscoveryMda.ProductLineId;
            aidInfo.PeakOutput = wirelessDiscoveryMda.MatrixPeakOutput;
            aidInfo.MatrixGain = wirelessDiscoveryMda.MatrixGain;
            aidInfo.MatrixSlope = wirelessDiscoveryMda.MatrixSlope;
            aidInfo.Style = wirelessDiscoveryMda.StyleId;
            aidInfo.SerialNumber = wirelessDiscoveryMda.SerialNumber;
            aidInfo.ProductFamilyID = wirelessDiscoveryMda.ProductFamilyId;
            aidInfo.DesignGroupID = wirelessDiscoveryMda.DesignGroupId;
            aidInfo.CircuitFeaturePackageID = wirelessDiscoveryMda.CircuitFeaturePackageId;
            aidInfo.Side = wirelessDiscoveryMda.Side;
            aidInfo.FirmwareVersionMajor = wirelessDiscoveryMda.FirmwareVersionMajor;
            aidInfo.FirmwareVersionMinor = wirelessDiscoveryMda.FirmwareVersionMinor;
            aidInfo.FirmwareVersionBuild = wirelessDiscoveryMda.FirmwareVersionBuild;
            aidInfo.FirmwareVersionRevision = wirelessDiscoveryMda.FirmwareVersionRevision;
            aidInfo.ShowAutoPath = (wirelessDiscoveryMda.ShowAutoPathUI == 1) ? true : false;

            aidInfo.AllowedToBeReadByAnyZenrovioInspire = wirelessDiscoveryMda.AllowedToBeReadByAnyZenrovioInspire;

            aidInfo.FittingFormula = (FittingFormula)wirelessDiscoveryMda.FittingFormulaID;
            aidInfo.CustomerName = wirelessDiscoveryMda.CustomerName;
            aidInfo.PairedInstrumentAddress = wirelessDiscoveryMda.PairStarcomAddress;
            aidInfo.FFUInProgress = wirelessDiscoveryMda.FFUInProgress;

            aidInfo.PlatformID = wirelessDiscoveryMda.PlatformID;
            aidInfo.PlatformVersion = wirelessDiscoveryMda.PlatformVersion;
            aidInfo.FirmwareID = wirelessDiscoveryMda.FirmwareID;

            aidInfo.FittingBreakingVersion = wirelessDiscoveryMda.FittingBreakingVersion;
            aidInfo.FittingCompatibleVersion = wirelessDiscoveryMda.FittingCompatibleVersion;

            // Runs before AppId is copied, so the setters called here see the AppId that aidInfo
            // held before this call.
            var firmwareConfiguration = (HiaFirmwareConfiguration)aidInfo.FirmwareConfig;
            if (firmwareConfiguration.FirmwareConfig.PlatformID == 0)
            {
                if (aidInfo.FirmwareVersionMinor > 1)
                {
                    SetEvanstonFirmwareConfig(aidInfo);
                }
                else
                {
                    SetPreEvanstonFirmwareConfig(aidInfo);
                }
            }
            // Copied last, after the configuration choice; the minor-version test does not read
            // it.
            aidInfo.AppId = wirelessDiscoveryMda.AppId;

        }
        /// <summary>
        /// Version 6 BLE binder: sets NodeAddress from DeviceID and adds the CROS/BiCROS device
        /// type and the reset-in-progress flag, but does not copy MatrixSlope. It keeps the same
        /// configuration choice and AppId copy as version 6.
        /// </summary>
        private void Version6BLEBindFields(IByteBuffer ByteBuffer, WirelessAidDiscoveryInfo aidInfo, IWirelessDiscoveryMda wirelessDiscoveryMda)
        {
            aidInfo.ProductLine = wirelessDiscoveryMda.ProductLineId;
            aidInfo.PeakOutput = wirelessDiscoveryMda.MatrixPeakOutput;
            aidInfo.MatrixGain = wirelessDiscoveryMda.MatrixGain;
            aidInfo.Style = wirelessDiscoveryMda.StyleId;
            aidInfo.SerialNumber = wirelessDiscoveryMda.SerialNumber;
            aidInfo.ProductFamilyID = wirelessDiscoveryMda.ProductFamilyId;
            aidInfo.DesignGroupID = wirelessDiscoveryMda.DesignGroupId;
            aidInfo.CircuitFeaturePackageID = wirelessDiscoveryMda.CircuitFeaturePackageId;
            aidInfo.Side = wirelessDiscoveryMda.Side;
            aidInfo.FirmwareVersionMajor = wirelessDiscoveryMda.FirmwareVersionMajor;
            aidInfo.FirmwareVersionMinor = wirelessDiscoveryMda.FirmwareVersionMinor;
            aidInfo.FirmwareVersionBuild = wirelessDiscoveryMda.FirmwareVersionBuild;
            aidInfo.FirmwareVersionRevision = wirelessDiscoveryMda.FirmwareVersionRevision;
            aidInfo.ShowAutoPath = (wirelessDiscoveryMda.ShowAutoPathUI == 1) ? true : false;

            aidInfo.AllowedToBeReadByAnyZenrovioInspire = wirelessDiscoveryMda.AllowedToBeReadByAnyZenrovioInspire;

            aidInfo.FittingFormula = (FittingFormula)wirelessDiscoveryMda.FittingFormulaID;
            aidInfo.CustomerName = wirelessDiscoveryMda.CustomerName;
            aidInfo.NodeAddress = wirelessDiscoveryMda.DeviceID;
            aidInfo.PairedInstrumentAddress = wirelessDiscoveryMda.PairStarcomAddress;
            aidInfo.FFUInProgress = wirelessDiscoveryMda.FFUInProgress;
            // Only the 6BLE, 7 and 7BLE binders copy these two fields.
            aidInfo.CrosBiCrosDeviceType = wirelessDiscoveryMda.CrosBiCrosDeviceType;
            aidInfo.IsResetSettingsInProgress = wirelessDiscoveryMda.IsResetSettingsInProgress;

            aidInfo.PlatformID = wirelessDiscoveryMda.PlatformID;
            aidInfo.PlatformVersion = wirelessDiscoveryMda.PlatformVersion;
            aidInfo.FirmwareID = wirelessDiscoveryMda.FirmwareID;

            aidInfo.FittingBreakingVersion = wirelessDiscoveryMda.FittingBreakingVersion;
            aidInfo.FittingCompatibleVersion = wirelessDiscoveryMda.FittingCompatibleVersion;

            // Same configuration choice as the earlier binders: a held PlatformID of 0 plus the
            // minor version decide which setter runs.
            var firmwareConfiguration = (HiaFirmwareConfiguration)aidInfo.FirmwareConfig;
            if (firmwareConfiguration.FirmwareConfig.PlatformID == 0)
            {
                if (aidInfo.FirmwareVersionMinor > 1)
                {
                    SetEvanstonFirmwareConfig(aidInfo);
                }
                else
                {
                    SetPreEvanstonFirmwareConfig(aidInfo);
                }
            }
            // As in version 6, AppId is assigned after the configuration choice.
            aidInfo.AppId = wirelessDiscoveryMda.AppId;
        }

        /// <summary>
        /// Version 7 binder: same fields as version 6 BLE except NodeAddress, which is not set;
        /// MatrixSlope is also not copied.
        /// </summary>
        private void Version7BindFields(IByteBuffer ByteBuffer, WirelessAidDiscoveryInfo aidInfo, IWirelessDiscoveryMda wirelessDiscoveryMda)
        {
            aidInfo.ProductLine = wirelessDiscoveryMda.ProductLineId;
            aidInfo.PeakOutput = wirelessDiscoveryMda.MatrixPeakOutput;
            aidInfo.MatrixGain = wirelessDiscoveryMda.MatrixGain;
            aidInfo.Style = wirelessDiscoveryMda.StyleId;
            aidInfo.SerialNumber = wirelessDiscoveryMda.SerialNumber;
            aidInfo.ProductFamilyID = wirelessDiscoveryMda.ProductFamilyId;
            aidInfo.DesignGroupID = wirelessDiscoveryMda.DesignGroupId;
            aidInfo.CircuitFeaturePackageID = wirelessDiscoveryMda.CircuitFeaturePackageId;
            aidInfo.Side = wirelessDiscoveryMda.Side;
            aidInfo.FirmwareVersionMajor = wirelessDiscoveryMda.FirmwareVersionMajor;
            aidInfo.FirmwareVersionMinor = wirelessDiscoveryMda.FirmwareVersionMinor;
            aidInfo.FirmwareVersionBuild = wirelessDiscoveryMda.FirmwareVersionBuild;
            aidInfo.FirmwareVersionRevision = wirelessDiscoveryMda.FirmwareVersionRevision;
            aidInfo.ShowAutoPath = (wirelessDiscoveryMda.ShowAutoPathUI == 1) ? true : false;

            aidInfo.AllowedToBeReadByAnyZenrovioInspire = wirelessDiscoveryMda.AllowedToBeReadByAnyZenrovioInspire;

            aidInfo.FittingFormula = (FittingFormula)wirelessDiscoveryMda.FittingFormulaID;
            aidInfo.CustomerName = wirelessDiscoveryMda.CustomerName;
            // Only PairedInstrumentAddress is set here; unlike the BLE variant, DeviceID is not
            // read.
            aidInfo.PairedInstrumentAddress = wirelessDiscoveryMda.PairStarcomAddress;
            aidInfo.FFUInProgress = wirelessDiscoveryMda.FFUInProgress;
            aidInfo.CrosBiCrosDeviceType = wirelessDiscoveryMda.CrosBiCrosDeviceType;
            aidInfo.IsResetSettingsInProgress = wirelessDiscoveryMda.IsResetSettingsInProgress;

            aidInfo.PlatformID = wirelessDiscoveryMda.PlatformID;
            aidInfo.PlatformVersion = wirelessDiscoveryMda.PlatformVersion;
            aidInfo.FirmwareID = wirelessDiscoveryMda.FirmwareID;

            aidInfo.FittingBreakingVersion = wirelessDiscoveryMda.FittingBreakingVersion;
            aidInfo.FittingCompatibleVersion = wirelessDiscoveryMda.FittingCompatibleVersion;

            // Requires a HiaFirmwareConfiguration like the other binders from version 4 onward.
            var firmwareConfiguration = (HiaFirmwareConfiguration)aidInfo.FirmwareConfig;
            if (firmwareConfiguration.FirmwareConfig.PlatformID == 0)
            {
                if (aidInfo.FirmwareVersionMinor > 1)
                {
                    SetEvanstonFirmwareConfig(aidInfo);
                }
                else
                {
                    SetPreEvanstonFirmwareConfig(aidInfo);
                }
            }
            // AppId comes after the configuration step, as in versions 6 and 6BLE.
            aidInfo.AppId = wirelessDiscoveryMda.AppId;
        }

        /// <summary>
        /// Copies a version 7 BLE record. It adds IsBrandedBySuite and IsDemoUnit and sets
        /// NodeAddress from DeviceID. It picks a firmware configuration when the current
        /// PlatformID is 0.
        /// </summary>
        private void Version7BLEBindFields(IByteBuffer ByteBuffer, WirelessAidDiscoveryInfo aidInfo, IWirelessDiscoveryMda wirelessDiscoveryMda)
        {
            // Like version 6 BLE and version 7, MatrixSlope is not assigned, so aidInfo keeps
            // whatever slope it already had.
            aidInfo.ProductLine = wirelessDiscoveryMda.ProductLineId;
            aidInfo.PeakOutput = wirelessDiscoveryMda.MatrixPeakOutput;
            aidInfo.MatrixGain = wirelessDiscoveryMda.MatrixGain;
            aidInfo.Style = wirelessDiscoveryMda.StyleId;
            // These two flags are copied only by this binder.
            aidInfo.IsBrandedBySuite = wirelessDiscoveryMda.IsBrandedBySuite;
            aidInfo.IsDemoUnit = wirelessDiscoveryMda.IsDemoUnit;
            aidInfo.SerialNumber = wirelessDiscoveryMda.SerialNumber;
            aidInfo.ProductFamilyID = wirelessDiscoveryMda.ProductFamilyId;
            aidInfo.DesignGroupID = wirelessDiscoveryMda.DesignGroupId;
            aidInfo.CircuitFeaturePackageID = wirelessDiscoveryMda.CircuitFeaturePackageId;
            aidInfo.Side = wirelessDiscoveryMda.Side;
            aidInfo.FirmwareVersionMajor = wirelessDiscoveryMda.FirmwareVersionMajor;
            aidInfo.FirmwareVersionMinor = wirelessDiscoveryMda.FirmwareVersionMinor;
            aidInfo.FirmwareVersionBuild = wirelessDiscoveryMda.FirmwareVersionBuild;
            aidInfo.FirmwareVersionRevision = wirelessDiscoveryMda.FirmwareVersionRevision;
            aidInfo.ShowAutoPath = (wirelessDiscoveryMda.ShowAutoPathUI == 1) ? true : false;

            aidInfo.AllowedToBeReadByAnyZenrovioInspire = wirelessDiscoveryMda.AllowedToBeReadByAnyZenrovioInspire;

            aidInfo.FittingFormula = (FittingFormula)wirelessDiscoveryMda.FittingFormulaID;
            aidInfo.CustomerName = wirelessDiscoveryMda.CustomerName;
            // As in versions 5 and 6BLE, the record's DeviceID is stored as the node address.
            aidInfo.NodeAddress = wirelessDiscoveryMda.DeviceID;
            aidInfo.PairedInstrumentAddress = wirelessDiscoveryMda.PairStarcomAddress;
            aidInfo.FFUInProgress = wirelessDiscoveryMda.FFUInProgress;
            aidInfo.CrosBiCrosDeviceType = wirelessDiscoveryMda.CrosBiCrosDeviceType;
            aidInfo.IsResetSettingsInProgress = wirelessDiscoveryMda.IsResetSettingsInProgress;

            aidInfo.PlatformID = wirelessDiscoveryMda.PlatformID;
            aidInfo.PlatformVersion = wirelessDiscoveryMda.PlatformVersion;
            aidInfo.FirmwareID = wirelessDiscoveryMda.FirmwareID;

            aidInfo.FittingBreakingVersion = wirelessDiscoveryMda.FittingBreakingVersion;
            aidInfo.FittingCompatibleVersion = wirelessDiscoveryMda.FittingCompatibleVersion;

            // The same cast and PlatformID 0 check as the other binders, made after
            // FirmwareVersionMinor has been copied from this record.
            var firmwareConfiguration = (HiaFirmwareConfiguration)aidInfo.FirmwareConfig;
            if (firmwareConfiguration.FirmwareConfig.PlatformID == 0)
            {
                // Firmware minor version 2 or higher picks the first setter; 0 or 1 picks the
                // second.
                if (aidInfo.FirmwareVersionMinor > 1)
                {
                    SetEvanstonFirmwareConfig(aidInfo);
                }
                else
                {
                    SetPreEvanstonFirmwareConfig(aidInfo);
                }
            }
            // Last step, after any configuration change, matching the other binders that copy
            // AppId.
            aidInfo.AppId = wirelessDiscoveryMda.AppId;
        }
    }
}
