/*
 * A WPF user control that adds one dependency property, CrosTransmitterSide, backed by the
 * registered CrosTransmitterSideProperty and read and written only through GetValue and SetValue.
 * Because the property is registered with the Inherits option, a value set on this control flows
 * down to its descendant elements. The constructor loads the control's XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Interaction logic for BinauralValuesControl.xaml
    /// </summary>
    public partial class BinauralValuesControl : UserControl
    {
        #region Properties

        public Side CrosTransmitterSide
        {
            // The cast holds because the property is registered with typeof(Side), so SetValue
            // rejects values of any other type.
            get { return (Side)this.GetValue(CrosTransmitterSideProperty); }
            set { this.SetValue(CrosTransmitterSideProperty, value); }
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// The default is Side.None, so a control with no value set reports no CROS side.
        /// </summary>
        public static readonly DependencyProperty CrosTransmitterSideProperty = DependencyProperty.Register(
            "CrosTransmitterSide",
            typeof(Side),
            typeof(BinauralValuesControl),
            new FrameworkPropertyMetadata(
                Side.None,
                FrameworkPropertyMetadataOptions.Inherits));

        #endregion

        #region Constructors & Destructors (Includes Static Constructors)

        /// <summary>
        /// Initializes a new instance of the BinauralValuesControl class.
        /// </summary>
        public BinauralValuesControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
