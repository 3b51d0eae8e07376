namespace Zenrovio.Hia.Audiology.Definition
{
    public enum CrosBiCrosDeviceType
    {
        /// <summary>
        /// HearingAidOnly = 0 is the default value, so an unset role means a device with no
        /// CROS/BiCROS role.
        /// </summary>
        HearingAidOnly = 0,
        Transmitter,
        Receiver,
        Cros = 3,
        Slave = 4,
        LinkedMasterStandAlone = 5,
        LinkedSlaveMemoryIndex0 = 6,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Ad = 7,
        AdjSupportCompSupport = 8,
        BiCros = 9,
        Bicros = 10,
        BtCros = 11,
        CricketBiCros = 12,
        CricketCros = 13,
        HaloBiCROS = 14,
        HearingInstrument = 15,
        IsBiCros = 16,
        Master = 17,
        NoCrosOrBiCros = 18,
        RemoteMic = 19,
        Standard = 20,
        StandardPlus = 21,
        Stream = 22,
        // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
        ExternalDevices = 23,
        // A member that the Tatra tinnitus provider (Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus) names.
        CrosBother = 24,
        // A member that the Lion family (Zenrovio.Hia.Audiology.Instrument.Lion) names.
        CrosBiCros = 25,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        HA = 26,
        PP = 27,
        RICCROS = 28,
        Tesla100 = 29,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        CrosMixedGain = 30,
        CrosExchangedGain = 31,
        BaseStation = 32,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        BiCrosT2 = 33,
        BiCrosTransmitter = 34,
        Both = 35,
        CrosT2 = 36,
        CrosToRight = 37,
        Hub = 38,
        Incompatible = 39,
        Normal = 40,
        Off = 41,
        // Names that Zenrovio.Inspire.Main uses.
        Base = 42,
        CrosOnly = 43,
        CrosReceiver = 44,
        EarSimulated = 45,
        NFMIReceiver = 46,
        NFMITransmitter = 47,
        TransmitOnly = 48,
        True = 49,
        Unknown = 50,
        ZenrovioSingleChip = 51,
    }
}
