/*
 * Holds one advertisement data element as a type code plus its payload bytes, and gives it value
 * equality with any ISingleAdvertisementData. The constructor maps a hex-string type code to
 * AdvertismentDataType and copies the payload. Equals, GetHashCode and the four operators all
 * compare on that pair of type and bytes. Type strings with no match map to a fixed fallback value
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BLEInterfaces;

namespace BLE.ZenvaTec
{
    /// <summary>
    ///     Class representing a single piece of advertisement data
    /// </summary>
    public class ZenvaTecSingleAdvertisementData : ISingleAdvertisementData
    {
        /// <summary>
        /// Protected so subclasses can read or change the payload; the constructor replaces this
        /// initial empty list.
        /// </summary>
        protected List<byte> _rawData = new List<byte>();

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="advertisementType">Type of the advertisement</param>
        /// <param name="valueData">Advertisement data</param>
        public ZenvaTecSingleAdvertisementData(string advertisementType, byte[] valueData)
        {
            AdvertismentDataType = GetAdvertisementDataType(advertisementType);
            // Copies the array, so later changes to the caller's array do not alter this element;
            // a null array throws ArgumentNullException from the List constructor.
            _rawData = new List<byte>(valueData);
        }

        /// <summary>
        ///     Returns the type of advertisement data.
        /// </summary>
        public AdvertismentDataType AdvertismentDataType { get; private set; }

        /// <summary>
        ///     Returns the Advertisement Data with the AD Type and Length byte removed.
        /// </summary>
        public ReadOnlyCollection<byte> RawValue
        {
            // The wrapper is a view, not a copy: changes a subclass makes to _rawData show up in
            // it, but callers cannot modify it.
            get { return _rawData.AsReadOnly(); }
        }

        public override bool Equals(object obj)
        {
            // Null, or any object that is not an ISingleAdvertisementData, gives false; another
            // implementation compares equal when its type and bytes match.
            if (!(obj is ISingleAdvertisementData single))
                return false;

            // SequenceEqual compares byte by byte in order, so the same bytes in another order, or
            // a different length, are unequal.
            return this.AdvertismentDataType == single.AdvertismentDataType && _rawData.SequenceEqual(single.RawValue);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply wrap around on long payloads instead of throwing when
            // overflow checking is turned on.
            unchecked
            {
                // Starts from the type's numeric value and folds in each byte with multiplier 31.
                // For type value t and bytes {1, 2} the result is (t*31 + 1)*31 + 2, so equal
                // elements give equal hashes, which matches Equals.
                var hash = (int) AdvertismentDataType;
                foreach (var value in _rawData)
                {
                    hash = (hash * 31) + value;
                }

                return hash;
            }
        }

        /// <summary>
        ///     Checks equality of advertising data
        /// </summary>
        /// <param name="a">left operand</param>
        /// <param name="b">right operand</param>
        /// <returns>Returns true if equal, otherwise false</returns>
        public static bool operator ==(ZenvaTecSingleAdvertisementData a, ISingleAdvertisementData b)
        {
            // Calls Equals on the left operand, so that operand must not be null.
            return a.Equals(b);
        }
        /// <summary>
        ///     Checks equality of advertising data
        /// </summary>
        /// <param name="a">left operand</param>
        /// <param name="b">right operand</param>
        /// <returns>Returns true if equal, otherwise false</returns>
        public static bool operator ==(ISingleAdvertisementData a, ZenvaTecSingleAdvertisementData b)
        {
            // The ZenvaTec operand goes on the left of Equals, so the comparison is the same in
            // both orders.
            return b.Equals(a);
        }

        /// <summary>
        ///     Checks equality of advertising data
        /// </summary>
        /// <param name="a">left operand</param>
        /// <param name="b">right operand</param>
        /// <returns>Returns false if equal, otherwise true</returns>
        public static bool operator !=(ZenvaTecSingleAdvertisementData a, ISingleAdvertisementData b)
        {
            // The negation of the same Equals call; a null ZenvaTec operand throws before any
            // comparison.
            return !a.Equals(b);
        }
        /// <summary>
        ///     Checks equality of advertising data
        /// </summary>
        /// <param name="a">left operand</param>
        /// <param name="b">right operand</param>
        /// <returns>Returns false if equal, otherwise true</returns>
        public static bool operator !=(ISingleAdvertisementData a, ZenvaTecSingleAdvertisementData b)
        {
            return !b.Equals(a);
        }

        private AdvertismentDataType GetAdvertisementDataType(string advertisementType)
        {
            // Matches are exact, case-sensitive and checked in order. "0x0" gives zero but "0x00"
            // does not; "0x0A" maps to TxPowerLevel while "0x0a" falls through; "0x1" does not
            // match "0x01". A null string throws on the first Equals call.
            if (advertisementType.Equals("0x0")) return (AdvertismentDataType)Byte.MinValue; 
            if (advertisementType.Equals("0x01")) return AdvertismentDataType.Flags;
            if (advertisementType.Equals("0x02")) return AdvertismentDataType.IncompleteUuid16;
            if (advertisementType.Equals("0x03")) return AdvertismentDataType.CompleteUuid16;
            if (advertisementType.Equals("0x04")) return AdvertismentDataType.IncompleteUuid32;
            if (advertisementType.Equals("0x05")) return AdvertismentDataType.CompleteUuid32;
            if (advertisementType.Equals("0x06")) return AdvertismentDataType.IncompleteUuid128;
            if (advertisementType.Equals("0x07")) return AdvertismentDataType.CompleteUuid128;
            if (advertisementType.Equals("0x08")) return AdvertismentDataType.ShortenedLocalName;
            if (advertisementType.Equals("0x09")) return AdvertismentDataType.CompleteLocalName;
            if (advertisementType.Equals("0x0A")) return AdvertismentDataType.TxPowerLevel;
            if (advertisementType.Equals("0x0D")) return AdvertismentDataType.DeviceClass;
            if (advertisementType.Equals("0x0E")) return AdvertismentDataType.SimplePairingHash;
            if (advertisementType.Equals("0x0F")) return AdvertismentDataType.SimplePairingRandomizer;
            if (advertisementType.Equals("0x10")) return AdvertismentDataType.SecurityManagerTKValue;
            if (advertisementType.Equals("0x11")) return AdvertismentDataType.SecurityManagerOobFlags;
            if (advertisementType.Equals("0x12")) return AdvertismentDataType.SlaveConnectionInterval;
            if (advertisementType.Equals("0x14")) return AdvertismentDataType.ServiceSolicitationUuid16;
            if (advertisementType.Equals("0x15")) return AdvertismentDataType.ServiceSolicitationUuid128;
            if (advertisementType.Equals("0x16")) return AdvertismentDataType.ServiceData16;
            if (advertisementType.Equals("0x17")) return AdvertismentDataType.PublicTargetAddress;
            if (advertisementType.Equals("0x18")) return AdvertismentDataType.RandomTargetAddress;
            if (advertisementType.Equals("0x19")) return AdvertismentDataType.Appearance;
            if (advertisementType.Equals("0x1A")) return AdvertismentDataType.AdvertisingInterval;
            if (advertisementType.Equals("0x1B")) return AdvertismentDataType.BLEDeviceAddress;
            if (advertisementType.Equals("0x1C")) return AdvertismentDataType.BLERole;
            if (advertisementType.Equals("0x1D")) return AdvertismentDataType.SimplePairingHash256;
            if (advertisementType.Equals("0x1E")) return AdvertismentDataType.SimplePairingRandomizer256;
            if (advertisementType.Equals("0x1F")) return AdvertismentDataType.ServiceSolucicationUuids32;
            if (advertisementType.Equals("0x20")) return AdvertismentDataType.ServiceData32;
            if (advertisementType.Equals("0x21")) return AdvertismentDataType.ServiceData128;
            if (advertisementType.Equals("0x22")) return AdvertismentDataType.BLESecureConnectionsConfirmationValue;
            if (advertisementType.Equals("0x23")) return AdvertismentDataType.BLESecureConnectionRandomValue;
            if (advertisementType.Equals("0x24")) return AdvertismentDataType.URI;
            if (advertisementType.Equals("0x25")) return AdvertismentDataType.IndoorPositioning;
            if (advertisementType.Equals("0x26")) return AdvertismentDataType.TransportDiscoveryData;
            if (advertisementType.Equals("0x27")) return AdvertismentDataType.BLESupportedFeatures;
            if (advertisementType.Equals("0x28")) return AdvertismentDataType.ChannelMapUpdateIndication;
            if (advertisementType.Equals("0x29")) return AdvertismentDataType.PB_ADV;
            if (advertisementType.Equals("0x2A")) return AdvertismentDataType.MeshMessages;
            if (advertisementType.Equals("0x2B")) return AdvertismentDataType.MeshBeacon;
            if (advertisementType.Equals("0x3D")) return AdvertismentDataType.Infomation3D;
            // Codes with no check of their own, such as "0x0B", "0x13" or "0x3C", reach the
            // fallback below.
            if (advertisementType.Equals("0xFF")) return AdvertismentDataType.ManufacturerSpecificData;
            // Any string with no match becomes Int16.MaxValue (32767) cast to the enum, so an
            // unknown code still yields a value instead of an exception.
            return (AdvertismentDataType)Int16.MaxValue;
        }
    }
}
