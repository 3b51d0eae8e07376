using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using DataDynamics.ActiveReports;
using Zenrovio.Hia.Audiology;
using DataDynamics.ActiveReports.Document;
using System.Drawing.Printing;
using System.Reflection;
using InspireStringEnums;

namespace Zenrovio.Hia.Fitting.Reports
{
    /// <summary>
    /// Base for reports whose label and text box text is cut to fit its control width, ending in
    /// the localized ellipsis.
    /// </summary>
    public class AutoSizingActiveReport : ActiveReport
    {
        protected Detail detail { get; private set; }

        public AutoSizingActiveReport()
        {
            detail = new Detail();

            detail.Format += detail_Format;
        }

        /// <summary>
        /// Runs on each detail format. Only instance fields of the concrete report type are
        /// visited, so controls reached only through collections are left as they are.
        /// </summary>
        void detail_Format(object sender, EventArgs e)
        {
            Page page = new Page();

            string ellipsisString = AudiologyTranslator.GetString(AudiologyStringKeys.SEllipsis);

            // get ALL fields from the Subclass's Report
            FieldInfo[] fields = GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);

            // An empty label or text box skips the rest of this field, including the Detail check
            // below. That is harmless because a field holds only one of the three types.
            foreach (var field in fields)
            {
                // cast to a label
                Label lbl = field.GetValue(this) as Label;
                // typecast to textbox
                TextBox txtbox = field.GetValue(this) as TextBox;
                // typecast to detail
                Detail tempDetail = field.GetValue(this) as Detail;

                if (lbl != null)
                {
                    if (string.IsNullOrEmpty(lbl.Text))
                    {
                        continue;
                    }

                    page.Font = lbl.Font;

                    // The ellipsis is appended only when the text overflows, so text that fits is
                    // never changed.
                    if (page.MeasureText(lbl.Text).Width > lbl.Width)
                    {
                        // add ellipsis
                        lbl.Text = lbl.Text + ellipsisString;

                        // if the string still exceeds the width then remove a character at a time
                        while (page.MeasureText(lbl.Text).Width > lbl.Width && lbl.Text.Length > ellipsisString.Length)
                        {
                            // Drops the character just before the ellipsis, keeping the ellipsis
                            // at the end. Example: "Abcdef..." with a three-character ellipsis
                            // becomes "Abcde...". The loop stops once only the ellipsis is left,
                            // even if that still overflows.
                            lbl.Text = lbl.Text.Remove(lbl.Text.Length - ellipsisString.Length - 1, 1);
                        }
                    }
                }

                if (txtbox != null)
                {
                    if (string.IsNullOrEmpty(txtbox.Text))
                    {
                        continue;
                    }

                    page.Font = txtbox.Font;

                    if (page.MeasureText(txtbox.Text).Width > txtbox.Width)
                    {
                        // add ellipsis
                        txtbox.Text = txtbox.Text + ellipsisString;

                        // if the string still exceeds the width then remove a character at a time
                        while (page.MeasureText(txtbox.Text).Width > txtbox.Width && txtbox.Text.Length > ellipsisString.Length)
                        {
                            txtbox.Text = txtbox.Text.Remove(txtbox.Text.Length - ellipsisString.Length - 1, 1);
                        }
                    }
                }

                // Nested Detail sections get this handler as well. It is removed before being
                // added again, so each section holds it only once.
                if (tempDetail != null)
                {
                    tempDetail.Format -= detail_Format;
                    tempDetail.Format += detail_Format;
                }
            }
        }
    }
}
