/*
 * Code-behind for the patient details form. On load it focuses the first-name box and uses
 * reflection to put the current culture's short date pattern into the birth-date picker's
 * watermark. The birth date is checked in two places, on the picker's focus loss and in the
 * PreviewOkButtonClick mouse handler, against the DisplayDateStart to DisplayDateEnd range of the
 * DataContext. Text that fails to parse or falls outside that range shows an error box owned by
 * the view model's Dialog and resets the selection to DateTime.MinValue. Every check casts
 * DataContext straight to PatientViewModelBase, so the view needs that type bound.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Zenrovio.Inspire.Framework.CustomMessageCore;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser
{
    /// <summary>
    /// Interaction logic for PatientDetailsView.xaml
    /// </summary>
    public partial class PatientDetailsView : UserControl
    {
        public PatientDetailsView()
        {
            InitializeComponent();

            Loaded += PatientDetailsView_Loaded;
        }

        private void PatientDetailsView_Loaded(object sender, RoutedEventArgs e)
        {
            // We want the focus on the first field whether or not it is by default vs. custom layout.
            if (FirstNameTextbox != null)
            {
                FirstNameTextbox.Focus();
            }
        }

        private void UpdateDatePickerWaterMark()
        {
            // Reads the picker's private inner text box through reflection; if the field is absent
            // or not yet set, the method does nothing.
            var propInfo = DobPicker.GetType().GetField("_textBox", BindingFlags.Instance | BindingFlags.NonPublic);
            if (propInfo != null)
            {
                var datePickerTextBox = (DatePickerTextBox)propInfo.GetValue(DobPicker);
                if (datePickerTextBox != null)
                {
                    var watermarkPropInfo = datePickerTextBox.GetType().GetProperty("Watermark", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (watermarkPropInfo != null)
                    {
                        // For example, under en-US the watermark reads M/d/yyyy, which shows the
                        // user the format that DateTime.TryParse will accept.
                        watermarkPropInfo.SetValue(datePickerTextBox, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, null);
                        // Forces a redraw so the new watermark shows at once rather than on the
                        // next layout pass.
                        DobPicker.InvalidateVisual();
                        DobPicker.UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// By Loaded the picker's template has normally supplied the inner text box that the
        /// watermark update looks for.
        /// </summary>
        private void DatePicker_OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateDatePickerWaterMark();
        }

        private void DobPicker_OnLostFocus(object sender, RoutedEventArgs e)
        {
            var datePicker = sender as DatePicker;
            if (datePicker != null)
            {
                // Showing the modal error box moves keyboard focus, which would raise this event
                // again; detaching until the end prevents re-entry.
                DobPicker.PreviewLostKeyboardFocus -= DobPicker_OnLostFocus;

                if (!String.IsNullOrEmpty(datePicker.Text))
                {
                    // Bounds come from the view model, so both this handler and the OK check use
                    // the same allowed range.
                    DateTime dateStart = ((PatientViewModelBase)DataContext).DisplayDateStart;
                    DateTime dateEnd = ((PatientViewModelBase)DataContext).DisplayDateEnd;

                    var result = DateTime.MinValue;

                    // Parsing follows the current culture; text that parses but lies outside the
                    // range, such as a date before DisplayDateStart, is rejected the same way as
                    // text that does not parse.
                    if (!DateTime.TryParse(datePicker.Text, out result) || (result < dateStart || result > dateEnd))
                    {
                        SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.INVALID_DATE_ENTERED_SPECIFIED_DATE_LONG_DESCRIPTION),
                                                       PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.INVALID_DATE_ENTERED_SPECIFIED_DATE_DESCRIPTION),
                                                       System.Windows.Forms.MessageBoxButtons.OK,
                													   CustomMessageBoxIcon.Error, "InvalidDateDialog", ((PatientViewModelBase)DataContext).Dialog);

                        // DateTime.MinValue is the same "no date" marker that the empty-text
                        // branch writes to BirthDate.
                        datePicker.SelectedDate = DateTime.MinValue;
                    }
                }
                else
                {
                    ((PatientViewModelBase)DataContext).PatientData.BirthDate = DateTime.MinValue;
                    // After the date is cleared, the watermark is set again so the empty box still
                    // shows the expected format.
                    UpdateDatePickerWaterMark();
                }

                DobPicker.PreviewLostKeyboardFocus += DobPicker_OnLostFocus;
            }
        }

        private void PreviewOkButtonClick(object sender, MouseButtonEventArgs e)
        {
            // A SelectedDate means the picker has already parsed the text, so only the range needs
            // checking.
            if (DobPicker.SelectedDate != null)
            {
                DateTime dateStart = ((PatientViewModelBase)DataContext).DisplayDateStart;
                DateTime dateEnd = ((PatientViewModelBase)DataContext).DisplayDateEnd;

                var result = DobPicker.SelectedDate.GetValueOrDefault();

                if (result < dateStart || result > dateEnd)
                {
                    SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.INVALID_DATE_ENTERED_SPECIFIED_DATE_LONG_DESCRIPTION),
                                                   PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.INVALID_DATE_ENTERED_SPECIFIED_DATE_DESCRIPTION),
                                                   System.Windows.Forms.MessageBoxButtons.OK,
                													 CustomMessageBoxIcon.Error, "InvalidDateDialog", ((PatientViewModelBase)DataContext).Dialog);

                    DobPicker.SelectedDate = DateTime.MinValue;

                    // Marking the mouse event handled stops its routing, so the click does not go
                    // ahead with an invalid date.
                    e.Handled = true;
                }
            }
            else if (!String.IsNullOrEmpty(DobPicker.Text))
            {
                // Text without a SelectedDate is typed input that the picker has not committed; it
                // gets the same parse-and-range test as on focus loss.
                DateTime dateStart = ((PatientViewModelBase)DataContext).DisplayDateStart;
                DateTime dateEnd = ((PatientViewModelBase)DataContext).DisplayDateEnd;

                var result = DateTime.MinValue;

                if (!DateTime.TryParse(DobPicker.Text, out result) || (result < dateStart || result > dateEnd))
                {
               
                    SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.INVALID_DATE_ENTERED_SPECIFIED_DATE_LONG_DESCRIPTION),
                                                   PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.INVALID_DATE_ENTERED_SPECIFIED_DATE_DESCRIPTION),
                                                   System.Windows.Forms.MessageBoxButtons.OK,
                													 CustomMessageBoxIcon.Error, "InvalidDateDialog", ((PatientViewModelBase)DataContext).Dialog);

                    // Resetting matches the other branch, so the user sees the field cleared and
                    // must enter the date again.
                    DobPicker.SelectedDate = DateTime.MinValue;

                    e.Handled = true;
                }
            }
        }
    }
}
