/*
 * Runs the Roxo100, Roxo300 and RoxoWireless300 protocols against a nested recording programmer.
 * The tests check the exact bus traffic for mute, the status-bit meanings shared by all three
 * protocols, tone commands gated by the capabilities the aid reports, and two values in the tone
 * data. The nested programmer records like the shared one but adds one reply. When execute
 * (command 2) runs while Memory[2] holds slave command 6, it copies Capabilities to
 * Memory[10..13], where Identify reads them back. Tests change Capabilities and call Identify
 * again to see the supported commands follow.
 */
using System;
using System.Collections.Generic;
using Xunit;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo;
using Zenrovio.Hia.HardwareProgrammer;

public class RoxoProtocolTests
{
    // A programmer whose protocol driver records every call and keeps the SSI area the aid would
    // hold; executing "get capabilities" (slave command 6) puts Capabilities where the aid answers.
    private class RecordingProgrammer : ProgrammerBase, IProtocolDriver
    {
        public readonly List<string> Sent = new List<string>();
        public readonly byte[] Memory = new byte[600];
        public byte[] Status = { 0, 0 };
        /// <summary>
        /// Four bytes placed at Memory[10] only when the capabilities slave command is executed;
        /// setting them later has no effect until Identify runs again.
        /// </summary>
        public byte[] Capabilities = { 0, 0, 0, 0 };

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
        public override void SetActiveChannel(ulong channel) { Sent.Add("channel " + channel); }

        public bool Initialize() => true;
        public int Identify(ulong programmerChannel) => 0;
        public bool IsModeSupported(SSI_Modes mode) => false;
        public uint MaximumMessageLength => 512;
        public bool Read(int address, int length, int destOffset, byte[] data)
        {
            Sent.Add("read " + address + "+" + length);
            Array.Copy(Memory, address, data, destOffset, length);
            return true;
        }
        public bool ReadMore(int length, int destOffset, byte[] data)
        {
            Sent.Add("status");
            Array.Copy(Status, 0, data, destOffset, Math.Min(length, Status.Length));
            return true;
        }
        public bool SendCommand(int commandType)
        {
            Sent.Add("command " + commandType);
            // The write of 6 at byte 2 must come before execute; any other execute leaves Memory
            // as it was.
            if (commandType == 2 && Memory[2] == 6) { Array.Copy(Capabilities, 0, Memory, 10, 4); }
            return true;
        }
        public bool Write(int address, int length, int sourceOffset, byte[] data)
        {
            Sent.Add("write " + address + ": " + BitConverter.ToString(data, sourceOffset, length));
            Array.Copy(data, sourceOffset, Memory, address, length);
            return true;
        }
        public bool WriteData(byte[] data) => throw new NotSupportedException();
        void IProtocolDriver.SetDeviceAddress(int address) { Sent.Add("device " + address.ToString("X2")); }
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
    private static Roxo300FirmwareProtocol Identified(RecordingProgrammer programmer)
    {
        var protocol = new Roxo300FirmwareProtocol();
        protocol.SetProgrammer(programmer);
        // Identify reads capabilities through the slave command the nested programmer answers, so
        // Capabilities must be set before this call.
        protocol.Identify(0);
        return protocol;
    }

    [Fact]
    public void MuteIsSentAsRoxoCommand9OnceTheAidReportsItIsIdleAndUnmuted()
    {
        var programmer = new RecordingProgrammer();
        var protocol = new Roxo100FirmwareProtocol();
        protocol.SetProgrammer(programmer);

        // The mute goes through the command interface returned for channel 1, and the log shows
        // that channel is selected again before each status request.
        protocol.GetFirmwareCommands(new InstrumentHandle { Programmer = programmer.Handle, ProgrammerChannel = 1 }).MuteOutput(true);

        Assert.Equal(new[]
        {
            "channel 1", "command 4", "status",     // is it muted already? (bit 3 of the status word)
            "channel 1", "command 4", "status",     // wait until not busy
            "write 2: 09-00",                       // output command 9, vector 0 = mute
            "command 2",                            // execute (auto-execute is off)
        }, programmer.Sent);
    }

    [Fact]
    public void StatusWordBitsMeanTheSameOnEveryRoxoProtocol()
    {
        // Each factory builds its protocol the way the program gets it; only the Roxo300 one also
        // asks for the firmware commands.
        foreach (Func<RecordingProgrammer, FirmwareProtocolBase> create in new Func<RecordingProgrammer, FirmwareProtocolBase>[]
        {
            p => { var r = new Roxo100FirmwareProtocol(); r.SetProgrammer(p); return r; },
            p => { var r = new Roxo300FirmwareProtocol(); r.SetProgrammer(p); r.GetFirmwareCommands(new InstrumentHandle { Programmer = p.Handle, ProgrammerChannel = 0 }); return r; },
            p => { var r = new RoxoWireless300FirmwareProtocol(); r.SetProgrammer(p); return r; },
        })
        {
            // A new programmer on each pass keeps one protocol's log and status from reaching the
            // next.
            var programmer = new RecordingProgrammer { Status = new byte[] { 0x80, 0x28 } };   // EEPROM bootable, sine on, muted
            FirmwareProtocolBase protocol = create(programmer);

            // GetStatus fetches the status word from the aid; the bits after it are asked with
            // GetLastStatus against that same word.
            Assert.True(protocol.GetStatus(0, InstrumentStatus.MuteStatus));
            Assert.True(protocol.GetLastStatus(InstrumentStatus.SineGeneratorStatus));
            Assert.True(protocol.GetLastStatus(InstrumentStatus.EEPROMBootable));
            Assert.False(protocol.GetLastStatus(InstrumentStatus.BusyStatus));
            Assert.False(protocol.GetLastStatus(InstrumentStatus.DSPEnabled));
            // CrcError is not a bit these protocols define, so asking for it throws
            // StatusBitInvalidException instead of returning false.
            Assert.Throws<StatusBitInvalidException>(() => protocol.GetLastStatus(InstrumentStatus.CrcError));
        }
    }

    [Fact]
    public void ToneCommandsFollowTheCapabilitiesTheAidReports()
    {
        var programmer = new RecordingProgrammer { Capabilities = new byte[] { 0x04, 0x00, 0x00, 0x00 } };   // sine generator only
        var protocol = Identified(programmer);

        Assert.True(protocol.IsCommandSupported(FirmwareCommand.EnableSineGenerator));
        // A command the capabilities don't grant throws CommandNotSupportedException instead of
        // being sent.
        Assert.Throws<CommandNotSupportedException>(() => protocol.StopToneSequence());
        programmer.Sent.Clear();
        protocol.TriggerBurstToneSequence(ToneSequenceType.Warning);   // an advanced tone without tone control: dropped
        // Dropped means no bus traffic at all and no exception.
        Assert.Empty(programmer.Sent);

        programmer.Capabilities = new byte[] { 0x00, 0x00, 0x08, 0x40 };   // tone control (0x8000000) and custom tones (0x400000)
        // Identifying again re-reads the capability word, so the same protocol object now allows
        // the tone commands.
        protocol.Identify(0);
        programmer.Sent.Clear();
        protocol.TriggerBurstToneSequence(ToneSequenceType.Warning);
        protocol.StopToneSequence();

        // Contains checks only that the write happened, not where it falls in the log.
        Assert.Contains("write 2: 12-08", programmer.Sent);   // pulsed tone command 18 with the Warning code 8
        Assert.Equal("command 67", programmer.Sent[programmer.Sent.Count - 1]);   // stop the custom tone sequence
    }

    [Fact]
    public void AToneWithoutRampGetsTheSteepestRampInItsDataStream()
    {
        // The second argument, the ramp, is zero.
        var sequence = new Roxo100ToneGenCommandData(100, 0, 500, 1);
        sequence.ToneGeneratorFreqLevelData.Add(sequence.ToneFactory(1000, -20, false));

        byte[] stream = sequence.GetSSIDataStream();

        // The ramp sits in bytes 2 and 3, high byte first.
        Assert.Equal(new byte[] { 0x7F, 0xFF }, new[] { stream[2], stream[3] });   // ramp 32767
    }

    [Fact]
    public void AToneAtZeroHertzHasTheLargestAlpha()
    {
        // A tone created with no arguments is the zero-hertz tone the test name describes.
        var tone = new Roxo100ToneGenFreqLevelData();

        Assert.Equal(short.MaxValue, tone.Alpha);   // cos(0) = 1.0, held just below Q15 full scale
    }
}
