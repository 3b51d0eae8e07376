/*
 * Theme for PictureBox controls that adds an optional theme image to the base settings.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
namespace Zenrovio.Inspire.Framework.GlobalResources.Providers
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PictureBoxTheme : ControlTheme
    {
        private ThemeImage? _themeImage;

        public ThemeImage? ThemeImage
        {
            get { return _themeImage; }
            set { _themeImage = value; }
        }

        private bool ShouldSerializeThemeImage()
        {
            return _themeImage.HasValue;
        }

        private void ResetThemeImage()
        {
            _themeImage = null;
        }

        public override void ApplyTo(Control control)
        {
            base.ApplyTo(control);
            if (control is PictureBox)
            {
                if (_themeImage.HasValue)
                {
                    // The image comes from ThemeManager, and the control is then resized to the
                    // image's size, so a 32 by 16 image makes a 32 by 16 control.
                    Image image = ThemeManager.Instance.GetThemeImage(_themeImage.Value);
                    ((PictureBox)control).Image = image;
                    control.Size = image.Size;
                }
            }
        }

        /// <summary>
        /// Hides Image only for a PictureBox whose theme image is set.
        /// </summary>
        public override void Filter(System.Windows.Forms.Control control, IDictionary properties)
        {
            base.Filter(control, properties);
            if (control is PictureBox)
            {
                if (_themeImage.HasValue)
                {
                    properties.Remove("Image");
                }
            }
        }

        public override bool ShouldSerializeTheme()
        {
            // True when the theme image or any base setting is set.
            return ShouldSerializeThemeImage() ||
                   base.ShouldSerializeTheme();
        }
    }
}
