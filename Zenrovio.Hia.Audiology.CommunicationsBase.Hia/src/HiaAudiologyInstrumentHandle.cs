/*
 * Wraps an engineering InstrumentHandle as an audiology handle and pairs it with a firmware
 * definition support object chosen from the handle's firmware config. The constructor calls the
 * static CreateFirmwareDefinitionSupport once. EngineeringIdentity, FirmwareDefinition and
 * FirmwareData then read and write straight through to that object, and the handle keeps no copies
 * of its own. Replacing HIAFirmwareDefinitionSupport later redirects all three, and setting it to
 * null makes them throw NullReferenceException. The factory picks one concrete support class from
 * the platform ID, then the firmware ID, and for two platforms the fitting breaking version. It
 * throws HybridIdNotFoundException for combinations it cannot place.
 */
using System;
using System.Globalization;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using HybridIdNotFoundException = Zenrovio.Hia.Engineering.FirmwareCommunications.HybridIdNotFoundException;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// ----------------------------------------------------------------------------------------------
    ///  Class: HiaAudiologyInstrumentHandle
    ///  
    ///  <summary>
    ///    HIA Hardware shims InstrumentHandle to HIA Audiology InstrumentHandle
    ///  </summary>
    ///  
    /// ----------------------------------------------------------------------------------------------
    /// </summary>
    public class HiaAudiologyInstrumentHandle : InstrumentHandleWrapper, IFirmwareDefinitionHandle, IAudiologyInstrumentHandle
    {
        /// ------------------------------------------------------------------------
        /// <summary>Constructor</summary>
        /// <param name="engineeringHandle"></param>
        /// ------------------------------------------------------------------------
        public HiaAudiologyInstrumentHandle(InstrumentHandle engineeringHandle)
            : base(engineeringHandle)
        {
            // Runs after the base wrapper is built. An unsupported platform or firmware ID makes
            // this factory throw, so the constructor fails and no handle is created for such an
            // instrument.
            HIAFirmwareDefinitionSupport = CreateFirmwareDefinitionSupport(engineeringHandle.FirmwareConfig);
        }
        #region IAudiologyInstrumentHandle Members
        /// <summary>
        /// The IEngineeringIdentityMda embedded in the HIAInstrument created from this handle
        /// </summary>
        public IEngineeringIdentityMda EngineeringIdentity
        {
            // Pure delegation: the value lives on the support object, so a handle and any other
            // holder of the same support object see the same identity.
            get { return HIAFirmwareDefinitionSupport.EngineeringIdentity; }
            set { HIAFirmwareDefinitionSupport.EngineeringIdentity = value; }
        }
 
        /// <summary>
        /// Get or set the FirmwareDefinition referred to by this handle instance.
        /// </summary>
        public FirmwareDefinition FirmwareDefinition
        {
            // The setter changes the definition on the shared support object, not on this handle,
            // so every user of that object sees the new definition.
            get { return HIAFirmwareDefinitionSupport.FirmwareDefinition; }
            set { HIAFirmwareDefinitionSupport.FirmwareDefinition = value; }
        }
        /// <summary>
        /// The FirmwareData embedded in the HIAInstrument created from this handle.
        /// </summary>
        public IFirmwareData FirmwareData
        {
            // Also delegated; the get and the set both go to whichever support object is current
            // at the time of the call.
            get { return HIAFirmwareDefinitionSupport.FirmwareData; }
            set { HIAFirmwareDefinitionSupport.FirmwareData = value; }
        }
         
        /// <summary>
        /// The public setter lets callers swap the support object after construction. The three
        /// delegating properties above follow the new object at once.
        /// </summary>
        public HIAFirmwareDefinitionSupport HIAFirmwareDefinitionSupport { get; set; }
        /// <summary>
        /// The same instance as HIAFirmwareDefinitionSupport, exposed through
        /// IFirmwareDefinitionSupport. It is evaluated on each access, so it tracks the setter.
        /// </summary>
        public IFirmwareDefinitionSupport FirmwareDefinitionSupport => HIAFirmwareDefinitionSupport;

        /// ------------------------------------------------------------------------
        /// <summary>
        /// Create HIAFirmwareDefinitionSupport</summary>
        /// <param name="firmwareConfig">Platform info.</param>
        /// <returns></returns>
        /// ------------------------------------------------------------------------
        public static HIAFirmwareDefinitionSupport CreateFirmwareDefinitionSupport(FirmwareConfig firmwareConfig)
        {                                                          
            var platformId = firmwareConfig.PlatformID;
            var firmwareId = firmwareConfig.FirmwareID;
            // Only these three config fields steer the choice. PlatformVersion and
            // FittingCompatibleVersion appear only in the error messages.
            var fittingBreakVersion = firmwareConfig.FittingBreakingVersion;

            // Every branch below either assigns a new instance or throws, so each call returns its
            // own support object and the variable is always set before the return.
            HIAFirmwareDefinitionSupport firmware;

            // The outer switch selects by platform. Each platform then decides whether an unknown
            // firmware ID throws or falls back to a default class.
            switch (platformId)
            {
                case Constants.RoxoPlatformIDs.PlatformID:
                    // Roxo ignores the firmware ID entirely; every Roxo instrument gets the same
                    // support class.
                    firmware = new RoxoFirmwareDefinitionSupport();
                    break;

                case Constants.TatraPlatformIDs.PlatformID:

                    // Tatra firmware IDs map to three support classes. C# requires case labels in
                    // one switch to differ, so the literal 30 is distinct from every named ID
                    // here.
                    switch (firmwareId)
                    {
                        case Constants.TatraPlatformIDs.FirmwareId2:
                        case Constants.TatraPlatformIDs.FirmwareId1:
                        case Constants.TatraPlatformIDs.FirmwareId5:
                        case 30:
                            firmware = new TatraFirmwareDefinitionSupport();
                            break;

                        case Constants.TatraPlatformIDs.FirmwareId3:
                        case Constants.TatraPlatformIDs.FirmwareId6:
                        case Constants.TatraPlatformIDs.FirmwareId7:
                        case Constants.TatraPlatformIDs.FirmwareId9:
                            firmware = new CharlestonFirmwareDefinitionSupport();
                            break;

                        case Constants.TatraPlatformIDs.FirmwareId11:
                            firmware = new GenevaGeckoFirmwareDefinitionSupport();
                            break;

                        default:
                            // Any other Tatra firmware ID is rejected. The message names the
                            // firmware ID and the exception carries platformId.
                            throw new HybridIdNotFoundException(string.Format(CultureInfo.InvariantCulture, "FirmwareID of {0} is not supported with Platform ID 5 (Tatra 1)", firmwareId), platformId);
                    }

                    break;

                case Constants.Tatra2PlatformIDs.PlatformIDTatra2:

                    switch (firmwareId)
                    {
                        // The literals 4, 7 and 31 share the plain Tatra2 support class with the
                        // named Tatra2_5 ID.
                        case 4:
                        case Constants.Tatra2PlatformIDs.FirmwareIdTatra2_5:
                        case 7:
                        case 31:
                            firmware = new Tatra2FirmwareDefinitionSupport();
                            break;

                        case Constants.Tatra2PlatformIDs.FirmwareIdTatra2_11:
                        case Constants.Tatra2PlatformIDs.FirmwareIdTatra2_10:
                            firmware = new FlorenceTatra2FirmwareDefinitionSupport();
                            break;

                        case Constants.Tatra2PlatformIDs.FirmwareIdTatra2_12:
                            firmware = new GenevaTatra2FirmwareDefinitionSupport();
                            break;

                        case Constants.Tatra2PlatformIDs.FirmwareIdTatra2_14:
                        case Constants.Tatra2PlatformIDs.FirmwareIdTatra2_15:
                        case Constants.Tatra2PlatformIDs.FirmwareIdTatra2_21:
                            firmware = new IstanbulIndriInchwormFirmwareDefinitionSupport();
                            break;
                        
                        case Constants.Tatra2PlatformIDs.FirmwareIdTatra2_20:
                            firmware = new InnsbruckImpalaFirmwareDefinitionSupport();
                            break;

                        default:
                            // Tatra2 has no fallback; an unlisted firmware ID throws with that ID
                            // in the message.
                            throw new HybridIdNotFoundException(string.Format(CultureInfo.InvariantCulture, "FirmwareID of {0} is not supported with Platform ID 6 (Tatra 6)", firmwareId), firmwareId);
                    }

                    break;

            case Constants.HoluluPlatformIDs.PlatformIDHonolulu:

                // Honolulu uses plain numbers. Firmware 0 or 1 gives Honolulu support, 2 gives
                // Jackson, and anything else throws with all five config fields in the message.
                if ((firmwareId == 0) || (firmwareId == 1))
                {
                    firmware = new HonoluluFirmwareDefinitionSupport();
                }
                else if (firmwareId == 2)
                {
                    firmware = new JacksonFirmwareDefinitionSupport();
                }
                else
                {
                    var honoluluArguments = new object[] { firmwareConfig.PlatformID, firmwareConfig.PlatformVersion, firmwareConfig.FirmwareID, firmwareConfig.FittingBreakingVersion, firmwareConfig.FittingCompatibleVersion };
                    throw new HybridIdNotFoundException(string.Format(CultureInfo.InvariantCulture, "Invalid PlatformID -> {0}, PlatformVersion -> {1}, FirmwareID -> {2}, FittingBreakingVersion -> {3}, FittingCompatibleVersion -> {4}", honoluluArguments), platformId);
                }

                break;

            case Constants.TeslaPlatformIDs.PlatformIDTesla:

                // Tesla never throws on firmware ID. Unlisted IDs fall to the default branch and
                // get the same class as Quebec.
                switch (firmwareId)
                {
                    case Constants.TeslaPlatformIDs.FirmwareIdQuebec:
                        firmware = new TeslaFirmwareDefinitionSupport();
                        break;

                    case Constants.TeslaPlatformIDs.FirmwareIdOslo:

                        firmware = new TeslaOsloFirmwareDefinitionSupport();

                        break;

                    case Constants.TeslaPlatformIDs.FirmwareIdParis:
                    case Constants.TeslaPlatformIDs.FirmwareIdRome:
                    case Constants.TeslaPlatformIDs.FirmwareIdSydney:
                    case Constants.TeslaPlatformIDs.FirmwareIdTulum:
                    case Constants.TeslaPlatformIDs.FirmwareIdXanadu:
                        firmware = new TeslaNapaFirmwareDefinitionSupport();
                        break;

                    default:

                        firmware = new TeslaFirmwareDefinitionSupport();

                        break;
                }

                break;

            case Constants.LondonPlatformIDs.PlatformIDLondon:

                // London has one special case; every firmware ID other than Turing, known or not,
                // gets London support.
                if (firmwareId == Constants.LondonPlatformIDs.FirmwareIdTuring)
                {
                    firmware = new TuringNapaFirmwareDefinitionSupport();
                }
                else
                {
                    firmware = new LondonFirmwareDefinitionSupport();
                }

                break;

            case Constants.FaradayPlatformIDs.PlatformIDFaraday:

                switch (firmwareId)
                {
                    case Constants.FaradayPlatformIDs.FirmwareIdProvidence:
                        firmware = new FaradayProvidenceFirmwareDefinitionSupport();
                        break;

                    case Constants.FaradayPlatformIDs.FirmwareIdQuebec:
                    case Constants.FaradayPlatformIDs.FirmwareIdQuebec2:
                        firmware = new FaradayQuebecFirmwareDefinitionSupport();
                        break;

                    case Constants.FaradayPlatformIDs.FirmwareIdRome:
                    case Constants.FaradayPlatformIDs.FirmwareIdRome2:
                        firmware = new FaradayRomeFirmwareDefinitionSupport();
                        break;

                    case Constants.FaradayPlatformIDs.FirmwareIdSydney:
                        firmware = new FaradaySydneyFirmwareDefinitionSupport();
                        break;

                    case Constants.FaradayPlatformIDs.FirmwareIdTulum:

                        // Tulum splits on the fitting breaking version, and the test is inclusive.
                        // A version equal to FittingBreakingIndexXanadu selects Xanadu; one below
                        // it selects Tulum.
                        if (fittingBreakVersion >= Constants.FaradayPlatformIDs.FittingBreakingIndexXanadu)
                        {
                            firmware = new FaradayXanaduFirmwareDefinitionSupport();
                        }
                        else
                        {
                            firmware = new FaradayTulumFirmwareDefinitionSupport();
                        }

                        break;

                    case Constants.FaradayPlatformIDs.FirmwareIdWonderland:
                        // Wonderland always gets Tulum support, with no version check even at or
                        // above the Xanadu index.
                        firmware = new FaradayTulumFirmwareDefinitionSupport();
                        break;

                    default:
                        // Unknown Faraday firmware IDs do not throw; they fall back to Paris
                        // support.
                        firmware = new FaradayParisFirmwareDefinitionSupport();
                        break;
                }

                break;

            case Constants.HopperPlatformIDs.PlatformIDHopper:

                switch (firmwareId)
                {
                    case Constants.HopperPlatformIDs.FirmwareIdRome:
                        firmware = new HopperRomeFirmwareDefinitionSupport();
                        break;

                    case Constants.HopperPlatformIDs.FirmwareIdSydney:
                        firmware = new HopperSydneyFirmwareDefinitionSupport();
                        break;

                    case Constants.HopperPlatformIDs.FirmwareIdTulum:

                        // The same inclusive version split as Faraday, against Hopper's own Xanadu
                        // index.
                        if (fittingBreakVersion >= Constants.HopperPlatformIDs.FittingBreakingIndexXanadu)
                        {
                            firmware = new HopperXanaduFirmwareDefinitionSupport();
                        }
                        else
                        {
                            firmware = new HopperTulumFirmwareDefinitionSupport();
                        }

                        break;

                    case Constants.HopperPlatformIDs.FirmwareIdWonderland:
                        firmware = new HopperTulumFirmwareDefinitionSupport();
                        break;

                    default:
                        // Unknown Hopper firmware IDs fall back to Quebec support instead of
                        // throwing.
                        firmware = new HopperQuebecFirmwareDefinitionSupport();
                        break;
                }

                break;

                default:
                // Reached only for a platform ID none of the cases match. The config fields are
                // formatted with the invariant culture, so the message text does not depend on the
                // machine's locale.
                var arguments = new object[] { firmwareConfig.PlatformID, firmwareConfig.PlatformVersion, firmwareConfig.FirmwareID, firmwareConfig.FittingBreakingVersion, firmwareConfig.FittingCompatibleVersion };
                throw new HybridIdNotFoundException(string.Format(CultureInfo.InvariantCulture, "Invalid PlatformID -> {0}, PlatformVersion -> {1}, FirmwareID -> {2}, FittingBreakingVersion -> {3}, FittingCompatibleVersion -> {4}", arguments), platformId);
            }

            // Reached only after a branch has assigned a support object; callers never get null
            // back.
            return firmware;
        }   

        #endregion

    }
}
