using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;

using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Provides methods and properties for managing the <see cref="ResourceDictionary"/>
    /// of skin resources.
    /// </summary>
    public static class SkinResources
    {
        private static ResourceDictionary _currentSkinResources = null;
        private static string _currentSkinName = string.Empty;

        /// <summary>
        /// Gets the current skin's resources.
        /// </summary>
        public static ResourceDictionary CurrentSkinResources
        {
            get
            {
                // Loading is lazy: the first read calls LoadSkin, which assigns the field through
                // the private setter. Later reads return the cached dictionary until LoadSkin is
                // called again.
                if (_currentSkinResources == null)
                {
                    string currentSkinName = ThemeDataManager.Instance.ThemeBaseName;
                    string fullXaml = Path.Combine(AppSettings.ConfigPath, "Skins", string.Format(CultureInfo.InvariantCulture, "{0}.xaml", currentSkinName));

                    BasicLogManager.GetLogger(typeof(SkinResources)).Info("Loading Skin Resources from " + fullXaml);

                    // When the themed skin file is missing, the fixed default skin is loaded
                    // instead. The path is built the same way LoadResourceDictionary builds it.
                    if (File.Exists(fullXaml))
                    {
                        LoadSkin(ThemeDataManager.Instance.ThemeBaseName);
                    }
                    else
                    {
                        LoadSkin("Zenrovio");
                    }

                    BasicLogManager.GetLogger(typeof(SkinResources)).Info("Skin Resources finished loading");


                }
                
                return _currentSkinResources;
            }
            private set
            {
                _currentSkinResources = value;
            }
        }

        /// <summary>
        /// Gets the name of the current skin loaded.
        /// </summary>
        public static string CurrentSkinName
        {
            get { return _currentSkinName; }
        }

        /// <summary>
        /// Provides an owner instance for loaded skin xaml <see cref="ResourceDictionary"/>.
        /// </summary>
        private static FrameworkElement _skinResourcesOwnerFrameworkElement = new FrameworkElement();

        /// <summary>
        /// Loads the skin with the specified name.
        /// </summary>
        /// <param name="name">The name of the skin to load.</param>
        public static void LoadSkin(string name)
        {
            // The name is recorded before loading, so it holds the requested name even if that
            // file turns out to be absent and an empty dictionary results.
            _currentSkinName = name;

            // The previous dictionary is kept so that it can be detached from the owner element
            // and from each managed element after the new one is attached.
            ResourceDictionary oldResourceDictionary = _currentSkinResources;
            CurrentSkinResources = LoadResourceDictionary(name);

            // Add the Common resource dictionary to our skin.
            // This contains resources which we want to be avaiable regardless of skin.
            CurrentSkinResources.MergedDictionaries.Add(LoadCommonResources());

            if (Application.Current != null)
            {
                // Without a WPF Application, as in a Windows Forms host, the skin reaches elements
                // only through the owner element and the managed elements.
                Application.Current.Resources = CurrentSkinResources;
            }

            // Replace the old resource dictionary with the new one in the skin resource owner control
            _skinResourcesOwnerFrameworkElement.Resources.MergedDictionaries.Add(CurrentSkinResources);
            if (oldResourceDictionary != null)
            {
                // The new dictionary is added before the old one is removed, so the owner always
                // holds at least one skin dictionary and the old one is never left attached.
                _skinResourcesOwnerFrameworkElement.Resources.MergedDictionaries.Remove(oldResourceDictionary);
            }

            // Update all managed elements (the elements with the property IsUsingSkinResources = true)
            foreach (FrameworkElement element in _managedElementResources)
            {
                // Every managed element ends up holding exactly one copy of the new skin. The
                // IndexOf check prevents a duplicate when an element already merged it.
                if (oldResourceDictionary != null)
                {
                    element.Resources.MergedDictionaries.Remove(oldResourceDictionary);
                }
                if (element.Resources.MergedDictionaries.IndexOf(CurrentSkinResources) == -1)
                {
                    element.Resources.MergedDictionaries.Add(CurrentSkinResources);
                }
            }
        }

        /// <summary>
        /// Loads the common resource dictionary.
        /// Don't confuse this with the "Common" skin, which we don't use.
        /// This is a set of common resources which we can reference, but which are
        /// shared between all skins.
        /// Colors are a good example.
        /// </summary>
        private static ResourceDictionary LoadCommonResources()
        {
            return LoadResourceDictionary("Common");
        }

        /// <summary>
        /// Loads the resource dictionary specified by the given name.
        /// </summary>
        /// <param name="name">The name of the Xaml ResourceDictionary to load.</param>
        private static ResourceDictionary LoadResourceDictionary(String name)
        {
            string fullXaml = Path.Combine(AppSettings.ConfigPath, "Skins", string.Format(CultureInfo.InvariantCulture, "{0}.xaml", name));
            if (!File.Exists(fullXaml))
            {
                // A missing file yields an empty dictionary rather than an exception. A missing
                // "Common" file therefore adds nothing to the skin.
                return new ResourceDictionary();
            }

            // FileShare.Read allows other readers to open the file while it is parsed. The stream
            // is closed once XamlReader.Load returns.
            using (Stream xamlStream = new FileStream(fullXaml, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // A XAML file whose root is not a ResourceDictionary yields null here.
                ResourceDictionary loadedDictionary = XamlReader.Load(xamlStream) as ResourceDictionary;
                return loadedDictionary;
            }
        }

        private static void CopyDebugSkinXaml(string xamlName, string parentDirectory = null)
        {
            if (string.IsNullOrWhiteSpace(parentDirectory))
            {
                // With no directory given, the source is looked for two levels above the config
                // folder. An existing target is never overwritten, only made writable.
                parentDirectory = Directory.GetParent(AppSettings.ConfigPath).Parent.FullName;
            }
            string skinFileName = string.Format(CultureInfo.InvariantCulture, "{0}.xaml", xamlName);
            string debugXaml = Path.Combine(parentDirectory, "App", "Source", "Projects", "Inspire.Framework.GlobalResources", "Skins", skinFileName);
            if (!File.Exists(debugXaml))
            {
                return;
            }

            string fullXaml = Path.Combine(AppSettings.ConfigPath, "Skins", skinFileName);

            if (! File.Exists(fullXaml))
            {
                File.Copy(debugXaml, fullXaml);
            }
            FileInfo fullXamlInfo = new FileInfo(fullXaml);
            fullXamlInfo.IsReadOnly = false;
        }

        #region Property: IsUsingSkinResources

        /// <summary>Identifies the IsUsingSkinResources attached dependency property.</summary>
        public static readonly DependencyProperty IsUsingSkinResourcesProperty =
            DependencyProperty.RegisterAttached(
                "IsUsingSkinResources",
                typeof(bool),
                typeof(SkinResources),
                new UIPropertyMetadata(
                    false, new PropertyChangedCallback(IsUsingSkinResourcesPropertyChanged)));
        /// <summary>
        /// Helper for reading IsUsingSkinResourcesProperty from a DependencyObject.
        /// </summary>
        /// <param name="obj">The dependency object</param>
        /// <returns>The value of the IsUsingSkinResources attached dependency property.</returns>
        public static bool GetIsUsingSkinResources(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsUsingSkinResourcesProperty);
        }
        /// <summary>
        /// Helper for setting IsUsingSkinResourcesProperty on a DependencyObject.
        /// </summary>
        /// <param name="obj">Dependency Object to set property on.</param>
        /// <param name="value">the new value of the property</param>
        public static void SetIsUsingSkinResources(DependencyObject obj, bool value)
        {
            obj.SetValue(IsUsingSkinResourcesProperty, value);
        }

        /// <summary>
        /// Defines the PropertyChangedCallback delegate for the IsUsingSkinResources
        /// attached dependency property.
        /// </summary>
        private static void IsUsingSkinResourcesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only FrameworkElements carry Resources, so the property has no effect on other
            // DependencyObjects.
            if ((d is FrameworkElement) && (e.NewValue is bool))
            {
                FrameworkElement element = (FrameworkElement)d;
                bool value = (bool)e.NewValue;
                if (value == true)
                {
                    // Add the current skin resource to the element's resources
                    if (element.Resources.MergedDictionaries.IndexOf(CurrentSkinResources) == -1)
                    {
                        element.Resources.MergedDictionaries.Add(CurrentSkinResources);
                    }

                    // Associate with element.Loaded and element.Unloaded
                    element.Loaded += new RoutedEventHandler(element_Loaded);
                }
                else
                {
                    // Remove the current skin resource from the element's resources
                    element.Resources.MergedDictionaries.Remove(CurrentSkinResources);
                    // Remove from managed elements
                    _managedElementResources.Remove(element);
                }

            }
        }

        /// <summary>
        /// List of the managed elements
        /// </summary>
        private static System.Collections.Generic.List<FrameworkElement> _managedElementResources = new System.Collections.Generic.List<FrameworkElement>();

        /// <summary>
        /// Handles the FrameworkElement.Loaded event for elements which 
        /// have the IsUsingSkinResources property set true.
        /// </summary>
        private static void element_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            // The handler is detached first, so each load registers the element once. Unloaded
            // re-attaches it, letting an element that is unloaded and reloaded rejoin the list.
            element.Loaded -= new RoutedEventHandler(element_Loaded);

            // The list holds strong references. An element stays in it, and receives skin updates,
            // until it is unloaded or its flag is cleared.
            _managedElementResources.Add(element);

            // Add the current skin resource to the element's resources
            if (element.Resources.MergedDictionaries.IndexOf(CurrentSkinResources) == -1)
            {
                element.Resources.MergedDictionaries.Add(CurrentSkinResources);
            }

            element.Unloaded += new RoutedEventHandler(element_Unloaded);
        }

        /// <summary>
        /// Handles the FrameworkElement.Unloaded event for elements which 
        /// have the IsUsingSkinResources property set true.
        /// </summary>
        private static void element_Unloaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            element.Unloaded -= new RoutedEventHandler(element_Unloaded);

            // Remove the current skin resource from the element's resources
            element.Resources.MergedDictionaries.Remove(CurrentSkinResources);

            // Remove from managed elements
            _managedElementResources.Remove(element);

            // Associate with element.Loaded
            element.Loaded += new RoutedEventHandler(element_Loaded);

        }

        #endregion


    }

    /// <summary>
    /// A skin compatible DynamicResourceExtension.
    /// </summary>
    /// <remarks>
    /// Currently this implementation does nothing more than its base implementation, 
    /// and is presented as a proof of concept.
    /// </remarks>
    public class SkinResourceExtension : DynamicResourceExtension
    {
        public SkinResourceExtension() : base() { }

        public SkinResourceExtension(object resourceKey) : base(resourceKey) { }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // This passes straight through to DynamicResourceExtension, so lookups resolve exactly
            // as {DynamicResource} would.
            object value = base.ProvideValue(serviceProvider);

            return value;
        }
    }

    /// <summary>
    /// A skin compatible StaticResourceExtension.
    /// </summary>
    /// <remarks>
    /// Currently this implementation does nothing more than its base implementation, 
    /// and is presented as a proof of concept.
    /// </remarks>
    public class SkinStaticResourceExtension : StaticResourceExtension
    {
        public SkinStaticResourceExtension() : base() { }

        public SkinStaticResourceExtension(object resourceKey) : base(resourceKey) { }
    }
}
