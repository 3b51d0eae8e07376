namespace Zenrovio.Inspire.FittingViews.WPF.CommonViewModels
{
    /// <summary>
    /// These are the supported sound class types. This enum may be expanded to support variations on sound classes 
    /// grouped by enabling of directionality or by treatment of nonnatural noise reduction
    /// </summary>
    public enum AdjustmentClassType
    {
        /// <summary>
        /// None means there is no sound class type.
        /// </summary>
        None,        

        //SMNR
        SMNR, 

        //Quiet Family
        Quiet,
        Wind,
        Machine,
        Music,  

        //Directionality Family
        Directionality,

        QuietTime,
        WindTime,
        MachineTime,
        DirectionalityTime,

        //E2E
        WindE2E,
        MachineE2E,
        MusicE2E,
        DirectionalityE2E,

        //Tinnitus
        DirectionalityPlus,
        SpatialHearing,
        MonauralNoiseReduction,
        BinauralNoiseReduction, 
        TransientNoiseReduction,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        SignalEnhancementV2,
        SignalEnhancementV4,
        SoundRelaxO,
        SoundRelaxU,
        Unknown
    }
}
