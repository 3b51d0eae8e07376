/*
 * Gathers the inputs a Tesla model computation reads: frequency-response surfaces from the
 * instrument's model data, and firmware parameters that the base class stores per memory and
 * channel. The parameter-values constructor works out which memories exist and registers a fixed
 * list of parameters, some for BASE only and some with value transforms. The instrument
 * constructor then loads the surfaces and subscribes to ModelChanged, so that FetchModelData
 * reloads them. Getters read parameters for _currentMemory, and SystemSaturation, OCLThreshold and
 * VolumeControlGain combine parameters with surfaces; ForceRefresh, OCLPlusOffset and
 * AutoAccOffsets need the instrument, which only the instrument constructor stores.
 */
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware;
using ParameterEnum = Zenrovio.Hia.Engineering.Firmware.ParamIdentifier;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument.Model.Common;
using Zenrovio.Hia.Engineering.Instrument.Tatra;
using Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated;

namespace Zenrovio.Hia.Engineering.Instrument.Tesla.Accelerated
{
  public sealed class TeslaModelParameters : ModelParametersBase
  {
    public delegate Broadband100Stimulus FinerFrequencyResponseUpdate(TeslaModelParameters sender);

    /// <summary>
    /// When the parameter has a registered transform and useTransform is true, the raw value is
    /// handed on through param_settingChangedEvent and is not written here; otherwise it goes
    /// straight into _paramValues exactly as given, with no transform applied.
    /// </summary>
    internal void Set(ParamIdentifier paramIdentifier, MemoryTypeID memoryTypeId, int channel, float value, bool useTransform = true)
    {
      if (_paramTransforms.ContainsKey(paramIdentifier) && useTransform)
      {
        param_settingChangedEvent(this, new SettingChanged_EventArgs(paramIdentifier, channel, memoryTypeId, value));
      }
      else
      {
        _paramValues[paramIdentifier][memoryTypeId][channel] = value;
      }
    }

    internal float CalibrationAdjustment { get; set; }

    private readonly EngineeringInstrument _instrument;
    private Broadband100Stimulus _microphoneSensitivity;
    public Broadband100Stimulus MicrophoneSensitivity
    {
      get
      {
        return _microphoneSensitivity;
      }
    }

    private Broadband100Stimulus _receiverSensitivity;
    public Broadband100Stimulus ReceiverSensitivity
    {
      get
      {
        //
        // Include the HearClear2 values in the receiver sensitivity if they exist. 
        // Writing this code so that if the HearClear2 surface is not available then 
        //  the unmodified receiver sensitivity values are returned. 
        // Done so that existing TSTs do not need to change to use the new version of the TK function.
        //
        if (_hearClear2 == Broadband100Stimulus.Default)
        {
          return _receiverSensitivity;
        }
        return _hearClear2 + _receiverSensitivity;
      }
    }

    private Broadband100Stimulus _systemSaturation;
    private Broadband100Stimulus _systemSaturationOCLPlus;
    /// <summary>
    /// The OCL-plus surface is returned whenever a nonzero OCL-plus offset applies; output-referred
    /// devices have an offset of 0 and so always get _systemSaturation, and when the model data has
    /// no OCL-plus surface both fields are loaded from the base saturation surface.
    /// </summary>
    public Broadband100Stimulus SystemSaturation
    {
      get
      {
        if (OCLPlusOffset == 0)
        {
          return _systemSaturation;
        }
        return _systemSaturationOCLPlus;
      }
    }

    private Broadband100Stimulus _acousticPlumbingItemGain;
    public Broadband100Stimulus AcousticPlumbingItemGain
    {
      get
      {
        return _acousticPlumbingItemGain;
      }
    }

    private Broadband100Stimulus _hearClear2;
    public Broadband100Stimulus HearClear2
    {
      get
      {
        return _hearClear2;
      }
    }

    /// <summary>
    /// The instrument constructor defaults this to true, while the parameter-values constructor
    /// leaves it false.
    /// </summary>
    private bool _limitToSaturation;
    public bool LimitToSaturation
    {
      get { return _limitToSaturation; }
      set { _limitToSaturation = value; }
    }

    private bool _modelExpansion;
    public bool ModelExpansion
    {
      get
      {
        return _modelExpansion;
      }
      set
      {
        _modelExpansion = value;
      }
    }

    private Broadband100Stimulus _hybridInputResponse;
    public Broadband100Stimulus HybridInputResponse
    {
      get
      {
        return _hybridInputResponse;
      }
    }

    private double _preAmpGain;
    public double PreAmpGain
    {
      get
      {
        return _preAmpGain;
      }
    }

    private double _decimationFilterGain;
    public double DecimationFilterGain
    {
      get
      {
        return _decimationFilterGain;
      }
    }

    private Broadband100Stimulus _hybridOutputResponse;
    public Broadband100Stimulus HybridOutputResponse
    {
      get
      {
        return _hybridOutputResponse;
      }
    }

    /// <summary>
    /// Set once in the constructor from whether either streaming volume-control position parameter
    /// exists in BASE channel 0; VolumeControlGain uses it to choose its taper table.
    /// </summary>
    public bool StreamingVolumeControlPositionParameterExists { get; private set; }

    /// <summary>
    /// The TK and GTK getters read _currentMemory, so they follow the selected memory; each is
    /// registered for every existing memory in the constructor.
    /// </summary>
    public Broadband24Stimulus TK1
    {
      get
      {
        return Get<Broadband24Stimulus>(ParameterEnum.ProWH_RS_Limiting_Algmt1_Int_STxx, _currentMemory);
      }
    }

    public Broadband24Stimulus TK2
    {
      get
      {
        return Get<Broadband24Stimulus>(ParameterEnum.ProWH_RS_Limiting_Algmt2_Int_STxx, _currentMemory);
      }
    }

    public Broadband24Stimulus TK3
    {
      get
      {
        return Get<Broadband24Stimulus>(ParameterEnum.ProWH_RS_Limiting_Algmt3_Int_STxx, _currentMemory);
      }
    }

    public Broadband24Stimulus GTK1
    {
      get
      {
        return Get<Broadband24Stimulus>(ParameterEnum.GRD_RS_Limiting_Algmt1_Int_STxx, _currentMemory);
      }
    }

    public Broadband24Stimulus GTK2
    {
      get
      {
        return Get<Broadband24Stimulus>(ParameterEnum.GRD_RS_Limiting_Algmt2_Int_STxx, _currentMemory);
      }
    }

    public Broadband24Stimulus GTK3
    {
      get
      {
        return Get<Broadband24Stimulus>(ParameterEnum.GRD_RS_Limiting_Algmt3_Int_STxx, _currentMemory);
      }
    }

    /// <summary>
    /// Without model expansion this returns the static field declared below, a default-constructed
    /// Broadband24Stimulus that is separate from the TeslaConstants default passed when the
    /// parameter is registered.
    /// </summary>
    public Broadband24Stimulus ER
    {
      get
      {
        if (!_modelExpansion)
        {
          return SlopeOfExpansionDefault;
        }
        return Get<Broadband24Stimulus>(ParameterEnum.ProWH_Slope_OF_Expansion_RS_Limiting_Int_DxBxx, _currentMemory);
      }
    }

    public Broadband24Stimulus CR3
    {
      get
      {
        return Get<Broadband24Stimulus>(ParameterEnum.ProWH_SlopeOfCompression_RS_Limiting_Int_DxBxx, _currentMemory);
      }
    }

    /// <summary>
    /// Registered and read for BASE only, so it does not change with the selected memory.
    /// </summary>
    public Broadband24Stimulus FOGShaping
    {
      get
      {
        return Get<Broadband24Stimulus>(ParameterEnum.FOG_Shaping_Final_Int_DxBxx, MemoryTypeID.BASE);
      }
    }

    /// <summary>
    /// The table index sits as a float in element 0; the int cast truncates it before it becomes
    /// the enum, so a stored 2.0 gives table 2.
    /// </summary>
    public IndexForVolumeControlTable VolumeControlTableType
    {
      get
      {
        return (IndexForVolumeControlTable)(int)Get<PuretoneTo10KHzStimulus>(ParameterEnum.Audio_Control_Auto_Index_ST_AC_DxBxx, MemoryTypeID.BASE)[0];
      }
    }

    /// <summary>
    /// Element 0 of the current memory's volume-control parameter, truncated toward zero;
    /// VolumeControlGain uses it as an offset into a taper table.
    /// </summary>
    public int VolumeControlPosition
    {
      get
      {
        return (int)Get<PuretoneTo10KHzStimulus>(ParameterEnum.Volume_Control_DC_AC_STAT_Var_DxBx, _currentMemory)[0];
      }
    }

    private static readonly Broadband24Stimulus SlopeOfExpansionDefault = new Broadband24Stimulus();

    /// <summary>
    /// Adds OCLPlusOffset to the current memory's output-control limiting values, so
    /// output-referred devices, whose offset is 0, get the firmware values unchanged.
    /// </summary>
    public Broadband24Stimulus OCLThreshold
    {
      get
      {
        return Get<Broadband24Stimulus>(ParameterEnum.ST_AC_Output_Control_Limiting_Int_STxx, _currentMemory) + OCLPlusOffset;
      }
    }

    /// <summary>
    /// Output-referred devices never get an offset; for every other device this asks _instrument
    /// for the applied OCL-plus offset.
    /// </summary>
    public float OCLPlusOffset
    {
      get
      {
        if (IsOutputReferredOCLDevice == false)
        {
          return (float)_instrument.GetAppliedOCLPlusOffset();
        }
        return 0;
      }
    }

    /// <summary>
    /// Output-referred devices are never wide band; any other device is wide band unless the
    /// bandwidth parameter is registered and its BASE value is exactly 1, so a value of 1 gives
    /// false and a value of 0 gives true.
    /// </summary>
    public bool IsWideBandDevice
    {
      get
      {
        if (IsOutputReferredOCLDevice)
        {
          return false;
        }
        return !_paramValues.ContainsKey(ParameterEnum.FORIS_Bandwidth_In_Use_DxBxx) ||
        Get<PuretoneStimulus>(ParameterEnum.FORIS_Bandwidth_In_Use_DxBxx, MemoryTypeID.BASE).Value != 1;
      }
    }

    /// <summary>
    /// True only when the equalization status parameter is present in _paramValues and equals
    /// exactly 1 for the current memory; the ContainsKey check keeps Get from running for a
    /// parameter that was never stored.
    /// </summary>
    public bool IsOutputReferredOCLDevice
    {
      get
      {
        return _paramValues.ContainsKey(ParameterEnum.OCL_Input_KEMAR_Level_Equalization_Status_All) &&
               Get<PuretoneStimulus>(ParameterEnum.OCL_Input_KEMAR_Level_Equalization_Status_All, _currentMemory).Value == 1;
      }
    }

    /// <summary>
    /// Subscribed in the instrument constructor; reloads every surface and gain from the
    /// instrument's current model data.
    /// </summary>
    private void ModelData_ModelChanged(object sender, ModelDataChangedEventArgs e)
    {
      FetchModelData(_instrument.Model.ModelData);
    }

    /// <summary>
    /// Uses the same fallbacks as the instrument constructor, but calls Copy on the existing fields
    /// instead of assigning new objects to them.
    /// </summary>
    private void FetchModelData(ModelData modelData)
    {
      _hybridInputResponse.Copy(modelData.GetBroadband100Values(ModelDataComponent.HybridInputResponse));
      _hybridOutputResponse.Copy(modelData.GetBroadband100Values(ModelDataComponent.HybridOutputResponse));
      _microphoneSensitivity.Copy(modelData.GetBroadband100Values(ModelDataComponent.MicrophoneSensitivity));
      _receiverSensitivity.Copy(modelData.GetBroadband100Values(ModelDataComponent.ReceiverSensitivity));
      _systemSaturation.Copy(modelData.GetBroadband100Values(ModelDataComponent.SystemSaturation));
      // When the OCL-plus surface is absent, the base saturation surface is used instead, so
      // SystemSaturation yields the same values whatever the offset is.
      _systemSaturationOCLPlus.Copy(
        modelData.Contains(ModelDataComponent.SystemSaturationOCLPlus)
        ? modelData.GetBroadband100Values(ModelDataComponent.SystemSaturationOCLPlus)
        : modelData.GetBroadband100Values(ModelDataComponent.SystemSaturation));
      _acousticPlumbingItemGain.Copy(
        modelData.Contains(ModelDataComponent.AcousticPlumbingItemGain)
        ? modelData.GetBroadband100Values(ModelDataComponent.AcousticPlumbingItemGain)
        : Broadband100Stimulus.Default);
      // When this stays equal to Broadband100Stimulus.Default, ReceiverSensitivity returns the
      // receiver surface on its own.
      _hearClear2.Copy(
        modelData.Contains(ModelDataComponent.ItemHearClear2)
        ? modelData.GetBroadband100Values(ModelDataComponent.ItemHearClear2)
        : Broadband100Stimulus.Default);
      _preAmpGain = InitializePreAmpGain(modelData);
      _decimationFilterGain = InitializeDecimationFilterGain(modelData);
    }

    /// <summary>
    /// Uses the fixed 22.2222 when the model data has no decimation filter gain component.
    /// </summary>
    private static double InitializeDecimationFilterGain(ModelData modelData)
    {
      if (!modelData.Contains(ModelDataComponent.DecimationFilterGain))
      {
        return 22.2222;
      }
      return modelData.GetValue(ModelDataComponent.DecimationFilterGain);
    }

    /// <summary>
    /// Uses the fixed -1.111 when the model data has no pre-amp gain component.
    /// </summary>
    private static double InitializePreAmpGain(ModelData modelData)
    {
      if (!modelData.Contains(ModelDataComponent.PreAmpGain))
      {
        return -1.111;
      }
      return modelData.GetValue(ModelDataComponent.PreAmpGain);
    }

    /// <summary>
    /// Reads every registered parameter again from _instrument, for each memory and channel,
    /// applies that memory's transform when one is set, and writes the result directly, bypassing
    /// Set and the settings-changed event. It expects each parameter in _paramValues to have a
    /// _paramTransforms entry for each of its memories.
    /// </summary>
    public void ForceRefresh()
    {
      foreach (ParamIdentifier paramIdentifier in _paramValues.Keys)
      {
        foreach (MemoryTypeID memoryTypeId in _paramValues[paramIdentifier].Keys)
        {
          for (int channel = 0; channel < _paramValues[paramIdentifier][memoryTypeId].Length; ++channel)
          {
            float value = (float)_instrument.GetParamValue(memoryTypeId, paramIdentifier, channel);
            if (_paramTransforms[paramIdentifier][memoryTypeId] != null)
            {
              value = _paramTransforms[paramIdentifier][memoryTypeId](value);
            }
            _paramValues[paramIdentifier][memoryTypeId][channel] = value;
          }
        }
      }
    }

    /// <summary>
    /// Used on its own, this leaves _instrument null and sets only the two hybrid surfaces.
    /// </summary>
    public TeslaModelParameters(IParameterValues paramValues, Broadband100Stimulus hybridInputResponse, Broadband100Stimulus hybridOutputResponse, bool modelExpansion = false, int maxMemories = 6)
    {
      _hybridInputResponse = hybridInputResponse;
      _hybridOutputResponse = hybridOutputResponse;
      _modelExpansion = modelExpansion;

      MemoryTypeIDSet memoryTypeIDSet = new MemoryTypeIDSet();
      // Tries memory indexes 0 to maxMemories-1 (0 to 5 by default), and each memory whose block
      // exists in the firmware data joins the set; a maxMemories of 0 gives an empty set, and a
      // negative value makes Enumerable.Range throw ArgumentOutOfRangeException.
      foreach (int memoryIndex in Enumerable.Range(0, maxMemories))
      {
        MemoryTypeID memoryTypeID = GetMemory(memoryIndex);
        if (paramValues.FirmwareData.MemoryBlockExists(memoryTypeID))
        {
          memoryTypeIDSet &= memoryTypeID;
        }
      }

      // It is possible to have all of the control algorithms disabled making it 
      //  impossible to select a volume control position from those algorithms. 
      // When this is true then the digital ganged volume control mechanism needs 
      //  to be used. 
      StreamingVolumeControlPositionParameterExists =
        paramValues.FirmwareData.ParamExists(MemoryTypeID.BASE, ParameterEnum.AC_VC_Streaming_Min_Position_Val_All, 0) ||
        paramValues.FirmwareData.ParamExists(MemoryTypeID.BASE, ParameterEnum.AC_VC_Streaming_Max_Position_Val_All, 0);

      //
      // Register parameters that use firmware data
      //
      RegisterForSettingChanges<Broadband24Stimulus>(paramValues,
                                                     ParameterEnum.FOG_Shaping_Final_Int_DxBxx,
                                                     MemoryTypeID.BASE);

      // The limiting parameters are registered for every memory in the set, so their getters can
      // read whichever memory is selected.
      RegisterForSettingChanges<Broadband24Stimulus>(paramValues,
                                                     ParameterEnum.ProWH_RS_Limiting_Algmt1_Int_STxx,
                                                     memoryTypeIDSet);

      RegisterForSettingChanges<Broadband24Stimulus>(paramValues,
                                                     ParameterEnum.ProWH_RS_Limiting_Algmt2_Int_STxx,
                                                     memoryTypeIDSet);

      RegisterForSettingChanges<Broadband24Stimulus>(paramValues,
                                                     ParameterEnum.ProWH_RS_Limiting_Algmt3_Int_STxx,
                                                     memoryTypeIDSet);

      RegisterForSettingChanges<Broadband24Stimulus>(paramValues,
                                                     ParameterEnum.GRD_RS_Limiting_Algmt1_Int_STxx,
                                                     memoryTypeIDSet);

      RegisterForSettingChanges<Broadband24Stimulus>(paramValues,
                                                     ParameterEnum.GRD_RS_Limiting_Algmt2_Int_STxx,
                                                     memoryTypeIDSet);

      RegisterForSettingChanges<Broadband24Stimulus>(paramValues,
                                                     ParameterEnum.GRD_RS_Limiting_Algmt3_Int_STxx,
                                                     memoryTypeIDSet);

      // The transform clamps the raw value to the range 0.00775 to 1 and returns 1/raw - 1: a raw
      // 0.5 gives 1, a raw 1 gives 0, and a raw 0 is clamped and gives about 128.03.
      RegisterForSettingChanges<Broadband24Stimulus>(paramValues,
                                                     ParameterEnum.ProWH_Slope_OF_Expansion_RS_Limiting_Int_DxBxx,
                                                     memoryTypeIDSet,
                                                     TeslaConstants.SlopeOfExpansionDefault,
                                                     raw => 1 / HelperExtensions.Clamp(raw, 0.00775f, 1.0f) - 1);

      // Here the clamp range is 1 to 10, so results run from 0 down to -0.9: a raw 2 gives -0.5, a
      // raw 10 gives -0.9, and a raw 0.5 is raised to 1 and gives 0.
      RegisterForSettingChanges<Broadband24Stimulus>(paramValues,
                                                     ParameterEnum.ProWH_SlopeOfCompression_RS_Limiting_Int_DxBxx,
                                                     memoryTypeIDSet,
                                                     TeslaConstants.SlopeOfCompressionDefault,
                                                     raw => 1 / HelperExtensions.Clamp(raw, 1.0f, 10.0f) - 1);

      // BASE-only registration matches VolumeControlTableType, which reads BASE, while the
      // position parameter below is registered per memory because VolumeControlPosition reads the
      // current memory.
      RegisterForSettingChanges<PuretoneTo10KHzStimulus>(paramValues,
                                                         ParameterEnum.Audio_Control_Auto_Index_ST_AC_DxBxx,
                                                         MemoryTypeID.BASE);

      RegisterForSettingChanges<PuretoneTo10KHzStimulus>(paramValues,
                                                         ParameterEnum.Volume_Control_DC_AC_STAT_Var_DxBx,
                                                         memoryTypeIDSet);

      RegisterForSettingChanges<Broadband24Stimulus>(paramValues,
                                                     ParameterEnum.ST_AC_Output_Control_Limiting_Int_STxx,
                                                     memoryTypeIDSet);


      // Registered for BASE only because IsWideBandDevice reads it from BASE; the status flag
      // below is registered per memory because IsOutputReferredOCLDevice reads the current memory.
      RegisterForSettingChanges<PuretoneStimulus>(paramValues,
                                                 ParameterEnum.FORIS_Bandwidth_In_Use_DxBxx,
                                                 MemoryTypeID.BASE);

      RegisterForSettingChanges<PuretoneStimulus>(paramValues,
                                                 ParameterEnum.OCL_Input_KEMAR_Level_Equalization_Status_All,
                                                 memoryTypeIDSet);
    }


    /// <summary>
    /// Runs the parameter-values constructor first with the instrument's parameter values and
    /// hybrid responses, then keeps the instrument and loads the remaining surfaces and gains from
    /// its model data.
    /// </summary>
    public TeslaModelParameters(EngineeringInstrument instrument, bool limitToSaturation = true, bool modelExpansion = false, int maxMemories = 6)
      : this(instrument.ParamValues,
             instrument.GetBroadband100Values(ModelDataComponent.HybridInputResponse),
             instrument.GetBroadband100Values(ModelDataComponent.HybridOutputResponse),
             modelExpansion,
             maxMemories)
    {
      CalibrationAdjustment = 0.0f;
      // The ModelChanged subscription that follows keeps this object referenced from the model
      // data for as long as the handler stays attached.
      _instrument = instrument;
      //
      // Register for model changes
      //
      _instrument.Model.ModelData.ModelChanged += ModelData_ModelChanged;
      _limitToSaturation = limitToSaturation;

      _microphoneSensitivity = instrument.GetBroadband100Values(ModelDataComponent.MicrophoneSensitivity);
      _receiverSensitivity = instrument.GetBroadband100Values(ModelDataComponent.ReceiverSensitivity);
      _systemSaturation = instrument.GetBroadband100Values(ModelDataComponent.SystemSaturation);
      _systemSaturationOCLPlus =
        instrument.Model.ModelData.Contains(ModelDataComponent.SystemSaturationOCLPlus)
        ? instrument.GetBroadband100Values(ModelDataComponent.SystemSaturationOCLPlus)
        : instrument.GetBroadband100Values(ModelDataComponent.SystemSaturation);
      // Broadband100Stimulus.Default serves as the fallback when the model data lacks the
      // component.
      _acousticPlumbingItemGain =
        instrument.Model.ModelData.Contains(ModelDataComponent.AcousticPlumbingItemGain)
        ? instrument.GetBroadband100Values(ModelDataComponent.AcousticPlumbingItemGain)
        : Broadband100Stimulus.Default;

      _hearClear2 =
        instrument.Model.ModelData.Contains(ModelDataComponent.ItemHearClear2)
        ? instrument.GetBroadband100Values(ModelDataComponent.ItemHearClear2)
        : Broadband100Stimulus.Default;
      _preAmpGain = InitializePreAmpGain(instrument.Model.ModelData);
      _decimationFilterGain = InitializeDecimationFilterGain(instrument.Model.ModelData);
      _systemSaturationOCLPlus =
        instrument.Model.ModelData.Contains(ModelDataComponent.SystemSaturationOCLPlus)
        ? instrument.GetBroadband100Values(ModelDataComponent.SystemSaturationOCLPlus)
        : instrument.GetBroadband100Values(ModelDataComponent.SystemSaturation);
    }

    /// <summary>
    /// Returns null when there is no instrument or when the instrument has no GetAutoAccOffsets
    /// delegate; otherwise returns the delegate's array.
    /// </summary>
    public float[] AutoAccOffsets
    {
      get
      {
        if (_instrument != null)
        {
          if (_instrument.GetAutoAccOffsets != null)
          {
            return _instrument.GetAutoAccOffsets();
          }
        }

        return null;
      }
    }

    /// <summary>
    /// An array shorter than 24 is padded with zeros, so 16 offsets fill indices 0 to 15 and leave
    /// 16 to 23 at 0; a longer array passes through unchanged, and a null array gives null. Each
    /// read builds a new stimulus.
    /// </summary>
    public Broadband24Stimulus AutoAccOffsetsBBS
    {
      get
      {
        float[] aaOffsets = AutoAccOffsets;

        if (aaOffsets != null)
        {
          if (aaOffsets.Length < 24)
          {
            float[] paddedOffsets = new float[24];
            for (int i = 0; i < paddedOffsets.Length; i++)
            {
              paddedOffsets[i] = i < aaOffsets.Length ? aaOffsets[i] : 0;
            }

            aaOffsets = paddedOffsets;
          }

          return new Broadband24Stimulus(aaOffsets);
        }

        return null;
      }
    }

    public float VolumeControlGain
    {
      get
      {
        // Both branches below replace the NaN start value. The standard path indexes a flat taper
        // array in rows of 42 entries, one row per table type, so table 2 at position 10 reads
        // entry 2*42+10 = 94; the streaming path indexes its own taper by position alone.
        float volumeControlGain = float.NaN;
        //
        // See if the streaming volume control mechanism should be used
        //  
        if (StreamingVolumeControlPositionParameterExists == false)
        {
          //
          // 5/25/2017: Made a semi-critical fix to the VC_compensation 
          // computation here.Some infrastructure recent released (ie 
          // spreadsheets） isn't adopted this new computation.This fix
          // will be adopted by both flows in future.
          //

          //
          // This tesla model is a little atypical in that the VC seems to be directly factored in
          //    to the calculated DSP values. When the VC changes the model parameters need to be 
          //    updated.
          //

          //
          // Its OK to use the native volume control mechanism that is in most other Zenrovio devices.
          //
          volumeControlGain = TeslaConstants.VolumeControlTapers[((int)VolumeControlTableType * 42) + VolumeControlPosition];
        }
        else
        {
          //
          // Solo flow specific volume control mechanism. Need more gain headroom in order 
          //   to be able to accurately set all psOALs possible in the model.
          //
          volumeControlGain = TeslaConstants.ExpandedDigitalVolumeControlTaper[VolumeControlPosition];
        }

        return volumeControlGain;
      }
    }

  }
}
