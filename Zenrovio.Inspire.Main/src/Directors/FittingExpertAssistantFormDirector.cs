/*
 * Hosts an expert assistant decorator inside a fitting view. On the first Show it builds a two-row
 * layout, with a check box for launching the media player automatically above a content panel. It
 * then asks the subclass for a decorator over that panel and decorates it. Each Show makes the
 * non-panel controls visible, resubscribes to the general user preferences and decorates again,
 * while Hide undecorates and unsubscribes. The check box and the preference stay in sync both
 * ways, and the check box is hidden whenever the decorator's different-circuits message is
 * visible.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Fitting.ExpertAssistant;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology.Instrument;

using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors
{
    public abstract class FittingExpertAssistantFormDirector : FittingMainDirector
    {
		#region Member Fields

        private FittingExpertAssistantDecoratorBase m_decorator;
        private AntiAliasCheckBox LaunchMediaPlayerCheckBox;
        private GeneralTabUserPreferencesFacade generalUserPreferences = null; 

        #endregion Member Fields

        #region Constructors

        public FittingExpertAssistantFormDirector(InspireFittingController controller)
            : base(controller)
        {
        }


        /// <summary>
        /// Called once, from InitializeDirector, with the hidden content panel. The result is
        /// decorated immediately, and its message container must exist afterwards because its
        /// VisibleChanged event is hooked right after.
        /// </summary>
        protected abstract FittingExpertAssistantDecoratorBase CreateDecorator(TableLayoutPanel containerPanel);

        #endregion Constructors

        #region Methods
        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringKeys.EXPERTASSISTANT_ExpertAssistant);
        }

        protected override void InitializeDirector()
        {
            base.InitializeDirector();
            ForceDirectorToListenToInstrumentChanged();

            EnforceSideRules();

            DoubleBufferedPanel pnlControlPanel = null;
            pnlControlPanel = (DoubleBufferedPanel)ControlPanel;
            pnlControlPanel.ForeColor = ColorTheme.GetColor(ThemeColor.PRIMARY);

            // Create LaunchMediaPlayCheckBox
            DoubleBufferedTableLayoutPanel pnlCheckBoxPanel = new DoubleBufferedTableLayoutPanel();
            pnlCheckBoxPanel.AutoSize = true;
            pnlCheckBoxPanel.Dock = DockStyle.Fill;
            pnlCheckBoxPanel.RowCount = 1;
            pnlCheckBoxPanel.ColumnCount = 2;
            pnlCheckBoxPanel.ColumnStyles.Clear();
            pnlCheckBoxPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100.0f));
            pnlCheckBoxPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            LaunchMediaPlayerCheckBox = new AntiAliasCheckBox();
            LaunchMediaPlayerCheckBox.Name = "LaunchMediaPlayerCheckBox";
            LaunchMediaPlayerCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            LaunchMediaPlayerCheckBox.Text = UITranslator.GetString(InspireStringKeys.MAIN_LaunchMediaPlayerAutomatically);
            LaunchMediaPlayerCheckBox.Font = FontTheme.GetFont(ThemeFont.SMALL);
            LaunchMediaPlayerCheckBox.BackColor = Color.Transparent;
            int width;
            using (Graphics g = LaunchMediaPlayerCheckBox.CreateGraphics())
            {
                // The width is the measured text plus 20 pixels, enlarged by 10% at 120 DPI. For
                // example, 150 pixels of text gives 170, or 187 at 120 DPI.
                width = Convert.ToInt32(g.MeasureString(LaunchMediaPlayerCheckBox.Text, LaunchMediaPlayerCheckBox.Font).Width) + 20;
                if (g.DpiX == 120.0f)
                {
                    width = (int)(width * 1.1);
                }
            }
            LaunchMediaPlayerCheckBox.Location = new Point(pnlControlPanel.Right - width - 25, 5);
            LaunchMediaPlayerCheckBox.Size = new Size(width, 24);
            LaunchMediaPlayerCheckBox.CheckedChanged += new EventHandler(this.LaunchMediaPlayerCheckBox_CheckedChanged);

            pnlCheckBoxPanel.Controls.Add(LaunchMediaPlayerCheckBox, 1, 0);
            DirectedControls.Add(LaunchMediaPlayerCheckBox.Name, LaunchMediaPlayerCheckBox);
            // Done creating LaunchMediaPlayerCheckBox


            // Create the content panel that the FittingExpertAssistantDecorator will use
            DoubleBufferedTableLayoutPanel pnlContent = new DoubleBufferedTableLayoutPanel();
            pnlContent.Name = "pnlContent";
            pnlContent.BackColor = Color.Transparent;
			// With the check box at y 5 and height 24, its Bottom is 29, so the content panel
			// starts at 31.
			pnlContent.Location = new Point(0, LaunchMediaPlayerCheckBox.Bottom + 2);
            pnlContent.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right); ;
            // Starts hidden. Show's visibility loop skips panels, so this one stays hidden until
            // the decorator's ForceShow, which includes it under the controlPanel key.
            pnlContent.Visible = false;
            DirectedControls.Add(pnlContent.Name, pnlContent);

            DoubleBufferedTableLayoutPanel pnlToplevelPanel = new DoubleBufferedTableLayoutPanel();
            using (LayoutSentry layoutSentry = new LayoutSentry(pnlToplevelPanel, true))
            {
                pnlToplevelPanel.ColumnCount = 1;
                pnlToplevelPanel.RowCount = 2;
                pnlToplevelPanel.RowStyles.Clear();
                // Row 0 sizes to the check box row, and row 1 takes the remaining height for the
                // content panel.
                pnlToplevelPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                pnlToplevelPanel.Controls.Add(pnlCheckBoxPanel);
                pnlToplevelPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100.0f));
                pnlToplevelPanel.Controls.Add(pnlContent);
                pnlToplevelPanel.Dock = DockStyle.Fill;
            }

            pnlControlPanel.Controls.Add(pnlToplevelPanel);

            // Create the FittingExpertAssistantDecorator
            m_decorator = CreateDecorator(pnlContent);
            m_decorator.Decorate();
            // Applies the message container's current visibility now, since the VisibleChanged
            // handler is attached only on the next line.
            UpdateLaunchMediaPlayerCheckboxVisibility();
            m_decorator.ContainerDiffCircuits.VisibleChanged += new EventHandler(ContainerDiffCircuits_VisibleChanged);
            // Done creating the FittingExpertAssistantDecorator

            _Initialized = true;
        }

        public override void Show()
        {
            base.Show();
            // Initialization is lazy: the layout and decorator are built on the first Show, after
            // base.Show has run.
            if (Initialized == false)
            {
                InitializeDirector();
            }

            
            foreach (Control control in DirectedControls.Values)
            {
                // Skip the panels.
                // Initialize sets them correctly
                if (!(control is Panel))
                {
                    control.Visible = true;
                }
            }

            // A new preferences facade is created and subscribed on every Show and unsubscribed in
            // Hide, so Show and Hide must stay paired.
            HookGeneralUserPreferencesDependencies();

            // The repeated Decorate reuses the existing message container and reapplies the memory
            // enable rule.
            m_decorator.Decorate();
        }

        public override void Hide()
        {
            m_decorator.UnDecorate();
            // ControlPanel is left enabled on hide, whatever state it had while shown.
            ControlPanel.Enabled = true;

            UnHookGeneralUserPreferencesDependencies();
            
            base.Hide();
        }

        protected void LaunchMediaPlayerCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The busy cursor is restored in finally even if committing the preference throws.
            InspireController.Instance.View.SetCursor(CursorType.Busy);
            try
            {

                AntiAliasCheckBox checkBox = (AntiAliasCheckBox)DirectedControls["LaunchMediaPlayerCheckBox"];
                // generalUserPreferences is assigned only in
                // HookGeneralUserPreferencesDependencies, so this handler relies on Show having
                // run.
                generalUserPreferences.LaunchMediaPlayerAutomatically = checkBox.Checked;

                UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);

            }
            finally
            {
                InspireController.Instance.View.RestoreCursor(CursorType.Busy);
            }
        }
        protected void GeneralUserPreferences_LaunchMediaPlayerAutomaticallyChanged()
        {
            AntiAliasCheckBox checkBox = (AntiAliasCheckBox)DirectedControls["LaunchMediaPlayerCheckBox"];
            // The handler is detached while the box is updated from the preference, so the change
            // is not written back and committed again.
            checkBox.CheckedChanged -= LaunchMediaPlayerCheckBox_CheckedChanged;
            checkBox.Checked = generalUserPreferences.LaunchMediaPlayerAutomatically;
            checkBox.CheckedChanged += LaunchMediaPlayerCheckBox_CheckedChanged;
        }


        protected void HookGeneralUserPreferencesDependencies()
        {
            generalUserPreferences = new GeneralTabUserPreferencesFacade();
            AntiAliasCheckBox checkBox = (AntiAliasCheckBox)DirectedControls["LaunchMediaPlayerCheckBox"];
            checkBox.Checked = generalUserPreferences.LaunchMediaPlayerAutomatically;
            generalUserPreferences.LaunchMediaPlayerAutomaticallyChanged += GeneralUserPreferences_LaunchMediaPlayerAutomaticallyChanged;
        }

        protected void UnHookGeneralUserPreferencesDependencies()
        {
            generalUserPreferences.LaunchMediaPlayerAutomaticallyChanged -= GeneralUserPreferences_LaunchMediaPlayerAutomaticallyChanged;
        }

        private void UpdateLaunchMediaPlayerCheckboxVisibility()
        {
            // Does nothing while the director is not showing.
            if (IsShowing == false)
            {
                return;
            }
            if ((LaunchMediaPlayerCheckBox != null) &&
                (m_decorator != null))
            {
                // The check box is hidden exactly while the different-circuits message is visible.
                LaunchMediaPlayerCheckBox.Visible = !m_decorator.ContainerDiffCircuits.Visible;
            }
        }

        private void ContainerDiffCircuits_VisibleChanged(object sender, EventArgs e)
        {
            UpdateLaunchMediaPlayerCheckboxVisibility();
        }

        public override void Dispose()
        {
            // The decorator is disposed first. It is null when the director was never
            // initialized.
            if (m_decorator != null)
            {
                // The decorator's Dispose removes every ExpertAssistantManager from the global
                // undo tracking list, not only this director's.
                m_decorator.Dispose();
            }
            base.Dispose();
        }
        #endregion Methods

    }
}
