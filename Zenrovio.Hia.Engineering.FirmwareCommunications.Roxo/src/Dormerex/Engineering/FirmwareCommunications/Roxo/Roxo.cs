/*
 * Holds per-instrument state for first-boot initialization, wraps it in a list, and defines Roxo
 * device readers that each override Refresh to fetch one set of live values from an instrument
 * through the firmware protocol. Most Refresh overrides pass the base class's m_data buffer by ref
 * to SendCommand so the protocol fills it directly. Two overrides receive a raw byte reply
 * instead, decode consecutive two-byte signed values, convert them to dB and store each one
 * through SetData. FBCInitializationInstrumentData groups the handle, firmware data, protocol and
 * measurement results, and its constructor preloads receiver calibration values from RAM
 * parameters.
 */
using System;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.IO;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    #region FirstBoot

    /// <summary>
    /// Stores the instrument information for each instrument that is processed
    /// Each workflow can store arbitrary information in the single FirmwareInstrumentData class
    /// </summary>
    internal class FBCInitializationInstrumentData
    {
        /// <summary>
        /// Constructor for the InstrumentData array
        /// </summary>
        /// <param name="_InstrumentHandle"></param>
        public FBCInitializationInstrumentData(InstrumentHandle _InstrumentHandle,
                                               IFirmwareData _FirmwareDefinition,
                                               IFirmwareProtocol _FirmwareProtocol)
        { 
            // Captures the three collaborators first, because the calibration loop below reads
            // parameter values through m_FirmwareDefinition.
            m_InstrumentHandle = _InstrumentHandle;
            m_FirmwareDefinition = _FirmwareDefinition;
            m_FirmwareProtocol = _FirmwareProtocol;
            m_NoiseLevel = 0.0;
            m_Duration = 0.0;
            // MSG results stay null until a caller assigns them through the MSGResults property.
            m_MSGResults = null;
            // With MaxNumberVectors = 2, the jagged array has two rows; indices MaxNumberVectors -
            // 2 = 0 and MaxNumberVectors - 1 = 1 both receive 92-entry buffers below, so neither
            // row is left null.
            m_TimeDomainResults = new double[MaxNumberVectors][];
            m_TimeDomainResults[MaxNumberVectors - 2] = new double[MaxNumberVectorEntries];
            m_TimeDomainResults[MaxNumberVectors - 1] = new double[MaxNumberVectorEntries];
            m_Muted = false;
            m_FirmwareFilename = _FirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.FirmwareFilename;
            // Allocated before the parameter read so that it is never null; entries the loop does
            // not reach stay at 0.0.
            m_ReceiverLinearityCal = new double[MaxNumberCalibrationEntries];
            if (m_FirmwareDefinition != null)
            {
                // The collection is used only as a gate: when no RAM parameters exist, the
                // calibration array stays all zeros.
                IParameterCollection paramCol = m_FirmwareDefinition.GetParameterCollection(MemoryTypeID.RAM);
                if (paramCol != null)
                {
                    // Reads up to 16 indexed ReceiverCalibration values. ParameterValues goes
                    // through the same firmware data, and ReceiverLinearity returns the array
                    // being filled.
                    for (int indexParam = 0; indexParam < MaxNumberCalibrationEntries; indexParam++)
                    {
                        try
                        {
                            ReceiverLinearity[indexParam] = ParameterValues.GetParamValue(MemoryTypeID.RAM, ParamIdentifier.ReceiverCalibration, indexParam);
                        }
                        catch (Exception)
                        {
                            // The first failed read ends the loop, so a device with, say, 10
                            // calibration entries fills indices 0 to 9 and leaves 10 to 15 at 0.0.
                            break;
                        }
                    }
                }
            }
            // No object file is loaded at construction; callers assign one through ObjectFile when
            // needed.
            m_ObjectFile = null;
        }

        #region Properties

        /// <summary>
        /// return the instrument handle
        /// </summary>
        public InstrumentHandle InstrumentHandle
        {
            get 
            { 
                return m_InstrumentHandle; 
            }
        }

        /// <summary>
        /// return the Hearing Aid Definition
        /// </summary>
        public FirmwareDefinition FirmwareDefinition
        {
            get
            {
                // Returns the concrete type only when the stored IFirmwareData actually is a
                // FirmwareDefinition; any other implementation throws and points callers to
                // FirmwareData.
                if (m_FirmwareDefinition is FirmwareDefinition)
                {
                    return (FirmwareDefinition)m_FirmwareDefinition;
                }
                else
                {
                    throw new FirmwareDefinitionException("FBCInitializationOrchestrator: Use property FirmwareData instead");
                }
            }
        }

        /// <summary>
        /// return the Hearing Aid Data
        /// </summary>
        public IFirmwareData FirmwareData
        {
            get
            {
                return m_FirmwareDefinition;
            }
        }

        /// <summary>
        /// Get the instrument parameter values
        /// </summary>
        public IParameterValues ParameterValues
        {
            get
            {
                // Evaluated through the stored firmware data on every access rather than cached,
                // so it always reflects that object's current ParameterValues.
                return m_FirmwareDefinition.ParameterValues;
            }
        }

        /// <summary>
        /// return the Firmware Protocol
        /// </summary>
        public IFirmwareProtocol FirmwareProtocol 
        {
            get
            {
                return m_FirmwareProtocol;
            }
        }

        /// <summary>
        /// noise level (dB)
        /// </summary>
        public double NoiseLevel 
        {
            get
            {
                return m_NoiseLevel;
            }
            set
            {
                m_NoiseLevel = value;
            }
        }

        /// <summary>
        /// duration (msecs)
        /// </summary>
        public double Duration 
        {
            get
            {
                return m_Duration;
            }
            set
            {
                m_Duration = value;
            }
        }

        /// <summary>
        /// MSG Results
        /// </summary>
        public MaxStableGainResults MSGResults 
        {
            get
            {
                return m_MSGResults;
            }
            set
            {
                m_MSGResults = value;
            }

        }

        /// <summary>
        /// Time Domain Results
        /// </summary>
        public double[][] TimeDomainResults 
        {
            get
            {
                // Returns the internal jagged array itself, so callers write time-domain results
                // into these rows in place.
                return m_TimeDomainResults;
            }
        }

        /// <summary>
        /// Mute flag
        /// </summary>
        public bool Muted 
        {
            get
            {
                return m_Muted;
            }
            set
            {
                m_Muted = value;
            }

        }

        /// <summary>
        /// Firmware filename
        /// </summary>
        public string FirmwareFilename
        {
            get
            {
                return m_FirmwareFilename;
            }
        }

        /// <summary>
        /// Obj File 
        /// </summary>
        public RCoreObjectFile ObjectFile 
        {
            get
            {
                return m_ObjectFile;
            }
            set
            {
                m_ObjectFile = value;
            }

        }

        /// <summary>
        /// Retrieved Receiver Linearity calibration values ( dB)
        /// </summary>
        public double[] ReceiverLinearity
        {
            get
            {
                // Returns the internal array, so changes callers make to its entries are seen by
                // every later reader.
                return m_ReceiverLinearityCal;
            }
        }
        #endregion Properties

        //member variables
        private const int MaxNumberVectors = 2;
        /// <summary>
        /// Length of each of the two time-domain result rows.
        /// </summary>
        private const int MaxNumberVectorEntries = 92;
        /// <summary>
        /// Upper bound on the calibration values read in the constructor, and the length of the
        /// ReceiverLinearity array.
        /// </summary>
        private const int MaxNumberCalibrationEntries = 16;
        private InstrumentHandle m_InstrumentHandle;
        private IFirmwareData m_FirmwareDefinition;
        private IFirmwareProtocol m_FirmwareProtocol;
        private double m_NoiseLevel;
        private double m_Duration;
        private MaxStableGainResults m_MSGResults;
        private double[][] m_TimeDomainResults;
        private bool m_Muted;
        private string m_FirmwareFilename;
        private RCoreObjectFile m_ObjectFile;
        private double[] m_ReceiverLinearityCal;
    } // FBCInitializationInstrumentData class





    /// <summary>
    /// Description of the instrument array
    /// </summary>
    internal class FBCInitInstrumentHandles : System.Collections.Generic.List<FBCInitializationInstrumentData>
    {
        /// <summary>
        /// delete an instrument handle
        /// </summary>
        /// <param name="instrumentHandle"></param>
        public void Delete(FBCInitializationInstrumentData instrumentHandle) { Remove(instrumentHandle); }

        /// <summary>
        /// Returns an instrument handle from a specific index
        /// </summary>
        /// <param name="Index"></param>
        /// <returns>instrument handle</returns>
        public FBCInitializationInstrumentData Get(int Index)
        {
            // Plain list indexing; an index outside 0 to Count - 1 throws
            // ArgumentOutOfRangeException from List<T>.
            return this[Index];
        }

    } // FBCInitInstrumentHandles class
    #endregion FirstBoot

    #region Broadband Power

    /// <summary>
    /// Class for broadband power
    /// </summary>
    public class Roxo100BroadbandPower : BroadbandPower
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="firmwareProtocol"></param>
        public Roxo100BroadbandPower(IFirmwareProtocol firmwareProtocol) : base(firmwareProtocol, MaxNumInstruments)
        {
        }
        
        public override void Refresh()
        {
            // Sends GetBroadbandInputLevel and lets the protocol write the reply straight into the
            // base class's m_data buffer.
            m_PECSFirmwareProtocol.SendCommand(PecsFirmwareCommand.GetBroadbandInputLevel, ref m_data); 
        }
    }
    #endregion Broadband Power

    #region Channel Input Level

    /// <summary>
    /// Class for Channel Input Level
    /// </summary>
    public class Roxo100ChannelInputLevels : ChannelInputLevels
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="firmwareProtocol"></param>
        public Roxo100ChannelInputLevels(IFirmwareProtocol firmwareProtocol) : base(firmwareProtocol, MaxNumInstruments, MaxNumberOfChannelInputLevels)
        {
        }

        public override void Refresh()
        {
            Byte[] receiveData = new Byte[32];
            // Through the out parameter, receiveData now refers to whatever array the protocol
            // returns; the decoding below reads two bytes per channel from it.
            m_PECSFirmwareProtocol.SendCommand(PecsFirmwareCommand.GetChannelLevels, out receiveData); 
            try
            {
                // Channel i sits at byte offset i * 2, so the reply must hold at least 2 *
                // MaxNumberOfChannelInputLevels bytes.
                for (int index = 0; index < MaxNumberOfChannelInputLevels; index++)
                {
                    int level = ConvertTwoBytesToInt(receiveData, index * 2);
                    // Dividing by 256 treats the raw value as fixed point with 8 fractional bits,
                    // and 20 * log10(2) ≈ 6.0206 turns that count of doublings into dB; for
                    // example, raw 512 gives 2.0 and then about 12.04 dB, and raw -256 gives about
                    // -6.02 dB.
                    SetData(index, (level / 256.0) * (Math.Log10(2.0) * 20.0));
                }
            }
            catch (Exception e)
            {
                // Any failure while decoding, such as a reply too short for the index being read,
                // is rethrown as DataCalculationException with the original exception kept as the
                // inner exception.
                throw new DataCalculationException("Roxo100ChannelInputLevels::Refresh - Error when processing the data.", e);
            }
        }
        private int ConvertTwoBytesToInt(Byte[] data, int offset)
        {
            // Big-endian: the first byte is the high byte. For example, bytes 0x01, 0x00 give 256.
            int outputValue = (data[offset] * 256) + data[offset + 1];
            // Converts the unsigned 16-bit value to a two's complement signed one; bytes 0xFF,
            // 0x38 give 65336, which becomes -200.
            if (outputValue > 32767)
            {
                outputValue -= 65536;
            }
            return outputValue;
        }
    }

    #endregion Channel Input Level

    #region Channel Noise Management Gains

    /// <summary>
    /// Class for Channel Noise Management Gains
    /// </summary>
    public class Roxo100ChannelNoiseManagementGains : ChannelNoiseManagementGains
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="firmwareProtocol"></param>
        public Roxo100ChannelNoiseManagementGains(IFirmwareProtocol firmwareProtocol) : base(firmwareProtocol, MaxNumInstruments, MaxNumberOfChannels)
        {
        }
        public override void Refresh()
        {
            // Environmental adapt gains are written directly into m_data, which the base class
            // sized for MaxNumberOfChannels entries.
            m_PECSFirmwareProtocol.SendCommand(PecsFirmwareCommand.GetEnvironmentalAdaptGains, ref m_data);
        }
    }

    #endregion Channel Noise Management Gains

    #region Dynamic Directional Mode

    /// <summary>
    /// Class for Dynamic Directional Mode
    /// </summary>
    public class Roxo100DynamicDirectionalMode : DynamicDirectionalMode
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="firmwareProtocol"></param>
        public Roxo100DynamicDirectionalMode(IFirmwareProtocol firmwareProtocol) : base(firmwareProtocol, MaxNumInstruments)
        {
        }
        public override void Refresh()
        {
            // The dynamic directional mode reply fills m_data in place, with no decoding step.
            m_PECSFirmwareProtocol.SendCommand(PecsFirmwareCommand.GetDynamicDirectionalMode, ref m_data);
        }
    }

    #endregion Dynamic Directional Mode

    #region Expansion Active Flgs

    /// <summary>
    /// Class for Expansion Active Flags
    /// </summary>
    public class Roxo100ExpansionActiveFlags : ExpansionActiveFlags
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="firmwareProtocol"></param>
        public Roxo100ExpansionActiveFlags(IFirmwareProtocol firmwareProtocol) : base(firmwareProtocol, MaxNumInstruments, MaxNumberOfActiveFlags)
        {
        }
        public override void Refresh()
        {
            // Expansion flags fill m_data in place; the base class sized it for
            // MaxNumberOfActiveFlags entries.
            m_PECSFirmwareProtocol.SendCommand(PecsFirmwareCommand.GetExpansionFlags, ref m_data);
        }
    }

    #endregion Expansion Active Flgs

    #region Environment Detect Flags

    /// <summary>
    /// Class for Environemnt Detect Flags
    /// </summary>
    public class Roxo100EnvironmentDetectFlags : EnvironmentDetectFlags
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="firmwareProtocol"></param>
        public Roxo100EnvironmentDetectFlags(IFirmwareProtocol firmwareProtocol) : base(firmwareProtocol, MaxNumInstruments, 3)
        {
        }
        public override void Refresh()
        {
            // Uses the same command as Roxo200EnvironmentDetectFlags. Only the count passed to the
            // base constructor differs: 3 here against 5 there.
            m_PECSFirmwareProtocol.SendCommand(PecsFirmwareCommand.GetEnvironmentalDetectFlags, ref m_data);
        }
    }

    #endregion Environment Detect Flags

    #region Roxo200 Environment Detect Flags

    /// <summary>
    /// Class for Roxo200 Environemnt Detect Flags
    /// </summary>
    public class Roxo200EnvironmentDetectFlags : EnvironmentDetectFlags
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="firmwareProtocol"></param>
        public Roxo200EnvironmentDetectFlags(IFirmwareProtocol firmwareProtocol) : base(firmwareProtocol, MaxNumInstruments, 5)
        {
        }
        public override void Refresh()
        {
            // Same command as the Roxo100 variant, but it fills a buffer the base class sized for
            // 5 entries.
            m_PECSFirmwareProtocol.SendCommand(PecsFirmwareCommand.GetEnvironmentalDetectFlags, ref m_data);
        }
    }

    #endregion Roxo200 Environment Detect Flags

    #region ChannelOutputLevels

    /// <summary>
    /// Class for Channel Output Levels
    /// </summary>
    public class Roxo100ChannelOutputLevels : ChannelOutputLevels
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="firmwareProtocol"></param>
        public Roxo100ChannelOutputLevels(IFirmwareProtocol firmwareProtocol) : base(firmwareProtocol, MaxNumInstruments, 12)
        {
        }
        public override void Refresh()
        {
            // Output levels fill m_data in place; the buffer holds the 12 entries set in the
            // constructor.
            m_PECSFirmwareProtocol.SendCommand(PecsFirmwareCommand.GetOutputLevels, ref m_data);
        }
    }

    #endregion ChannelOutputLevels

    #region DSP Band Levels

    /// <summary>
    /// Class for DSP Band Levels
    /// </summary>
    public class Roxo100DSPBandLevels : DSPBandLevels
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="firmwareProtocol"></param>
        public Roxo100DSPBandLevels(IFirmwareProtocol firmwareProtocol) : base(firmwareProtocol, MaxNumInstruments, MaxNumberOfDSPBands)
        {
        }
        public override void Refresh()
        {
            Byte[] receiveData = new Byte[32];
            // The input spectrum reply is decoded below as two bytes per DSP band, in band order.
            m_PECSFirmwareProtocol.SendCommand(PecsFirmwareCommand.GetInputSpectrum, out receiveData);
            try
            {
                for (int index = 0; index < MaxNumberOfDSPBands; index++)
                {
                    int level = ConvertTwoBytesToInt(receiveData, index * 2);
                    // The raw value is scaled against Int16.MaxValue, so 32767 gives 0 dB and
                    // 16384 gives about -6.02 dB. Math.Log10 does not throw: zero yields negative
                    // infinity and a negative value yields NaN, and both reach SetData as they
                    // are.
                    SetData(index, (Math.Log10(level / (double)Int16.MaxValue) * 20.0));
                }
            }
            catch (Exception e)
            {
                // Index or conversion failures are wrapped in DataCalculationException with the
                // cause attached, as in the channel input level reader.
                throw new DataCalculationException("Roxo100DSPBandLevels::Refresh - Error when processing the data", e);
            }
        }
        /// <summary>
        /// Same big-endian signed decoding as in Roxo100ChannelInputLevels; the two classes each
        /// keep their own private copy.
        /// </summary>
        private int ConvertTwoBytesToInt(Byte[] data, int offset)
        {
            int outputValue = (data[offset] * 256) + data[offset + 1];
            if (outputValue > 32767)
            {
                outputValue -= 65536;
            }
            return outputValue;
        }
    }

    #endregion DSP Band Levels

    #region Gain Vector

    /// <summary>
    /// Class for Gain Vector
    /// </summary>
    public class Roxo100GainVector : GainVector
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="firmwareProtocol"></param>
        public Roxo100GainVector(IFirmwareProtocol firmwareProtocol) : base(firmwareProtocol, MaxNumInstruments, 8)
        {
        }
        public override void Refresh()
        {
            // The gain vector reply fills m_data in place; the buffer holds the 8 entries set in
            // the constructor.
            m_PECSFirmwareProtocol.SendCommand(PecsFirmwareCommand.GetGainVector, ref m_data);
        }
    }

    #endregion Gain Vector

    #region VolumeControlGain

    /// <summary>
    /// Class for VolumeControlGain
    /// </summary>
    public class Roxo100VolumeControlGain : VolumeControlGain
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="firmwareProtocol"></param>
        public Roxo100VolumeControlGain(IFirmwareProtocol firmwareProtocol) : base(firmwareProtocol, MaxNumInstruments)
        {
        }
        /// <summary>
        /// Sends no command, so a refresh leaves the base class data as it was.
        /// </summary>
        public override void Refresh()
        {
        }
    }

    #endregion VolumeControlGain
}
