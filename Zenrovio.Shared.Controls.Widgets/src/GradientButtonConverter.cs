/*
 * Orders GradientButton's properties for the property grid: behaviour first (ButtonType and
 * Toggled), then the six state styles, then the border and gradient settings, the text settings,
 * the sizing options and the cursor. GradientButton names this converter in its TypeConverter
 * attribute.
 */
using System;
using System.ComponentModel;

namespace Zenrovio.Shared.Controls.Widgets
{
    public class GradientButtonConverter : TypeConverter
    {
        /// <summary>
        /// Returning true makes a caller such as the property grid ask GetProperties for the
        /// button's child properties.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // The descriptors come from the button itself, filtered by the caller's attributes,
            // and only their order changes. Named properties come first in the order given, and
            // any property not named follows in the collection's default order.
            return TypeDescriptor.GetProperties(value, attributes).Sort(new string[]{
                                                                                        "ButtonType",
                                                                                        "Toggled",
                                                                                        "NormalStyle",
                                                                                        "MouseOverStyle",
                                                                                        "ToggledStyle",
                                                                                        "MouseOverToggledStyle",
                                                                                        "PushedStyle",
                                                                                        "DisabledStyle",
                                                                                        "OuterBorderWidth",
                                                                                        "InnerBorderWidth",
                                                                                        "GradientMode",
                                                                                        "Text",
                                                                                        "TextAlign",
                                                                                        "Font",
                                                                                        "AntiAliased",
                                                                                        "Wrapped",
                                                                                        "AutoSize",
                                                                                        "AutoSizeText",
                                                                                        "Cursor"});
        }
    }
}
