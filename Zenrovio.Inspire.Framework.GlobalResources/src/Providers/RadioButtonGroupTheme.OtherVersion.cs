/*
 * Theme for RadioButtonGroup controls that adds optional unselected and selected images to the
 * base text, font and color settings. ApplyTo resolves each set image through ThemeDataManager and
 * assigns it to the group. Filter hides the matching UnselectedImage or SelectedImage property, so
 * that property is set only by the theme.
 */
using Zenrovio.Shared.Controls.Widgets.OptionControls;
using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.Inspire.Framework.GlobalResources.Providers
{
    public class RadioButtonGroupTheme: ControlTheme
    {
        private ThemeImage? _unselectedThemeImage;
        private ThemeImage? _selectedThemeImage;

        public ThemeImage? UnselectedThemeImage
        {
            get { return _unselectedThemeImage; }
            set { _unselectedThemeImage = value; }
        }

        private bool ShouldSerializeUnselectedThemeImage()
        {
            return _unselectedThemeImage.HasValue;
        }

        private void ResetUnselectedThemeImage()
        {
            _unselectedThemeImage = null;
        }

        public ThemeImage? SelectedThemeImage
        {
            get { return _selectedThemeImage; }
            set { _selectedThemeImage = value; }
        }

        private bool ShouldSerializeSelectedThemeImage()
        {
            return _selectedThemeImage.HasValue;
        }

        private void ResetSelectedThemeImage()
        {
            _selectedThemeImage = null;
        }

        public override void ApplyTo(System.Windows.Forms.Control control)
        {
            // Base settings are applied to any control; the two images are applied only when the
            // control is a RadioButtonGroup, and each one independently, so setting just the
            // selected image leaves UnselectedImage as it was.
            base.ApplyTo(control);
            RadioButtonGroup group = control as RadioButtonGroup;
            if (group != null)
            {
                if (_unselectedThemeImage.HasValue)
                {
                    group.UnselectedImage = ThemeDataManager.Instance.GetThemeImage(_unselectedThemeImage.Value);
                }
                if (_selectedThemeImage.HasValue)
                {
                    group.SelectedImage = ThemeDataManager.Instance.GetThemeImage(_selectedThemeImage.Value);
                }
            }
        }

        public override void Filter(System.Windows.Forms.Control control, IDictionary properties)
        {
            base.Filter(control, properties);
            // As in ApplyTo, each property is hidden only when the control is a RadioButtonGroup
            // and its image is set.
            if (control is RadioButtonGroup)
            {
                if (_unselectedThemeImage.HasValue)
                {
                    properties.Remove("UnselectedImage");
                }
                if (_selectedThemeImage.HasValue)
                {
                    properties.Remove("SelectedImage");
                }
            }
        }

        public override bool ShouldSerializeTheme()
        {
            // True when a base setting or either image is set.
            return base.ShouldSerializeTheme() ||
                   ShouldSerializeUnselectedThemeImage() ||
                   ShouldSerializeSelectedThemeImage();
        }
    }
}
