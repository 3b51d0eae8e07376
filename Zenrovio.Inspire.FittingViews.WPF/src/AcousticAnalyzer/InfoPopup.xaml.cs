/*
 * Holds bindable settings for an information icon and its popup. ShowInformationIcon and the
 * Popup* dependency properties let a host set visibility, placement, offsets, size limits and
 * alignment through XAML or bindings, and WPF's property system reports their changes.
 * ShowInformationPopup is a plain property that reports its own changes through
 * INotifyPropertyChanged instead. ShowInformationPopupCommand only sets ShowInformationPopup to
 * true, and nothing in the class sets it back to false, so clearing it is left to whoever assigns
 * the public setter.
 */
using Zenrovio.Shared.Controls.WPF;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    public partial class InfoPopup : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Created on first read of ShowInformationPopupCommand; after that, the same instance is
        /// returned every time.
        /// </summary>
        private DelegateCommand showInformationPopupCommand;
        /// <summary>
        /// Backing field for ShowInformationPopup, which is not a dependency property and so needs
        /// its own change notification.
        /// </summary>
        private bool showInformationPopup = false;

        /// <summary>
        /// Raised only for ShowInformationPopup; the dependency properties notify bindings through
        /// WPF instead.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// InitializeComponent loads the control's XAML and must run before any named element in
        /// that markup is used.
        /// </summary>
        public InfoPopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// No metadata is passed, so the default is default(bool), which is false, and the icon
        /// setting starts off.
        /// </summary>
        public static readonly DependencyProperty ShowInformationIconProperty =
            DependencyProperty.Register("ShowInformationIcon",
                typeof (bool), typeof (InfoPopup));

        [Bindable(true)]
        [Category("Behavior")]
        public bool ShowInformationIcon
        {
            get { return (bool)GetValue(ShowInformationIconProperty); }
            set { SetValue(ShowInformationIconProperty, value); }
        }

        public static readonly DependencyProperty PopupHorizontalOffsetProperty =
            DependencyProperty.Register("PopupHorizontalOffset",
                typeof (double), typeof (InfoPopup), new PropertyMetadata(0d));

        [Bindable(true)]
        [Category("Layout")]
        [TypeConverter(typeof (LengthConverter))]
        public double PopupHorizontalOffset
        {
            get { return (double)GetValue(PopupHorizontalOffsetProperty); }
            set { SetValue(PopupHorizontalOffsetProperty, value); }
        }

        /// <summary>
        /// The registered name and the CLR wrapper are both spelled PopupVeritcalOffset, so XAML
        /// and bindings must use that spelling; only the static field uses
        /// PopupVerticalOffsetProperty.
        /// </summary>
        public static readonly DependencyProperty PopupVerticalOffsetProperty =
            DependencyProperty.Register("PopupVeritcalOffset",
                typeof (double), typeof (InfoPopup), new PropertyMetadata(0d));

        [Bindable(true)]
        [Category("Layout")]
        [TypeConverter(typeof (LengthConverter))]
        public double PopupVeritcalOffset
        {
            get { return (double)GetValue(PopupVerticalOffsetProperty); }
            set { SetValue(PopupVerticalOffsetProperty, value); }
        }

        /// <summary>
        /// The default is Absolute; in WPF, that mode places a popup relative to the upper-left
        /// corner of the screen, with the offsets applied from there.
        /// </summary>
        public static readonly DependencyProperty PopupPlacementProperty =
            DependencyProperty.Register("PopupPlacement",
                typeof (PlacementMode), typeof (InfoPopup), new PropertyMetadata(PlacementMode.Absolute));

        [Bindable(true)]
        [Category("Layout")]
        public PlacementMode PopupPlacement
        {
            get { return (PlacementMode)GetValue(PopupPlacementProperty); }
            set { SetValue(PopupPlacementProperty, value); }
        }

        /// <summary>
        /// NaN is WPF's value for "size to content", matching the FrameworkElement default for
        /// Width.
        /// </summary>
        public static readonly DependencyProperty PopupWidthProperty =
            DependencyProperty.Register("PopupWidth",
                typeof (double), typeof (InfoPopup), new PropertyMetadata(double.NaN));

        [Bindable(true)]
        [TypeConverter(typeof (LengthConverter))]
        public double PopupWidth
        {
            get { return (double)GetValue(PopupWidthProperty); }
            set { SetValue(PopupWidthProperty, value); }
        }

        /// <summary>
        /// The width bounds default to 0 and positive infinity, which apply no constraint; together
        /// with the NaN width, the popup sizes freely unless a host sets them.
        /// </summary>
        public static readonly DependencyProperty PopupMinWidthProperty =
            DependencyProperty.Register("PopupMinWidth",
                typeof (double), typeof (InfoPopup), new PropertyMetadata(0d));

        [Bindable(true)]
        [TypeConverter(typeof (LengthConverter))]
        public double PopupMinWidth
        {
            get { return (double)GetValue(PopupMinWidthProperty); }
            set { SetValue(PopupMinWidthProperty, value); }
        }

        public static readonly DependencyProperty PopupMaxWidthProperty =
            DependencyProperty.Register("PopupMaxWidth",
                typeof (double), typeof (InfoPopup), new PropertyMetadata(double.PositiveInfinity));

        [Bindable(true)]
        [TypeConverter(typeof (LengthConverter))]
        public double PopupMaxWidth
        {
            get { return (double) GetValue(PopupMaxWidthProperty); }
            set { SetValue(PopupMaxWidthProperty, value); }
        }

        /// <summary>
        /// Height follows the same scheme as width: NaN means automatic size, with bounds of 0 and
        /// positive infinity.
        /// </summary>
        public static readonly DependencyProperty PopupHeightProperty =
            DependencyProperty.Register("PopupHeight",
                typeof (double), typeof (InfoPopup), new PropertyMetadata(double.NaN));

        [Bindable(true)]
        [TypeConverter(typeof (LengthConverter))]
        public double PopupHeight
        {
            get { return (double)GetValue(PopupHeightProperty); }
            set { SetValue(PopupHeightProperty, value); }
        }

        public static readonly DependencyProperty PopupMinHeightProperty =
            DependencyProperty.Register("PopupMinHeight",
                typeof (double), typeof (InfoPopup), new PropertyMetadata(0d));

        [Bindable(true)]
        [TypeConverter(typeof (LengthConverter))]
        public double PopupMinHeight
        {
            get { return (double)GetValue(PopupMinHeightProperty); }
            set { SetValue(PopupMinHeightProperty, value); }
        }

        public static readonly DependencyProperty PopupMaxHeightProperty =
            DependencyProperty.Register("PopupMaxHeight",
                typeof (double), typeof (InfoPopup), new PropertyMetadata(double.PositiveInfinity));

        [Bindable(true)]
        [TypeConverter(typeof(LengthConverter))]
        public double PopupMaxHeight
        {
            get { return (double) GetValue(PopupMaxHeightProperty); }
            set { SetValue(PopupMaxHeightProperty, value); }
        }

        /// <summary>
        /// Stretch matches FrameworkElement's default HorizontalAlignment, so leaving this unset
        /// changes nothing compared with an unconfigured element.
        /// </summary>
        public static readonly DependencyProperty PopupHorizontalAlignmentProperty =
            DependencyProperty.Register("PopupHorizontalAlignment",
                typeof (HorizontalAlignment), typeof (InfoPopup),
                new PropertyMetadata(HorizontalAlignment.Stretch));

        [Bindable(true)]
        [Category("Layout")]
        public HorizontalAlignment PopupHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(PopupHorizontalAlignmentProperty); }
            set { SetValue(PopupHorizontalAlignmentProperty, value); }
        }

        public static readonly DependencyProperty PopupVerticalAlignmentProperty =
            DependencyProperty.Register("PopupVerticalAlignment",
                typeof (VerticalAlignment), typeof (InfoPopup),
                new PropertyMetadata(VerticalAlignment.Stretch));

        [Bindable(true)]
        [Category("Layout")]
        public VerticalAlignment PopupVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(PopupVerticalAlignmentProperty); }
            set { SetValue(PopupVerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// These attributes hide the command from designer property grids and IntelliSense; it can
        /// still be bound from XAML.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DelegateCommand ShowInformationPopupCommand
        {
            get
            {
                // The lambda ignores its parameter and sets the property to true, so running the
                // command again while the flag is already true still raises PropertyChanged.
                return showInformationPopupCommand ?? (showInformationPopupCommand = new DelegateCommand(_ => { ShowInformationPopup = true; }));
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowInformationPopup
        {
            get { return showInformationPopup; }
            set
            {
                // The setter does not compare with the old value, so every assignment raises
                // PropertyChanged, unlike the guarded setters in SoundEnhancementClassViewModel.
                showInformationPopup = value;
                OnPropertyChanged("ShowInformationPopup");
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers, the null-conditional makes this a no-op; reading the event once
            // also avoids a race if a handler detaches between the null check and the call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
