/*
 * A test double that is both the hardware programmer and its own protocol driver, so a protocol
 * given this programmer sends every bus exchange here. The calls that select a channel or device,
 * send a command, or move data each append one text line to Sent, and tests compare that list in
 * order. Read and Write copy to and from the 600-byte Memory image, so a value written can be read
 * back. ReadMore copies the Status bytes. Driver members the tests don't expect throw
 * NotSupportedException, which makes an unexpected path fail at once.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.HardwareProgrammer;

// A programmer whose protocol driver records every call and keeps the SSI area the aid would hold.
internal class RecordingProgrammer : ProgrammerBase, IProtocolDriver
{
    /// <summary>
    /// The call log, in call order; for example, a write of bytes 12 and 1 at address 2 is logged
    /// as "write 2: 0C-01".
    /// </summary>
    public readonly List<string> Sent = new List<string>();
    /// <summary>
    /// Read and Write index this array directly by address, so a protocol that reaches past byte
    /// 600 makes Array.Copy throw instead of being logged.
    /// </summary>
    public readonly byte[] Memory = new byte[600];
    /// <summary>
    /// Mutable, so a test can set the status word the aid answers with in an object initializer.
    /// </summary>
    public byte[] Status = { 0, 0 };
    public bool Connected = true;

    /// <summary>
    /// Pointing the base class's driver at this object routes every protocol call through the
    /// recording members below.
    /// </summary>
    public RecordingProgrammer() : base(ProgrammerType.HIPRO) { m_ProtocolDriver = this; }

    public override void Close() { }
    public override void Open(System.Threading.CancellationToken cancellationToken = default) { }
    public override ProgrammerHandle Handle => new ProgrammerHandle(ProgrammerType.HIPRO);
    public override void Configure(ProgrammerHandle handle) { }
    public override ulong[] GetActiveChannels() => new ulong[] { 0 };
    public override int ErrorCode => 0;
    /// <summary>
    /// The channel is ignored, so every channel gets the same answer; a test sets Connected to
    /// false to exercise the not-connected path.
    /// </summary>
    public override bool IsInstrumentConnected(ulong channel) => Connected;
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
        // Copies at most the two Status bytes; if more are asked for, the rest of data is left as
        // it was.
        Array.Copy(Status, 0, data, destOffset, Math.Min(length, Status.Length));
        return true;
    }
    public bool SendCommand(int commandType) { Sent.Add("command " + commandType); return true; }
    public bool Write(int address, int length, int sourceOffset, byte[] data)
    {
        Sent.Add("write " + address + ": " + BitConverter.ToString(data, sourceOffset, length));
        // Keeping the write in Memory lets a later Read at the same address return it.
        Array.Copy(data, sourceOffset, Memory, address, length);
        return true;
    }
    public bool WriteData(byte[] data) => throw new NotSupportedException();
    /// <summary>
    /// "X2" prints the address as two hex digits, so 0x40 is logged as "device 40".
    /// </summary>
    void IProtocolDriver.SetDeviceAddress(int address) { Sent.Add("device " + address.ToString("X2")); }
    public bool IsWirelessSSIExtSupported() => false;
    public bool WriteWithRead(int a, int b, int c, byte[] d, int e, int f, int g, byte[] h) => throw new NotSupportedException();
    public bool WriteWithRead(int a, int b, int c, byte[] d, int e, int f, byte[] g) => throw new NotSupportedException();
    public bool WriteWithStatus(int a, int b, int c, byte[] d, int e, byte[] f) => throw new NotSupportedException();
    public byte[] SendCommandWithRead(int commandType, int expectedBytes) => throw new NotSupportedException();
    public byte[] SendSlaveCommandWithResponse(byte[] slaveCommand, int expectedBytes) => throw new NotSupportedException();
    public byte[] SendStatusCommandWithRead() => throw new NotSupportedException();
}
