using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Controls;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
	/// <summary>
	/// Class to provide a dictionary of pointers to shared resources and an attached property to apply.
	/// For use in data and control templates.
	/// Version 2.0.0.0.
	/// </summary>
	public static class SharedResources
	{
		#region MergedDictionaries

		/// <summary>
		/// Property to be used to select between different nested control templates/data templates.
		/// For exclusive use by DynamicXAMLResource markup class. 
		/// This is done in response to requirement for different control template for hearing test screen
		/// on different themes.  StyleSelector property is not working as expected so using this approach to resolve the requirement.
		/// This property must be removed if we find a standard WPF method to achieve the same result. - Refer Story#160340
		/// </summary>
		public static readonly DependencyProperty MergedDictionariesProperty = 
			DependencyProperty.RegisterAttached("MergedDictionaries", typeof(string), typeof(SharedResources),
			new FrameworkPropertyMetadata(null, OnMergedDictionariesChanged));
		/// <summary>
		/// Accessor for the attached property.
		/// </summary>
		public static string GetMergedDictionaries(DependencyObject d)
		{
			return (string)d.GetValue(MergedDictionariesProperty);
		}
		/// <summary>
		/// Setter for the attached property.
		/// </summary>
		public static void SetMergedDictionaries(DependencyObject d, string value)
		{
			d.SetValue(MergedDictionariesProperty, value);
		}
		/// <summary>
		/// On change of MergedDictionaries... we will verify dependency object type and add the resource dictionaries to it.
		/// If type is anything other than FrameworkElement or FrameworkContentElement, we will do nothing.
		/// To perform this, we will need to register PropertyChangedCallback method as part of registering the dependency property above.
		/// </summary>
		private static void OnMergedDictionariesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The value is a list of dictionary paths separated by '|', each loaded and merged in
			// order. Clearing the value removes nothing that was already merged.
			if(!String.IsNullOrEmpty(e.NewValue as string))
			{
				foreach(string item in (e.NewValue as string).Split(new char[] { '|' }))
				{
					// Each part is trimmed inside GetResourceDictionary, so "a.xaml | b.xaml"
					// works.
					ResourceDictionary dic = GetResourceDictionary(item);
					if (dic != null)
					{
						// Elements that are neither FrameworkElement nor FrameworkContentElement
						// are ignored without any error.
						if (d is FrameworkElement)
						{
							FrameworkElement fe = (FrameworkElement)d;

							// To avoid duplicate merged dictionaries as there is only one sharedResources available outside of a theme.
							// Slight performance hit but could be alternatively handled in xaml code depending on the screens and themes in use.
							// Based on quick performance analysis in EIM, we noticed the max collection count could be 50. 
							// So, this performance hit should be okay to have as it is more efficient than adding duplicate keys among themes.
							if (fe.Resources.MergedDictionaries.IndexOf(dic) == -1)
							{
								fe.Resources.MergedDictionaries.Add(dic);
							}
						}
						else if (d is FrameworkContentElement)
						{
							FrameworkContentElement fe = (FrameworkContentElement)d;

							// To avoid duplicate merged dictionaries as there is only one sharedResources available outside of a theme.
							// Slight performance hit but could be alternatively handled in xaml code depending on the screens and themes in use.
							if (fe.Resources.MergedDictionaries.IndexOf(dic) == -1)
							{
								fe.Resources.MergedDictionaries.Add(dic);
							}
						}
					}
				}
			} 
		}

		#endregion

		#region Shared resources pool as a dictionary of chached weak references

		/// <summary>
		/// Get a pointer to a relative path resource dictionary.
		/// The path is relative to this assembly. Used by the XAML handler as well as
		/// SharedResources class.
		/// </summary>
		public static ResourceDictionary GetResourceDictionary(string dictionaryName)
		{
			ResourceDictionary dic = null;
			// A null name throws here.
			string dn = dictionaryName.Trim();
			string dk = dn.ToLowerInvariant();
			// The URI is relative to the application, and a resource that is not a
			// ResourceDictionary gives null.
			dic = Application.LoadComponent(new Uri(dn, UriKind.Relative)) as ResourceDictionary;

			return dic;
		}

		/// <summary>
		/// Cache of weak references to shared dictionaries. Inspire has the single
		/// instance of each theme.
		/// </summary>
		private static Dictionary<String, WeakReference> _sharedDictionaries = new Dictionary<string, WeakReference>();

		/// <summary>
		/// Framework element for storing Resource Dictionaries loaded
		/// into MergedDictionaries property through XAML.
		/// </summary>
		private static FrameworkElement _mergedDictionariesOwnerFrameworkElement = new FrameworkElement();

		#endregion

	}



}
