using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace Zenrovio.Shared.Controls.Widgets.OptionControls {
    /// <summary>
    /// Lets the designer serialize a CheckBoxColumn as one call to its full constructor, so its values
    /// are written in constructor order instead of as separate property assignments.
    /// </summary>
    public class CheckBoxColumnConverter : ExpandableObjectConverter {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            if (destinationType == typeof(InstanceDescriptor)) {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if (destinationType == typeof(InstanceDescriptor)) {
                CheckBoxColumn item = (CheckBoxColumn)value;

                ConstructorInfo ci = typeof(CheckBoxColumn).GetConstructor(new Type[] { typeof(Color), typeof(int), typeof(bool) });

                return new InstanceDescriptor(ci, new object[] { item.Color, item.Padding, item.Visible }, true);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
