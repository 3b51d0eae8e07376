using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Zenrovio.Inspire.Main.Tests
{
    // The job of Zenrovio.Inspire.Main's shipping options (Windows Forms; the options editor of the preferences' information tab opens
    // this dialog to add or rename an option): OK takes a new text only when the editor's duplicate check accepts it. The
    // options editor itself draws with Zenrovio.Inspire.Framework.GlobalResources's themes, whose manager holds a WPF control, so it does not run under Mono.
    public class ShippingOptionsDialogTests
    {
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void TheEditingDialogAcceptsOnlyANewTextThatPassesTheCheck()
        {
            string proposed = null;
            using (var editing = new ShippingPreferenceEditingDialog("Carrier", "UPS", value => { proposed = value; return value != "FedEx"; }))
            {
                editing.Show();
                TextBox text = Find<TextBox>(editing, "txtPreference");
                Button ok = Find<Button>(editing, "btnOK");

                ok.PerformClick();
                Assert.False(editing.IsDirty);
                Assert.Null(proposed);
                Assert.Equal(DialogResult.Cancel, editing.DialogResult);

                text.Text = "FedEx";
                editing.DialogResult = DialogResult.None;
                ok.PerformClick();
                Assert.Equal("FedEx", proposed);
                Assert.Equal(DialogResult.None, editing.DialogResult);

                text.Text = " UPS Ground ";
                ok.PerformClick();
                Assert.True(editing.IsDirty);
                Assert.Equal("UPS Ground", editing.PreferenceValue);
                Assert.Equal(DialogResult.OK, editing.DialogResult);
            }
        }
    }
}
