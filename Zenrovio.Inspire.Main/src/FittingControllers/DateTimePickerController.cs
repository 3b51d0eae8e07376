/*
 * Binds a WinForms DateTimePicker to the client's birth date held by BirthDateManager and tracks
 * whether that date counts as pediatric. Update loads the date into the picker. It locks the
 * picker when the date came from the office system; otherwise it wires ValueChanged so edits are
 * saved. Both paths recompute the pediatric flag, which switches off the configured toggle
 * buttons.
 */
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Main.FittingControllers
{
    public class DateTimePickerController : FittingControllerBase
    {
        #region Container

        public DateTimePickerController(IContainer container) : base(container)
        {
        }

        #endregion

        #region Member Vars

        private bool _ClientIsPediatric;

        #endregion

        #region Properties

        private DateTimePicker _dateTimePicker;

        public DateTimePicker DateTimePicker
        {
            get { return _dateTimePicker; }
            set { _dateTimePicker = value; }
        }

        private GraphicToggleButton[] _ButtonsToDeactivateForPediatric = new GraphicToggleButton[0];

        public GraphicToggleButton[] ButtonsToDeactivateForPediatric
        {
            get { return _ButtonsToDeactivateForPediatric; }
            set { _ButtonsToDeactivateForPediatric = value; }
        }

        #endregion

        #region Update

        public override void Update(FittingModel state, InspireFittingController mainController)
        {
            base.Update(state, mainController);

            // Dates earlier than the picker's MinDate are replaced by the default birthday,
            // because assigning a DateTimePicker a Value below MinDate throws.
            DateTime birthDate = BirthDateManager.GetBirthDate(false);
            if (birthDate < DateTimePicker.MinDate)
            {
                birthDate = BirthDateManager.DefaultBirthday;
            }

            if (BirthDateManager.BirthDateCameFromOfficeSystem)
            {
                DateTimePicker.Enabled = false;
            }
            else
            {
                // The handler is removed before it is added, so it stays attached only once
                // across Updates.
                DateTimePicker.ValueChanged -= DateTimePicker_ValueChanged;
                DateTimePicker.ValueChanged += DateTimePicker_ValueChanged;
            }

            // The flag is set before the value is assigned. If the handler is attached and the
            // value changes, ValueChanged recomputes the flag and writes the date back through
            // SetBirthDate.
            RefreshClientIsPediatric(birthDate);

            DateTimePicker.Value = birthDate;
        }

        private void DateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            DateTimePicker datePicker = (DateTimePicker) sender;
            DateTime birthDate = datePicker.Value;

            RefreshClientIsPediatric(birthDate);

            BirthDateManager.SetBirthDate(birthDate);
        }

        /// <summary>
        /// Only ever deactivates buttons; a non-pediatric date leaves earlier deactivations in
        /// place.
        /// </summary>
        private void RefreshClientIsPediatric(DateTime birthdate)
        {
            _ClientIsPediatric = Corrections.ShouldUsePediatricToneLevels(birthdate);
            if (_ClientIsPediatric)
            {
                foreach (GraphicToggleButton button in ButtonsToDeactivateForPediatric)
                {
                    button.Active = false;
                }
            }
        }

        internal bool ToggledButtonForPediatric(GraphicToggleButton graphicToggleButton)
        {
            // True only when the client is pediatric and the button is one of those listed for
            // deactivation.
            return _ClientIsPediatric && (Array.IndexOf(ButtonsToDeactivateForPediatric, graphicToggleButton) >= 0);
        }

        #endregion

    }
}
