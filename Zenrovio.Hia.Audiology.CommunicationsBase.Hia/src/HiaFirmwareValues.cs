namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    // Firmware parameter values that the HIA programming services compare with or write. Advanced REM
    // ratings run 0 to 3 with 3 the best, as the Tatra advanced REM data manager rates them; bank A is the active-bank
    // value 1.

    /// <summary>Rating of an advanced real ear measurement.</summary>
    internal enum AREResponseQuality
    {
        Pass = 3,
    }

    /// <summary>State of the GMR (active/inactive) parameter of a memory.</summary>
    internal enum HIAGMRActiveState
    {
        NotActivated = 0,
        ActivatedSuspended = 2,
    }

    /// <summary>Value of the Active_Coefficient_Bank parameter: 1 selects bank A, any other value bank B.</summary>
    internal enum TatraActiveCoefficientBank
    {
        BankB = 0,
        BankA = 1,
    }

    /// <summary>Value of the BF_VCLENABLE parameter by side.</summary>
    internal enum VCLEnableState
    {
        VCLENABLE_ENABLE_LEFT = 1,
        VCLENABLE_ENABLE_RIGHT = 2,
    }

    /// <summary>
    /// Byte size of the wireless discovery MDA written for a firmware. Quebec takes the 110-byte
    /// record of the version 8 wireless discovery MDA, Tulum the 118 bytes of version 9 (with NFMI address and header hash).
    /// </summary>
    internal enum WirelessDiscoveryMDASize
    {
        QUEBEC = 110,
        TULUM = 118,
    }

    /// <summary>Platform ID of the Napa (Tesla platform) firmware family.</summary>
    internal enum FirmwarePlatform
    {
        Napa = 8,
    }

    /// <summary>Firmware IDs of Napa firmware flavors, numbered after the Tesla firmware IDs.</summary>
    internal enum NAPAFirmwareFlavor
    {
        City = 8,
        Carson = 9,
    }
}
