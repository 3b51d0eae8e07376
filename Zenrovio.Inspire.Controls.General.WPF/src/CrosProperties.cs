namespace Zenrovio.Inspire.Controls.General.WPF
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using Zenrovio.Hia.Audiology;
    /// <summary>
    /// This class contains the attached properties that determine CROS feature visibility rules.
    /// </summary>
    public static class CrosProperties
    {
        /// <summary>
        /// CrosVisibilityRulesThisSideProperty.
        /// </summary>
        public static readonly DependencyProperty CrosVisibilityRulesThisSideProperty =
            DependencyProperty.RegisterAttached(
                "CrosVisibilityRulesThisSide",// name
                typeof(Side),// property type
                typeof(CrosProperties),  // owner type
                new FrameworkPropertyMetadata(
                                    Side.None, // default value of property
                                    FrameworkPropertyMetadataOptions.Inherits,
                                    new PropertyChangedCallback(propertyChangedCallback)));
        /// <summary>
        /// CrosVisibilityRulesTransmitterSideProperty.
        /// </summary>
        public static readonly DependencyProperty CrosVisibilityRulesTransmitterSideProperty =
            DependencyProperty.RegisterAttached(
                "CrosVisibilityRulesTransmitterSide",// name
                typeof(Side),// property type
                typeof(CrosProperties),  // owner type
                new FrameworkPropertyMetadata(
                                    Side.None, // default value of property
                                    FrameworkPropertyMetadataOptions.Inherits,
                                    new PropertyChangedCallback(propertyChangedCallback)));
        /// <summary>
        /// This is used for the lazy initialization of the show Cros transmitter data flag.
        /// </summary>
        private static Lazy<bool> _showCrosTransmitterData = new Lazy<bool>(GetShowCrosTransmitterDataFlag);
        /// <summary>
        /// Gets the state of the show Cros transmitter data flag.
        /// </summary>
        public static bool ShowCrosTransmitterData
        {
            // Lazy computes the flag on first access only, so the app setting is read once per
            // process and later changes to it are not seen.
            get { return CrosProperties._showCrosTransmitterData.Value; }
        }
        /// <summary>
        /// This function is used to initialize the show Cros transmitter data flag.
        /// </summary>
        /// <returns>
        /// Returns a boolean representing whether or not to show the Cros transmitter data.
        /// </returns>
        private static bool GetShowCrosTransmitterDataFlag()
        {
            // A null or empty setting gives false, and so does any value other than "true" in some
            // letter case: "True" and "TRUE" show the data, "1" and "yes" do not.
            string value = SDKAppSettings.GetAppSettingFromAnywhere("ShowCrosTransmitterData");
            return (!string.IsNullOrEmpty(value) && value.ToUpper(CultureInfo.CurrentCulture) == "TRUE");
        }
        /// <summary>
        /// Gets the value for the CrosVisibilityRulesThisSide attached property for passed in dependency object.
        /// </summary>
        /// <param name="obj">dependency object</param>
        /// <returns>value of the attached property.</returns>
        public static Side GetCrosVisibilityRulesThisSide(DependencyObject obj)
        {
            // The property inherits, so this returns the value set on the nearest ancestor, or
            // Side.None when neither the object nor any ancestor sets it.
            return (Side)obj.GetValue(CrosVisibilityRulesThisSideProperty);
        }
        /// <summary>
        /// This sets the value for the attached property CrosVisibilityRulesThisSide.
        /// </summary>
        /// <param name="obj">dependency object</param>
        /// <param name="value">value for the attached property</param>
        public static void SetCrosVisibilityRulesThisSide(DependencyObject obj, Side value)
        {
            // A value set on a container flows down to every descendant, and each one whose
            // effective value changes runs the change callback.
            obj.SetValue(CrosVisibilityRulesThisSideProperty, value);
        }
        /// <summary>
        /// Gets the value for the CrosVisibilityRulesTransmitterSide attached property for the passed in dependency object.
        /// </summary>
        /// <param name="obj">dependency object</param>
        /// <returns>value of the attached property.</returns>
        public static Side GetCrosVisibilityRulesTransmitterSide(DependencyObject obj)
        {
            // Side.None, the default, means no transmitter side is set, and none of the rules
            // below apply.
            return (Side)obj.GetValue(CrosVisibilityRulesTransmitterSideProperty);
        }
        /// <summary>
        /// This sets the value for the attached property CrosVisibilityRulesTransmitterSide.
        /// </summary>
        /// <param name="obj">dependency object</param>
        /// <param name="value">value for the attached property</param>
        public static void SetCrosVisibilityRulesTransmitterSide(DependencyObject obj, Side value)
        {
            obj.SetValue(CrosVisibilityRulesTransmitterSideProperty, value);
        }
        /// <summary>
        /// Sets the visibility of the passed in dependency property's control based on the passed in attached property values.
        /// </summary>
        /// <param name="d">the dependency object</param>
        /// <param name="e">property changed event args.</param>
        private static void propertyChangedCallback(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Both attached properties share this callback, so the rules are re-checked from the
            // current values of both whenever either one changes.
            CrosProperties.OnPropertyCallback(d);
        }
        /// <summary>
        /// Sets the visibility of the passed in dependency object based on the existing attached property values.
        /// </summary>
        /// <param name="d">dependency object whose visibility has to be modified.</param>
        private static void OnPropertyCallback(DependencyObject d)
        {
            // When the flag is true, no branch below changes anything, so every control keeps its
            // normal look.
            bool showCrosTransmitterData = CrosProperties.ShowCrosTransmitterData;
            // The specific control types are tested before the general FrameworkElement branch.
            // These controls are only told the transmitter side, are never hidden here and ignore
            // the ThisSide value.
            if (d is BinauralAdjustmentSlider)
            {
                var control = d as BinauralAdjustmentSlider;
                // CrosTransmitterSide is only assigned a side other than Pair. When the value goes
                // back to Pair, the control keeps the side it was given last.
                if (CrosProperties.GetCrosVisibilityRulesTransmitterSide(d) != Side.None && !showCrosTransmitterData)
                {
                    control.CrosTransmitterSide = CrosProperties.GetCrosVisibilityRulesTransmitterSide(d);
                }
            }
            else if (d is BinauralPositionControl)
            {
                var control = d as BinauralPositionControl;
                if (CrosProperties.GetCrosVisibilityRulesTransmitterSide(d) != Side.None && !showCrosTransmitterData)
                {
                    control.CrosTransmitterSide = CrosProperties.GetCrosVisibilityRulesTransmitterSide(d);
                }
            }
            else if (d is OptionRadioButtonUserControl)
            {
                var control = d as OptionRadioButtonUserControl;
                if (CrosProperties.GetCrosVisibilityRulesTransmitterSide(d) != Side.None && !showCrosTransmitterData)
                {
                    control.CrosTransmitterSide = CrosProperties.GetCrosVisibilityRulesTransmitterSide(d);
                }
            }
            else if (d is BinauralValuesControl)
            {
                var control = d as BinauralValuesControl;
                if (CrosProperties.GetCrosVisibilityRulesTransmitterSide(d) != Side.None && !showCrosTransmitterData)
                {
                    control.CrosTransmitterSide = CrosProperties.GetCrosVisibilityRulesTransmitterSide(d);
                }
            }
            else if (d is FrameworkElement)
            {
                // Any other element is hidden only when its own side is set and equals the
                // transmitter side: ThisSide X with TransmitterSide X hides it, X with Pair or
                // another side leaves it alone. An object that is not a FrameworkElement is never
                // touched.
                Side thisSideAttachedPropValue = CrosProperties.GetCrosVisibilityRulesThisSide(d);
                if (thisSideAttachedPropValue != Side.None)
                {
                    if (thisSideAttachedPropValue == CrosProperties.GetCrosVisibilityRulesTransmitterSide(d))
                    {
                        if (!showCrosTransmitterData)
                        {
                            // The binding is removed first so its later updates cannot replace the
                            // Hidden value and a two-way binding cannot write it back to its
                            // source. Hidden keeps the element's layout space, and nothing here
                            // makes it visible again.
                            BindingOperations.ClearBinding(d, FrameworkElement.VisibilityProperty);
                            (d as FrameworkElement).Visibility = Visibility.Hidden;
                        }
                    }
                }
            }
        }
    }
}
