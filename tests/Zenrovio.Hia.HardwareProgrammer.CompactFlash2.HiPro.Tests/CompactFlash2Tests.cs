using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.HardwareProgrammer.CompactFlash2;
using Zenrovio.Hia.HardwareProgrammer.HardwareProgrammerCompactFlash2Interop;

namespace Zenrovio.Hia.HardwareProgrammer.CompactFlash2.HiPro.Tests
{
    public class CompactFlash2Tests
    {
        /// <summary>
        /// A programmer that records the frames the SSI driver sends and answers reads from a queue.
        /// </summary>
        private class RecordingProgrammer : ProgrammerBase
        {
            public readonly List<byte[]> Sent = new List<byte[]>();
            public readonly Queue<byte[]> Replies = new Queue<byte[]>();
            public bool Fail;

            public RecordingProgrammer() : base(ProgrammerType.CompactFlash2) { }

            public override bool SetOutputData(int bufferOffset, int length, byte[] data)
            {
                Sent.Add(data.Skip(bufferOffset).Take(length).ToArray());
                return !Fail;
            }

            public override bool GetInputData(int bufferOffset, int length, byte[] data)
            {
                if (Replies.Count == 0) throw new ProtocolException(ActiveChannel, "no aid", null);
                Array.Copy(Replies.Dequeue(), 0, data, bufferOffset, length);
                return true;
            }

            public override void Close() { }
            public override void Open(CancellationToken cancellationToken = default) { }
            public override ProgrammerHandle Handle => null;
            public override void Configure(ProgrammerHandle handle) { }
            public override ulong[] GetActiveChannels() => new ulong[] { 0, 1 };
            public override int ErrorCode => 0;
            public override bool IsInstrumentConnected(ulong channel) => false;
            public override bool IsProgrammerConnected() => false;
            public override int GetError() => 0;
        }

        private static (CompactFlash2SSI, RecordingProgrammer) InitializedSsi()
        {
            var programmer = new RecordingProgrammer();
            var ssi = new CompactFlash2SSI(programmer);
            Assert.True(ssi.Initialize());
            return (ssi, programmer);
        }

        [Fact]
        public void Ssi_frames_writes_reads_and_commands()
        {
            var (ssi, programmer) = InitializedSsi();
            programmer.Replies.Enqueue(new byte[] { 0x5A, 0xA5 });
            var read = new byte[3];

            ssi.Write(0x1234, 2, 1, new byte[] { 0x09, 0xAA, 0xBB });
            ssi.Read(0x10203, 2, 1, read);
            foreach (int command in new[] { 1, 4, 2, 3, 5, 8, 10, 0x41, 6 })
            {
                ssi.SendCommand(command);
            }

            Assert.Equal(new byte[] { 0x02, 0x12, 0x34, 0xAA, 0xBB }, programmer.Sent[0]);
            Assert.Equal(new byte[] { 0x01, 0x02, 0x03 }, programmer.Sent[1]);   // only the low 16 address bits go out
            Assert.Equal(new byte[] { 0x00, 0x5A, 0xA5 }, read);
            Assert.Equal(new byte[] { 0x05, 0x07, 0x03, 0x08, 0x11, 0x10, 0x0B, 0x41, 0x00 },
                programmer.Sent.Skip(2).Select(frame => frame.Single()).ToArray());
        }

        [Fact]
        public void Identify_takes_the_first_nonzero_reply_byte_in_its_position()
        {
            var (ssi, programmer) = InitializedSsi();
            programmer.Replies.Enqueue(new byte[] { 0x00, 0x00 });
            programmer.Replies.Enqueue(new byte[] { 0x00, 0x02 });
            Assert.Equal(0x02000000, ssi.Identify(1));
            Assert.Equal(1UL, programmer.ActiveChannel);

            programmer.Replies.Enqueue(new byte[] { 0x00, 0x03 });
            Assert.Equal(0x300, ssi.Identify(0));

            // No aid answers: the ProtocolException is taken as "nothing identified".
            Assert.Equal(0, ssi.Identify(0));
        }

        [Fact]
        public void Ssi_throws_before_initialize_and_when_a_transfer_fails()
        {
            var uninitialized = new CompactFlash2SSI(new RecordingProgrammer());
            Assert.Throws<ProgrammerException>(() => uninitialized.Write(0, 1, 0, new byte[1]));
            Assert.Throws<ProgrammerException>(() => uninitialized.Identify(0));

            var (ssi, programmer) = InitializedSsi();
            programmer.Fail = true;
            Assert.Throws<ProgrammerException>(() => ssi.SendCommand(1));
            Assert.Throws<ProgrammerException>(() => ssi.Read(0, 1, 0, new byte[1]));
        }

        [Fact]
        public void Detection_without_a_programmer_finds_none()
        {
            var detector = new CompactFlash2ProgrammerDetector();
            var handle = new CompactFlash2ProgrammerHandle { ComPort = "2" };

            Assert.Empty(detector.Detect());
            Assert.False(detector.Detect(handle));
        }

        [Fact]
        public void Programmer_without_a_box_reports_it_and_refuses_transfers()
        {
            var programmer = new CompactFlash2Programmer();

            var open = Assert.Throws<ProgrammerNotRespondingException>(() => programmer.Open());
            Assert.Equal(CFII_Interop.CFII_ERR_DS_OPEN, ((ProgrammerCommunicationException)open.InnerException).ProgrammerCommunicationError);
            Assert.Equal(0, programmer.ErrorCode);   // a closed box reports no error code
            Assert.Throws<ProgrammerNotRespondingException>(() => programmer.IsProgrammerConnected());
            Assert.Throws<ProgrammerInitializationException>(() => programmer.GetProgrammerVersionInfo());
            Assert.Null(programmer.GetSerialNumber());

            programmer.InitializeProtocol(ProtocolIdentifier.Protocol_SSI);
            Assert.Throws<ProgrammerException>(() => programmer.GetInputData(0, 1, new byte[1]));
            Assert.Throws<ProgrammerException>(() => programmer.InitializeProtocol(ProtocolIdentifier.Protocol_None));
        }

        [Fact]
        public void Programmer_rejects_foreign_handles_unknown_channels_and_error_codes()
        {
            var programmer = new CompactFlash2Programmer();

            Assert.Throws<ArgumentOutOfRangeException>(() => programmer.Configure(new ProgrammerHandle(ProgrammerType.HIPRO)));
            Assert.Throws<ArgumentOutOfRangeException>(() => programmer.SetActiveChannel(2));
            Assert.Equal("Invalid CFII Error Code.", CompactFlash2Programmer.TranslateCFIIError(-1));
            Assert.Equal("The programmer reported that the requested task has failed.",
                CompactFlash2Programmer.TranslateCFIIError(CFII_Interop.CFII_ERR_DS_TASK_FAILURE));
        }
    }
}
