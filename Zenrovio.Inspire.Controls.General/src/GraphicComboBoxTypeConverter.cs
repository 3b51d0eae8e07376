/*
 * Lets the property grid expand a GraphicComboBox value into its child properties and shows them
 * in a fixed order, grouped by label settings, image states and item styling.
 */
using System;
using System.ComponentModel;

namespace Zenrovio.Inspire.Controls.General
{
	public class GraphicComboBoxTypeConverter : TypeConverter
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
		{
			// Sort puts the named properties first, in the listed order, and the remaining ones
			// alphabetically after them; a listed name with no matching property is skipped rather
			// than causing an error.
			return TypeDescriptor.GetProperties(value, attributes).Sort(new String[]
			{
				//Combobox
				"LabelText",
				"LabelFont",
				"LabelColor",
				"LabelDownOverColor",
				"LabelDisabledColor",
				"LabelAlignment",
				"LabelIndentation",
				"LabelTextRenderingHint",
				"MinimumWidth",
				"Padding",
				
				"UseMiddleImageAsFullImage",
				
				"NormalLeftImage",
				"NormalMiddleImage",
				"NormalRightImage",
				
				"OverLeftImage",
				"OverMiddleImage",
				"OverRightImage",
				
				"FocusLeftImage",
				"FocusMiddleImage",
				"FocusRightImage",
				
				"OverFocusLeftImage",
				"OverFocusMiddleImage",
				"OverFocusRightImage",
				
				"DownLeftImage",
				"DownMiddleImage",
				"DownRightImage",
				
				"DisabledLeftImage",
				"DisabledMiddleImage",
				"DisabledRightImage",
				
				"ItemFont",
				"ItemAlignment",
				"ItemIndentation",
				"ItemTextRenderingHint",
				"ItemForeColor",
				"ItemBackColor",
				"ItemSelectedForeColor",
				"ItemSelectedBackColor",
				"Items"
			});
		}
	}
}
