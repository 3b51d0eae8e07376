/*
 * Theme for GraphicButton controls that adds an optional ButtonTheme on top of the base text, font
 * and color settings. When ButtonTheme is set, ApplyTo hands the button and that ButtonTheme to
 * ThemeManager. Filter removes every Image-typed property of a GraphicButton from the designer.
 */
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.Inspire.Framework.GlobalResources.Providers
{
	public class GraphicButtonTheme : ControlTheme
	{
		private ButtonTheme? _buttonTheme;

		public ButtonTheme? ButtonTheme
		{
			get { return this._buttonTheme; }
			set { this._buttonTheme = value; }
		}

		private bool ShouldSerializeButtonTheme()
		{
			return this.ButtonTheme.HasValue;
		}

		private void ResetButtonTheme()
		{
			this.ButtonTheme = null;
		}


		public override void ApplyTo(System.Windows.Forms.Control control)
		{
			base.ApplyTo(control);
			GraphicButton graphicButton = control as GraphicButton;
			if (graphicButton != null)
			{
				if (this.ButtonTheme.HasValue)
				{
					ThemeManager.Instance.ApplyTheme(graphicButton, this.ButtonTheme.Value);
				}
			}
		}

		/// <summary>
		/// Image property names are gathered first and removed afterwards, since the dictionary
		/// cannot change while its keys are enumerated; this happens for any GraphicButton, whether
		/// or not ButtonTheme is set.
		/// </summary>
		public override void Filter(System.Windows.Forms.Control control, IDictionary properties)
		{
			base.Filter(control, properties);

			if (control is GraphicButton)
			{
				List<string> imageProperties = new List<string>();

				foreach (String propertyName in properties.Keys)
				{
					System.ComponentModel.PropertyDescriptor descriptor = (System.ComponentModel.PropertyDescriptor)properties[propertyName];
					if (descriptor.PropertyType == typeof(System.Drawing.Image))
					{
						imageProperties.Add(propertyName);
					}
				}

				foreach (String propertyName in imageProperties)
				{
					properties.Remove(propertyName);
				}
			}

		}

		/// <summary>
		/// True when ButtonTheme or any base setting is set.
		/// </summary>
		public override bool ShouldSerializeTheme()
		{
			return this.ShouldSerializeButtonTheme() ||
				   base.ShouldSerializeTheme();
		}
	}
}
