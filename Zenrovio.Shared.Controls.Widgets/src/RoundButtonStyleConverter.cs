using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Reflection;

namespace Zenrovio.Shared.Controls.Widgets
{
    /// <summary>
    /// Lets the designer serialize a RoundButtonStyle as one call to its nine-parameter
    /// constructor, so its colors and modes are written in constructor order instead of as
    /// separate property assignments.
    /// </summary>
    public class RoundButtonStyleConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Reporting InstanceDescriptor support is what lets the designer emit a constructor
            // call for the style.
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                // value must be a RoundButtonStyle; any other type throws on this cast.
                RoundButtonStyle style = (RoundButtonStyle)value;

                // The type list must match the constructor signature exactly; if that constructor
                // changes, GetConstructor returns null.
                ConstructorInfo ci = typeof(RoundButtonStyle).GetConstructor(
                    new Type[] {
                        typeof(Color), typeof(Color), typeof(Color), typeof(LinearGradientMode),
                        typeof(Color), typeof(Color), typeof(Color), typeof(LinearGradientMode),
                        typeof(Color)
                    });

                // Argument order must follow the constructor's parameters. True marks the
                // description complete, so no property assignments are written after the call.
                return new InstanceDescriptor(ci,
                                              new object[] {
                                                  style.OuterBorderColor, style.OuterGradientStartColor, style.OuterGradientEndColor, style.OuterGradientMode,
                                                  style.InnerBorderColor, style.InnerGradientStartColor, style.InnerGradientEndColor, style.InnerGradientMode,
                                                  style.TextColor
                                              }, true);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
