/*
 * Hosts the technical toolbox as one tab control with twelve pages, each filled with a panel built
 * from the shared FittingModel; the engineering and tone generation panels also get the
 * communications services. The constructor must run InitializeComponent first, because
 * GetPanelTitles and PopulateTabPages both use the tab pages it creates. Selecting a tab or
 * changing visibility sets the static CurveCalculation.TrackCalculations flag to whether the
 * Modeling Data tab is selected, and while it is on, asks both instruments to raise their
 * model-curves-changed events.
 */
using System;
using System.Windows.Forms;

using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class TechnicalToolBoxControl : UserControl
    {
        #region Form controls

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage m_audiologyTabPage;
        private System.Windows.Forms.TabPage m_engineeringTabPage;
        private System.Windows.Forms.TabPage m_generalInfoTabPage;
        private System.Windows.Forms.TabPage m_inputGainTabPage;
        private System.Windows.Forms.TabPage m_modelingDataTabPage;
        private System.Windows.Forms.TabPage m_targetDataTabPage;
        private System.Windows.Forms.TabPage m_toneGeneration;
        private System.Windows.Forms.TabPage m_mdaTabPage;
        private System.Windows.Forms.TabPage m_soundViewTabPage;
        private System.Windows.Forms.TabPage m_areTabPage;
        private System.Windows.Forms.TabPage m_autoRemTabPage;
        private System.Windows.Forms.TabPage m_validationTabPage;
        #endregion

        #region Variables
        /// <summary>
        /// Passed on to every panel in PopulateTabPages; the panels all receive this same instance.
        /// </summary>
        public FittingModel _Fitting;
        public ICommunicationsServiceProvider _CommServices;
        #endregion

        #region Construction and Initialization

        public TechnicalToolBoxControl(FittingModel fittingModel, ICommunicationsServiceProvider commServices)
        {
            _Fitting = fittingModel;
            _CommServices = commServices;
            InitializeComponent();
            GetPanelTitles();
            PopulateTabPages();
        }
        #endregion Construction and Initialization

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshTrackCalculations();
        }

        /// <summary>
        /// Runs on both showing and hiding; the flag depends only on the selected tab, so hiding
        /// while Modeling Data is selected leaves it on.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e) 
        {
            base.OnVisibleChanged(e);
            RefreshTrackCalculations();
        }

        /// <summary>
        /// Causes a refresh of the Model Data if the user clinks on the Modeling Data tab or if the user should click away from the tab after they have been there. 
        /// Note static accessor associated with setting TrackCalculations.
        /// </summary>
        private void RefreshTrackCalculations()
        {
            // The flag is static, so it is shared by all users of CurveCalculation, and whichever
            // toolbox refreshed last decides its value.
            CurveCalculation.TrackCalculations = (tabControl1.SelectedTab == m_modelingDataTabPage);
            if(CurveCalculation.TrackCalculations)
            {
                // Both the right and the left instrument are asked to raise the event each time
                // tracking is on, including repeat refreshes while the tab stays selected.
                _Fitting.RightFittingInstrument.ForceModelCurvesChangedEvent();
                _Fitting.LeftFittingInstrument.ForceModelCurvesChangedEvent(); 
            }
        }

        #region class methods

        private void GetPanelTitles()
        {
            // Titles for the first six pages come from translated strings; the last six are fixed
            // English text.
            m_audiologyTabPage.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Description_HIAAudiologyData);
            m_engineeringTabPage.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Description_HIAEngineeringData);
            m_generalInfoTabPage.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Description_TechnicalToolbox_GeneralInfoTabTitle);
            m_inputGainTabPage.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Description_HIAGainAtInputCurveData);
            m_modelingDataTabPage.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Description_HIAModelingData);
            m_targetDataTabPage.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Description_Technical_Toolbox_Target_Tab_Title);
            m_toneGeneration.Text = "Tone Generation";
            m_mdaTabPage.Text = "MDA";
            m_soundViewTabPage.Text = "Speech Mapping";
            m_areTabPage.Text = "ARE";
            m_autoRemTabPage.Text = "AutoREM";
            m_validationTabPage.Text = "Validation";
        }

        private void PopulateTabPages()
        {
            // Panels are created for every tab at construction, not when a tab is first shown.
            m_audiologyTabPage.Controls.Add(new AudiologyPanel(_Fitting));
            m_engineeringTabPage.Controls.Add(new EngineersToolboxParameterPanel(_Fitting, _CommServices));
            m_generalInfoTabPage.Controls.Add(new GeneralInfoPanel(_Fitting));
            m_inputGainTabPage.Controls.Add(new InputGainPanel(_Fitting));
            m_modelingDataTabPage.Controls.Add(new ModelingDataPanel(_Fitting));
            m_targetDataTabPage.Controls.Add(new TargetPanel(_Fitting));
            m_toneGeneration.Controls.Add(new ToneGenerationPanel(_Fitting, _CommServices));
            m_mdaTabPage.Controls.Add(new MDAPanel(_Fitting));
            m_soundViewTabPage.Controls.Add(new SoundViewPanel(_Fitting));
            m_areTabPage.Controls.Add(new AREPanel(_Fitting));
            m_autoRemTabPage.Controls.Add(new AutoRemPanel(_Fitting));
            m_validationTabPage.Controls.Add(new ValidationPanel(_Fitting));
        }
        #endregion class methods

        #region Dispose/IDisposable Members

		private System.ComponentModel.Container components = null;
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion  //Dispose/IDisposable Members)

		#region Form Designer code

		/// <summary>
		/// Designer layout: tab order follows the order pages are added, and SelectedIndex is set
		/// to 0 before the handler is attached, so the first refresh comes from a later tab change
		/// or from OnVisibleChanged.
		/// </summary>
		private void InitializeComponent()
		{
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.m_audiologyTabPage = new System.Windows.Forms.TabPage();
            this.m_engineeringTabPage = new System.Windows.Forms.TabPage();
            this.m_generalInfoTabPage = new System.Windows.Forms.TabPage();
            this.m_inputGainTabPage = new System.Windows.Forms.TabPage();
            this.m_modelingDataTabPage = new System.Windows.Forms.TabPage();
            this.m_targetDataTabPage = new System.Windows.Forms.TabPage();
            this.m_toneGeneration = new System.Windows.Forms.TabPage();
            this.m_mdaTabPage = new System.Windows.Forms.TabPage();
            this.m_soundViewTabPage = new System.Windows.Forms.TabPage();
            this.m_areTabPage = new System.Windows.Forms.TabPage();
            this.m_autoRemTabPage = new System.Windows.Forms.TabPage();
            this.m_validationTabPage = new System.Windows.Forms.TabPage();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.m_audiologyTabPage);
            this.tabControl1.Controls.Add(this.m_engineeringTabPage);
            this.tabControl1.Controls.Add(this.m_generalInfoTabPage);
            this.tabControl1.Controls.Add(this.m_inputGainTabPage);
            this.tabControl1.Controls.Add(this.m_modelingDataTabPage);
            this.tabControl1.Controls.Add(this.m_targetDataTabPage);
            this.tabControl1.Controls.Add(this.m_toneGeneration);
            this.tabControl1.Controls.Add(this.m_mdaTabPage);
            this.tabControl1.Controls.Add(this.m_soundViewTabPage);
            this.tabControl1.Controls.Add(this.m_areTabPage);
            this.tabControl1.Controls.Add(this.m_autoRemTabPage);
            this.tabControl1.Controls.Add(this.m_validationTabPage);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular);
            this.tabControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            this.tabControl1.TabIndex = 0;
            // 
            // m_audiologyTabPage
            // 
            this.m_audiologyTabPage.Location = new System.Drawing.Point(4, 23);
            this.m_audiologyTabPage.Name = "m_audiologyTabPage";
            this.m_audiologyTabPage.Size = new System.Drawing.Size(623, 486);
            this.m_audiologyTabPage.TabIndex = 0;
            // 
            // m_engineeringTabPage
            // 
            this.m_engineeringTabPage.Location = new System.Drawing.Point(4, 23);
            this.m_engineeringTabPage.Name = "m_engineeringTabPage";
            this.m_engineeringTabPage.Size = new System.Drawing.Size(853, 533);
            this.m_engineeringTabPage.TabIndex = 3;
            this.m_engineeringTabPage.UseVisualStyleBackColor = true;
            // 
            // m_generalInfoTabPage
            // 
            this.m_generalInfoTabPage.Location = new System.Drawing.Point(4, 23);
            this.m_generalInfoTabPage.Name = "m_generalInfoTabPage";
            this.m_generalInfoTabPage.Size = new System.Drawing.Size(853, 533);
            this.m_generalInfoTabPage.TabIndex = 4;
            this.m_generalInfoTabPage.UseVisualStyleBackColor = true;
            // 
            // m_inputGainTabPage
            // 
            this.m_inputGainTabPage.Location = new System.Drawing.Point(4, 23);
            this.m_inputGainTabPage.Name = "m_inputGainTabPage";
            this.m_inputGainTabPage.Size = new System.Drawing.Size(853, 533);
            this.m_inputGainTabPage.TabIndex = 5;
            this.m_inputGainTabPage.UseVisualStyleBackColor = true;
            // 
            // m_modelingDataTabPage
            // 
            this.m_modelingDataTabPage.Location = new System.Drawing.Point(4, 23);
            this.m_modelingDataTabPage.Name = "m_modelingDataTabPage";
            this.m_modelingDataTabPage.Size = new System.Drawing.Size(853, 533);
            this.m_modelingDataTabPage.TabIndex = 6;
            this.m_modelingDataTabPage.UseVisualStyleBackColor = true;
            // 
            // m_targetDataTabPage
            // 
            this.m_targetDataTabPage.Location = new System.Drawing.Point(4, 23);
            this.m_targetDataTabPage.Name = "m_targetDataTabPage";
            this.m_targetDataTabPage.Size = new System.Drawing.Size(853, 533);
            this.m_targetDataTabPage.TabIndex = 7;
            this.m_targetDataTabPage.UseVisualStyleBackColor = true;
            // 
            // m_toneGeneration
            // 
            this.m_toneGeneration.Location = new System.Drawing.Point(4, 23);
            this.m_toneGeneration.Name = "m_toneGeneration";
            this.m_toneGeneration.Size = new System.Drawing.Size(853, 533);
            this.m_toneGeneration.TabIndex = 8;
            this.m_toneGeneration.UseVisualStyleBackColor = true;
            // 
            // m_mdaTabPage
            // 
            this.m_mdaTabPage.Location = new System.Drawing.Point(4, 23);
            this.m_mdaTabPage.Name = "m_mdaTabPage";
            this.m_mdaTabPage.Size = new System.Drawing.Size(853, 533);
            this.m_mdaTabPage.TabIndex = 9;
            this.m_mdaTabPage.UseVisualStyleBackColor = true;
            // 
            // m_soundViewTabPage
            // 
            this.m_soundViewTabPage.Location = new System.Drawing.Point(4, 23);
            this.m_soundViewTabPage.Name = "m_soundViewTabPage";
            this.m_soundViewTabPage.Size = new System.Drawing.Size(853, 533);
            this.m_soundViewTabPage.TabIndex = 10;
            this.m_soundViewTabPage.UseVisualStyleBackColor = true;
            // 
            // m_areTabPage
            // 
            this.m_areTabPage.Location = new System.Drawing.Point(4, 23);
            this.m_areTabPage.Name = "m_areTabPage";
            this.m_areTabPage.Size = new System.Drawing.Size(853, 533);
            this.m_areTabPage.TabIndex = 11;
            this.m_areTabPage.UseVisualStyleBackColor = true;

            this.m_autoRemTabPage.Location = new System.Drawing.Point(4, 23);
            this.m_autoRemTabPage.Name = "m_areTabPage";
            this.m_autoRemTabPage.Size = new System.Drawing.Size(853, 533);
            this.m_autoRemTabPage.TabIndex = 11;
            this.m_autoRemTabPage.UseVisualStyleBackColor = true;

            this.m_validationTabPage.Location = new System.Drawing.Point(4, 23);
            this.m_validationTabPage.Name = "m_validationTabPage";
            this.m_validationTabPage.Size = new System.Drawing.Size(853, 533);
            this.m_validationTabPage.TabIndex = 12;
            this.m_validationTabPage.UseVisualStyleBackColor = true;
            // 
            // TechnicalToolBoxControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "TechnicalToolBoxControl";
            this.Size = new System.Drawing.Size(631, 513);
            this.m_audiologyTabPage.ResumeLayout(false);
            this.m_engineeringTabPage.ResumeLayout(false);
            this.m_generalInfoTabPage.ResumeLayout(false);
            this.m_inputGainTabPage.ResumeLayout(false);
            this.m_modelingDataTabPage.ResumeLayout(false);
            this.m_targetDataTabPage.ResumeLayout(false); 
            this.m_toneGeneration.ResumeLayout(false);
            this.m_mdaTabPage.ResumeLayout(false);
            this.m_soundViewTabPage.ResumeLayout(false);
            this.m_areTabPage.ResumeLayout(false);
            this.m_autoRemTabPage.ResumeLayout(false);
            this.m_validationTabPage.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion 
    }
}
