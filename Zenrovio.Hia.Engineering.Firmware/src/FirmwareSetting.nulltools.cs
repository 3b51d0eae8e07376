using System;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Engineering.Firmware
{
  /// <summary>
  /// The central object of FirmwareSetting, used to conduct transactions from one place.
  /// </summary>
  public partial class FirmwareSetting
  {
    /// <summary>
    /// Flags indicating Setting Value is processed in either cached value, memory, or both.
    /// </summary>
    private enum FirmwareSettingSource
    {
      /// <summary>
      /// The memoryblock itself has a new value or the cached value is stale.
      /// </summary>
      Memory,

      /// <summary>
      /// The cached value contains a new value and the memory block has an old value.
      /// </summary>
      CachedValue,

      /// <summary>
      /// The memory and the cached value have the same data. 
      /// </summary>
      Both
    }

    #region FirmwareSetting settings section

    /// <summary>
    /// The FirmwareDefinition.
    /// </summary>
    public FirmwareDefinition FirmwareDefinition
    {
      get
      {
        return m_FirmwareDefinition;
      }
    }

    /// <summary>
    /// Returns the description of the parameter
    /// </summary>
    public string Description { get { return m_ParamDefinition.Description; } }

    /// <summary>
    /// The target memoryblock's TypeID
    /// </summary>
    public MemoryTypeID MemoryType
    {
      get
      {
        return m_MemoryType;
      }
    }

    /// <summary>
    /// The target memoryblock's name.
    /// </summary>
    public string MemoryName
    {
      get
      {
        return m_MemoryName;
      }
    }

    /// <summary>
    /// The parameter's Identifier.
    /// </summary>
    public ParamIdentifier ParamIdentifier
    {
      get
      {
        return m_ParamIdentifier;
      }
    }

    /// <summary>
    /// The parameter's name.
    /// </summary>
    public string ParameterName
    {
      get
      {
        return m_ParameterName;
      }
    }

    /// <summary>
    /// The parameter's channel.
    /// </summary>
    public int Channel
    {
      get
      {
        return m_Channel;
      }
    }


    /// <summary>
    /// The default value of a parameter, according to Zenrovio.Hia.Engineering.Firmware
    /// </summary>
    public double Default {  get { return ParamDefinition.Default; } }

    /// <summary>
    /// The FittingSoftware world view of the setting's value. This will update the DSP value if data is confirmed as coherent.
    /// </summary>
    public double Value
    {
      get
      {
        if (m_FirmwareDefinition != null)
        {
          // Any state other than Memory means the cache is current, so no read from the block is
          // needed.
          if (m_SourceFlag != FirmwareSettingSource.Memory)
          {
              return m_Value;
          }
          else
          {
              // Reading decodes from the block and, outside wireless memory, marks the cache as
              // matching memory.
              m_Value = GetParamValue(MemoryBlockDefinition, ParamDefinition);
          }
        }
        else
        {
            throw new EngineeringException( "Setting object has no FirmwareDefinition reference.");
        }

        return m_Value;
      }

      set
      {
          // An equal value is skipped only while the cache is valid. In the Memory state even an
          // equal value is written, so memory and cache get back in step.
          if (m_SourceFlag != FirmwareSettingSource.Memory && value == m_Value)
          {
              return;
          }
          else
          {
              if (m_FirmwareDefinition != null)
              {
                  bool abortAssignment = false;
                  if (SettingChangingEvent != null)
                  {
                      SettingChanging_EventArgs eventArgs = new SettingChanging_EventArgs(m_ParamIdentifier, Channel, m_MemoryType, value);
                      SettingChangingEvent(this, eventArgs);
                      // Any subscriber can set AbortAssignment and cancel the write. With several
                      // subscribers, the last value left in the shared args decides.
                      abortAssignment = eventArgs.AbortAssignment;
                  }
                  if (!abortAssignment)
                  {
                      m_Value = SetParamValue(MemoryBlockDefinition, ParamDefinition, value);
                      // When the block raises its own data-changed events, the changed event comes
                      // from MemoryBlockDef_MemoryBlockDataChanged instead, so it is not fired
                      // twice here.
                      if (!MemoryBlockDefinition.DataChangedEventEnable)
                      {
                          FireSettingChangedEvent();
                      }
                  }
              }
              else
              {
                  throw new EngineeringException("Setting object has no FirmwareDefinition reference.");
              }
          }
      }
    }
    public void UpdateMyMemory()
    {
        // Only a cache newer than memory is pushed. Events are suspended so this write does not
        // come back and mark the cache stale.
        if (m_SourceFlag == FirmwareSettingSource.CachedValue)
        {
            MemoryBlockDefinition.ParentCollection.SuspendMemoryBlockDataChangedEvent();
            // This is the same Suspend/Resume pair as in UpdateMyMemory. An exception here would
            // skip the Resume call.
            PackAndPushBytesWithoutUpdate(ParamDefinition, MemoryBlockDefinition, m_DspValue);
            m_SourceFlag = FirmwareSettingSource.Both;
            MemoryBlockDefinition.ParentCollection.ResumeMemoryBlockDataChangedEvent();
        }
    }

    private void PackAndPushBytesWithoutUpdate(ParamDefinition param, MemoryBlockDefinition memBlock, uint dspValue)
    {
        if (param.LeftBitShiftCount != 0)
        {
            // The value is shifted into position before masking, so the mask is in block bit
            // positions. For example, a shift of 4 and a mask of 0xF0 put the value 3 in as 0x30.
            dspValue <<= (int)param.LeftBitShiftCount;
        }

        // With a mask, the bits outside the field are kept from the current block word, so
        // parameters sharing that word are kept. A zero mask overwrites the whole word.
        if (param.BitMask != 0)
        {
            dspValue &= param.BitMask;

            uint currentBlockData = (uint)memBlock.Data(param.BlockAddress + param.BlockOffset, false);

            // mask off current data we want to keep.
            currentBlockData &= ~param.BitMask;

            // lay in the new data.
            dspValue |= currentBlockData;
        }

        memBlock.Data(param.BlockAddress + param.BlockOffset, (ulong)dspValue);
    }


    private double GetParamValue(MemoryBlockDefinition memDef, ParamDefinition paramDef)
    {
        double paramVal = 0.0;

        m_FirmwareDefinition.ParamTranslator.DSPToParam(paramDef, memDef, out paramVal);
        
        // Wireless blocks overlap, so their cache is never marked as matching memory and each read
        // goes back to the block.
        if ( !WireLessParamsWithOverlappingMemory)
        {
            m_SourceFlag = FirmwareSettingSource.Both;
        }
        return paramVal;
    }

    private double SetParamValue(MemoryBlockDefinition memDef, ParamDefinition paramDef, double newValue)
    {
        double assignedValue = 0.0;
        double closestValue = 0.0;
        uint newDsp = m_DspValue;

        if ( !paramDef.ReadOnly)
        {
            if (paramDef.IsValidValue(newValue, out closestValue))
            {
                bool quantizeWritten = false;
                // This little bit is the only way to use the cached DSP value.
                // it needs to be done in a performance relevant way.
                if (!m_FirmwareDefinition.SyncWithMemory &&
                    paramDef.DependentCount == 0 &&
                    !WireLessParamsWithOverlappingMemory)
                {
                    quantizeWritten = m_FirmwareDefinition.ParamTranslator.Quantize(
                        paramDef, memDef, closestValue, out assignedValue, out newDsp);

                    if (quantizeWritten)
                    {
                        // The cache now holds the newer value and memory is written later by
                        // UpdateMyMemory. The changed event fires here, and the Value setter may
                        // fire it again after this path.
                        m_DspValue = newDsp;
                        m_Value = assignedValue;
                        // the cached value is newer than the memory block.
                        m_SourceFlag = FirmwareSettingSource.CachedValue;
                        FireSettingChangedEvent();
                    }
                }

                if (!quantizeWritten)
                {
                    // Otherwise the definition writes memory directly, using the nearest valid
                    // value from IsValidValue.
                    assignedValue = m_FirmwareDefinition.AssignValue(paramDef, memDef, closestValue);
                    if (!WireLessParamsWithOverlappingMemory)
                    {
                        m_SourceFlag = FirmwareSettingSource.Both;
                    }                   
                }
            }
            else
            {
              // The exception carries the limit that was passed: the max when the value was too
              // high, otherwise the min.
              OutOfBoundsException toThrow = new OutOfBoundsException(string.Format(CultureInfo.InvariantCulture, "FirmwareSetting.SetParamValue: Value out of Bounds.  The {5}.{0}[{4}] parameter is being set to {1} but the range is {2} to {3}.",
                paramDef.ParameterIdentifier, newValue, paramDef.MinValue, paramDef.MaxValue, paramDef.Channel, memDef.MemoryName),
                paramDef.ParameterIdentifier, newValue > paramDef.MaxValue, newValue > paramDef.MaxValue ? paramDef.MaxValue : paramDef.MinValue);

              throw toThrow;
            }
        }
        else
        {
            throw new WriteToReadOnlyException("FirmwareSetting.SetParamValue: ", paramDef.ParameterIdentifier);
        }

        return assignedValue;
    }

    /// <summary>
    /// Tells if a memory block overlaps so that the sender can rectify it's behavior.
    /// </summary>
    public bool WireLessParamsWithOverlappingMemory
    {
        get
        {
            // The DSP and CIC wireless parameter blocks are the ones treated as overlapping
            // throughout this class.
            return MemoryType == MemoryTypeID.WirelessParams_DSP || MemoryType == MemoryTypeID.WirelessParams_CIC;
        }
    }

    /// <summary>
    /// States the landscape's parameter range
    /// </summary>
    /// <returns>One value that indicates the maximum possible for the setting.</returns>
    public double MaxValue
    {
        get
        {
          if (ParamDefinition != null)
          {
            return ParamDefinition.MaxValue;
          }
          else if (m_FirmwareDefinition != null)
          {
            // Without its own parameter definition, the limit comes from the firmware definition's
            // parameter set for this memory type.
            ParamMap pm = m_FirmwareDefinition.PlatformMap.Find(MemoryType);
            if (pm != null)
            {
              return m_FirmwareDefinition.GetParameterMaxValue(pm.ParamSetName, m_ParameterName, this.Channel);
            }
            else
            {
              throw new EngineeringException("Setting object's FirmwareDefinition has no Memory Block reference.");
            }
          }
          else
          {
            throw new EngineeringException("Setting object has no FirmwareDefinition reference.");
          }

        }
    }

    /// <summary>
    /// States the landscape's parameter range
    /// </summary>
    /// <returns>One value that indicates the minimal for the setting.</returns>
    public double MinValue
    {
        get
        {
        if (ParamDefinition != null)
        {
            return ParamDefinition.MinValue;
        }
        else if (m_FirmwareDefinition != null)
        {
            ParamMap pm = m_FirmwareDefinition.PlatformMap.Find(MemoryType);
            if (pm != null)
            {
                return m_FirmwareDefinition.GetParameterMinValue(pm.ParamSetName, m_ParameterName, this.Channel);
            }
            else
            {
                throw new EngineeringException("Setting object's FirmwareDefinition has no Memory Block reference.");
            }
        }
        else
        {
            throw new EngineeringException("Setting object has no FirmwareDefinition reference.");
        }
        }
    }

    #endregion

    /// <summary>
    /// Setter/Getter of the ParameterDefintion for this setting object.
    /// </summary>
    public ParamDefinition ParamDefinition
    {
        get
        {
            return m_ParamDefinition;
        }

        set
        {    
            m_ParamDefinition = value;
        }
    }

    /// <summary>
    /// Setter/Getter of the MemoryBlockDefintion for this setting object.
    /// </summary>
    public MemoryBlockDefinition MemoryBlockDefinition
    {
        get
        {
            return m_MemoryBlockDef;
        }
        set
        {
            m_MemoryBlockDef = value;
        }
    }

    /// <summary>
    /// Tells if it has been changed from the last time memory was checked.
    /// </summary>
    /// <returns>Flat that shows if the value has been changed</returns>
    public bool IsValueModified
    {
        get
        {
            // The dirty state comes from the block at this setting's address, not from the cache
            // flag, so a value that is only cached does not count as modified.
            return MemoryBlockDefinition.IsLocationDirty((uint)m_ParameterAddress);
        }
    }


    /// <summary>
    /// This event will fire if this setting has been changed - in other words, when the
    /// value of this setting is changed, and you need to know, hook into this event.
    /// </summary> 
    public event SettingChanged_EventHandler SettingChangedEvent;

    private void FireSettingChangedEvent()
    {
        // If anyone is listening, let them know that this setting has been changed..
        if (SettingChangedEvent != null)
        {
            // Reading Value here may refresh it from memory when the cache is stale. The event
            // then carries the current memory value, not the one that was written.
            SettingChanged_EventArgs eventArgs = new SettingChanged_EventArgs(m_ParamIdentifier, this.Channel, m_MemoryType, this.Value);

            SettingChangedEvent( this, eventArgs);
        }
    }

    /// <summary>
    /// This event will fire if this setting's getting it's value changed.
    /// </summary> 
    public event SettingChanging_EventHandler SettingChangingEvent;

    private void MemoryBlockDef_MemoryBlockDataChanged(object sender, MemoryBlockDataChangedEventArgs e)
    {
      // The handler was registered for this address, but the range is checked again before the
      // cache is dropped.
      if (e.IsInRange( m_ParameterAddress))
      {
        m_SourceFlag = FirmwareSettingSource.Memory;
        FireSettingChangedEvent();
      }
    }
  }
}
