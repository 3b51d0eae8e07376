/*
 * Three controls that carry only dependency properties for their styles and templates to read;
 * none has logic beyond storage, except that MemoryEnvironmentCheckboxViewModel copies its
 * IsVisible value into Visibility. The two RadioButton subclasses take WPF's grouping behaviour,
 * so checking one button unchecks the others with the same GroupName in the same scope.
 * ContentViewModel reuses TextBlock's text-layout properties instead of declaring its own. Every
 * property defaults to null, false or Visible, so an unset property leaves it to the style what is
 * shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.CommonViewModels
{
    /// <summary>
    /// A button of a button group (GroupName) that shows an icon or an image, with other images while
    /// checked or hovered; its style draws them. The memory and indicator screens place it.
    /// </summary>
    public class ToggleButtonViewModel : RadioButton
    {
        /// <summary>
        /// The icon is a string, not an ImageSource, so the style turns it into a visual; the image
        /// properties below are a separate path for pictures.
        /// </summary>
        public static readonly DependencyProperty IconToDisplayProperty = DependencyProperty.Register(
            "IconToDisplay", typeof(string), typeof(ToggleButtonViewModel), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty IconColorProperty = DependencyProperty.Register(
            "IconColor", typeof(Brush), typeof(ToggleButtonViewModel), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty IconActiveColorProperty = DependencyProperty.Register(
            "IconActiveColor", typeof(Brush), typeof(ToggleButtonViewModel), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ImageToDisplayProperty = DependencyProperty.Register(
            "ImageToDisplay", typeof(ImageSource), typeof(ToggleButtonViewModel), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ImageActiveProperty = DependencyProperty.Register(
            "ImageActive", typeof(ImageSource), typeof(ToggleButtonViewModel), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ImageHoverProperty = DependencyProperty.Register(
            "ImageHover", typeof(ImageSource), typeof(ToggleButtonViewModel), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Kept apart from FrameworkElement.ToolTip: it holds the tooltip's data, typed as object,
        /// for a template to present.
        /// </summary>
        public static readonly DependencyProperty ToolTipViewModelProperty = DependencyProperty.Register(
            "ToolTipViewModel", typeof(object), typeof(ToggleButtonViewModel), new FrameworkPropertyMetadata(null));

        public string IconToDisplay
        {
            get { return (string)GetValue(IconToDisplayProperty); }
            set { SetValue(IconToDisplayProperty, value); }
        }

        public Brush IconColor
        {
            get { return (Brush)GetValue(IconColorProperty); }
            set { SetValue(IconColorProperty, value); }
        }

        public Brush IconActiveColor
        {
            get { return (Brush)GetValue(IconActiveColorProperty); }
            set { SetValue(IconActiveColorProperty, value); }
        }

        public ImageSource ImageToDisplay
        {
            get { return (ImageSource)GetValue(ImageToDisplayProperty); }
            set { SetValue(ImageToDisplayProperty, value); }
        }

        public ImageSource ImageActive
        {
            get { return (ImageSource)GetValue(ImageActiveProperty); }
            set { SetValue(ImageActiveProperty, value); }
        }

        public ImageSource ImageHover
        {
            get { return (ImageSource)GetValue(ImageHoverProperty); }
            set { SetValue(ImageHoverProperty, value); }
        }

        public object ToolTipViewModel
        {
            get { return GetValue(ToolTipViewModelProperty); }
            set { SetValue(ToolTipViewModelProperty, value); }
        }
    }

    /// <summary>
    /// A memory's button in the memory list (one of a GroupName group): marks the current memory
    /// (IsCurrent), carries its tooltip view model, and is shown or collapsed through IsVisible.
    /// </summary>
    public class MemoryEnvironmentCheckboxViewModel : RadioButton
    {
        /// <summary>
        /// Stored beside IsChecked with no link between them, so a button can be the current memory
        /// without being the checked one, and the reverse.
        /// </summary>
        public static readonly DependencyProperty IsCurrentProperty = DependencyProperty.Register(
            "IsCurrent", typeof(bool), typeof(MemoryEnvironmentCheckboxViewModel), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty ToolTipViewModelProperty = DependencyProperty.Register(
            "ToolTipViewModel", typeof(object), typeof(MemoryEnvironmentCheckboxViewModel), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The new modifier hides UIElement's read-only bool IsVisible with a Visibility of the
        /// same name, and the callback copies each new value to Visibility. The callback runs only
        /// on a change, so the Visible default is never pushed; Visibility keeps its own value
        /// until the first set. Setting Collapsed sets Visibility to Collapsed, after which the
        /// inherited bool IsVisible reads false.
        /// </summary>
        public static readonly new DependencyProperty IsVisibleProperty = DependencyProperty.Register(
            "IsVisible", typeof(Visibility), typeof(MemoryEnvironmentCheckboxViewModel),
            new FrameworkPropertyMetadata(Visibility.Visible, (d, e) => ((UIElement)d).Visibility = (Visibility)e.NewValue));

        public bool IsCurrent
        {
            get { return (bool)GetValue(IsCurrentProperty); }
            set { SetValue(IsCurrentProperty, value); }
        }

        public object ToolTipViewModel
        {
            get { return GetValue(ToolTipViewModelProperty); }
            set { SetValue(ToolTipViewModelProperty, value); }
        }

        /// <summary>
        /// Reached only through this type; code holding the button as a UIElement or
        /// FrameworkElement gets the inherited bool instead.
        /// </summary>
        public new Visibility IsVisible
        {
            get { return (Visibility)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }
    }

    /// <summary>
    /// A text area of the memory list (a message in place of the memories), active or not.
    /// </summary>
    public class ContentViewModel : ContentControl
    {
        /// <summary>
        /// Has no change callback, so setting it changes nothing on the control itself; only
        /// bindings or triggers that read it react.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            "IsActive", typeof(bool), typeof(ContentViewModel), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// AddOwner reuses TextBlock's property identifier and metadata rather than registering a
        /// new property, so the default matches TextBlock's and a setter targeting
        /// TextBlock.TextAlignmentProperty applies here too.
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty = TextBlock.TextAlignmentProperty.AddOwner(typeof(ContentViewModel));

        public static readonly DependencyProperty TextWrappingProperty = TextBlock.TextWrappingProperty.AddOwner(typeof(ContentViewModel));

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }

        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
        }
    }
}
