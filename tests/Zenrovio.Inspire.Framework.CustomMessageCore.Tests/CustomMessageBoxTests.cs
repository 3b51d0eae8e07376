/*
 * Drives CustomMessageBox through its static OverrideShowDialog hook: ShowAndThen subscribes a
 * handler that shows the box's form itself, runs the test's action once the form is on screen, and
 * returns what Show gives back. The actions click buttons or close the form, finding controls by
 * walking the control tree, to cover clicked results, closing by the user, time-outs, icons and
 * button rules.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Zenrovio.Inspire.Framework.CustomMessageCore;

namespace Zenrovio.Inspire.Framework.CustomMessageCore.Tests
{
    // One class: OverrideShowDialog is a static event, so these tests must not run in parallel.
    public class CustomMessageBoxTests
    {
        // Shows the box through OverrideShowDialog, as the main window does, and runs the action
        // on the displayed form.
        private static string ShowAndThen(CustomMessageBox box, Action<Form> onShown)
        {
            EventHandler handler = (sender, e) =>
            {
                // The args carry the form the box built; the handler shows it modally itself, and
                // ShowDialog returns once the action or a time-out closes it.
                Form form = ((CustomMessageBoxOverrideShowEventArgs)e).Form;
                // Subscribed before ShowDialog, so the action runs while the dialog is open.
                form.Shown += (s, a) => onShown(form);
                form.ShowDialog();
            };
            CustomMessageBox.OverrideShowDialog += handler;
            try
            {
                return box.Show();
            }
            finally
            {
                // Removed in finally, so a failing Show leaves no handler on the static event for
                // the next test.
                CustomMessageBox.OverrideShowDialog -= handler;
            }
        }

        private static Button[] ButtonsOf(Control control)
        {
            // Depth first in Controls order; a Button's own children are not searched.
            return control.Controls.Cast<Control>()
                .SelectMany(c => c is Button b ? new[] { b } : ButtonsOf(c)).ToArray();
        }

        [Fact]
        public void ClickedButtonValueIsTheResult()
        {
            var box = new CustomMessageBox("Save the session?", "Inspire", MessageBoxButtons.YesNoCancel);
            string[] labels = null;

            string result = ShowAndThen(box, form =>
            {
                Button[] buttons = ButtonsOf(form);
                // Reversed, the Controls order of the buttons must read Yes, No, Cancel.
                labels = buttons.Select(b => b.Text).Reverse().ToArray();
                // Single also asserts that exactly one button is labelled "No".
                buttons.Single(b => b.Text == "No").PerformClick();
            });

            Assert.Equal(CustomMessageBoxResult.No, result);
            Assert.Equal(new[] { "Yes", "No", "Cancel" }, labels);
        }

        [Fact]
        public void ClosingByTheUserGivesTheCancelValueOrNeedsAnAnswer()
        {
            var withCancel = new CustomMessageBox("Retry?", "Inspire", MessageBoxButtons.RetryCancel);
            // With a cancel-type button, a close by the user returns the Cancel value.
            Assert.Equal(CustomMessageBoxResult.Cancel, ShowAndThen(withCancel, form => form.Close()));

            var yesNo = new CustomMessageBox("Continue?", "Inspire", MessageBoxButtons.YesNo);
            bool stayedOpen = false;
            string result = ShowAndThen(yesNo, form =>
            {
                // Without a cancel button the close is refused and the form stays visible;
                // ForceClose then ends the dialog and Show returns null.
                form.Close();
                stayedOpen = form.Visible;
                yesNo.ForceClose();
            });
            Assert.True(stayedOpen);
            Assert.Null(result);
        }

        [Fact]
        public void TimeoutClosesWithTheTimeoutOrCancelResult()
        {
            // The action does nothing, so only the time-out can close the box.
            var box = new CustomMessageBox("Waiting", "Inspire", MessageBoxButtons.OK) { Timeout = 50 };
            Assert.Equal(CustomMessageBoxResult.Timeout, ShowAndThen(box, form => { }));

            var cancelled = new CustomMessageBox("Waiting", "Inspire", new[] { new CustomMessageBoxButton("Stop", "stop") { IsCancelButton = true } })
            {
                Timeout = 50,
                TimeoutResult = TimeoutResult.Cancel
            };
            // With TimeoutResult.Cancel the result is the cancel button's value "stop" instead of
            // the Timeout value.
            Assert.Equal("stop", ShowAndThen(cancelled, form => { }));
        }

        [Fact]
        public void AHostsQuestionBoxShowsTheQuestionIcon()
        {
            // The office-system hosts (Zenrovio.Inspire.Host.Noah4Host, Zenrovio.Inspire.Host.AlriTo, Zenrovio.Inspire.Host.PatientBase) ask with these icons; the box maps them by name.
            var question = new CustomMessageBox("Save the session?", "Inspire", MessageBoxButtons.YesNo, CustomMessageBoxIcon.Question);
            bool iconShown = false;
            string result = ShowAndThen(question, form =>
            {
                // Single: the form holds exactly one picture box.
                PictureBox icon = PicturesOf(form).Single();
                iconShown = icon.Visible && icon.Image != null;
                ButtonsOf(form).Single(b => b.Text == "Yes").PerformClick();
            });
            Assert.Equal(CustomMessageBoxResult.Yes, result);
            Assert.True(iconShown);

            var information = new CustomMessageBox("Saved", "Inspire", MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
            // An OK box has exactly one button.
            Assert.Equal(CustomMessageBoxResult.OK, ShowAndThen(information, form => ButtonsOf(form).Single().PerformClick()));
        }

        private static PictureBox[] PicturesOf(Control control)
        {
            return control.Controls.Cast<Control>()
                .SelectMany(c => c is PictureBox p ? new[] { p } : PicturesOf(c)).ToArray();
        }

        [Fact]
        public void StandardButtonsAreFixedAndNullButtonsAreRefused()
        {
            var button = new CustomMessageBoxStandardButton(CustomMessageBoxStandardButtonType.Cancel);
            Assert.True(button.IsCancelButton);
            // A standard button's value is fixed by its type; setting it throws.
            Assert.Throws<NotSupportedException>(() => button.Value = "other");

            var box = new CustomMessageBox("text");
            // A null entry in the array is refused with an exception, not skipped.
            Assert.Throws<ArgumentNullException>(() => box.AddButtons(new CustomMessageBoxButton[] { null }));
        }
    }
}
