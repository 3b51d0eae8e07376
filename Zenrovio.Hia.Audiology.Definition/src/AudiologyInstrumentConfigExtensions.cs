namespace Zenrovio.Hia.Audiology.Definition
{
    public static class AudiologyInstrumentConfigExtensions
    {
        /// <summary>
        /// Both family and product type must match. A Topaz four or Hawk family in a non-custom
        /// style does not count.
        /// </summary>
        public static bool IsHawk(this AudiologyInstrumentConfig config)
        {
            return config.ProductFamily.IsTopazFourOrHawkProductFamily()
                && config.ProductType == ProductType.Custom;
        }

        public static bool UseIICinProductSelectionName(int catalogEdition)
        {
            // An int that is not a named Catalog member reaches the default branch and gives
            // false.
            switch ((Catalog)catalogEdition)
            {
                case Catalog.KIND:
                case Catalog.Lisound:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Get the fitting breaking version to use for loading the firmware config file for Narwhal and Newt.
        /// </summary>
        /// <returns></returns>
        public static int FittingBreakingVersionToUseForLoadingFirmwareConfig(this AudiologyInstrumentConfig config)
        {
            const int DEFAULT_NARWHAL_OR_NEWT_FITTING_BREAKING_VERSION = 10;

            // Narwhal and Newt devices get 10 unless they are a BTE13 with gain 80. That case
            // falls through to -1, like every other family.
            if (config.ProductFamily.IsNarwhalOrNewtProductFamily())
            {
                // Tp13l80 has a 1435 fitting breaking version
                if (config.Style != Style.BTE13 || config.Matrix.Gain != 80)
                {
                    return DEFAULT_NARWHAL_OR_NEWT_FITTING_BREAKING_VERSION;
                }
            }

            // Conforms to default behavior
            return -1;
        }

        /// <summary>
        /// Determines if the device is a KIND demo.  For Tesla/Tee the KIND demo is a BTE312 Universal.  For Opal 2
        /// it is current decoupler.  These devices do not support wireless comm.
        /// </summary>
        /// <param name="aic">The AudiologyInstrumentConfig structure of the current device.</param>
        /// <returns>True if the device is KIND demo, false otherwise.</returns>
        public static bool IsKINDDemoDevice(this AudiologyInstrumentConfig aic)
        {
            // Each family has its own rule: Tesla-based wireless needs BTE312 with gain 59, and
            // Opal 2 needs BTE312 with gain 64. Any other combination gives false.
            if (aic.ProductFamily.IsTeslaBasedWirelessProductFamily())
            {
                if (aic.Style == Style.BTE312)
                {
                    //This is a universal.
                    if (aic.Matrix.Gain == 59)
                    {
                        return true;
                    }
                }
            }

            if (aic.ProductFamily.IsOpalTwoProductFamily())
            {
                if (aic.Style == Style.BTE312)
                {
                    //This is a universal.
                    if (aic.Matrix.Gain == 64)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
