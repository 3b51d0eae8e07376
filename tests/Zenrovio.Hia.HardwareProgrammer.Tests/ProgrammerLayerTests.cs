/*
 * Drives the programmer factories, detectors and handle parser against a Programmer.config written
 * by the static constructor. The config declares a BLE programmer with class names under the Ble
 * prefix, plus HiProLegacy and Noahlink entries whose classes are "X". This lets type listing,
 * detection and creation be checked both for an entry that loads and for one that cannot. Handle
 * strings are comma-separated key=value pairs, traced here into handle objects, parsed
 * ProgrammerHandleInfo, string edits and a protobuf round trip whose size and version are checked.
 */
using System;
using System.Data;
using System.IO;
using Zenrovio.Framework.Serialization;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.HardwareProgrammer;
using Xunit;

namespace Zenrovio.Hia.HardwareProgrammer.Tests
{
    public class ProgrammerLayerTests
    {
        /// <summary>
        /// Namespace prefix shared by the BLE programmer, detector and handle class names, both in
        /// the config and in the type-name asserts.
        /// </summary>
        private const string Ble = "Zenrovio.Hia.HardwareProgrammer.BLEProgrammer.";

        /// <summary>
        /// A static constructor runs once before the first test in this class, so both config files
        /// exist before any factory reads them.
        /// </summary>
        static ProgrammerLayerTests()
        {
            // SDKAppSettings cuts "file:///" off the code base, which under Mono leaves a path relative to "/".
            Directory.SetCurrentDirectory("/");
            // The BLE programmer reads its connection settings from BLEProgrammer.config beside Programmer.config.
            File.WriteAllText(Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), "BLEProgrammer.config"), "<BLEParameters><Programmer/></BLEParameters>");
            // Three entries: BLEProgrammer names its programmer, detector and handle classes,
            // while HiProLegacy and Noahlink give "X" for theirs.
            File.WriteAllText(Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), ProgrammerConfigLoader.ConfigFile),
                "<Programmers>" +
                "<Programmer Id=\"BLEProgrammer\" Assembly=\"Zenrovio.Hia.HardwareProgrammer.BLE.dll\" Class=\"" + Ble + "BLEProgrammer\"" +
                " DetectorClass=\"" + Ble + "BLEProgrammerDetector\" ProgrammerHandleClass=\"" + Ble + "BLEProgrammerHandle\"/>" +
                "<Programmer Id=\"HiProLegacy\" Assembly=\"Zenrovio.Hia.HardwareProgrammer.HiPro.dll\" Class=\"X\" DetectorClass=\"X\"/>" +
                "<Programmer Id=\"Noahlink\" Assembly=\"Zenrovio.Hia.HardwareProgrammer.NoahLink.dll\" Class=\"X\" DetectorClass=\"X\"/>" +
                "</Programmers>");
        }

        [Fact]
        public void Detect_searches_the_configured_types_and_finds_no_programmer_with_the_stand_ins()
        {
            // Of the three entries, only BLEProgrammer and Noahlink come back, in that order.
            Assert.Equal(new[] { ProgrammerType.BLEProgrammer, ProgrammerType.Noahlink }, ProgrammerFactory.GetSupportedProgrammerTypes());

            // The BLE detector runs over the NoahLink plug-ins, whose SDKs see no dongle; the
            // Noahlink detector's assembly is not installed, so that type is skipped.
            Assert.Empty(ProgrammerDetector.Detect());
            // The BLE detector also reports COM ports in use, through this interface.
            var bleDetector = (IProgrammerDetectorWithComPortProvider)ProgrammerDetectorFactory.Create(ProgrammerType.BLEProgrammer);
            Assert.Empty(bleDetector.Detect());   // run alone, a failing search would throw here
            Assert.Empty(bleDetector.GetComPortsInUse());
            // BLE counts as installed even though Detect found nothing.
            Assert.True(ProgrammerDetector.IsProgrammerInstalled(ProgrammerType.BLEProgrammer));
            // The Noahlink entry cannot yield a detector and reports this by throwing.
            Assert.Throws<EngineeringException>(() => ProgrammerDetectorFactory.Create(ProgrammerType.Noahlink));
            // A blacklisted assembly gives no detector at all.
            Assert.Null(ProgrammerDetectorFactory.Create(ProgrammerType.BLEProgrammer, new[] { "zenrovio.hia.hardwareprogrammer.ble" }));
        }

        [Fact]
        public void A_handle_string_selects_the_configured_handle_and_programmer_classes()
        {
            // The Type value is matched without regard to case, and other keys are stored as
            // written, such as comport.
            ProgrammerHandle handle = ProgrammerHandleFactory.Create("Type=bleprogrammer,Name=Noahlink Wireless,comport=COM7,firmwareversion=3");
            Assert.Equal(Ble + "BLEProgrammerHandle", handle.GetType().FullName);
            Assert.Equal(ProgrammerType.BLEProgrammer, handle.ProgrammerType);
            Assert.Equal("COM7", handle.Properties["comport"]);

            ProgrammerHandleInfo info = ProgrammerHandleParser.ParseHandle(handle);
            Assert.Equal(ProgrammerType.BLEProgrammer, info.ProgrammerType);
            Assert.True(info.IsWireless);
            Assert.Equal("Noahlink Wireless 2", info.InvariantName);   // firmware 3 and up is the second generation
            Assert.Equal(ProgramHandleInfoBLEProgrammerType.NoahlinkWireless2, info.BLEProgrammerType);

            // The factory picks the programmer class from the handle's type and keeps that same
            // handle object; creating by type alone leaves Handle null.
            IProgrammer programmer = ProgrammerFactory.Create(handle);
            Assert.Equal(Ble + "BLEProgrammer", programmer.GetType().FullName);
            Assert.Same(handle, programmer.Handle);
            Assert.Null(ProgrammerFactory.Create(ProgrammerType.BLEProgrammer).Handle);
        }

        [Fact]
        public void Handles_read_from_the_same_handle_string_are_equal()
        {
            const string handleString = "Type=bleprogrammer,Name=Noahlink Wireless,comport=COM7,firmwareversion=3";
            ProgrammerHandle first = ProgrammerHandleFactory.Create(handleString);
            ProgrammerHandle second = ProgrammerHandleFactory.Create(handleString);

            // Two parses of one string give distinct objects that Equals treats as equal.
            Assert.True(first.Equals(second));
        }

        [Fact]
        public void Unknown_programmer_types_are_rejected_and_parse_as_undefined()
        {
            // A Type name outside ProgrammerType is rejected while the handle is built.
            Assert.Throws<ArgumentException>(() => ProgrammerHandleFactory.Create("Type=NoSuchProgrammer"));
            var data = new CommunicationSettings.ProgrammerIdentificationData { programmerType = "hipro", programmerTypeID = "ComPort", programmerTypeValue = "COM1" };
            var ex = Assert.Throws<EngineeringException>(() => ProgrammerHandleFactory.Create(data));   // the match is case-sensitive
            Assert.Equal("hipro", ex.AdditionalInformation["Programmer type: "]);

            // A remote handle parses with IsRemote set; its host type Gadget is no known type, so
            // ProgrammerType is Undefined, and customName fills CustomName.
            ProgrammerHandleInfo info = ProgrammerHandleParser.ParseHandle("Type=RemoteProgrammer,hostprogrammertype=Gadget,customName=Desk");
            Assert.True(info.IsRemote);
            Assert.Equal(ProgrammerType.Undefined, info.ProgrammerType);
            Assert.Equal("Desk", info.CustomName);
            // An empty handle string gives no info at all.
            Assert.Null(ProgrammerHandleParser.ParseHandle(""));
        }

        [Fact]
        public void Handle_properties_are_stripped_and_injected_in_the_handle_string()
        {
            // Stripping removes the key, its value and one comma, whether the pair sits in the
            // middle or at the end.
            Assert.Equal("a=1,c=3", ProgrammerHandleParser.StripProgrammerProperty("b", "a=1,b=2,c=3"));
            Assert.Equal("a=1", ProgrammerHandleParser.StripProgrammerProperty("b", "a=1,b=2"));
            // Injecting drops the old pair and appends the new one at the end, so "b=2,a=1"
            // becomes "a=1,b=9".
            Assert.Equal("a=1,b=9", ProgrammerHandleParser.InjectProgrammerProperty("b", "9", "b=2,a=1"));
            Assert.Equal("b=9", ProgrammerHandleParser.InjectProgrammerProperty("b", "9", "b=2"));
            // Keys match regardless of case, and spaces around the separator and the value are
            // trimmed.
            Assert.Equal("COM7", ProgrammerHandleParser.FindProgrammerProperty("COMPORT", "Type=HIPRO, comport = COM7"));
        }

        [Fact]
        public void A_serialized_handle_fills_exactly_its_computed_size_and_reads_back_equal()
        {
            var handle = new ProgrammerHandle(ProgrammerType.HIPRO);
            handle.Properties.Add("ComPort", "COM3");
            handle.Properties.Add("Name", null);

            // ComputeSize must match Serialize exactly, so a buffer one byte shorter overflows.
            byte[] bytes = new byte[handle.ComputeSize()];
            handle.Serialize(CodedOutputStream.CreateInstance(bytes));
            Assert.Throws<Google.Protobuf.CodedOutputStream.OutOfSpaceException>(
                () => handle.Serialize(CodedOutputStream.CreateInstance(new byte[bytes.Length - 1])));

            var copy = new ProgrammerHandle(ProgrammerType.Undefined);
            // The serialized HIPRO type overwrites the new handle's Undefined type.
            copy.BeginDeserialize(CodedInputStream.CreateInstance(bytes));
            Assert.Equal(ProgrammerType.HIPRO, copy.ProgrammerType);
            Assert.Equal("", copy.Properties["name"]);   // a null value travels as an empty string
            // Properties keys ignore case, so "name" reaches the "Name" entry; setting it to ""
            // makes the original equal the copy under ==.
            handle.Properties["name"] = "";
            Assert.True(handle == copy);

            bytes[1] = 2;   // field 1 is the version, which must be 1
            // A wrong version makes BeginDeserialize throw VersionNotFoundException.
            Assert.Throws<VersionNotFoundException>(() => new ProgrammerHandle(ProgrammerType.Undefined).BeginDeserialize(CodedInputStream.CreateInstance(bytes)));
        }
    }
}
