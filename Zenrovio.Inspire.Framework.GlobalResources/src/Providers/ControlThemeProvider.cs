/*
 * Extends Windows Forms controls in the designer with a Theme property and picks a theme class
 * that suits each control's type. GetTheme creates a theme on first use, or replaces a stored one
 * whose class no longer matches the control. SetTheme stores the theme through the base provider,
 * which applies it at once. The theme class comes from a static map keyed by control type, then
 * from the control's base types, then from a ControlThemeAttribute, with ControlTheme as the
 * fallback.
 */
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms.Design;
using System.Reflection;
using Zenrovio.Shared.Controls.Widgets.OptionControls;

namespace Zenrovio.Inspire.Framework.GlobalResources.Providers
{
    /// <summary>
    /// Lets a control class name its own theme class; GetThemeType reads it only when neither the
    /// control type nor any of its base types is in the static map.
    /// </summary>
    public class ControlThemeAttribute: System.Attribute
    {
        public readonly Type themeType;

        public ControlThemeAttribute(Type themeType)
        {
            this.themeType = themeType;
        }
    }

    [ProvideProperty("Theme", typeof(Control))]
    public class ControlThemeProvider: GenericResourceProvider<Control, ControlTheme>
    {
        /// <summary>
        /// Maps known control types to their theme classes; it is filled once in the static
        /// constructor and only read afterwards.
        /// </summary>
        private static Dictionary<Type, Type> controlThemeTypes;

        static ControlThemeProvider()
        {
            controlThemeTypes = new Dictionary<Type, Type>();
            controlThemeTypes[typeof(PictureBox)] = typeof(PictureBoxTheme);
            controlThemeTypes[typeof(RoundButton)] = typeof(RoundButtonControlTheme);
            controlThemeTypes[typeof(GraphicButton)] = typeof(GraphicButtonTheme);
            controlThemeTypes[typeof(RadioButtonGroup)] = typeof(RadioButtonGroupTheme);
            controlThemeTypes[typeof(RoundedCornerPanel)] = typeof(RoundedCornerPanelTheme);
            controlThemeTypes[typeof(ParagraphLayoutPanel)] = typeof(ParagraphLayoutPanelTheme);
        }

        /// <summary>
        /// Example: a class derived from RoundButton is not in the map itself, so the base-type
        /// loop finds RoundButton and returns RoundButtonControlTheme; a plain Label falls through
        /// to ControlTheme.
        /// </summary>
        private static Type GetThemeType(Type controlType)
        {
            if (controlThemeTypes.ContainsKey(controlType))
            {
                return controlThemeTypes[controlType];
            }

            for (Type baseType = controlType.BaseType; baseType != null; baseType = baseType.BaseType)
            {
                if (controlThemeTypes.ContainsKey(baseType))
                {
                    return controlThemeTypes[baseType];
                }
            }

            foreach (Attribute attribute in controlType.GetCustomAttributes(true))
            {
                if (attribute is ControlThemeAttribute)
                {
                    return ((ControlThemeAttribute)attribute).themeType;
                }
            }

            return typeof(ControlTheme);

        }

        private static ControlTheme CreateThemeForControl(Control control)
        {
            Type controlType = control.GetType();

            Type themeType = GetThemeType(controlType);

            // The theme class needs a public parameterless constructor; without one GetConstructor
            // returns null and the Invoke below throws.
            ConstructorInfo ctor = themeType.GetConstructor(new Type[]{});

            return (ControlTheme) ctor.Invoke(new object[]{});
        }

        /// <summary>
        /// Adding itself to the container ties the provider to the form's components, so it is
        /// disposed with them.
        /// </summary>
        public ControlThemeProvider(IContainer container)
        {
            container.Add(this);
        }

        #region implementing GenericResourceProvider<Control, ControlTheme>
        /// <summary>
        /// The theme argument is not used; the stored theme is read back instead, which matches
        /// because Set stores the value before calling this.
        /// </summary>
        protected override void ApplyProperty(Control component, ControlTheme theme)
        {
            Control control = component;
            if (control != null)
            {
                ControlTheme controlTheme = Get(control, null);
                if (controlTheme != null)
                {
                    controlTheme.ApplyTo(control);                    
                    // Invalidate forces a repaint so color and image changes show at once.
                    control.Invalidate();
                }
            }
        }

        public override void FilterProperties(IComponent component, IDictionary properties)
        {
            Control control = component as Control;
            if (control != null)
            {
                ControlTheme controlTheme = Get(control, null);
                if (controlTheme != null)
                {
                    controlTheme.Filter(control, properties);
                }
            }
        }
        #endregion

        /// <summary>
        /// Follows the ShouldSerialize naming pattern for the extended Theme property, so a
        /// control's theme is written to designer code only when some setting in it has a value.
        /// </summary>
        internal bool ShouldSerializeTheme(Control control)
        {
            ControlTheme theme = Get(control, null);
            if (theme == null)
            {
                return false;
            }
            return theme.ShouldSerializeTheme();
        }

        public ControlTheme GetTheme(Control control)
        {
            ControlTheme theme = Get(control, null);
            if (theme == null)
            {
                theme = CreateThemeForControl(control);
                SetTheme(control, theme);
            }
            else
            {
                // Compares the stored theme's class with the one GetThemeType picks now. On a
                // mismatch, such as a stored ControlTheme on a PictureBox, a fresh PictureBoxTheme
                // replaces it and the old settings are dropped.
                Type controlType = control.GetType();
                Type themeType = theme.GetType();
                if (GetThemeType(controlType) != themeType)
                {
                    theme = CreateThemeForControl(control);
                    SetTheme(control, theme);
                }
            }
            return theme;
        }

        public void SetTheme(Control control, ControlTheme key)
        {
            Set(control, key);
        }

    }
}
