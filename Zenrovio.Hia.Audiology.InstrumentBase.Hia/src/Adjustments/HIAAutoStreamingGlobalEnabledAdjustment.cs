namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using System.Collections.Generic;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Firmware.Specification;
    using Zenrovio.Hia.Engineering.Instrument;

    /// <summary>
    /// AutoStreamingEnabled adjustment for use with all products and interfaces
    /// </summary>
    public class HIAAutoStreamingGlobalEnabledAdjustment : HIAAutoStreamingEnabledAdjustment, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public HIAAutoStreamingGlobalEnabledAdjustment()
        {
        }

        /// <summary>
        /// Gets the mem block to use
        /// </summary>
        /// <value>The mem block to use.</value>
        protected override MemoryTypeID MemBlockToUseDuringOnSync
        {
            // Sync reads the streaming mode from the extended global block rather than a
            // per-memory block, so one value covers every memory.
            get { return MemoryTypeID.ShwMemglobalext; }
        }

        /// <summary>
        /// sets the autostreaming parameter value. 
        /// </summary>
        /// <param name="ai"></param>
        /// <param name="value"></param>
        protected override void SetAutoStreamingParameterValues(IAudiologyInstrument ai, double value)
        {
            // The cast assumes the parent is always an HIAInstrument; any other parent type throws
            // InvalidCastException here.
            HIAInstrument HIAInstrument = (HIAInstrument)ParentInstrument;
            // The value is written to the global extended block only. The ai argument is not used,
            // so the setting is shared by all memories instead of being written per memory.
            HIAInstrument.SetParamValue(MemoryTypeID.ShwMemglobalext, ParamIdentifier.Gb_stream_auto_or_manual, value);
        }

        #region ICrosBiCrosAdjustment Members

        /// <summary>
        /// Gets the CROS device types supported by this adjustment.
        /// </summary>
        /// <value>The supported types.</value>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                // A new array is built on every call, so callers cannot change the set another
                // caller sees. This adjustment applies to Standard and HearingInstrument CROS
                // devices.
                return new CrosBiCrosDeviceType[]
                {
                    CrosBiCrosDeviceType.Standard,
                    CrosBiCrosDeviceType.HearingInstrument
                };
            }
        }

        #endregion
    }
}
