/*
 * Code-behind for a user control whose elements are tied to IOptionAdjustmentChoice objects
 * through the AssociatedChoice attached property. It defines display settings as dependency
 * properties, along with mouse handlers that write state back to the associated choice. A press
 * selects the choice when the element's data-context choice is enabled, and entering or leaving an
 * element switches the choice's preview flag on or off.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF
{
	public partial class OptionRadioButtonUserControl : UserControl
	{
		public OptionRadioButtonUserControl()
		{
            // InitializeComponent builds the XAML half of this partial class.
            InitializeComponent();
		}

        #region CrosTransmitterSide
        /// <summary>
        /// Registered with Inherits, so descendant OptionRadioButtonUserControl instances take this
        /// value unless it is set on them locally. The default is Side.None.
        /// </summary>
        public static readonly DependencyProperty CrosTransmitterSideProperty = DependencyProperty.Register(
        "CrosTransmitterSide", typeof(Zenrovio.Hia.Audiology.Side), typeof(OptionRadioButtonUserControl),
            new FrameworkPropertyMetadata(Zenrovio.Hia.Audiology.Side.None, FrameworkPropertyMetadataOptions.Inherits));

        public Zenrovio.Hia.Audiology.Side CrosTransmitterSide
        {
            get { return (Zenrovio.Hia.Audiology.Side)GetValue(CrosTransmitterSideProperty); }
            set { SetValue(CrosTransmitterSideProperty, value); }
        }

        #endregion

        /// <summary>
        /// Defaults to true, and its change callback does nothing.
        /// </summary>
        public static readonly DependencyProperty ShowLabelsOnTicksProperty = DependencyProperty.Register(
        "ShowLabelsOnTicks", typeof(bool), typeof(OptionRadioButtonUserControl),
            new UIPropertyMetadata(true, ShowLabelsOnTicksPropertyChanged));

        public bool ShowLabelsOnTicks
        {
            get { return (bool)GetValue(ShowLabelsOnTicksProperty); }
            set { SetValue(ShowLabelsOnTicksProperty, value); }
        }

        public static void ShowLabelsOnTicksPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// The name is registered as "ShowImageLabel", matching the CLR property, so bindings
        /// and style setters in XAML find it.
        /// </summary>
        public static readonly DependencyProperty ShowImageLabelProperty = DependencyProperty.Register(
        "ShowImageLabel", typeof(bool), typeof(OptionRadioButtonUserControl),
            new UIPropertyMetadata(false, ShowImageLabelPropertyChanged));

        /// <summary>
        /// Defaults to false, and its change callback does nothing.
        /// </summary>
        public bool ShowImageLabel
        {
            get { return (bool)GetValue(ShowImageLabelProperty); }
            set { SetValue(ShowImageLabelProperty, value); }
        }

        public static void ShowImageLabelPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        #region DependencyProperty AssociatedChoice

        /// <summary>
        /// Links any element to an IOptionAdjustmentChoice, with no default choice and no change
        /// callback. Reading it from an element where it was never set returns null.
        /// </summary>
        public static readonly DependencyProperty AssociatedChoiceProperty =
            DependencyProperty.RegisterAttached("AssociatedChoice", typeof(IOptionAdjustmentChoice), typeof(OptionRadioButtonUserControl),
                new UIPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Gets the attached AssociatedChoice property from the object.
        /// </summary>
        /// <param name="obj">The Data Object.</param>
        /// <returns>The Value</returns>
        public static IOptionAdjustmentChoice GetAssociatedChoice(DependencyObject obj)
        {
            return (IOptionAdjustmentChoice)obj.GetValue(AssociatedChoiceProperty);
        }

        /// <summary>
        /// Sets the attached AssociatedChoice property to the object.
        /// </summary>
        /// <param name="obj">The Data Object.</param>
        /// <param name="value">The Value To Set.</param>
        public static void SetAssociatedChoice(DependencyObject obj, IOptionAdjustmentChoice value)
        {
            obj.SetValue(AssociatedChoiceProperty, value);
        }
        #endregion

        private void Label_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.FrameworkElement viewItem = ((System.Windows.FrameworkElement)sender);
            // The enabled check reads the sender's DataContext, but selection goes through the
            // sender's AssociatedChoice. The sender must carry both, or the cast or member access
            // throws. A press on a disabled choice is ignored.
            if (((IOptionAdjustmentChoice)viewItem.DataContext).IsEnabled == true)
            {
                GetAssociatedChoice(viewItem).IsSelected = true;
            }
        }

        private void GraphicButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Together with MouseLeave, this keeps the preview flag true while the pointer is over
            // the element.
            GetAssociatedChoice((System.Windows.DependencyObject)sender).IsSelectionPreviewed = true;
        }

        private void GraphicButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            GetAssociatedChoice((System.Windows.DependencyObject)sender).IsSelectionPreviewed = false;
        }
    }
}
