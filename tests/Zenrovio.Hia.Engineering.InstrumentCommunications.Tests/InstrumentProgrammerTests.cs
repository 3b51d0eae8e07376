using System;
using System.Collections.Generic;
using Xunit;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Hia.HardwareProgrammer;

public class InstrumentProgrammerTests
{
    // An aid behind the programmer: its memory by instrument address, the blocks written to it, and
    // the commands it offers.
    private sealed class Aid : NullFirmwareProtocol, IFirmwareCommands, IFirmwareMeasurements
    {
        public readonly byte[] Memory = new byte[0x200];
        public readonly List<string> Calls = new List<string>();
        public FirmwareCommand[] Commands = new FirmwareCommand[0];
        public double[] OutputLevels;

        protected override FirmwareCommand[] GetValidCommands() => Commands;
        public override IFirmwareCommands GetFirmwareCommands(InstrumentHandle instrumentHandle) => this;
        public override IFirmwareMeasurements GetMeasurementsFirmware(InstrumentHandle instrumentHandle) => this;
        public override void RestoreFittingSettings() => Calls.Add("RestoreFittingSettings");
        public override void StartToneSequence(IToneGeneratorCommandData commandData) => Calls.Add("StartToneSequence");
        public override void StopToneSequence() => Calls.Add("StopToneSequence");
        public override IMeasurementData GetOutputLevels() => new Levels(OutputLevels);
        public void ReinitializeFirmware(byte newMemoryIndex = 0xff) => throw new NotSupportedException();
        public void StartTone(int frequency, int level) => throw new NotSupportedException();
        public void StopTone() => throw new NotSupportedException();

        public override void Write(InstrumentHandle instrumentHandle, IFirmwareData firmwareDef, MemoryTypeID memtype, bool commit, bool verify, bool forceWrite = false)
        {
            var block = (MemoryBlockDefinition)firmwareDef.MemoryBlockCollection.CreateOrFind(memtype);
            Array.Copy(block.Read(0, (int)block.Length), 0, Memory, block.BaseInstrumentAddress, block.Length);
            Calls.Add("Write " + memtype + (commit ? " commit" : ""));
        }

        public override void Read(InstrumentHandle instrumentHandle, IMemoryBlockData memBlockData, IPhysicalMemoryBlockCollection liveInstrumentMemoryBanks, bool WithVerify)
        {
            var block = (MemoryBlockDefinition)memBlockData;
            var bytes = new byte[block.Length];
            Array.Copy(Memory, block.BaseInstrumentAddress, bytes, 0, block.Length);
            block.Write(bytes, 0);
            Calls.Add("Read " + block.MemoryType);
        }
    }

    private sealed class Levels : ChannelOutputLevels
    {
        public Levels(double[] levels) : base(null, 2, levels.Length)
        {
            for (int i = 0; i < levels.Length; i++) SetData(i, levels[i]);
        }

        public override void Refresh() { }
    }

    // A tone sequence without tones.
    private sealed class Sequence : ToneGeneratorCommandData
    {
        public override IToneGeneratorFreqLevelData ToneFactory(double Frequency, bool rewind) => throw new NotSupportedException();
        public override IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInSpl, double acousticSensitivity, bool rewind) => throw new NotSupportedException();
        public override IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInDBFS, bool rewind) => throw new NotSupportedException();
    }

    private static InstrumentHandle Handle(int platformId)
    {
        return new InstrumentHandle
        {
            Programmer = new ProgrammerHandle(ProgrammerType.HIPRO),
            ProgrammerChannel = 1,
            FirmwareConfig = new FirmwareConfig(5, 3, platformId, 1)
        };
    }

    private static InstrumentProgrammer Programmer(InstrumentHandle handle, Aid aid)
    {
        var programmer = new InstrumentProgrammer(null);
        programmer.FirmwareProtocols.Add(handle, aid);
        return programmer;
    }

    // The identity area of the aid (MDA) and the diagnostic view that overlays its 32 bytes.
    private static FirmwareDefinition IdentityBlocks()
    {
        var blocks = new MemoryBlockCollection();
        blocks.Add(new MemoryBlockDefinition(32, 8, false) { MemoryType = MemoryTypeID.MDA, ParentMemoryType = MemoryTypeID.MDA, BaseInstrumentAddress = 0x100 });
        blocks.Add(new MemoryBlockDefinition(32, 8, false) { MemoryType = MemoryTypeID.DiagnosticMDA, ParentMemoryType = MemoryTypeID.MDA, BaseInstrumentAddress = 0x100 });
        return new FirmwareDefinition { MemoryBlocks = blocks };
    }

    [Fact]
    public void IdentityWrittenToTheAidIsReadBackFromIt()
    {
        InstrumentHandle handle = Handle(6);
        var aid = new Aid();
        InstrumentProgrammer programmer = Programmer(handle, aid);
        var identity = new ManufacturableEngineeringIdentityMdaV1(null) { EngineeringInstrumentID = 4711, ModelRevision = 9 };

        programmer.WriteIdentity(handle, IdentityBlocks(), identity);
        IEngineeringIdentityMda read = programmer.ReadIdentity(handle, IdentityBlocks());

        var manufacturable = Assert.IsType<ManufacturableEngineeringIdentityMdaV1>(read);
        Assert.Equal(4711, manufacturable.EngineeringInstrumentID);
        Assert.Equal(9, manufacturable.ModelRevision);
        Assert.Equal(new[] { "Write MDA commit", "RestoreFittingSettings", "Read MDA" }, aid.Calls);
    }

    [Fact]
    public void ReadIdentityNeedsAnIdentityBlockInTheFirmware()
    {
        InstrumentHandle handle = Handle(6);
        var aid = new Aid();
        var data = new FirmwareDefinition { MemoryBlocks = new MemoryBlockCollection() };

        Assert.Throws<EngineeringException>(() => Programmer(handle, aid).ReadIdentity(handle, data));
        Assert.Empty(aid.Calls);
    }

    [Fact]
    public void CommandsFollowThePlatformAndToneSequencesNeedTheFirmwareCommand()
    {
        var aid = new Aid();
        Assert.Equal("RoxoCommands", Programmer(Handle(12), aid).GetInstrumentCommand(Handle(12), null).GetType().Name);
        Assert.Throws<EngineeringException>(() => Programmer(Handle(13), aid).GetInstrumentCommand(Handle(13), null));
        InstrumentCommands commands = Programmer(Handle(11), aid).GetInstrumentCommand(Handle(11), null);
        Assert.Equal("TatraCommands", commands.GetType().Name);

        Assert.Throws<ArgumentNullException>(() => commands.StartAcousticToneSequence(null));
        // Without the commands in the firmware both calls do nothing (no sensitivity is looked up).
        commands.StartAcousticToneSequence(new Sequence());
        commands.StopAcousticToneSequence();
        Assert.Empty(aid.Calls);

        aid.Commands = new[] { FirmwareCommand.StartCustomToneSequence, FirmwareCommand.StopCustomToneSequence };
        commands.StartAcousticToneSequence(new Sequence());
        commands.StopAcousticToneSequence();
        Assert.Equal(new[] { "StartToneSequence", "StopToneSequence" }, aid.Calls);
    }

    [Fact]
    public void AcousticRealTimeDataAddsTheBandOffsetsToTheOutputLevels()
    {
        InstrumentHandle handle = Handle(6);
        var aid = new Aid { OutputLevels = new[] { -20.0, 0, -10 } };

        double[] levels = Programmer(handle, aid).GetInstrumentMeasurements(handle, null).GetAcousticRealTimeData();

        Assert.Equal(new[] { 93.5, 112.3, 101.5 }, levels);
    }
}
