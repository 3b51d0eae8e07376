using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    /// <summary>
    /// Serializes Tesla Fitting's button mapping information from XML.
    /// </summary>
    public partial class TeslaTaperLookup : TatraTaperLookup
    {
        /// <summary>The disabled button.</summary>
        protected const int _Disabled = 0;

        /// <summary>The mute button.</summary>
        protected const int _Mute = 1;

        /// <summary>The memory increment button.</summary>
        protected const int _MemoryIncrement = 2;

        /// <summary>The memory decrement button.</summary>
        protected const int _MemoryDecrement = 3;

        /// <summary>The memory refresh button.</summary>
        protected const int _MemoryRefresh = 4;

        /// <summary>The home button.</summary>
        protected const int _Home = 5;

        /// <summary>The volume increment button.</summary>
        protected const int _VolumeIncrement = 6;

        /// <summary>The volume decrement button.</summary>
        protected const int _VolumeDecrement = 7;

        /// <summary>The volume sprinkler up button.</summary>
        protected const int _VolumeSprinklerUp = 8;

        /// <summary>The volume sprinkler down button.</summary>
        protected const int _VolumeSprinklerDown = 9;

        /// <summary>The tinnitus increment button.</summary>
        protected const int _TinnitusIncrement = 10;

        /// <summary>The tinnitus decrement button.</summary>
        protected const int _TinnitusDecrement = 11;

        /// <summary>The tinnitus and volume increment button.</summary>
        protected const int _TinnitusAndVolumeIncrement = 12;

        /// <summary>The tinnitus and volume decrement button.</summary>
        protected const int _TinnitusAndVolumeDecrement = 13;

        /// <summary>The tinnitus sprinkler up button.</summary>
        protected const int _TinnitusSprinklerUp = 14;

        /// <summary>The enter atr button.</summary>
        protected const int _EnterATR = 15;

        /// <summary>The leave atr button.</summary>
        protected const int _LeaveATR = 16;

        /// <summary>The mute with e2e button.</summary>
        protected const int _MuteWithE2E = 17;

        /// <summary>The memory increment with e2e button.</summary>
        protected const int _MemoryIncrementWithE2E = 18;

        /// <summary>The memory decrement with e2e button.</summary>
        protected const int _MemoryDecrementWithE2E = 19;

        /// <summary>The memory refresh with e2e button.</summary>
        protected const int _MemoryRefreshWithE2E = 20;

        /// <summary>The home with e2e button.</summary>
        protected const int _HomeWithE2E = 21;

        /// <summary>The volume increment with e2e button.</summary>
        protected const int _VolumeIncrementWithE2E = 22;

        /// <summary>The volume decrement with e2e button.</summary>
        protected const int _VolumeDecrementWithE2E = 23;

        /// <summary>The volume sprinkler up with e2e button.</summary>
        protected const int _VolumeSprinklerUpWithE2E = 24;

        /// <summary>The volume sprinkler down with e2e button.</summary>
        protected const int _VolumeSprinklerDownWithE2E = 25;

        /// <summary>The tinnitus increment with e2e button.</summary>
        protected const int _TinnitusIncrementWithE2E = 26;

        /// <summary>The tinnitus decrement with e2e button.</summary>
        protected const int _TinnitusDecrementWithE2E = 27;

        /// <summary>The tinnitus and volume increment with e2e button.</summary>
        protected const int _TinnitusAndVolumeIncrementWithE2E = 28;

        /// <summary>The tinnitus and volume decrement with e2e button.</summary>
        protected const int _TinnitusAndVolumeDecrementWithE2E = 29;

        /// <summary>The tinnitus sprinkler up with e2e button.</summary>
        protected const int _TinnitusSprinklerUpWithE2E = 30;

        /// <summary>The enter atr with e2e button.</summary>
        protected const int _EnterATRWithE2E = 31;

        /// <summary>The leave atr with e2e button.</summary>
        protected const int _LeaveATRWithE2E = 32;

        /// <summary>The mute e2e only button.</summary>
        protected const int _MuteE2EOnly = 33;

        /// <summary>The memory e2e only button.</summary>
        protected const int _MemoryE2EOnly = 34;

        /// <summary>The volume e2e only button.</summary>
        protected const int _VolumeE2EOnly = 35;

        /// <summary>The tinnitus sprinkler down button.</summary>
        protected const int _TinnitusSprinklerDown = 36;

        /// <summary>The tinnitus sprinkler down with e2e.</summary>
        protected const int _TinnitusSprinklerDownWithE2E = 37;

        /// <summary>The tinnitus e2e only.</summary>
        protected const int _TinnitusE2EOnly = 38;

        /// <summary>The arsvolume.</summary>
        protected const int _ARSVolume = 39;

        /// <summary>The arsvolume with e2e.</summary>
        protected const int _ARSVolumeWithE2E = 40;

        /// <summary>The arstinnitus.</summary>
        protected const int _ARSTinnitus = 41;

        /// <summary>The arstinnitus and volume.</summary>
        protected const int _ARSTinnitusAndVolume = 42;

        /// <summary>The arstinnitus with e2e.</summary>
        protected const int _ARSTinnitusWithE2E = 43;

        /// <summary>The arstinnitus and volume with e2e.</summary>
        protected const int _ARSTinnitusAndVolumeWithE2E = 44;

        /// <summary>The balance increment button.</summary>
        protected const int _BalanceIncrement = 45;

        /// <summary>The balance decrement button.</summary>
        protected const int _BalanceDecrement = 46;

        /// <summary>The balance sprinkler up button.</summary>
        protected const int _BalanceSprinklerUp = 47;

        /// <summary>Balance Sprinkler Down button.</summary>
        protected const int _BalanceSprinklerDown = 48;

        /// <summary>The balance increment with e2e button.</summary>
        protected const int _BalanceIncrementWithE2E = 49;

        /// <summary>The balance decrement with e2e button.</summary>
        protected const int _BalanceDecrementWithE2E = 50;

        /// <summary>The balance sprinkler up with e2e button.</summary>
        protected const int _BalanceSprinklerUpWithE2E = 51;

        /// <summary>The balance sprinkler down with e2e.</summary>
        protected const int _BalanceSprinklerDownWithE2E = 52;

        /// <summary>The balance e2e only button.</summary>
        protected const int _BalanceE2EOnly = 53;

        /// <summary>The memory increment no indicator button.</summary>
        protected const int _MemoryIncrementWithE2ENoIndicator = 54;

        /// <summary>The memory decrement no indicator button.</summary>
        protected const int _MemoryDecrementWithE2ENoIndicator = 55;

        /// <summary>The memory e2e only without indicator button.</summary>
        protected const int _MemoryE2EOnlyWithoutIndicator = 56;

        /// <summary>The enter atr with e2e no indicator button.</summary>
        protected const int _EnterATRWithE2ENoIndicator = 57;

        /// <summary>The leave atr with e2e no indicator button.</summary>
        protected const int _LeaveATRWithE2ENoIndicator = 58;

        /// <summary>The toggle audio streaming button.</summary>
        protected const int _ToggleAudioStreaming = 59;

        /// <summary>The toggle noise control button.</summary>
        protected const int _ToggleNoiseControl = 60;

        /// <summary>The toggle favorite memory button.</summary>
        protected const int _ToggleFavoriteMemory = 61;

        /// <summary>The toggle tinnitus therapy stimulus button.</summary>
        protected const int _ToggleTinnitusTherapyStimulus = 62;

        /// <summary>The power off button.</summary>
        protected const int _PowerOff = 63;

        /// <summary>The accessory stream button.</summary>
        protected const int _AccessoryStream = 64;

        /// <summary>The accessory stream with E2E button.</summary>
        protected const int _AccessoryStreamWithE2E = 65;

        /// <summary>The accessory stream E2E only button.</summary>
        protected const int _AccessoryStreamE2EOnly = 66;

        /// <summary>The accessory volume increment button.</summary>
        protected const int _AccessoryVolumeIncrement = 67;

        /// <summary>The accessory volume decrement button.</summary>
        protected const int _AccessoryVolumeDecrement = 68;

        /// <summary>The accessory volume sprinkler up button.</summary>
        protected const int _AccessoryVolumeSprinklerUp = 69;

        /// <summary>The accessory volume sprinkler down button.</summary>
        protected const int _AccessoryVolumeSprinklerDown = 70;

        /// <summary>The accessory volume increment with E2E button.</summary>
        protected const int _AccessoryVolumeIncrementWithE2E = 71;

        /// <summary>The accessory volume decrement with E2E button.</summary>
        protected const int _AccessoryVolumeDecrementWithE2E = 72;

        /// <summary>The accessory volume sprinkler up with E2E button.</summary>
        protected const int _AccessoryVolumeSprinklerUpWithE2E = 73;

        /// <summary>The accessory volume sprinkler down with E2E button.</summary>
        protected const int _AccessoryVolumeSprinklerDownWithE2E = 74;

        /// <summary>The accessory volume E2E only button.</summary>
        protected const int _AccessoryVolumeE2EOnly = 75;

        /// <summary>The trigger manual alert button.</summary>
        protected const int _TriggerManualAlertWithE2E = 76;

        /// <summary>The mute nfmi transmitter button.</summary>
        protected const int _MuteNFMITransmitter = 80;

        /// <summary>Adaptive tuning button.</summary>
        protected const int _AdaptiveTuning = 81;

        /// <summary>Personal voice assistant button.</summary>
        protected const int _PersonalVoiceAssistant = 82;

        /// <summary>Adaptive Tuning with E2E button.</summary>
        protected const int _AdaptiveTuningWithE2E = 88;
    }
}
