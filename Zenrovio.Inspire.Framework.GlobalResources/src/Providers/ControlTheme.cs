/*
 * Holds optional theme settings for a Windows Forms control: a string key for its text, a font,
 * and fore and back colors. Each setting is nullable. Only settings that have a value are pushed
 * onto a control by ApplyTo, hidden from the designer's property list by Filter, and counted by
 * ShouldSerializeTheme. Subclasses extend these three methods for their own control types, calling
 * the base versions or combining with them.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Zenrovio.Translation;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Framework.GlobalResources.Providers
{
    /// <summary>
    /// ExpandableObjectConverter lets the property grid show the theme as an expandable node with
    /// one child row per setting.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ControlTheme
    {
        private InspireStringEnums.InspireStringKeys? _text;
        private ThemeFont? _font;
        private ThemeColor? _foreColor;
        private ThemeColor? _backColor;

        public InspireStringEnums.InspireStringKeys? Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// The ShouldSerializeX and ResetX pairs follow the ComponentModel naming pattern, so the
        /// designer writes a setting to code only when it has a value, and Reset clears it back to
        /// null.
        /// </summary>
        private bool ShouldSerializeText()
        {
            return Text.HasValue;
        }

        private void ResetText()
        {
            Text = null;
        }

        public ThemeFont? Font
        {
            get { return _font; }
            set { _font = value; }
        }

        private bool ShouldSerializeFont()
        {
            return Font.HasValue;
        }

        private void ResetFont()
        {
            Font = null;
        }

        public ThemeColor? ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        private bool ShouldSerializeForeColor()
        {
            return ForeColor.HasValue;
        }

        private void ResetForeColor()
        {
            ForeColor = null;
        }

        public ThemeColor? BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        private bool ShouldSerializeBackColor()
        {
            return BackColor.HasValue;
        }

        private void ResetBackColor()
        {
            BackColor = null;
        }


        /// <summary>
        /// Text is looked up by key through UITranslator each time this runs, so calling it again
        /// after a language change refreshes the text; unset settings leave the control's current
        /// values untouched.
        /// </summary>
        public virtual void ApplyTo(System.Windows.Forms.Control control)
        {
            if (Text.HasValue)
            {
                control.Text = UITranslator.GetString(Text.Value);
            }
            if (Font.HasValue)
            {
				control.Font = FontTheme.GetFont(Font.Value);
            }
            if (ForeColor.HasValue)
            {
				control.ForeColor = ColorTheme.GetColor(ForeColor.Value);
            }
            if (BackColor.HasValue)
            {
				control.BackColor = ColorTheme.GetColor(BackColor.Value);
            }
        }

        /// <summary>
        /// Removes each set property by name from the designer's property dictionary, so a themed
        /// value cannot also be edited by hand; with only Font set, just "Font" is removed.
        /// </summary>
        public virtual void Filter(System.Windows.Forms.Control control, IDictionary properties)
        {
            if (Text.HasValue)
            {
                properties.Remove("Text");
            }
            if (Font.HasValue)
            {
                properties.Remove("Font");
            }
            if (ForeColor.HasValue)
            {
                properties.Remove("ForeColor");
            }
            if (BackColor.HasValue)
            {
                properties.Remove("BackColor");
            }
        }

        /// <summary>
        /// True when any one of the four settings has a value; a theme whose settings are all null
        /// is not serialized.
        /// </summary>
        public virtual bool ShouldSerializeTheme()
        {
            return ShouldSerializeText() ||
                   ShouldSerializeFont() ||
                   ShouldSerializeForeColor() ||
                   ShouldSerializeBackColor();
        }
    }
}
