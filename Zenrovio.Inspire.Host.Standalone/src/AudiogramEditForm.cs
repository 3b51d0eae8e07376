/*
 * Loads the current standalone client's audiogram into two edit panels, one per ear, and on OK
 * writes both panels into a newly read audiogram that it stores again. The office-system audiogram
 * object is taken once, when the form is created, and both loading and saving go through it.
 * Closing the form without OK stores nothing.
 */
using System;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.OfficeSystem.Standalone;

namespace Zenrovio.Inspire.Host.Standalone
{
    /// <summary>
    /// Edits the standalone client's audiogram (air and bone thresholds and UCL per ear); OK stores
    /// it in the standalone office system.
    /// </summary>
    public class AudiogramEditForm : Form
    {
        /// <summary>
        /// The cast needs the current client's audiogram to be an SAAudiogram; any other type makes
        /// the form's construction throw InvalidCastException.
        /// </summary>
        private readonly SAAudiogram _officeSystemAudiogram = (SAAudiogram)SARoot.Instance.CurrentClient.Audiogram;

        private readonly AudiogramEditTableLayoutPanel _rightPanel = new AudiogramEditTableLayoutPanel { Dock = DockStyle.Top };

        private readonly AudiogramEditTableLayoutPanel _leftPanel = new AudiogramEditTableLayoutPanel { Dock = DockStyle.Top };

        public AudiogramEditForm()
        {
            Text = "Edit Audiogram";
            AutoSize = true;

            Audiogram audiogram = _officeSystemAudiogram.GetAudiogram();
            _rightPanel.LoadAudiogram(audiogram, Side.Right);
            _leftPanel.LoadAudiogram(audiogram, Side.Left);

            var okButton = new Button { Text = "OK", Dock = DockStyle.Bottom };
            okButton.Click += OkButton_Click;

            // Docking lays out the last-added control first, so the right-ear panel sits at the
            // top, the left-ear panel below it and OK at the bottom.
            Controls.Add(okButton);
            Controls.Add(_leftPanel);
            Controls.Add(_rightPanel);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Both panels write their side into this one object, so SetAudiogram stores both ears
            // together.
            Audiogram audiogram = _officeSystemAudiogram.GetAudiogram();
            _rightPanel.SaveAudiogram(audiogram, Side.Right);
            _leftPanel.SaveAudiogram(audiogram, Side.Left);
            _officeSystemAudiogram.SetAudiogram(audiogram);
            Close();
        }
    }
}
