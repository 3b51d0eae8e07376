using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// This class allows the restoration of newly reachable values (example: new receiver / custom earbend) to be
    /// changed in the HA instrument in all currently-reachable presets, as is done during
    /// Restoring Factory Settings (a powerful reset method).
    /// Therefore, don't make mutually-exclusive and most likely invalid combinations pass compiling particularly with newMatrix & sessionMatrix
    /// that both have different responses.
    /// </summary>
    public struct RestoreFactorySettingsStateObject
    {
        /// <summary>
        /// As a struct, copies are shallow: the arrays, dictionaries and lists stay shared between
        /// copies, so changing one copy's collection changes them all. A default instance has every
        /// reference null and every flag false.
        /// </summary>
        public Zenrovio.Hia.Audiology.Definition.Matrix newMatrix;
        public RICReceiverMatrix sessionMatrix;
        public RestoreFactorySettingsProcessType processType;
        /// <summary>
        /// Kept next to the matrices so callers can tell whether newMatrix or sessionMatrix should
        /// apply.
        /// </summary>
        public Boolean bMatrixChange;
        public Double[] wirelessConfigData;
        /// <summary>
        /// Each pair ties a memory type to its values to be restored.
        /// </summary>
        public IEnumerable<Tuple<MemoryTypeID, Double[]>> wirelessInformationData;
        public Double[] nfmiPairingData;
        public String displayPairAddress;
        public Int32 defaultVoiceLanguagePosition;
        public WirelessRemoteStyle wirelessRemoteStyle;
        public WirelessRemoteType wirelessRemoteType;
        public Int32 pushButtonMixed;
        public Boolean functionsLikeDigitalRotaryVC;
        public String patientName;
        public Double[] dtmfUnlockIndicatorEnable;
        public Int32 voiceLanguagePosition;
        public Double voiceLanguageValue;
        public Boolean bAcousticOptionChange;
        public Boolean bSwapFit;
        public String tubeSize;
        public Double[] wirelessPrivateData;
        /// <summary>
        /// The keys and values are Int32 positions, not gains.
        /// </summary>
        public Dictionary<Int32, Int32> QuietGainReductionPositions;
        public IDictionary<string, Int32> IndicatorPositions;
        public bool AllowedToBeReadByAnyZenrovioInspire;
        public bool rechargeableBatteryHasBeenUsed;
        public Boolean FirstTargetMatchAppliedToMem6;
        public CrosBiCrosDeviceType CrosBiCrosDeviceType;
        public IList<double> balanceControlTable;
        public Dictionary<IParamDefinition, double> dataLogData;
        public bool shouldShowExperienceManagerDialog;
        public Dictionary<IndicatorID, int> voicePhraseIdentifiersToRestore;
        /// <summary>
        /// Slot data by memory type, in the same shape as wirelessInformationData.
        /// </summary>
        public IEnumerable<Tuple<MemoryTypeID, double[]>> slotBasedAccessoryData;
        public Double privateManualAlertEnabledValue;
        public Double privateFallDetectionEnabledValue;
        public CrosBiCrosMode customMemoryCrosBiCrosMode;
        public double[] tinnitusCustomData;
    }
}
