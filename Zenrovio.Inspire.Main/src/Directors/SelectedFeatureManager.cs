using Zenrovio.Inspire.Main.FittingDecorators;

namespace Zenrovio.Inspire.Main.Directors
{
    public class SelectedFeatureManager
    {
        /// <summary>
        /// Quiet is the feature selected until something else is chosen.
        /// </summary>
        RealTimeAdaptiveFeaturesFormDecorator.FeatureButton _selectedFeature = RealTimeAdaptiveFeaturesFormDecorator.FeatureButton.Quiet;

        public RealTimeAdaptiveFeaturesFormDecorator.FeatureButton SelectedFeature
        {
            get
            {
                return _selectedFeature;
            }
            set
            {
                _selectedFeature = value;
            }
        }
    }

    /// <summary>
    /// commonly used realTimeData constants 
    /// </summary>
    public class RealTimeDataConstants
    {
        /// <summary>
        /// Due to the new algorithm design, The InputLevel is not constantly updated on the rtd.
        /// with algorithm updates, in future releases the inputlevel will be hid via firmware.
        /// Use this constant to determine if the inputlevel is valid for usage.
        /// </summary>
        public const double INVALID_INPUT_LEVEL = -1.0;
        /// <summary>
        /// required by the algorithm
        /// </summary>
        public const double RTD_DIRECTIONAL_THRESHOLD = .99;
    }
}
