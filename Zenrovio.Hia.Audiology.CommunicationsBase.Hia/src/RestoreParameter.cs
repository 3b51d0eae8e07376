/*
 * Describes which parameter values to carry across a hybrid firmware upgrade and where each value
 * comes from. A RestoreParameter names one parameter by memory block, identifier and channel,
 * together with its source firmware data. FirmwareRestoreParameters groups these parameters into
 * lists keyed by memory block. Callers fill the map with the Add overloads, either a whole block
 * or chosen parameters, and merge maps with CopyTo. GetValue then resolves each value against the
 * target firmware, using ConfigsCompatible to decide whether the source value may be used. A
 * content-type mapping subclass redirects some content to firmware blocks and removes other
 * content from restore.
 */
namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Data;
    using Zenrovio.Hia.Engineering.Firmware.Interfaces;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.FirmwareCommunications;
    using System;

    /// <summary>
    /// This class represents a single parameter of a hybrid restoration and
    /// the source firmware data its value is taken from.
    /// </summary>
    public class RestoreParameter
    {
        /// <summary>
        /// By default a value is restored even across breaking firmware, with no fallbacks.
        /// GetValue then either returns the source value or throws.
        /// </summary>
        public RestoreParameter()
        {
            RestoreAcrossBreakingFirmware = true;
            BreakingFirmwareValue = NotFoundValue = null;
        }

        public bool RestoreAcrossBreakingFirmware { get; set; }

        /// <summary>
        /// Typed view over SourceFirmwareData: the getter returns null when the source is some
        /// other IFirmwareData, and the setter replaces the source.
        /// </summary>
        public FirmwareDefinition SourceFirmwareDefinition
        {
            get
            {
                if (SourceFirmwareData is FirmwareDefinition)
                {
                    return (FirmwareDefinition)SourceFirmwareData;
                }
                return null;
            }
            set
            {
                SourceFirmwareData = value;
            }
        }

        public IFirmwareData SourceFirmwareData { get; set; }

        public double? BreakingFirmwareValue { get; set; }

        public double? NotFoundValue { get; set; }

        public MemoryTypeID ContainingMemory { get; set; }

        public KeyValuePair<ParamIdentifier, int> ParamInformation { get; set; }

        /// <summary>
        /// When the configs are compatible or RestoreAcrossBreakingFirmware is set, the value is
        /// read from the source, then NotFoundValue is tried, and BreakingFirmwareValue is never
        /// consulted. Only when both are false is BreakingFirmwareValue used. For example, with
        /// RestoreAcrossBreakingFirmware false, a different firmware ID and BreakingFirmwareValue
        /// 0, the result is 0. Any path without a value ends in the exception.
        /// </summary>
        public double GetValue(IFirmwareData toFwdef)
        {
            if (FirmwareRestoreParameters.ConfigsCompatible(SourceFirmwareData.FirmwareConfig, toFwdef.FirmwareConfig) || RestoreAcrossBreakingFirmware)
            {
                var pw = ParameterWrapper.Create(SourceFirmwareData.ParameterValues, ContainingMemory, ParamInformation.Key, ParamInformation.Value);
                if (pw != null)
                {
                    return pw.Value;
                }
                if (NotFoundValue.HasValue)
                {
                    return (double)NotFoundValue;
                }
            }
            else if (BreakingFirmwareValue.HasValue)
            {
                return (double)BreakingFirmwareValue;
            }
            // The message lists the source config, block, parameter with its channel, and both
            // fallback values, showing [null] when a fallback is unset.
            throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture, "Unknown condition during GetValue{0}Object properties:{0}SourceDefinition.FirmwareConfig: {1}{0}Memory: {2}{0}Parameter: {3}[{4}]{0}NotFoundValue: {5}{0}BreakingFirmwareValue: {6}{0}", Environment.NewLine,
                SourceFirmwareData.FirmwareConfig,
                ContainingMemory,
                ParamInformation.Key, ParamInformation.Value,
                NotFoundValue != null ? NotFoundValue.ToString() : "[null]",
                BreakingFirmwareValue != null ? BreakingFirmwareValue.ToString() : "[null]"
                ));
        }
    }

    /// <summary>
    /// Another state of a hybrid upgrade/restore.  This is trying to represent 
    /// what firmware we're upgrading from.
    /// </summary>
    public class FirmwareRestoreParameters : Dictionary<MemoryTypeID, List<RestoreParameter>>
    {
        /// <summary>
        /// Merges into target by memory block. For a key target already has, only parameters not
        /// already present are appended, and because RestoreParameter does not override Equals this
        /// check compares references. For a new key, target gets this map's list object itself, so
        /// later additions through either map appear in both.
        /// </summary>
        public void CopyTo(FirmwareRestoreParameters target)
        {
            foreach (MemoryTypeID key in Keys)
            {
                //if target contains the memory type id, add the unique ones to the existing list
                if (target.ContainsKey(key))
                {
                    foreach (RestoreParameter r in this[key])
                    {
                        if (!target[key].Contains(r))
                        {
                            target[key].Add(r);
                        }
                    }
                }
                else
                {
                    target.Add(key, this[key]);
                }
            }
        }

        /// <summary>
        /// Add all params from this definition to this restore obj
        /// </summary>
        public void Add(IFirmwareData def, MemoryTypeID memoryBlock)
        {
            Add(def, memoryBlock, true);
        }

        /// <summary>
        /// Adds one RestoreParameter per parameter definition of the block, taking the channel from
        /// the definition. Nothing is added when def has no collection for the block, and existing
        /// entries are not checked for duplicates.
        /// </summary>
        public void Add(IFirmwareData def, MemoryTypeID memoryBlock, bool restoreAcrossBreakingFirmware)
        {
            IParameterCollection coll = def.GetParameterCollection(memoryBlock);
            if (coll != null)
            {
                foreach (IParamDefinition paramDef in coll.ParameterDefinitionList)
                {
                    this.Add(new RestoreParameter[] { new RestoreParameter { ContainingMemory = memoryBlock, ParamInformation = new KeyValuePair<ParamIdentifier, int>(paramDef.ParameterIdentifier, (int)paramDef.Channel), RestoreAcrossBreakingFirmware = restoreAcrossBreakingFirmware , SourceFirmwareData = def } });
                }
            }
        }

        /// <summary>
        /// Add the individual parameters as part of this restore and state
        /// </summary>
        public void Add(IFirmwareData def, MemoryTypeID memoryBlock, bool restoreAcrossBreakingFirmware, params KeyValuePair<ParamIdentifier, int>[] parms)
        {
            // Each identifier and channel pair becomes a separate RestoreParameter that shares the
            // same source, block and flag.
            foreach (var pm in parms)
            {
                this.Add(new RestoreParameter[] { new RestoreParameter { ParamInformation = pm, RestoreAcrossBreakingFirmware = restoreAcrossBreakingFirmware, ContainingMemory = memoryBlock, SourceFirmwareData = def } });
            }
        }

        /// <summary>
        /// Add the individual parameters of this state
        /// </summary>
        public void Add(params RestoreParameter[] parms)
        {
            // Groups by ContainingMemory and creates the list on first use; the same parameter can
            // be added twice.
            foreach (var pm in parms)
            {
                if (this.ContainsKey(pm.ContainingMemory))
                {
                    this[pm.ContainingMemory].Add(pm);
                }
                else
                {
                    this.Add(pm.ContainingMemory, new List<RestoreParameter> { pm });
                }
            }
        }

        /// <summary>
        /// A null config on either side counts as compatible; otherwise firmware ID, fitting
        /// breaking version, platform ID and platform version must all match.
        /// </summary>
        public static bool ConfigsCompatible(FirmwareConfig config1, FirmwareConfig config2)
        {
            return config1 == null || config2 == null ||
                ((config1.FirmwareID == config2.FirmwareID) &&
                (config1.FittingBreakingVersion == config2.FittingBreakingVersion) &&
                (config1.PlatformID == config2.PlatformID) &&
                (config1.PlatformVersion == config2.PlatformVersion));
        }
    }

    /// <summary>
    /// Content type to memory block mapping for Innsbruck Impala firmware
    /// </summary>
    public class InnsbruckImpalaFirmwareDefinitionSupport : GenevaTatra2FirmwareDefinitionSupport
    {
        /// <summary>
        /// Takes the base mapping, which is indexed by content identifier, and replaces individual
        /// entries.
        /// </summary>
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            MemoryTypeID[][] res = base.CreateContentTypeMapping();

            // Firmware does not need a Binary block for calibration
            res[(int)InstrumentContentIdentifiers.CalibrationTable] = new MemoryTypeID[] { MemoryTypeID.CalibrationsBlock };

            // Firmware block for FFT Lot Sensor
            res[(int)InstrumentContentIdentifiers.FftLotSensor] = new MemoryTypeID[] { MemoryTypeID.EepromEcFcLimits };

            // Exclude these blocks from content restore.
            res[(int)InstrumentContentIdentifiers.ProductionLog] = null;
            res[(int)InstrumentContentIdentifiers.Tatra3WirelessPairingData] = null;
            res[(int)InstrumentContentIdentifiers.Tatra3LeftWirelessInfo] = null;
            res[(int)InstrumentContentIdentifiers.Tatra3RightWirelessInfo] = null;

            return res;
        }
    }
}
