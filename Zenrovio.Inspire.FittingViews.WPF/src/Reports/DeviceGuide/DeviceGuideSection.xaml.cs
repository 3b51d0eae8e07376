/*
 * Declares the bindable properties of the DeviceGuideSection control: a header string, a content
 * object with the DataTemplate used to render it, an icon type and an icon source string. Each CLR
 * property only wraps GetValue/SetValue on its registered DependencyProperty, so values set from
 * XAML, styles or bindings and values set in code share the same storage. IconType is the same
 * AccessoryFunctionIconType enum that the converter in this folder turns into an image path.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for DeviceGuideSection.xaml
    /// </summary>
    public partial class DeviceGuideSection 
    {
        /// <summary>
        /// None of these registrations passes PropertyMetadata, so each property starts at its
        /// type's default (null for the reference types) and has no change callback; setting a
        /// value only stores it.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(string), typeof(DeviceGuideSection));

        public static readonly DependencyProperty SectionContentTemplateProperty =
            DependencyProperty.Register("SectionContentTemplate", typeof(DataTemplate), typeof(DeviceGuideSection));

        public static readonly DependencyProperty SectionContentProperty =
            DependencyProperty.Register("SectionContent", typeof(object), typeof(DeviceGuideSection));

        /// <summary>
        /// With no metadata, IconType reads as the enum's default value until something sets it.
        /// </summary>
        public static readonly DependencyProperty IconTypeProperty =
            DependencyProperty.Register("IconType", typeof(AccessoryFunctionIconType), typeof(DeviceGuideSection));

        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register("IconSource", typeof(string), typeof(DeviceGuideSection));

        public DeviceGuideSection()
        {
            // Loads the control's XAML markup. It must run before the markup's elements are used.
            InitializeComponent();
        }

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public DataTemplate SectionContentTemplate
        {
            get { return (DataTemplate)GetValue(SectionContentTemplateProperty); }
            set { SetValue(SectionContentTemplateProperty, value); }
        }

        public object SectionContent
        {
            get { return GetValue(SectionContentProperty); }
            set { SetValue(SectionContentProperty, value); }
        }

        public AccessoryFunctionIconType IconType
        {
            get { return (AccessoryFunctionIconType)GetValue(IconTypeProperty); }
            set { SetValue(IconTypeProperty, value); }
        }

        public string IconSource
        {
            get { return (string)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }
    }
}
