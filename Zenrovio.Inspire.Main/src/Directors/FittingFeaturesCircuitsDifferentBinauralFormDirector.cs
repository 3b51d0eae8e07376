#region

using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.WPF;

#endregion

namespace Zenrovio.Inspire.Main.Directors
{
    /// <summary>
    /// Extends FittingBinauralDirector to apply custom view functionality
    /// for different circuits.
    /// </summary>
    public class FittingFeaturesCircuitsDifferentBinauralFormDirector : FittingBinauralDirector
    {
        #region Constructors/Destructors

        /// <summary>
        /// Creates an instance of the FittingFeaturesCircuitsDifferentBinauralFormDirector class.
        /// </summary>
        public FittingFeaturesCircuitsDifferentBinauralFormDirector(FittingFeaturesFormDirectorBase parent) : base(parent)
        {
        }

        #endregion Constructors/Destructors

        #region  Protected Methods
        /// <summary>
        /// For when the circuits are incompatible, show an error message instead of the view.
        /// </summary>
        protected override void HandleIncompatibilityCircuitsView()
        {
            // The label name is the key in DirectedControls, so it doubles as the guard against
            // adding the message twice.
            const string messageLabel = InspireFittingControlId.lblNotAvailableMessageFromFeatures;

            // Don't add message if there already (we are hiding/showing views)
            if (!DirectedControls.ContainsKey(messageLabel))
            {
                // The parent must be a FittingFeaturesFormDirectorBase, as the constructor
                // requires; the message goes on the same canvas as the features view it stands in
                // for.
                FittingCanvasControl fittingCanvasControl = ((FittingFeaturesFormDirectorBase)Parent).FittingCanvasControl;
                Label incompatiCircuitsLabel = new AntiAliasLabel();
                incompatiCircuitsLabel.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DifferentCircuitTypeMessage);
                incompatiCircuitsLabel.Name = messageLabel;
                incompatiCircuitsLabel.Font = FontTheme.GetFont(ThemeFont.GeneralSmallBold);
                incompatiCircuitsLabel.ForeColor = ColorTheme.GetColor(ThemeColor.WarningText);
                incompatiCircuitsLabel.BackColor = Color.Transparent;
                // Auto-size is off so the label fills the canvas and wraps the message inside the
                // 20-pixel padding instead of growing to one line.
                incompatiCircuitsLabel.AutoSize = false;
                incompatiCircuitsLabel.Dock = DockStyle.Fill;
                incompatiCircuitsLabel.TextAlign = ContentAlignment.MiddleLeft;
                incompatiCircuitsLabel.Padding = new System.Windows.Forms.Padding(20);
                DirectedControls.Add(incompatiCircuitsLabel.Name, incompatiCircuitsLabel);
                fittingCanvasControl.Controls.Add(incompatiCircuitsLabel);
            }
        }

        /// <summary>
        /// Used to determine if the circuits are incompatible.
        /// </summary>
        public override bool CustomCircuitsIncompatible
        {
            get
            {
                // Circuits count as incompatible when the base check says so or the binaural
                // firmware does not match, so either case brings up the warning.
                return base.CustomCircuitsIncompatible || State.BinauralCircuitsFirmwareIncompatible;
            }
        }
        #endregion  Protected Methods
    }
}
