/*
 * Checks the two value types that BLE code exchanges. BLEAddress is parsed from separated or
 * mixed-case hex, printed in uppercase, laid out as seven bytes for the radio, and compared with
 * or without its type. Its known-prefix lookup reads a config file. BLEUUID is parsed from hex
 * text, copies its input and stores a 16-bit value.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using BLEInterfaces;
using Xunit;

namespace BLEInterfaces.Tests
{
    public class AddressAndUuidTests
    {
        [Fact]
        public void AddressParsesFormatsAndSitsInCommandLayout()
        {
            // Colons, dashes and mixed case are accepted; the second argument false makes the
            // address Random.
            var address = new BLEAddress("00:a1:B2-C3D4E5", false);
            Assert.Equal("00A1B2C3D4E5", address.ToString());
            Assert.Equal(BLEAddressType.Random, address.AddressType);

            // Radio layout: six bytes, least significant first, then the type byte.
            Assert.Equal(7, Marshal.SizeOf(typeof(BLEAddress)));
            // The structure is marshalled into unmanaged memory so its exact byte layout can be
            // read back.
            var buffer = Marshal.AllocHGlobal(7);
            try
            {
                // fDeleteOld is false because the freshly allocated buffer holds no earlier
                // structure to release.
                Marshal.StructureToPtr(address, buffer, false);
                var bytes = new byte[7];
                Marshal.Copy(buffer, bytes, 0, 7);
                // Address bytes E5 down to 00 come reversed from the text, and the seventh byte
                // 0x01 marks the Random type.
                Assert.Equal(new byte[] { 0xE5, 0xD4, 0xC3, 0xB2, 0xA1, 0x00, 0x01 }, bytes);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        [Fact]
        public void AddressEqualityConsidersTypeOnlyWhereAsked()
        {
            var publicAddress = new BLEAddress("00A1B2C3D4E5", true);
            // Equality ignores hex case but, as the next line shows, not the address type.
            Assert.Equal(publicAddress, new BLEAddress("00a1b2c3d4e5", true));
            Assert.NotEqual(publicAddress, new BLEAddress("00A1B2C3D4E5", false));
            // This match ignores the type and accepts colon-separated text; the last digit E6
            // against E5 fails.
            Assert.True(new BLEAddress("00A1B2C3D4E5", false).GetDoesAddressStringMatchWithoutConsideringAddressType("00:A1:B2:C3:D4:E5"));
            Assert.False(publicAddress.GetDoesAddressStringMatchWithoutConsideringAddressType("00A1B2C3D4E6"));

            // Ten hex digits are too few and "XZ" is not hex, so both give FormatException.
            Assert.Throws<FormatException>(() => new BLEAddress("00A1B2C3D4", true));
            Assert.Throws<FormatException>(() => new BLEAddress("00A1B2C3D4XZ", true));
            Assert.Throws<ArgumentNullException>(() => new BLEAddress(null, true));
        }

        [Fact]
        public void KnownPrefixesComeFromTheProgrammerConfig()
        {
            var dir = Path.GetDirectoryName(typeof(BLEAddress).Assembly.Location);
            // The prefix lookup reads BLEProgrammer.config beside the assembly, so the file is
            // written there and stays after the test.
            File.WriteAllText(Path.Combine(dir, "BLEProgrammer.config"),
                "<BLEParameters><Programmer><KnownZenrovioPrefixes><Prefix>00:A1:B2</Prefix></KnownZenrovioPrefixes></Programmer></BLEParameters>");

            // Prefix 00:A1:B2 matches the public address; the same bytes as a Random address, or a
            // first byte of 10, do not count.
            Assert.True(new BLEAddress("00A1B2C3D4E5", true).GetIsKnownZenrovioPublicAddress());
            Assert.False(new BLEAddress("00A1B2C3D4E5", false).GetIsKnownZenrovioPublicAddress());
            Assert.False(new BLEAddress("10A1B2C3D4E5", true).GetIsKnownZenrovioPublicAddress());
        }

        [Fact]
        public void UuidTextFollowsDataOrderAndCopiesInput()
        {
            // The text callers pass is in the order the bytes go over the air.
            var uuid = new BLEUUID("43a7fe35-b058-4eaf-e111-ead424986c89");
            // The first text pair becomes Data[0] and the last becomes Data[15].
            Assert.Equal(0x43, uuid.Data[0]);
            Assert.Equal(0x89, uuid.Data[15]);
            // ToString prints 32 lowercase hex digits without dashes.
            Assert.Equal("43a7fe35b0584eafe111ead424986c89", uuid.ToString());
            Assert.Equal(uuid, new BLEUUID(uuid.Data));

            var input = new byte[] { 1, 2 };
            // The constructor copies the array, so changing input[0] to 9 leaves copy.Data[0] at
            // 1.
            var copy = new BLEUUID(input);
            input[0] = 9;
            Assert.Equal(1, copy.Data[0]);
            // A 16-bit value is stored low byte first: 0x2800 gives 00 then 28.
            Assert.Equal(new byte[] { 0x00, 0x28 }, new BLEUUID((ushort)0x2800).Data);

            // Three digits is an odd count and "zz" is not hex; both give FormatException.
            Assert.Throws<FormatException>(() => new BLEUUID("43a"));
            Assert.Throws<FormatException>(() => new BLEUUID("zz"));
        }
    }
}
