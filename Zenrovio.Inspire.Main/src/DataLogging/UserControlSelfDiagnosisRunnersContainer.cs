/*
 * Hosts four self-diagnosis runner controls (circuit, receiver, omni microphone, directional
 * microphone) stacked in a one-column, four-row table and exposes them as one control. Callers set
 * CurrentSide, which is copied to every runner, and the four percentage properties, which pass
 * straight through to each runner's PassFailPercentage without being stored here.
 * DirectionalitySupported hides or shows the directional runner and redistributes the row heights.
 */
using System.ComponentModel;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main.DataLogging
{
    internal partial class UserControlSelfDiagnosisRunnersContainer : UserControl
    {
        /// <summary>
        /// Starts at the enum's default; the runners keep the Left side from InitializeComponent
        /// until CurrentSide is first set.
        /// </summary>
        Side m_side;
        /// <summary>
        /// Starts true to match the InitializeComponent layout (directional runner visible, four
        /// rows of 25 percent), so no layout update is needed at construction.
        /// </summary>
        bool m_directionalitySupported = true;

        public UserControlSelfDiagnosisRunnersContainer()
        {
            // Must run before the title assignments below, because it creates the runner controls
            // they write to.
            InitializeComponent();

            userControlSelfDiagnosisRunnerCircuit.Title = UITranslator.GetString(InspireStringKeys.SELF_DIAGNOSTICS_CIRCUIT_TITLE);
            userControlSelfDiagnosisRunnerReceiver.Title = UITranslator.GetString(InspireStringKeys.SELF_DIAGNOSTICS_RECEIVER_TITLE);
            userControlSelfDiagnosisRunnerOmni.Title = UITranslator.GetString(InspireStringKeys.SELF_DIAGNOSTICS_OMNI_TITLE);
            userControlSelfDiagnosisRunnerDirectional.Title = UITranslator.GetString(InspireStringKeys.SELF_DIAGNOSTICS_DIRECTIONAL_TITLE);
        }

        #region Properties

        [Browsable(true)]
        [Category("Self Diagnostics")]
        public Side CurrentSide
        {
            get { return m_side; }

            set
            {
                m_side = value;
                // Runs on every assignment, even when the value is unchanged, so the runners are
                // always resynchronised.
                UpdateSideSensitiveControls();
            }
        }

        [Browsable(true)]
        [Category("Self Diagnostics")]
        public bool DirectionalitySupported
        {
            get { return m_directionalitySupported; }

            set
            {
                // Relayout only on a real change, so leaving the default true never calls
                // UpdateContainer.
                if (m_directionalitySupported != value)
                {
                    m_directionalitySupported = value;
                    UpdateContainer();
                }
            }
        }

        /// <summary>
        /// Both the container and the table suspend layout so that the visibility and row-height
        /// changes are applied in a single pass.
        /// </summary>
        private void UpdateContainer()
        {
            SuspendLayout();

            doubleBufferedTableLayoutPanelRunners.SuspendLayout();

            // if Directional is not supported, get rid of that row and make the rest of the rows fill up the space.
            userControlSelfDiagnosisRunnerDirectional.Visible = DirectionalitySupported;

            // The directional runner sits in row 3, the last row, so hiding it means collapsing
            // that row.
            if (DirectionalitySupported)
            {
                // Make the rows take up equidistant space from each other
                foreach (RowStyle style in doubleBufferedTableLayoutPanelRunners.RowStyles)
                {
                    style.Height = 25f;
                }
            }
            else
            {
                // This hack is required since the TableLayoutPanel control resizes itself automatically when the visiblity of its child controls change
                doubleBufferedTableLayoutPanelRunners.RowStyles[doubleBufferedTableLayoutPanelRunners.RowStyles.Count - 1].Height = 0f;

                // Make the rows take up equidistant space from each other
                for (int index = 0; index < doubleBufferedTableLayoutPanelRunners.RowStyles.Count - 1; index++)
                {
                    // Percent rows are proportional: three rows of 33 out of a 99 total each get a
                    // third of the height, and the collapsed row gets none.
                    doubleBufferedTableLayoutPanelRunners.RowStyles[index].Height = 33f;
                }
            }

            doubleBufferedTableLayoutPanelRunners.ResumeLayout(false);
            // ResumeLayout(false) skips the pending layout, so the new row heights are applied
            // here instead.
            doubleBufferedTableLayoutPanelRunners.PerformLayout();

            ResumeLayout(false);
        }

        [Browsable(true)]
        [Category("Self Diagnostics")]
        public double CircuitPercentage
        {
            // Delegates to the runner, so the value shown and the value read are always the same.
            get { return userControlSelfDiagnosisRunnerCircuit.PassFailPercentage; }
            set { userControlSelfDiagnosisRunnerCircuit.PassFailPercentage = value; }
        }

        [Browsable(true)]
        [Category("Self Diagnostics")]
        public double ReceiverPercentage
        {
            get { return userControlSelfDiagnosisRunnerReceiver.PassFailPercentage; }
            set { userControlSelfDiagnosisRunnerReceiver.PassFailPercentage = value; }
        }

        [Browsable(true)]
        [Category("Self Diagnostics")]
        public double OmniPercentage
        {
            get { return userControlSelfDiagnosisRunnerOmni.PassFailPercentage; }
            set { userControlSelfDiagnosisRunnerOmni.PassFailPercentage = value; }
        }

        [Browsable(true)]
        [Category("Self Diagnostics")]
        public double DirectionalPercentage
        {
            get { return userControlSelfDiagnosisRunnerDirectional.PassFailPercentage; }
            set { userControlSelfDiagnosisRunnerDirectional.PassFailPercentage = value; }
        }

        #endregion

        /// <summary>
        /// Copies the stored side into all four runners.
        /// </summary>
        private void UpdateSideSensitiveControls()
        {
            userControlSelfDiagnosisRunnerCircuit.CurrentSide = CurrentSide;
            userControlSelfDiagnosisRunnerReceiver.CurrentSide = CurrentSide;
            userControlSelfDiagnosisRunnerOmni.CurrentSide = CurrentSide;
            userControlSelfDiagnosisRunnerDirectional.CurrentSide = CurrentSide;
        }
    }
}
