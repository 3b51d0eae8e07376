using System;

namespace BLEInterfaces
{
    /// <summary>
    /// The values match the data-type byte of an advertising structure, so they must not be
    /// renumbered.
    /// </summary>
    public enum AdvertismentDataType
    {
        None = 0x00,

        Flags = 0x01,                         //!< Section 11.1.3 of GAP Specification
        IncompleteUuid16 = 0x02,              //!< Section 11.1.1 of GAP Specification - Incomplete list of UUID16
        CompleteUuid16 = 0x03,                //!< Section 11.1.1 of GAP Specification - Complete list of UUID
        IncompleteUuid32 = 0x04,              //!< Section 11.1.1 of GAP Specification - Incomplete list of UUID32
        CompleteUuid32 = 0x05,                //!< Section 11.1.1 of GAP Specification - Complete list of UUID32
        IncompleteUuid128 = 0x06,             //!< Section 11.1.1 of GAP Specification - Incomplete list of UUID128
        CompleteUuid128 = 0x07,               //!< Section 11.1.1 of GAP Specification - Complete list of UUID128

        ShortenedLocalName = 0x08,            //!< Section 11.1.2 of GAP Specification
        CompleteLocalName = 0x09,             //!< Section 11.1.2 of GAP Specification

        TxPowerLevel = 0x0A,                  //!< Section 11.1.5 of GAP Specification
        DeviceClass = 0x0D,                   //!< Section 11.1.6 of GAP Specification
        SimplePairingHash = 0x0E,             //!< Section 11.1.7 of GAP Specification - Introduced in v2.1
        SimplePairingRandomizer = 0x0F,       //!< Section 11.1.8 of GAP Specification - Introduced in v2.1

        SecurityManagerTKValue = 0x10,        //!< Section 11.1.9 of GAP Specification - Introduced in v4.2
        SecurityManagerOobFlags = 0x11,       //!< Section 11.1.10 of GAP Specification - Introduced in v4.2
        SlaveConnectionInterval = 0x12,       //!< Section 11.1.11 of GAP Specification - Introduced in v4.2

        ServiceSolicitationUuid16 = 0x14,     //!< Section 11.1.12 of GAP Specification - Introduced in v4.2
        ServiceSolicitationUuid128 = 0x15,    //!< Section 11.1.12 of GAP Specification - Introduced in v4.2
        ServiceData16 = 0x16,                 //!< Section 11.1.13 of GAP Specification - Introduced in v4.2

        PublicTargetAddress = 0x17,           //!< Section 11.1.14 of GAP Specification - Introduced in v4.2
        RandomTargetAddress = 0x18,           //!< Section 11.1.15 of GAP Specification - Introduced in v4.2

        Appearance = 0x19,                    //!< Section 11.1.16 of GAP Specification - Introduced in v4.2
        AdvertisingInterval = 0x1A,           //!< Section 11.1.17 of GAP Specification - Introduced in v4.2

        BLEDeviceAddress = 0x1B,              //!< Section 11.1.18 of GAP Specification - Introduced in v4.2
        BLERole = 0x1C,                       //!< Section 11.1.19 of GAP Specification - Introduced in v4.2

        SimplePairingHash256 = 0x1D,          //!< Section 11.1.20 of GAP Specification
        SimplePairingRandomizer256 = 0x1E,    //!< Section 11.1.21 of GAP Specification

        ServiceSolucicationUuids32 = 0x1F,    //!< Section 11.1.22 of GAP Specification - Introduced in v4.2
        ServiceData32 = 0x20,                 //!< Section 11.1.23 of GAP Specification - Introduced in v4.2
        ServiceData128 = 0x21,                //!< Section 11.1.24 of GAP Specification - Introduced in v4.2

        BLESecureConnectionsConfirmationValue = 0x22, //!< Section 11.1.25 of GAP Specification - Confirmation value for OOB association
        BLESecureConnectionRandomValue = 0x23,//!< Section 11.1.26 of GAP Specification

        URI = 0x24,                           //!< Section 11.1.27 of GAP Specification
        IndoorPositioning = 0x25,             //!< Section 11.1.28 of GAP Specification
        TransportDiscoveryData = 0x26,        //!< Section 11.1.29 of GAP Specification
        BLESupportedFeatures = 0x27,          //!< Section 11.1.30 of GAP Specification

        ChannelMapUpdateIndication = 0x28,    //!< Section 11.1.31 of GAP Specification

        PB_ADV = 0x29,                        //!< Section 5.2.1 of Mesh Profile Specification

        MeshMessages = 0x2A,                  //!< Section 3.3.1 of Mesh Specification
        MeshBeacon = 0x2B,                    //!< Section 3.9 of Mesh Specification

        Infomation3D = 0x3D,                  //!< Section 6 of 3D Synchronization Profile Specification

        ManufacturerSpecificData = 0xFF,      //!< Section 11.1.4 of GAP Specification

        /// <summary>
        /// 0x7FFF is outside the range of a one-byte type, so it can never match a received type
        /// byte.
        /// </summary>
        Invalid = 0x7FFF                      //!< Internal value for us if we can't figure out the data type
    };
}
