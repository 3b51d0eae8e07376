namespace Zenrovio.Inspire.Framework.GlobalResources
{
    using System;
    using System.Windows;
    using System.Windows.Markup;
    using System.Configuration;
    using Zenrovio.Translation;

    /// <summary>
    /// Markup extension for adding UI translations via XAML.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class CatStringExtension : MarkupExtension
    {
        // Since we have to support omiting the FormatParameter due to backwards compatibility in derived classes,
        // do the same here
        object[] _FormatParameters;
        object   _FormatParameter1;

        /// <summary>
        /// Constructor that can be used in XAML.
        /// </summary>
        public CatStringExtension()
        {
        }

        // private event handler
        void TranslationManager_ContextChanged(object sender, EventArgs e)
        {
            UpdateTargetProperty();
        }

        /// <summary>
        /// Constructor with passing in the string key directly.
        /// </summary>
        public CatStringExtension(string stringKey)
        {
            StringKey = stringKey;

            // subscribe to translation context being changed if we are showing tokens and strings
            string showCodes = ConfigurationManager.AppSettings["ShowTranslationStrings"];
            // The match is case-sensitive, so only the exact value "True" subscribes. Only this
            // constructor subscribes; the parameterless one never does.
            if (showCodes != null && showCodes == "True")
            {
                TranslationManager.ContextChanged += TranslationManager_ContextChanged;
            }
        }

        [ConstructorArgument("stringKey")]
        public virtual string StringKey { get; set; }
        public virtual string DesignerFallback { get; set; }

        public object[] FormatParameters {
            get {
                return _FormatParameters;
            }
            set {
                _FormatParameters = value;
                // Setting this re-pushes the formatted text to the bound target. That works only
                // after ProvideValue has captured the target.
                UpdateTargetProperty();
            }
        }

        public object FormatParameter1 {
            get {
                return _FormatParameter1;
            }
            set {
                _FormatParameter1 = value;
                UpdateTargetProperty();
            }
        }

        // These properties are available from the markup extension.
        DependencyObject _TargetObject;
        DependencyProperty _TargetProperty;

        /// <summary>
        /// Causes the target value to be look up via CAT and assigned to the
        /// correct target.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (serviceProvider != null)
            {
                IProvideValueTarget provideValueTarget = serviceProvider.GetService(
                    typeof(IProvideValueTarget)) as IProvideValueTarget;

                if (provideValueTarget != null)
                {
                    // The target is kept so later parameter or translation-context changes can
                    // update the property directly. It stays null for targets that are not
                    // dependency properties.
                    _TargetObject   = provideValueTarget.TargetObject   as DependencyObject;
                    _TargetProperty = provideValueTarget.TargetProperty as DependencyProperty;
                }
            }

            return GetValue();
        }

        /// <summary>
        /// Allows for overridability, which we can use internally for some subclasses that need to
        /// have some special processing before calling us.
        /// </summary>
        /// <returns></returns>
        protected virtual string GetTranslation()
        {
            return UITranslator.GetString(StringKey);
        }

        private string GetValue()
        {
            string translation = GetTranslation();

            // If UITranslator could not find a translation for the string key...
            if (string.IsNullOrWhiteSpace(translation))
            {
                // If the markup extension is being evaluated by the WPF designer...
                if (WpfDesignerUtilities.IsInDesignMode())
                {
                    // Prefer the designer fallback, since translation is missing.
                    // Otherwise, at least show the string key, which is better than nothing.
                    return string.IsNullOrWhiteSpace(DesignerFallback)
                        ? StringKey
                        : DesignerFallback;
                }
                else
                {
                    // Mark the missing translation visibly, followed by its key.
                    return "zzz" + StringKey;
                }
            }

            // formatted string style
            if (FormatParameters != null)
            {
                // Formatting uses the current culture. A placeholder beyond the supplied
                // parameters throws FormatException.
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, translation, FormatParameters);
            }
            else if(FormatParameter1 != null)
            {
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, translation, FormatParameter1);
            }
            else 
            {
                // normal string style
                return translation;
            }
        }

        private void UpdateTargetProperty()
        {
            // This does nothing until ProvideValue has run against a DependencyObject and
            // DependencyProperty.
            if (_TargetObject != null && _TargetProperty != null)
            {
                _TargetObject.SetValue(_TargetProperty, GetValue());
            }
        }
    }
}
