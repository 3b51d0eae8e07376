/*
 * Shows one ear's self-diagnosis result as a title label next to a pass/fail gauge. Setting
 * CurrentSide picks the gauge's ear images through the theme provider. PassFailPercentage clamps
 * the value into the gauge and picks a failed, ambiguous or passed caption. PassFailAvailable
 * switches the gauge's fill text between empty and a translated not-run message. A percentage
 * update also clears the not-run text, so whichever of those two setters runs last decides what
 * the gauge shows.
 */
#region Includes

using System.ComponentModel;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Hia.Audiology;

#endregion

namespace Zenrovio.Inspire.Main.DataLogging
{
    internal sealed partial class UserControlSelfDiagnosisRunner : UserControl
    {
        public UserControlSelfDiagnosisRunner()
        {
            InitializeComponent();

            // Invalidates the whole control on every resize, so the gauge and label are repainted
            // at the new size instead of only the newly exposed area.
            this.ResizeRedraw = true;
        }

        /// <summary>
        /// Creates the control for the given ear
        /// </summary>
        /// <param name="side">ear to target</param>
        public UserControlSelfDiagnosisRunner(Side side) : this()
        {
            // Chaining to the parameterless constructor runs InitializeComponent first. That
            // creates the theme provider and gauge the CurrentSide setter uses; setting the side
            // before that would find both fields null.
            CurrentSide = side;
        }

        #region Properties

        private Side m_side;

        [Browsable(true),
        Category("Self Diagnostics")]
        public Side CurrentSide
        {
            get { return m_side; }
            set
            {
                m_side = value;
                // A fresh theme is built on every assignment. Left and Right get ear-specific red
                // fail and blue pass images, while None, Both and any other value clear both
                // images.
                PassFailGaugeTheme gaugeTheme = new PassFailGaugeTheme();
                switch (m_side)
                {
                    case Side.Left:
                        gaugeTheme.FailImage = ThemeImage.EarLeftRed ;
                        gaugeTheme.PassImage = ThemeImage.EarLeftBlue;
                        controlThemeProvider.SetTheme(selfDiagnosticsSingleGauge, gaugeTheme);
                        break;
                    case Side.Right:
                        gaugeTheme.FailImage = ThemeImage.EarRightRed;
                        gaugeTheme.PassImage = ThemeImage.EarRightBlue;
                        controlThemeProvider.SetTheme(selfDiagnosticsSingleGauge, gaugeTheme);
                        break;
                    case Side.None:
                    case Side.Both:
                    default:
                        gaugeTheme.FailImage = null;
                        gaugeTheme.PassImage = null;
                        controlThemeProvider.SetTheme(selfDiagnosticsSingleGauge, gaugeTheme);
                        break;
                }
                Invalidate();
            }
        }

        [Browsable(true),
        Category("Self Diagnostics")]
        public double PassFailPercentage
        {
            get { return selfDiagnosticsSingleGauge.PassFailPercent; }
            set
            {
                UpdateGauge(value);
            }
        }

        [Browsable(true),
        Category("Self Diagnostics")]
        public bool PassFailAvailable
        {
            get
            {
                // Reports available when the fill text is null or empty, which is the state left
                // by assigning true or by any percentage update.
                return (selfDiagnosticsSingleGauge.FillText == null || selfDiagnosticsSingleGauge.FillText == string.Empty);
            }

            set
            {
                UpdateGaugeNotAvailableState(value);
            }
        }

        [Browsable(true),
        Category("Self Diagnostics")]
        public string Title
        {
            get { return labelDiagnostics.Text; }
            set
            {
                labelDiagnostics.Text = value;
            }
        }





        #endregion

        #region UpdateControlEnums
        /// <summary>
        /// True clears the fill text. False puts the translated not-run message there, which the
        /// getter then reads as not available.
        /// </summary>
        private void UpdateGaugeNotAvailableState(bool value)
        {
            if (value)
            {
                selfDiagnosticsSingleGauge.FillText = string.Empty;
            }
            else
            {
                selfDiagnosticsSingleGauge.FillText = UITranslator.GetString(InspireStringKeys.SelfDiagnosticsNotRun);
            }
        }

        private void UpdateGauge(double value)
        {
            // A new result always makes the gauge available, overriding any earlier not-run state.
            UpdateGaugeNotAvailableState(true);
            double percent = value;

            // Only the displayed percent is clamped to the 0–100 range, so 130 is shown as 100 and
            // -5 as 0.
            if (percent >= 100)
            {
                percent = 100;
            }
            else if (percent <= 0)
            {
                percent = 0;
            }

            selfDiagnosticsSingleGauge.PassFailPercent = percent;

            // Below 25 is failed, above 75 is passed, and 25 through 75 inclusive is ambiguous. So
            // -5 gives failed, 50 gives ambiguous and 130 gives passed.
            if (value < 25)
            {
                selfDiagnosticsSingleGauge.PassFailText = UITranslator.GetString(InspireStringKeys.SelfDiagnosticsVerifyFailedText);
            }
            else if (value > 75)
            {
                selfDiagnosticsSingleGauge.PassFailText = UITranslator.GetString(InspireStringKeys.SelfDiagnosticsVerifyPassedText);
            }
            else
            {
                selfDiagnosticsSingleGauge.PassFailText = UITranslator.GetString(InspireStringKeys.SelfDiagnosticsVerifyAmbiguousText);
            }

            // Repaints only the gauge, since the label is unchanged.
            selfDiagnosticsSingleGauge.Invalidate();
        }
        #endregion
    }
}
