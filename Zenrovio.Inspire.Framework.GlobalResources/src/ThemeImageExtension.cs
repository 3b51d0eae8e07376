/*
 * Supplies a System.Drawing image for a XAML property from ThemeManager.Instance, looked up by
 * StringKey. ProvideValue records the target object and property. When the ShowTranslationStrings
 * app setting is "True", it also subscribes to TranslationManager.ContextChanged, so that each
 * context change writes a newly built image back into the target. For FrameworkElement targets
 * that subscription follows the Loaded and Unloaded events, while other dependency objects are
 * subscribed directly. Setting FormatParameters or FormatParameter1 also rewrites the target once
 * one has been recorded.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Windows;
using System.Windows.Markup;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Allows for deferred theme image binding in Xaml markup.
    /// </summary>
    [MarkupExtensionReturnType(typeof(Image))]
    public class ThemeImageExtension : MarkupExtension
    {
        private object[] _FormatParameters;
        private object _FormatParameter1;
        private DependencyObject _TargetObject;
        private DependencyProperty _TargetProperty;
        private bool _ShowTranslationStrings;

        public ThemeImageExtension()
        {
        }

        void TranslationManager_ContextChanged(object sender, EventArgs e)
        {
            UpdateTargetProperty();
        }

        void Target_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps a single subscription when this runs more than once,
            // for example when ProvideValue calls it for an already loaded element and Loaded
            // later fires again after a reload.
            TranslationManager.ContextChanged -= TranslationManager_ContextChanged;
            TranslationManager.ContextChanged += TranslationManager_ContextChanged;
        }

        void Target_Unloaded(object sender, RoutedEventArgs e)
        {
            TranslationManager.ContextChanged -= TranslationManager_ContextChanged;
        }

        public ThemeImageExtension(string stringKey)
        {
            this.StringKey = stringKey;

            // Only the exact text "True" turns on the ContextChanged hook. Any other value or a
            // missing key leaves the image as provided once.
            string setting = ConfigurationManager.AppSettings["ShowTranslationStrings"];
            if (setting != null && setting == "True")
            {
                // TranslationManager.ContextChanged is a static event; for element targets the
                // subscription is held only while the target is loaded.
                _ShowTranslationStrings = true;
            }
        }

        [ConstructorArgument("stringKey")]
        public string StringKey { get; set; }

        public object[] FormatParameters
        {
            get
            {
                return _FormatParameters;
            }
            set
            {
                _FormatParameters = value;
                UpdateTargetProperty();
            }
        }

        public object FormatParameter1
        {
            get
            {
                return _FormatParameter1;
            }
            set
            {
                _FormatParameter1 = value;
                UpdateTargetProperty();
            }
        }

        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            if (serviceProvider != null)
            {
                IProvideValueTarget provideValueTarget = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
                if (provideValueTarget != null)
                {
                    // The as casts leave these null when the target is not a DependencyObject or
                    // the property is not a DependencyProperty, and UpdateTargetProperty then does
                    // nothing.
                    _TargetObject = provideValueTarget.TargetObject as DependencyObject;
                    _TargetProperty = provideValueTarget.TargetProperty as DependencyProperty;
                }
            }

            if (_ShowTranslationStrings && _TargetObject != null)
            {
                FrameworkElement element = _TargetObject as FrameworkElement;
                if (element != null)
                {
                    element.Loaded += Target_Loaded;
                    element.Unloaded += Target_Unloaded;
                    // An element that is already loaded gets no Loaded event for a handler added
                    // now, so the subscription is made here directly.
                    if (element.IsLoaded)
                    {
                        Target_Loaded(element, null);
                    }
                }
                else
                {
                    TranslationManager.ContextChanged += new EventHandler(TranslationManager_ContextChanged);
                }
            }

            return GetValue();
        }

        private Image GetValue()
        {
            // Each call builds a new Bitmap from the theme image, so every refresh assigns a
            // distinct Image object to the target.
            Bitmap image = new Bitmap(ThemeManager.Instance.GetThemeImage(this.StringKey));
            return image;
        }

        private void UpdateTargetProperty()
        {
            // Before ProvideValue has recorded a target, setting a format parameter only stores
            // the value. GetValue reads only StringKey, not the format parameters.
            if (_TargetObject != null && _TargetProperty != null)
            {
                _TargetObject.SetValue(_TargetProperty, this.GetValue());
            }
        }
    }
}
