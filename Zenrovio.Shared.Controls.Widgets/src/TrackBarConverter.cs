/*
 * A type converter that makes a value expandable in a property grid and lists its properties in
 * the fixed order given, with the properties not named following them.
 */
using System;
using System.ComponentModel;

namespace Zenrovio.Shared.Controls.Widgets
{
	public class TrackBarConverter : TypeConverter
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
			// A name takes its place only if it matches a property name exactly.
			return properties.Sort(new string[] { "Value", "Minimum", "Maximum", "Orientation", "CenterBarAppearance", "CenterBarWidth", "CenterBarBorderColor", "GuageUnfilledColor", "GaugeFilledGradientStartColor", "GaugeFilledGradientEndColor", "GaugeFilledGradientMode", "ThumbNormalImage", "ThumbOverImage", "ThumbFocusedImage", "ThumbDisabledImage" });
		}
	}
}
