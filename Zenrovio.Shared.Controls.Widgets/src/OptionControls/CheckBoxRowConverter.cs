using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace Zenrovio.Shared.Controls.Widgets.OptionControls {
    /// <summary>
    /// Lets the designer serialize a CheckBoxRow as one call to its full constructor, so its values
    /// are written in constructor order instead of as separate property assignments.
    /// </summary>
    public class CheckBoxRowConverter : ExpandableObjectConverter {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            if (destinationType == typeof(InstanceDescriptor)) {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if (destinationType == typeof(InstanceDescriptor)) {
                CheckBoxRow item = (CheckBoxRow)value;

                ConstructorInfo ci = typeof(CheckBoxRow).GetConstructor(new Type[] { typeof(string), typeof(string), typeof(int), typeof(Image) });

                return new InstanceDescriptor(ci, new object[] { item.Text, item.ToolTip, item.Padding, item.Image }, true);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
