/*
 * Tests Roxo100Model on a small firmware built by RoxoFirmware and on synthetic model data with
 * flat values, so every expected level is a plain sum of dB terms. Model() gives the model its
 * data, then its firmware, then its instrument. Each test then calls GetResultSet or
 * GetResultValue for one kind of calculation. The last test checks which memory slots ModelChanged
 * reports when a parameter changes.
 */
using System;
using System.Collections.Generic;
using Xunit;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Instrument.Roxo;

public class Roxo100ModelTests
{
    /// <summary>
    /// Every parameter of the test firmware lives in this memory.
    /// </summary>
    private const MemoryTypeID Eeprom = MemoryTypeID.TK_MEMDEF_EEPROM;
    // Three neighbouring bands of unit filter taps, each at the 20 dB channel gain.
    private static readonly double DigitalGain = 20 + 20 * Math.Log10(3);

    private static SortedList<int, double> Set(params double[] keysAndValues)
    {
        var set = new SortedList<int, double>();
        // Arguments come in key and value pairs; each key is cut to an int.
        for (int i = 0; i < keysAndValues.Length; i += 2) set.Add((int)keysAndValues[i], keysAndValues[i + 1]);
        return set;
    }

    // Eight channels at a flat 20 dB (linear below the 100 dB threshold, at most 60 dB), crossovers at the
    // default channel edges, volume control at 0 dB; microphone -40 dB, receiver 110 dB, saturating at 120 dB SPL.
    // Channel n has an output compression limit of 10 n dB; peak output 130 dB SPL, flat response 5 dB at 4200 Hz.
    private static Roxo100Model Model()
    {
        // Seven crossovers separate eight channels; ChannelOutputCompression gives channel n the
        // stored value 10 n, and EqualizationBandGain adds 16 channels left at default 0.
        var firmware = new RoxoFirmware()
            .AddValues(MemoryTypeID.ParamCrossoverFrequencies, ParamSetType.Nominal, ParamIdentifier.CrossoverFrequencies, 250, 750, 1750, 2750, 3750, 4750, 5750)
            .AddValues(Eeprom, ParamSetType.System, ParamIdentifier.VolumeControl, 21)
            .AddValues(Eeprom, ParamSetType.System, ParamIdentifier.IsDirectional, 0)
            .AddValues(Eeprom, ParamSetType.System, ParamIdentifier.ROXO_DirLowFreqRollOffIsOn, 0)
            .AddValues(Eeprom, ParamSetType.System, ParamIdentifier.ChannelOutputCompression, 0, 10, 20, 30, 40, 50, 60, 70)
            .Add(Eeprom, ParamSetType.System, ParamIdentifier.EqualizationBandGain, 16);
        // Every compression parameter gets 8 channels with the same default; Add's default scale
        // of 10 applies to the stored words.
        foreach (var p in new[] { Tuple.Create(ParamIdentifier.CompMaxGain, 60.0), Tuple.Create(ParamIdentifier.CompLowThreshold, 100.0),
            Tuple.Create(ParamIdentifier.CompIntvlThresh, 100.0), Tuple.Create(ParamIdentifier.CompUpperThreshold, 120.0),
            Tuple.Create(ParamIdentifier.CompIntvlGain, 20.0), Tuple.Create(ParamIdentifier.CompUpperGain, 20.0),
            Tuple.Create(ParamIdentifier.CompIntvlRatio, 1.0), Tuple.Create(ParamIdentifier.CompUpperRatio, 1.0), Tuple.Create(ParamIdentifier.ChModelMPO, 200.0) })
            firmware.Add(Eeprom, ParamSetType.System, p.Item1, 8, p.Item2);
        // The plain ParamTranslator is used, and the firmware config is attached after Build.
        FirmwareDefinition definition = firmware.Build(new ParamTranslator());
        definition.FirmwareConfig = new FirmwareConfig(1, 0, 12, 0);
        var instrument = new EngineeringInstrument();
        instrument.SetFirmwareDefinition(definition);

        var taps = new SortedList<int, double>();
        var zero = new SortedList<int, double>();
        // 97 real filter taps of 1 with imaginary parts of 0 give every band the same unit
        // response.
        for (int i = 0; i < 97; i++) { taps.Add(i, 1); zero.Add(i, 0); }
        var bands = new double[] { 0, 0, 1, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 15 };
        var channels = new SortedList<int, double>();
        // Channel c gets two entries, keyed c*100 and c*100+1, from consecutive pairs of the bands
        // array: channel 0 gets 0 and 0, channel 2 gets 1 and 2, and channel 7 gets 12 and 15.
        for (int c = 0; c < 8; c++) { channels.Add(c * 100, bands[2 * c]); channels.Add(c * 100 + 1, bands[2 * c + 1]); }
        var data = new SortedList<ModelDataComponent, object>
        {
            { ModelDataComponent.BandFilterReal, taps }, { ModelDataComponent.BandFilterImaginary, zero },
            { ModelDataComponent.CompCFilterCharacteristics, channels }, { ModelDataComponent.FilterbankMatchedFilterDSP, new SortedList<int, double>() },
            { ModelDataComponent.PreAmpGainPerFrequency, Set(1000, 0, 2000, 0) }, { ModelDataComponent.PreAmpSwitchInsertionLossPerFrequency, 0.0 },
            { ModelDataComponent.MicrophoneSensitivity, Set(1000, -40, 2000, -40) }, { ModelDataComponent.FactoryEarhookOffset, 0.0 },
            { ModelDataComponent.OutputStageAnalogGain, 0.0 }, { ModelDataComponent.ReceiverSensitivity, Set(1000, 110, 2000, 110) },
            { ModelDataComponent.ReceiverSaturation, Set(1000, 120, 2000, 120) },
            { ModelDataComponent.MaximumSpl, 130.0 }, { ModelDataComponent.OutputEqualizerLerp, Set(4200, 5) },
        };
        var model = new Roxo100Model();
        model.SetModelData(new ModelData(data));
        model.SetFirmwareData(definition);
        model.SetEngineeringInstrument(instrument);
        return model;
    }

    [Fact]
    public void ResultSet_GivesTheDigitalGainOfEachFrequencyWithTheVolumeOffset()
    {
        IModel model = Model();
        // Two frequencies share one element at an input of 60 dB.
        var elements = new[] { new ModelElements(new[] { 1000, 2000 }, new double[2], 60.0) };

        // The last argument, -6, lowers both outputs by 6 dB.
        model.GetResultSet(ModelCalculationType.DigitalStageGain, Eeprom, ref elements, -6);

        Assert.Equal(DigitalGain - 6, elements[0].Outputs[0], 6);
        Assert.Equal(DigitalGain - 6, elements[0].Outputs[1], 6);
        // The channel gain with the volume control stops at the maximum compression gain (60 dB).
        model.GetResultSet(ModelCalculationType.DigitalStageGain, Eeprom, ref elements, 50);
        // 20 + 50 would be 70 dB, which is held to 60, so the output rises only 40 dB over the
        // flat channel gain.
        Assert.Equal(DigitalGain + 40, elements[0].Outputs[0], 6);
    }

    [Fact]
    public void AcousticOutput_FollowsTheInputUntilTheReceiverSaturates()
    {
        IModel model = Model();
        // Input stage at 1000 Hz: -40 + 18 preamp, calibrated to -110 dB overall; receiver 110 dB.
        var elements = new[] { new ModelElements(new[] { 1000, 1000 }, new double[2], new[] { 60.0, 100.0 }) };

        // 60 dB input gives 60 - 110 + 29.54 + 110 = 89.54 dB; 100 dB would give 129.54, above the
        // 120 dB saturation, so the output is 120.
        model.GetResultSet(ModelCalculationType.AcousticOutput, Eeprom, ref elements);

        Assert.Equal(60 - 110 + DigitalGain + 110, elements[0].Outputs[0], 6);
        Assert.Equal(120, elements[0].Outputs[1], 6);
    }

    [Fact]
    public void MaximumOutput_IsShiftedByTheLimitOfTheChannelWhereTheReceiverIsMostSensitive()
    {
        IModel model = Model();
        // The receiver is most sensitive at 1000 Hz, in channel 2 (limit 20 dB); channel 5 has 50 dB.
        double maximumOutput = model.GetResultValue(ModelCalculationType.HiOutputLevelMinOclThreshold_dBSPL, Eeprom, 5, 0);
        // 130 + 30 - 105 = 55 dB SPL.
        Assert.Equal(130 + (50 - 20) + (5 - 110), maximumOutput, 6);
    }

    [Fact]
    public void ElectricalInput_TakesThePlaceOfTheMicrophoneAndItsCalibration()
    {
        IModel model = Model();
        // An electrical input of -40 gives -40 + 18 + 29.54 = 7.54 dB.
        double level = model.GetResultValue(ModelCalculationType.ElectricalInputLevel, Eeprom, 1000, -40);
        Assert.Equal(-40 + 18 + DigitalGain, level, 6);
        // The acoustic path is unchanged afterwards.
        Assert.Equal(60 - 110 + DigitalGain + 110, model.GetResultValue(ModelCalculationType.AcousticOutput, Eeprom, 1000, 60), 6);
    }

    [Fact]
    public void UnsupportedRequests_AreRefused()
    {
        IModel model = Model();
        // OCL is refused, and so is 1050 Hz, a frequency absent from the model data tables.
        Assert.Throws<ArgumentException>(() => model.GetResultValue(ModelCalculationType.OCL, Eeprom, 1000, 60));
        Assert.Throws<ArgumentException>(() => model.GetResultValue(ModelCalculationType.DigitalStageGain, Eeprom, 1050, 60));
        // Without its firmware, instrument and model data the model cannot calculate.
        Assert.Throws<InvalidOperationException>(() => new Roxo100Model().GetResultValue(ModelCalculationType.DigitalStageGain, Eeprom, 1000, 60));
    }

    [Fact]
    public void ParameterChanges_RaiseModelChangedForTheSlotsOfTheirMemory()
    {
        // The model needs no firmware or data to raise ModelChanged.
        var model = new Roxo100Model();
        var slots = new List<int>();
        model.ModelChanged += (sender, e) => slots.Add(e.MemoryIndexAffected);

        model.ParameterHasChanged(MemoryTypeID.TK_MEMDEF_TEMP1, ParamIdentifier.TK_PARAM_GAIN);
        model.ParameterHasChanged(MemoryTypeID.TK_MEMDEF_ALL, ParamIdentifier.TK_PARAM_MPO);
        // Neither a parameter outside the model nor a memory without a slot raises anything.
        model.ParameterHasChanged(MemoryTypeID.TK_MEMDEF_EEPROM, ParamIdentifier.Gain);
        model.ParameterHasChanged(MemoryTypeID.FileAdj, ParamIdentifier.TK_PARAM_GAIN);

        // TEMP1 reports slot 1, and ALL reports one event for each of slots 0 to 3, in that order.
        Assert.Equal(new[] { 1, 0, 1, 2, 3 }, slots);
    }
}
