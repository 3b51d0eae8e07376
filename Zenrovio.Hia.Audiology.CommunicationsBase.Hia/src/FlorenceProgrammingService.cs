/*
 * Extends Tatra2ProgrammingService by adding to results the base class already produces. Content
 * types gain BeamFormFBCInitData. Branding reads get one more firmware memory read after the base
 * reads. The hybrid download save and restore set gains the instrument overwrite protection block.
 * Those three overrides call the base first and then add, so nothing the base chose is dropped.
 * Real-time data is read straight from the firmware measurements and wrapped in
 * TatraRealTimeData_v3. Every override that talks to the instrument casts _instrumentProgrammer to
 * FirmwareProgrammer, so the programmer passed in must be one.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class FlorenceProgrammingService : Tatra2ProgrammingService
    {
        #region Constructor
        /// <summary>
        /// Adds no state of its own; both arguments go unchanged to the base, which keeps them as
        /// _ProgrammingService and _instrumentProgrammer for the overrides below.
        /// </summary>
        public FlorenceProgrammingService(HIAProgrammingService ProgrammingService, InstrumentProgrammer instrumentProgrammer)
            : base(ProgrammingService, instrumentProgrammer)
        {
        }
        #endregion


        #region Protected Methods
        /// ------------------------------------------------------------------------
        ///  Name: GetBrandContentTypes
        ///  
        ///  <summary>
        ///   Returns the contentTypes for a particular hearing aid
        ///  </summary>
        ///  
        /// ------------------------------------------------------------------------
        protected override InstrumentContentTypes GetBrandContentTypes(BrandCapabilities caps)
        {
            // Starting from the base flags means this override only adds: the OR below sets one
            // more bit and never clears a type the base picked from caps.
            var contentTypes = base.GetBrandContentTypes(caps);

            // Geneva specific
            contentTypes |= InstrumentContentTypes.BeamFormFBCInitData;

            return contentTypes;
        }

        /// ------------------------------------------------------------------------
        ///  Name: ReadBrandingParameters
        ///  
        ///  <summary>
        ///   Reads the branding parameters (from instrument) needed to derive correct options
        ///  </summary>
        ///  
        /// ------------------------------------------------------------------------
        protected override void ReadBrandingParameters(HiaAudiologyInstrumentHandle hiaInstrumentHandle, BrandCapabilities capabilities,
            EngineeringInstrument engineeringInstrument)
        {
            // The base reads run first. The extra read after them uses the same engineering handle
            // and the shared service's ChecksumOnRead setting. It names its memory type by a raw
            // number cast to MemoryTypeID rather than a named member. The cast of the programmer
            // throws InvalidCastException if it is not a FirmwareProgrammer.
            base.ReadBrandingParameters(hiaInstrumentHandle, capabilities, engineeringInstrument);

            // GENEVA SPECIFIC
            ((FirmwareProgrammer)_instrumentProgrammer).Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.Firmware,
                                        (MemoryTypeID)1003,
                                        _ProgrammingService.ChecksumOnRead);
        }

        /// ------------------------------------------------------------------------
        /// <summary>Return the real time data measurements.</summary>
        /// ------------------------------------------------------------------------
        public override IRealTimeData GetDigitalRealTimeData(InstrumentHandle engineeringHandle)
        {
            // Takes the measurement array for this handle from the firmware measurements object;
            // unlike the other overrides here, no base call is involved.
            double[] measurements = ((FirmwareProgrammer)this._instrumentProgrammer).GetFirmwareMeasurements(engineeringHandle).GetDigitalRealTimeData();
            // The raw doubles are wrapped in the v3 Tatra real-time data type and handed back only
            // through the IRealTimeData interface.
            IRealTimeData rtd = new TatraRealTimeData_v3(measurements);
            return rtd;
        }

        /// ------------------------------------------------------------------------
        ///  Name: HybridDlMemBlocksToSaveRestore
        ///  
        ///  <summary>
        ///  Populates the HybridDlMemBlocksToSaveRestore
        ///  </summary>
        ///  
        /// ------------------------------------------------------------------------
        public override FirmwareRestoreParameters HybridDlMemBlocksToSaveRestore(HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig)
        {
            // The base decides which memory blocks to save and restore around a hybrid download.
            // The overwrite protection block is then added, keyed by the aid's current firmware
            // definition, so it joins the base set instead of replacing it.
            FirmwareRestoreParameters firmwareRestoreParameters = base.HybridDlMemBlocksToSaveRestore(aidOnWireState, dlFwConfig);
            // Geneva specific
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.DynamicEnumInstrumentOverwriteProtection);

            return firmwareRestoreParameters;
        }

        #endregion        
    }
}
