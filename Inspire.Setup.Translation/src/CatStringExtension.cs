/*
 * A XAML markup extension that looks up a translated string by key through UITranslator, may
 * format it with parameters, and keeps the target dependency property current. ProvideValue
 * records the target object and property. After that, setting any format parameter or a
 * ContextChanged event from the translation manager runs GetValue again and writes the result into
 * that target. Only the key constructor subscribes to ContextChanged, so instances made with the
 * parameterless constructor are not refreshed when the context changes.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;

namespace Inspire.Setup.Translation
{
	[MarkupExtensionReturnType(typeof(String))]
	public class CatStringExtension : MarkupExtension
	{
		#region Private members
		private object[] _FormatParameters;
		private object _FormatParameter1;
		private object _FormatParameter2;
		private DependencyObject _TargetObject;
		private DependencyProperty _TargetProperty;
		#endregion

		#region Constructor
		public CatStringExtension() { }

		public CatStringExtension(String stringKey)
		{
			this.StringKey = stringKey;
			Zenrovio.Translation.TranslationManager.ContextChanged += new EventHandler(TranslationManager_ContextChanged);
		}

        void TranslationManager_ContextChanged(object sender, EventArgs e)
        {
            this.UpdateTargetProperty();
        }
		#endregion

		#region Public members
		[ConstructorArgument("stringKey")]
		public String StringKey
		{
			get;
			set;
		}

		public object[] FormatParameters
		{
			get
			{
				return _FormatParameters;
			}
			set
			{
				_FormatParameters = value;
				this.UpdateTargetProperty();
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
				this.UpdateTargetProperty();
			}
		}

		public object ValueAndNewline
		{
			get
			{
				return _FormatParameter2;
			}
			set
			{
				_FormatParameter2 = value;
				this.UpdateTargetProperty();
			}
		}
		#endregion

		#region Override MarkupExtension
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			if (serviceProvider != null)
			{
				IProvideValueTarget provider = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
				if (provider != null)
				{
					// If the target is not a DependencyObject, or the property is not a
					// DependencyProperty, the field stays null and later updates are skipped.
					_TargetObject = provider.TargetObject as DependencyObject;
					_TargetProperty = provider.TargetProperty as DependencyProperty;
				}
			}

			return GetValue();
		}
		#endregion

		#region Private members
		private String GetValue()
		{
			String translation = UITranslator.GetString(this.StringKey);
			try
			{
				// A missing key yields a marker string: key "Title" becomes "zzzTitle".
				if (translation == null)
					translation = "zzz" + this.StringKey;

				// Only one branch applies, in this order: the array, then FormatParameter1, then
				// ValueAndNewline. For ValueAndNewline with the pattern "{0}{1}Done" and value 5,
				// the result is "5", a line break, then "Done".
				if (this.FormatParameters != null)
					translation = String.Format(System.Globalization.CultureInfo.CurrentCulture, translation, this.FormatParameters);
				else if (this.FormatParameter1 != null)
					translation = String.Format(System.Globalization.CultureInfo.CurrentCulture, translation, this.FormatParameter1);
				else if (this.ValueAndNewline != null)
					translation = String.Format(System.Globalization.CultureInfo.CurrentCulture, translation, this.ValueAndNewline, CATSupport.NewLine);
			}
			catch (Exception)
			{
				// Format errors, such as a {1} placeholder given only one argument, become this
				// fixed text. The lookup on the line before the try is not covered.
				translation = "Translation Error";
			}
			return translation;
		}

		private void UpdateTargetProperty()
		{
			// Before ProvideValue has found a target, setters only store their values.
			if (_TargetObject != null && _TargetProperty != null)
				_TargetObject.SetValue(_TargetProperty, GetValue());
		}
		#endregion
	}
}
