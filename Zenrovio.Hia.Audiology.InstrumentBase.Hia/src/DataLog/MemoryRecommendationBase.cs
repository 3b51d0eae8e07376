/*
 * Serves as the base for data-log recommendations bound to one of four memories. It maps the
 * zero-based memory index to a MemoryType. It also exposes IsVolumeControlEnabled, which combines
 * a firmware-dependent volume control enable setting with the global volume control parameter and
 * the T2 key mapping state.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    public abstract class MemoryRecommendationBase : RecommendationBase
    {
        private readonly int _MemoryIndex;
        private readonly MemoryType _MemoryType;

        public MemoryRecommendationBase(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex) :
            base(audiologyInstrument, dataLog)
        {
            this._MemoryIndex = memoryIndex;
            // Accepts only indexes 0 to 3, mapping them to Memory1 through Memory4. Any other
            // index, such as 4 or -1, throws after the base constructor has already run.
            switch (memoryIndex)
            {
                case 0:
                    this._MemoryType = MemoryType.Memory1;
                    return;
                case 1:
                    this._MemoryType = MemoryType.Memory2;
                    return;
                case 2:
                    this._MemoryType = MemoryType.Memory3;
                    return;
                case 3:
                    this._MemoryType = MemoryType.Memory4;
                    return;
                default:
                    throw new Exception("Unexpected memory index: " + memoryIndex);
            }
        }

        /// <summary>
        /// Returns false when there is no instrument. Otherwise the instrument is cast to
        /// HIAInstrument, so a non-HIA instrument fails here.
        /// </summary>
        protected bool IsVolumeControlEnabled
        {
            get
            {
                bool result = false;
                if (AudiologyInstrument != null)
                {
                    HIAInstrument hiaInstrument = (HIAInstrument)this.AudiologyInstrument;
                    bool vCEnableSetting = this.GetVCEnableSetting();
                    double globalVolumeControl = 0.0;
                    bool t2KeyMappingsState = false;
                    // The global volume control parameter is read only when the firmware defines
                    // it; otherwise globalVolumeControl stays 0.0 and only the VC enable setting counts.
                    if (hiaInstrument.GetParamDefinition(MemoryTypeID.MemGlobalAdmin, ParamIdentifier.VolumeControl, 0) != null)
                    {
                        globalVolumeControl = hiaInstrument.GetParamValue(MemoryTypeID.MemGlobalAdmin, ParamIdentifier.VolumeControl, 0);
                        t2KeyMappingsState = Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.CommonAdjustmentFunctions.GetT2KeyMappingsState(hiaInstrument);
                    }
                    // True if the VC enable setting is on, or if global VolumeControl is exactly
                    // 1.0 and T2 key mappings are on. For example, a setting of false with 1.0 and
                    // true yields true, while 0.0 with true yields false.
                    result = (vCEnableSetting || (1.0 == globalVolumeControl && t2KeyMappingsState));
                }
                return result;
            }
        }

        /// <summary>
        /// Firmware V2 or later asks the VolumeControlManager whether any volume control is
        /// enabled. Older firmware compares AutoSwitchEnableVC in MemGP at channel 0 against
        /// exactly 1.0.
        /// </summary>
        private bool GetVCEnableSetting()
        {
            bool result;
            if (AudiologyInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.V2))
            {
                result = AudiologyInstrument.VolumeControlManager.IsAnyVolumeControlEnabled;
            }
            else
            {
                result = 1.0 == ((HIAInstrument)this.AudiologyInstrument).GetParamValue(MemoryTypeID.MemGP, ParamIdentifier.AutoSwitchEnableVC, 0);
            }
            return result;
        }

        public int MemoryIndex
        {
            get { return _MemoryIndex; }
        }

        public MemoryType MemoryType
        {
            get { return _MemoryType; }
        }
    }
}
