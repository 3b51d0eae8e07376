/*
 * Code-behind for a streaming-accessory slot view. It registers five dependency properties so that
 * a parent can bind in a header, a popup command, a mic-attenuation view model, the accessory slot
 * collection and a style. Each property has a CLR wrapper with the registered name that only calls
 * GetValue or SetValue, so bindings and code reach the same storage. No metadata is registered, so
 * each property starts as null and has no change callback.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration.SlotBasedAccessoryViews {
    /// <summary>
    /// Interaction logic for SlotBasedStreamingAccessoryView.xaml
    /// </summary>
    public partial class SlotBasedStreamingAccessoryView : UserControl {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(SlotBasedStreamingAccessoryView));
        /// <summary>
        /// The field name differs from the registered name. Bindings use
        /// ShowAccessoryInstructionsPopupCommand, which is also the name of the wrapper below.
        /// </summary>
        public static readonly DependencyProperty PopupCommand = DependencyProperty.Register("ShowAccessoryInstructionsPopupCommand", typeof(ICommand), typeof(SlotBasedStreamingAccessoryView));

        public static readonly DependencyProperty AccessoryStreamingMicAttenuationComboBox =
            DependencyProperty.Register( "AccessoryStreamingMicAttenuation", typeof( BinauralOptionAdjustmentCompositeViewModel ), typeof( SlotBasedStreamingAccessoryView ) );

        /// <summary>
        /// The ObservableCollection raises notifications when slots are added or removed. Replacing
        /// the whole collection goes through SetValue on this property.
        /// </summary>
        public static readonly DependencyProperty AccessorySlotList = DependencyProperty.Register( "AccessorySlots", typeof( System.Collections.ObjectModel.ObservableCollection<AccessorySlotViewModel<StreamingAccessory>> ), typeof( SlotBasedStreamingAccessoryView ) );

        /// <summary>
        /// Registered as NuanceStyle, the name the wrapper below uses, not SlotStyleProperty.
        /// </summary>
        public static readonly DependencyProperty SlotStyleProperty = DependencyProperty.Register(
            "NuanceStyle", typeof( Style ), typeof( SlotBasedStreamingAccessoryView ) );

        public SlotBasedStreamingAccessoryView() {
            InitializeComponent();
        }

        public string Header {
            get { return (string)GetValue( HeaderProperty ); }
            set { SetValue( HeaderProperty, value ); }
        }

        public ICommand ShowAccessoryInstructionsPopupCommand {
            get { return (ICommand)GetValue( PopupCommand ); }
            set { SetValue( PopupCommand, value ); }
        }

        public BinauralOptionAdjustmentCompositeViewModel AccessoryStreamingMicAttenuation {
            get { return (BinauralOptionAdjustmentCompositeViewModel)GetValue( AccessoryStreamingMicAttenuationComboBox ); }
            set { SetValue( AccessoryStreamingMicAttenuationComboBox, value ); }
        }

        public System.Collections.ObjectModel.ObservableCollection<AccessorySlotViewModel<StreamingAccessory>> AccessorySlots {
            get { return (System.Collections.ObjectModel.ObservableCollection<AccessorySlotViewModel<StreamingAccessory>>)GetValue( AccessorySlotList ); }
            set { SetValue( AccessorySlotList, value ); }
        }

        public Style NuanceStyle {
            get { return (Style)GetValue( SlotStyleProperty ); }
            set { SetValue( SlotStyleProperty, value ); }
        }
    }
}
