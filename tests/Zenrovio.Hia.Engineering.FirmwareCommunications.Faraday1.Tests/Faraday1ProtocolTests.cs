/*
 * Checks that the Faraday1 protocol over a Tatra5 wired SSI control decides which commands it
 * supports from the capabilities the aid reports at Identify. It also checks that activating a
 * preset and toggling the user interface send the expected bus traffic. A fake programmer acts as
 * its own protocol driver and logs each command, read and write as text. It answers reads from one
 * of two byte arrays, chosen by the last command sent.
 */
using System;
using System.Collections.Generic;
using Xunit;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Faraday1;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5;
using Zenrovio.Hia.HardwareProgrammer;

public class Faraday1ProtocolTests
{
    // A programmer whose protocol driver records every call; a read after bus command 5 (get
    // capabilities) returns Capabilities, any other read returns Status.
    private class RecordingProgrammer : ProgrammerBase, IProtocolDriver
    {
        /// <summary>
        /// Each entry reads "command n", "read address" or "write address: bytes" with the bytes as
        /// hex pairs, and the test compares the whole sequence.
        /// </summary>
        public readonly List<string> Sent = new List<string>();
        /// <summary>
        /// The reply given to reads after any command other than 5.
        /// </summary>
        public byte[] Status = { 0, 0 };
        public byte[] Capabilities = { 0, 0, 0, 0, 0 };
        /// <summary>
        /// Set by SendCommand so that ReadMore can pick the reply; it starts at 0.
        /// </summary>
        private int m_LastCommand;

        /// <summary>
        /// Pointing the base programmer's protocol driver at this object routes the protocol's bus
        /// calls into the recording methods.
        /// </summary>
        public RecordingProgrammer() : base(ProgrammerType.HIPRO) { m_ProtocolDriver = this; }

        public override void Close() { }
        public override void Open(System.Threading.CancellationToken cancellationToken = default) { }
        public override ProgrammerHandle Handle => new ProgrammerHandle(ProgrammerType.HIPRO);
        public override void Configure(ProgrammerHandle handle) { }
        public override ulong[] GetActiveChannels() => new ulong[] { 0 };
        public override int ErrorCode => 0;
        public override bool IsInstrumentConnected(ulong channel) => true;
        public override bool IsProgrammerConnected() => true;
        public override int GetError() => 0;
        public override void SetActiveChannel(ulong channel) { }

        public bool Initialize() => true;
        public int Identify(ulong programmerChannel) => 0;
        public bool IsModeSupported(SSI_Modes mode) => false;
        public uint MaximumMessageLength => 512;
        /// <summary>
        /// Only logs the call and leaves data unchanged, so replies come from ReadMore alone.
        /// </summary>
        public bool Read(int address, int length, int destOffset, byte[] data) { Sent.Add("read " + address); return true; }
        public bool ReadMore(int length, int destOffset, byte[] data)
        {
            byte[] reply = m_LastCommand == 5 ? Capabilities : Status;
            // At most the reply's length is copied, so a longer request leaves the rest of data as
            // it was.
            Array.Copy(reply, 0, data, destOffset, Math.Min(length, reply.Length));
            return true;
        }
        public bool SendCommand(int commandType) { m_LastCommand = commandType; Sent.Add("command " + commandType); return true; }
        public bool Write(int address, int length, int sourceOffset, byte[] data)
        {
            Sent.Add("write " + address + ": " + BitConverter.ToString(data, sourceOffset, length));
            return true;
        }
        /// <summary>
        /// These members throw, so any call the test does not expect makes it fail.
        /// </summary>
        public bool WriteData(byte[] data) => throw new NotSupportedException();
        void IProtocolDriver.SetDeviceAddress(int address) { }
        public bool IsWirelessSSIExtSupported() => false;
        public bool WriteWithRead(int a, int b, int c, byte[] d, int e, int f, int g, byte[] h) => throw new NotSupportedException();
        public bool WriteWithRead(int a, int b, int c, byte[] d, int e, int f, byte[] g) => throw new NotSupportedException();
        public bool WriteWithStatus(int a, int b, int c, byte[] d, int e, byte[] f) => throw new NotSupportedException();
        public byte[] SendCommandWithRead(int commandType, int expectedBytes) => throw new NotSupportedException();
        public byte[] SendSlaveCommandWithResponse(byte[] slaveCommand, int expectedBytes) => throw new NotSupportedException();
        public byte[] SendStatusCommandWithRead() => throw new NotSupportedException();
    }

    // The protocol as the program gets it: the factory hands it the programmer, and identifying the aid
    // reads its capabilities.
    private static Faraday1FirmwareProtocol<Tatra5WiredSsiControl> Identified(RecordingProgrammer programmer)
    {
        var protocol = new Faraday1FirmwareProtocol<Tatra5WiredSsiControl>();
        // The programmer must be set before Identify, which reads the capabilities through it.
        protocol.SetProgrammer(programmer);
        protocol.Identify(0);
        return protocol;
    }

    [Fact]
    public void PresetsAndUserInterfaceFollowTheReportedCapabilitiesAndFaradayCodes()
    {
        var programmer = new RecordingProgrammer();   // an aid that reports nothing has the presets (0x200)
        var protocol = Identified(programmer);
        Assert.True(protocol.IsCommandSupported(FirmwareCommand.ActivatePreset));
        Assert.False(protocol.IsCommandSupported(FirmwareCommand.EnableUserInterface));

        // Sets the user-interface capability bit; Identify has to run again before the protocol
        // sees it.
        programmer.Capabilities = new byte[] { 0x00, 0x01, 0, 0, 0 };   // the user-interface bit
        protocol.Identify(0);
        // Clearing the log after Identify leaves only the traffic of the two calls below.
        programmer.Sent.Clear();
        protocol.ActivatePreset(0);
        protocol.EnableUserInterface(false);

        // Each operation is command 4, then a write to address 2, then command 2; the preset write
        // carries three bytes and the user-interface write carries two.
        Assert.Equal(new[] { "command 4", "write 2: 0A-00-01", "command 2", "command 4", "write 2: 09-01", "command 2" }, programmer.Sent);
    }
}
