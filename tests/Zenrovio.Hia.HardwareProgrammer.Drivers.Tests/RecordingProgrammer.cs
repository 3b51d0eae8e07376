using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Zenrovio.Hia.HardwareProgrammer.Drivers.Tests
{
    /// <summary>
    /// A programmer that keeps the frames an SSI protocol driver hands it, so the framing can be
    /// read back without a device.
    /// </summary>
    internal sealed class RecordingProgrammer : ProgrammerBase
    {
        public readonly List<byte[]> Sent = new List<byte[]>();

        public RecordingProgrammer() : base(ProgrammerType.Undefined) { }

        public override bool SetOutputData(int bufferOffset, int length, byte[] data)
        {
            Sent.Add(data.Skip(bufferOffset).Take(length).ToArray());
            return true;
        }

        public override void Close() { }
        public override void Open(CancellationToken cancellationToken = default(CancellationToken)) { }
        public override ProgrammerHandle Handle { get { return null; } }
        public override void Configure(ProgrammerHandle handle) { }
        public override ulong[] GetActiveChannels() { return new ulong[0]; }
        public override int ErrorCode { get { return 0; } }
        public override bool IsInstrumentConnected(ulong channel) { return false; }
        public override bool IsProgrammerConnected() { return false; }
        public override int GetError() { return 0; }
    }
}
