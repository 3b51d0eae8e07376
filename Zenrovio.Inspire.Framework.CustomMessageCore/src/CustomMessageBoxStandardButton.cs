/*
 * Builds a message box button whose label and result string are fixed by a
 * CustomMessageBoxStandardButtonType. The constructor takes translated text from UITranslator and
 * the matching CustomMessageBoxResult string, and only the Cancel type is marked as the cancel
 * button. After construction the three overridden setters throw NotSupportedException, so text,
 * value and cancel flag keep their initial values. Reading them goes through the base class
 * getters.
 */
using System;
using System.Text;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.CustomMessageCore
{
    public class CustomMessageBoxStandardButton : CustomMessageBoxButton
    {
        public CustomMessageBoxStandardButton(CustomMessageBoxStandardButtonType type)
        {
            InitializeStandardButton(type);

            // Runs after InitializeStandardButton and writes the field directly, because the
            // IsCancelButton setter on this class throws.
            if (type == CustomMessageBoxStandardButtonType.Cancel)
            {
                this._isCancelButton = true;
            }
        }

        public override string Text
        {
            set { throw new NotSupportedException("Cannot modify the text of a standard button."); }
        }

        public override string Value
        {
            set { throw new NotSupportedException("Cannot modify the value of a standard button."); }
        }

        public override bool IsCancelButton
        {
            set { throw new NotSupportedException("Cannot modify the IsCancelButton property of a standard button."); }
        }

        /// <summary>
        /// The value strings equal the CustomMessageBoxResult fields, so a Yes button reports the
        /// same "Yes" string that the caller compares against.
        /// </summary>
        private void InitializeStandardButton(CustomMessageBoxStandardButtonType type)
        {
            switch (type)
            {
                case CustomMessageBoxStandardButtonType.Ok:
                    this._text = UITranslator.GetString(InspireStringKeys.OK);
                    this._value = CustomMessageBoxResult.OK;
                    break;

                case CustomMessageBoxStandardButtonType.Cancel:
                    this._text = UITranslator.GetString(InspireStringKeys.Cancel);
                    this._value = CustomMessageBoxResult.Cancel;
                    break;

                case CustomMessageBoxStandardButtonType.Yes:
                    this._text = UITranslator.GetString(InspireStringKeys.Yes);
                    this._value = CustomMessageBoxResult.Yes;
                    break;

                case CustomMessageBoxStandardButtonType.No:
                    this._text = UITranslator.GetString(InspireStringKeys.No);
                    this._value = CustomMessageBoxResult.No;
                    break;

                case CustomMessageBoxStandardButtonType.Abort:
                    this._text = UITranslator.GetString(InspireStringKeys.Abort);
                    this._value = CustomMessageBoxResult.Abort;
                    break;

                case CustomMessageBoxStandardButtonType.Retry:
                    this._text = UITranslator.GetString(InspireStringKeys.Retry);
                    this._value = CustomMessageBoxResult.Retry;
                    break;

                case CustomMessageBoxStandardButtonType.Ignore:
                    this._text = UITranslator.GetString(InspireStringKeys.Ignore);
                    this._value = CustomMessageBoxResult.Ignore;
                    break;

                // Reached only for a number outside the named members. For example, a cast value
                // of 3 gives "3" as both text and value, because the enum has no Flags attribute.
                default:
                    this._text = type.ToString("g");
                    this._value = type.ToString("g");
                    break;
            }
        }
    }
}
