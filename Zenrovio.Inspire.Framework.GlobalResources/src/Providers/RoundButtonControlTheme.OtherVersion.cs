/*
 * Theme for RoundButton controls that adds an optional ButtonTheme, applied through ThemeManager,
 * to the base settings.
 */
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.Inspire.Framework.GlobalResources.Providers
{
    public class RoundButtonControlTheme : ControlTheme
    {
        private System.Nullable<ButtonTheme> _buttonTheme;

        public System.Nullable<ButtonTheme> ButtonTheme
        {
            get { return _buttonTheme; }
            set { _buttonTheme = value; }
        }

        private bool ShouldSerializeButtonTheme()
        {
            return _buttonTheme.HasValue;
        }

        private void ResetButtonTheme()
        {
            _buttonTheme = null;
        }

        public override void ApplyTo(System.Windows.Forms.Control control)
        {
            base.ApplyTo(control);
            RoundButton roundButton = control as RoundButton;

            // Any exception from applying the ButtonTheme is caught and discarded, so ApplyTo
            // returns normally with the base settings already in place.
            try
            {
                if (roundButton != null)
                {
                    if (_buttonTheme.HasValue)
                    {
                        ThemeManager.Instance.ApplyTheme(roundButton, _buttonTheme.Value);
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        public override void Filter(System.Windows.Forms.Control control, IDictionary properties)
        {
            base.Filter(control, properties);
            // Every Image-typed property of a RoundButton is removed, whether or not ButtonTheme
            // is set; names are collected first because the dictionary cannot change while its
            // keys are enumerated.
            if (control is RoundButton)
            {
                List<string> imageProperties = new List<string>();

                foreach (String propertyName in properties.Keys)
                {
                    System.ComponentModel.PropertyDescriptor descriptor = (System.ComponentModel.PropertyDescriptor)properties[propertyName];
                    if (descriptor.PropertyType == typeof(System.Drawing.Image))
                    {
                        imageProperties.Add(propertyName);
                    }
                }

                foreach (String propertyName in imageProperties)
                {
                    properties.Remove(propertyName);
                }
            }

        }

        public override bool ShouldSerializeTheme()
        {
            // True when ButtonTheme or any base setting is set.
            return ShouldSerializeButtonTheme() ||
                   base.ShouldSerializeTheme();
        }
    }
}
