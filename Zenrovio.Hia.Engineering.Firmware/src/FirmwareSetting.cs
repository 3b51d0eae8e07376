using System;
using System.Text;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia;
using System.Globalization;
using System.Reflection;

namespace Zenrovio.Hia.Engineering.Firmware
{
  /// <summary>
  /// The central object of FirmwareSetting, used to conduct transactions from one place.
  /// </summary>
  [Obfuscation(Exclude=true, ApplyToMembers=true)]
  public partial class FirmwareSetting : IParameterSetting, IMemoryBlockUpdater
  {
    private uint m_DspValue;
    private FirmwareDefinition m_FirmwareDefinition;
    private MemoryTypeID m_MemoryType;
    private string m_MemoryName;
    private MemoryBlockDefinition m_MemoryBlockDef;
    private ParamIdentifier m_ParamIdentifier;
    private string m_ParameterName;
    private ParamDefinition m_ParamDefinition;
    private int m_Channel;
    private int m_ParameterAddress;
    private double m_Value;
    private FirmwareSettingSource m_SourceFlag;

    /// <summary>
    /// Creates a new FirmwareSetting object and intializes it's common values.
    /// </summary>
    /// <param name="firmwareDef">FirmwarDefinition to use</param>
    /// <param name="memoryType">Target memory's TypeID </param>
    /// <param name="paramId">Parameter Identifier</param>
    /// <param name="paramType">Parameter type used for complex parameters</param>
    /// <param name="channel">Channel to use (zero indexed)</param>
    public FirmwareSetting( FirmwareDefinition firmwareDef, MemoryTypeID memoryType, ParamIdentifier paramId, int paramType, int channel)
    {
        m_ParamIdentifier = paramId;
        m_MemoryType = memoryType;
        string location = MemoryBlockDefinition.GetMemoryTypeName( memoryType);
        string identifier;
        // For the Gen2 accelerometer complex parameter, the name comes from paramType, cast to a
        // ParamIdentifier, rather than from paramId.
        if (paramId == ParamIdentifier.ComplexParameter_Gen2Accelerometer)
        {
            identifier = ParamDefinition.GetParameterTypeName((ParamIdentifier)paramType);
        }
        else
        {
            identifier = ParamDefinition.GetParameterTypeName(paramId);
        }
        CommonConstructor(firmwareDef, location, identifier, channel);
    }

    /// <summary>
    /// Creates a new FirmwareSetting object and intializes it's common values.
    /// </summary>
    /// <param name="firmwareDef">FirmwarDefinition to use</param>
    /// <param name="memoryName">Target memory's name/type</param>
    /// <param name="paramName">Parameter Identifier</param>
    /// <param name="channel">Channel to use (zero indexed)</param>
    public FirmwareSetting(FirmwareDefinition firmwareDef, string memoryName, string paramName, int channel)
    {
        // The indexer throws on a memory or parameter name the string maps do not hold, so the
        // object is never built from an unknown name.
        m_MemoryType = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[memoryName];
        m_ParamIdentifier = (ParamIdentifier)ParamIdentifierStrings.Instance.StringToEnumMap[paramName];
        CommonConstructor( firmwareDef, memoryName, paramName, channel);
    }

    private void CommonConstructor(FirmwareDefinition firmwareDef, string memoryType, string paramId, int channel)
    {
        m_FirmwareDefinition = firmwareDef;
        m_MemoryName = memoryType;
        m_ParameterName = paramId;
        m_Channel = channel;
        m_SourceFlag = FirmwareSettingSource.Memory;
        m_Value = 0.0;
        m_DspValue = 0;

        // Without a FirmwareDefinition the setting keeps no block or parameter definition, and
        // Value then throws.
        if (FirmwareDefinition != null)
        {
            m_MemoryBlockDef = FirmwareDefinition.MemoryBlocks.Find(memoryType);
            m_ParamDefinition = FirmwareDefinition.GetParameterDefinition(memoryType, paramId, m_Channel);
            // The absolute address is block address plus offset; for example 0x100 + 0x04 gives
            // 0x104. The unchecked cast lets a uint sum above int.MaxValue wrap to a negative int
            // instead of throwing. The uint cast below turns it back into the same bits.
            m_ParameterAddress = unchecked((int)(m_ParamDefinition.BlockAddress + m_ParamDefinition.BlockOffset));

            if (m_MemoryBlockDef != null)
            {
                // The setting registers itself as the block's updater at its address, and
                // subscribes only to changes at that address, so a write from elsewhere marks its
                // cache stale.
                m_MemoryBlockDef.SetMemoryBlockUpdater((uint)m_ParameterAddress, this);
                m_MemoryBlockDef.ChildMemoryBlockDataChanged[m_ParameterAddress] += new MemoryBlockDataChangedEventHandler(MemoryBlockDef_MemoryBlockDataChanged);
            }
        }

    }

    /// <summary>
    /// Creates a new FirmwareSetting object and intializes it's common values.
    /// </summary>
    /// <param name="firmwareDef">FirmwarDefinition to use</param>
    /// <param name="memDef">MemoryBlockDefintion to use</param>
    /// <param name="paramDef">ParamDefinition to use</param>
    public FirmwareSetting( FirmwareDefinition firmwareDef, MemoryBlockDefinition memDef, ParamDefinition paramDef)
    {
      m_FirmwareDefinition = firmwareDef;
      m_MemoryBlockDef = memDef;
      m_MemoryName = memDef.MemoryName;
      m_MemoryType = memDef.MemoryType;
      m_ParamDefinition = paramDef;
      m_ParameterName = paramDef.ParameterName;
      m_ParamIdentifier = paramDef.ParameterIdentifier;
      m_Channel = (int)paramDef.Channel;
      // This matches the address rule in CommonConstructor, so both constructors register at the
      // same address.
      m_ParameterAddress = unchecked((int)( m_ParamDefinition.BlockAddress + m_ParamDefinition.BlockOffset ) );
      m_SourceFlag = FirmwareSettingSource.Memory;
      m_Value = 0.0;
      m_DspValue = 0;

      if (m_MemoryBlockDef != null)
      {
        m_MemoryBlockDef.SetMemoryBlockUpdater( (uint)m_ParameterAddress, this);
        m_MemoryBlockDef.ChildMemoryBlockDataChanged[ m_ParameterAddress ] += new MemoryBlockDataChangedEventHandler( MemoryBlockDef_MemoryBlockDataChanged);
      }
    }

    /// <summary>
    /// Finds out if an entry checks against the parameter definition's restrictions.
    /// </summary>
    /// <param name="newValue">Value to check</param>
    /// <returns>True if the value is valid for the parameter.</returns>
    public bool IsValidValue(double newValue)
    {
        return ParamDefinition.IsValidValue(newValue);
    }

    /// <summary>
    /// Finds out if a FirmwareSetting is ReadOnly.
    /// </summary>
    /// <returns>A boolean flag indicating that this object is not writable.</returns>
    public bool IsReadOnly()
    {
        // A setting with no parameter definition reports itself read-only.
        bool readOnly = true;

        if (ParamDefinition != null)
        {
            readOnly = ParamDefinition.ReadOnly;
        }

        return readOnly;
    }

    /// <summary>
    /// The current value is a cached version, that is unlikely to be valid.
    /// This method will mark the value as being old.
    /// </summary>
    public void SetStaleValueFlag()
    {
        m_SourceFlag = FirmwareSettingSource.Memory;
    }

    /// <summary>
    /// Sets the value of the object within
    /// a valid constraint based on the parameter's
    /// configuration.
    /// 
    /// If the value is outside the range for the object,
    /// it will adjust the value to be within it's
    /// physical constraints.
    /// </summary>
    /// <param name="newValue"></param>
    /// <returns>True if the value was out of bounds.</returns>
    public bool SetValueWithLimiting(double newValue)
    {
        double convertedValue = newValue;

        // Outside the range, the value is clamped to whichever end it passed. Anything not above
        // MaxValue is taken as below MinValue.
        bool outOfBounds = !IsValidValue(convertedValue);

        if (outOfBounds)
        {
            convertedValue = (newValue > MaxValue) ? MaxValue : MinValue;
        }

        // An OutOfBoundsException is only logged. The return value still reports whether clamping
        // happened.
        try
        {
          this.Value = convertedValue;
        }
        catch (OutOfBoundsException) { Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, ""); }

        return outOfBounds;
    }

/// <summary>
/// I override the ToString method to help with debugging.
/// </summary>
/// <returns>A string with description, channel, and value.</returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        // The argument order differs from the output order: description first, then name(channel),
        // then value. For example: "Gain\tG1(0)\t3.5\n".
        sb.AppendFormat(CultureInfo.InvariantCulture, "{3}\t{0}({1})\t{2}\n", ParameterName, Channel.ToString(CultureInfo.InvariantCulture), Value.ToString(CultureInfo.InvariantCulture), Description);
        return sb.ToString();
    }
  }
}
