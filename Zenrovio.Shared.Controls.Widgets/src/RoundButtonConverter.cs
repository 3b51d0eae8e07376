/*
 * Supplies RoundButton's property list to designers in a fixed order: GetPropertiesSupported
 * reports that properties exist, and GetProperties returns them sorted by a name list.
 */
using System;
using System.ComponentModel;

namespace Zenrovio.Shared.Controls.Widgets
{
    public class RoundButtonConverter : TypeConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// PropertyDescriptorCollection.Sort puts the listed names first, in list order, and
			// the rest alphabetically after them.
			return TypeDescriptor.GetProperties(value, attributes).Sort(new string[] {
				"RoundButtonType",
				"Toggled",
				"NormalStyle",
				"MouseOverStyle",
				"ToggledStyle",
				"MouseOverToggledStyle",
				"PushedStyle",
				"DisabledStyle",
				"SpaceBetweenBorders",
				"Text",
				"TextAlign",
				"Font",
				"AntiAliased",
				"Wrapped",
				"UseEllipsis",
				"AutoSize",
				"AutoSizeHorizontalPadding",
				"AutoSizeVerticalPadding",
				"MinimumSize",
				"Cursor"
			});
		}
	}
}
