/*
 * Runs one Data Logging card for a single adaptive environment, showing for each side with a data
 * log how much time was logged in that environment, per-channel gain-reduction thermometers and a
 * filtered recommendation list. The constructor fills per-side environment name tables and calls
 * InitializeDirector. InitializeDirector builds the current-setting adjustment arrays, creates the
 * layouts and panels, and subscribes to State memory and memory-mode changes. Right and left run
 * parallel code paths, each gated on whether that side's data log exists. Show, memory changes and
 * mode changes all lead into UpdateControls, which rounds environment percentages, refreshes the
 * thermometers and writes labels into the layout. Hide and Dispose detach the handlers that Show
 * and the initialization attached.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;

using Color = System.Drawing.Color;
using ArrayDictionary = Zenrovio.Framework.Collections.ArrayDictionary;

using InspireStringKeys = InspireStringEnums.InspireStringKeys;

using EnvironmentType = Zenrovio.Hia.Audiology.Instrument.EnvironmentType;

#endregion

namespace Zenrovio.Inspire.Main.DataLogging
{
    /// <summary>
    /// Used to control the Adaptive Environment graph card in Data Logging for a single Adaptive Environments.
    /// </summary>
    public class DataLoggingAdaptiveEnvironmentFormDirector : DataLoggingFormDirectorBase
    {
        #region Member Variables
        /// <summary>
        /// Right Control Memory.
        /// </summary>
        private MemoryType m_rightMemory;

        /// <summary>
        /// Left Control Memory.
        /// </summary>
        private MemoryType m_leftMemory;

        /// <summary>
        /// The adaptive environment this director is in charge of.
        /// </summary>
        private EnvironmentType m_adaptiveEnvironment;

        /// <summary>
        /// Thermometer controles for each channel for the right side.
        /// </summary>
        private Thermometer[] m_rightThermometers;

        /// <summary>
        /// Thermometer controles for each channel for the left side.
        /// </summary>
        private Thermometer[] m_leftThermometers;

        /// <summary>
        /// Right memory adjustments that referenece the current setting.
        /// One for each memory.
        /// </summary>
        private IAdjustment[] m_rightCurrentSettingAdjustment = null;

        /// <summary>
        /// Left memory adjustments that referenece the current settings.
        /// One for each memory.
        /// </summary>
        private IAdjustment[] m_leftCurrentSettingAdjustment = null;

        /// <summary>
        /// Flag that indicates whether the adjustment arrays have been initialized.
        /// </summary>
        private bool m_currentSettingAdjustmentsInitialized = false;

        /// <summary>
        /// The names for the environments passed in for the Left side.
        /// </summary>
        private ArrayDictionary m_leftEnvironmentNames = new ArrayDictionary(typeof(EnvironmentType));

        /// <summary>
        /// The names for the environments passed in for the Right side.
        /// </summary>
        private ArrayDictionary m_rightEnvironmentNames = new ArrayDictionary(typeof(EnvironmentType));

        /// <summary>
        /// Flag that indicates whether the Right environment names initialization method has been called. The initialization method needs to load up the binaural strings based on the instrument type and that can't
        /// always be loaded at director construction time.
        /// </summary>
        private bool m_rightEnvironmentNamesInitialized = false;

        /// <summary>
        /// Flag that indicates whether the Left environment names initialization method has been called. The initialization method needs to load up the binaural strings based on the instrument type and that can't
        /// always be loaded at director construction time.
        /// </summary>
        private bool m_leftEnvironmentNamesInitialized = false;

        /// <summary>
        /// These four colors are copied onto every thermometer GetThermometers creates, so changing
        /// one here restyles every channel bar on both sides.
        /// </summary>
        private Color CenterBarBackColor = Color.White;
        private Color CenterBarHighlightedRangeColor = Color.FromArgb(51, 153, 255);
        private Color CenterBarMarginLeftColor = Color.LightGray;
        private Color CenterBarMarginRightColor = Color.White;
        
        #endregion

        #region Constructor 

        /// <summary>
        /// Constructor for the director.
        /// </summary>
        /// <param name="controller">The applications fitting controller.</param>
        /// <param name="environmentType">The adaptive environment the director is created for.</param>
        public DataLoggingAdaptiveEnvironmentFormDirector(InspireFittingController controller, EnvironmentType environmentType)
            : base(controller, false)
        {
            // The environment must be stored before anything else, because InitializeDirector,
            // CreateControls and the thermometer code all switch on it. For a side with a data
            // log, types they do not map, such as TV_ZoomFeature and Travel, reach throwing
            // default branches during construction.
            m_adaptiveEnvironment = environmentType;
            // Names are filled here and again inside InitializeDirector. The per-side initialized
            // flags turn the second pair of calls into a no-op, so each table receives its entries
            // only once.
            InitializeEnvironmentNames(Side.Right);
            InitializeEnvironmentNames(Side.Left);

            // Runs the guarded setup that builds the adjustment arrays and controls and attaches
            // the State handlers.
            this.InitializeDirector();
        }

        /// <summary>
        /// Initializes the instance. It should be called after contructor, or after a Dispose call.
        /// </summary>
        protected override void InitializeDirector()
        {
            // _Initialized makes repeated calls do nothing until it is cleared again, so the same
            // method serves both first setup and setup after Dispose.
            if (!_Initialized)
            {
                base.InitializeDirector();
                // Clearing this flag makes InitializeCurrentSettingAdjustments, called from
                // CreateControls, rebuild both adjustment arrays and re-attach the
                // PerformanceStringChanged handlers that Dispose removed.
                m_currentSettingAdjustmentsInitialized = false;

                this.InitializeEnvironmentNames(Side.Right);
                this.InitializeEnvironmentNames(Side.Left);

                // CreateControls calls UpdateControls while _Initialized is still false, so only
                // the base update runs at this point. The thermometer, label and setting values
                // are filled later by Show or by a memory change.
                CreateControls();

                // The memory handlers are attached here, so a director initialized after Dispose
                // follows memory changes; removing first keeps a single subscription.
                State.MemoryChanged -= State_MemoryChanged;
                State.MemoryChanged += State_MemoryChanged;
                // The mode handler is wired the same way; Show briefly detaches it while it
                // switches the memory mode.
                State.MemoryModeChanged -= State_MemoryModeChanged;
                State.MemoryModeChanged += State_MemoryModeChanged;

                // Update memory index values
                if (m_rightDataLog != null)
                {
                    // Recording the memory type now gives State_MemoryChanged and
                    // State_MemoryModeChanged a baseline. They then rebuild a side only when its
                    // memory type differs from this stored value.
                    m_rightMemory = MemoryTypeForContext(State.RightContext);
                }
                if (m_leftDataLog != null)
                {
                    m_leftMemory = MemoryTypeForContext(State.LeftContext);
                }

                // From here on, further InitializeDirector calls return at once and UpdateControls
                // performs its full, director-specific update.
                _Initialized = true;
            }
        }
        #endregion

        #region Show and Hide and Dispose
        /// <summary>
        /// Shows the Data Logging Adaptive Environment card.
        /// </summary>
        public override void Show()
        {
            base.Show();
            // The apply handler is attached on each Show; Hide and HideCompletely detach the same
            // delegate.
            this.AddApplyRecommendationsButtonClickEventHandler(m_applyRecommendationsButton_Click);

            // Switch to the memory mode this director expects without reacting to the change
            State.MemoryModeChanged -= State_MemoryModeChanged;
            // Detaching around the assignment keeps State_MemoryModeChanged from reacting to this
            // switch. The card instead refreshes each side explicitly below.
            State.CurrentMemoryMode = MemoryMode.PeakAdvanced;
            State.MemoryModeChanged += State_MemoryModeChanged;

            // Populate the recommendations list
            if (m_rightDataLog != null)
            {
                // The list is filtered to the category mapped from this director's environment, so
                // an unmapped environment throws here.
                PopulateRecommendationsList(Hia.Audiology.Side.Right, GetRecommendationCategoryForEnvironmentType(m_adaptiveEnvironment), m_rightRecommendationListPanel);
                // Paired with the removal in Hide, so the Apply button follows recommendation
                // changes for as long as the card is shown.
                RightDataLogSideManager.RecommendationsManager.RecommendationsChanged += this.RecommendationsChanged_UpdateApplyButton;
                // The false argument requests a normal refresh rather than a reinitialization.
                // _Initialized is true by now, so the thermometers, labels and current setting are
                // all filled.
                UpdateControls(Side.Right, m_rightStatisticsLayout, false);
            }
            if (m_leftDataLog != null)
            {
                PopulateRecommendationsList(Side.Left, GetRecommendationCategoryForEnvironmentType(m_adaptiveEnvironment), m_leftRecommendationListPanel);
                LeftDataLogSideManager.RecommendationsManager.RecommendationsChanged += this.RecommendationsChanged_UpdateApplyButton;
                UpdateControls(Side.Left, m_leftStatisticsLayout, false);
            }
        }

        public override void ShowCompletely()
        {
            // Unlike Show, this path leaves the memory mode untouched and does not call
            // UpdateControls. It only reattaches the apply handler and repopulates both
            // recommendation lists.
            base.ShowCompletely();
            this.AddApplyRecommendationsButtonClickEventHandler(m_applyRecommendationsButton_Click);

            // Populate the recommendations list
            if (m_rightDataLog != null)
            {
                PopulateRecommendationsList(Hia.Audiology.Side.Right, GetRecommendationCategoryForEnvironmentType(m_adaptiveEnvironment), m_rightRecommendationListPanel);
                RightDataLogSideManager.RecommendationsManager.RecommendationsChanged += this.RecommendationsChanged_UpdateApplyButton;
            }
            if (m_leftDataLog != null)
            {
                PopulateRecommendationsList(Side.Left, GetRecommendationCategoryForEnvironmentType(m_adaptiveEnvironment), m_leftRecommendationListPanel);
                LeftDataLogSideManager.RecommendationsManager.RecommendationsChanged += this.RecommendationsChanged_UpdateApplyButton;
            }
        }

        /// <summary>
        /// Hides the control.
        /// </summary>
        public override void Hide()
        {
            // Removes exactly what Show and ShowCompletely add, so the apply button and
            // recommendation events stop reaching this director while it is hidden.
            this.RemoveApplyRecommendationsButtonClickEventHandler(m_applyRecommendationsButton_Click);
            if (m_rightDataLog != null)
            {
                RightDataLogSideManager.RecommendationsManager.RecommendationsChanged -= this.RecommendationsChanged_UpdateApplyButton;
            }
            if (m_leftDataLog != null)
            {
                LeftDataLogSideManager.RecommendationsManager.RecommendationsChanged -= this.RecommendationsChanged_UpdateApplyButton;
            }
            // The base Hide runs last, after this director's own subscriptions are gone.
            base.Hide();
        }

        /// <summary>
        /// Hides the control.
        /// </summary>
        public override void HideCompletely()
        {
            // Mirrors Hide for the complete-hide path, removing the same handlers before the base
            // call.
            this.RemoveApplyRecommendationsButtonClickEventHandler(m_applyRecommendationsButton_Click);
            if (m_rightDataLog != null)
            {
                RightDataLogSideManager.RecommendationsManager.RecommendationsChanged -= this.RecommendationsChanged_UpdateApplyButton;
            }
            if (m_leftDataLog != null)
            {
                LeftDataLogSideManager.RecommendationsManager.RecommendationsChanged -= this.RecommendationsChanged_UpdateApplyButton;
            }
            base.HideCompletely();        
        }
        #endregion
        
        #region Environment Name Forwarding
        /// <summary>
        /// Initializes the string values of the environments that need to be displayed.
        /// </summary>
        /// <param name="side">The side the strings are for.</param>
        private void InitializeEnvironmentNames(Side side)
        {
            // Only bother with this for a given side if the environment names for the side haven't been initialized yet
            if (!m_rightEnvironmentNamesInitialized || !m_leftEnvironmentNamesInitialized)
            {
                // Both locals stay null when the requested side's table was already filled; in
                // that case no entries are added below.
                ArrayDictionary environmentNames = null;
                IAudiologyInstrument instrument = null;
                
                // Figure out what instrument is in this director and what storage location the strings are supposed to go in
                if ((Side.Right == side) && !m_rightEnvironmentNamesInitialized)
                {
                    environmentNames = m_rightEnvironmentNames;
                    instrument = State.RightContext.Instrument;
                    // The flag is set before the entries are added, so a later call for this side
                    // never adds the same keys to the ArrayDictionary again.
                    m_rightEnvironmentNamesInitialized = true;
                }
                else if ((Side.Left == side) && !m_leftEnvironmentNamesInitialized)
                {
                    environmentNames = m_leftEnvironmentNames;
                    instrument = State.LeftContext.Instrument;
                    m_leftEnvironmentNamesInitialized = true;
                }
                
                // Get the instrument synonym most of the strings rely on
                string instrumentName = string.Empty;
                if (instrument != null)
                {
                    // Only the TV entry uses this synonym. It stays an empty string when the side
                    // has no instrument.
                    instrumentName = instrument.GetTranslatedSynonym(Synonyms.Instrument);
                }

                // If we found an instrument and are initializing the environment names for that instrument
                if (environmentNames != null)
                {
                    // A binaural instrument gets the binaural left/right caption for the
                    // Machine_MonauralProduct entry; otherwise it gets the monaural environment
                    // controls text. The variable holds translated text, not a key.
                    string monauralProductStringKey = instrument.Has(AudiologyFeature.Binaural) ? UITranslator.GetString(InspireStringKeys.Binaural_LR_InitialUpper) : UITranslator.GetString(InspireStringKeys.EnvironmentControlsMonaural_desc);

                    // Load up the controle array with the strings
                    environmentNames.Add(EnvironmentType.Noise, UITranslator.GetString(InspireStringKeys.CenterBarControlNoise_text));
                    // Seven environments get names here. GetEnvironmentLabelText later looks up
                    // this director's environment in the same table, except for TV.
                    environmentNames.Add(EnvironmentType.Machine_MonauralProduct, monauralProductStringKey);
                    // The TV slot holds the instrument synonym rather than a TV caption.
                    // GetEnvironmentLabelText never reads this slot, because it names TV from the
                    // Environment synonym instead.
                    environmentNames.Add(EnvironmentType.TV, instrumentName);
                    environmentNames.Add(EnvironmentType.Quiet, UITranslator.GetString(InspireStringKeys.CenterBarControlQuiet_text));
                    environmentNames.Add(EnvironmentType.TV_ZoomFeature, UITranslator.GetString(InspireStringKeys.CenterBarControlSpeech_TV_text));
                    environmentNames.Add(EnvironmentType.Travel, UITranslator.GetString(InspireStringKeys.CenterBarControlSpeech_Travel_text));
                    environmentNames.Add(EnvironmentType.Wind, UITranslator.GetString(InspireStringKeys.CenterBarControlWind_text));
                }
            }
        }

        /// <summary>
        /// Determines the recommendation category to use with the given adaptive environment.
        /// </summary>
        /// <param name="environmentType">The environment to get the recommnedation category for.</param>
        /// <returns>The recommendation category of the given environment.</returns>
        private RecommendationCategory GetRecommendationCategoryForEnvironmentType(EnvironmentType environmentType)
        {
            // Five environments map to a recommendation category. TV_ZoomFeature, Travel and any
            // other value fall to the default branch and throw. Every recommendation path in this
            // class goes through this switch: Show, memory changes, recommendation and environment
            // events, and the apply button.
            switch(environmentType)
            {
                case EnvironmentType.Machine_MonauralProduct:
                    return RecommendationCategory.MachineNoise;
                case EnvironmentType.Wind:
                    return RecommendationCategory.WindNoise;
                case EnvironmentType.TV:
                    return RecommendationCategory.TV;
                case EnvironmentType.Quiet:
                    return RecommendationCategory.Quiet;
                case EnvironmentType.Noise:
                    return RecommendationCategory.Noise;
                default:
                    // The message reports the environment field, which is the value every caller
                    // passes in.
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unexpected adaptive environment type: {0}", m_adaptiveEnvironment));
            }
        }
        #endregion

        #region Control Creation

        /// <summary>
        /// Creates all of the controls contained in this director and wires events up.
        /// </summary>
        protected void CreateControls()
        {
            // The adjustment arrays must exist before the layouts are built, because
            // UpdateControls and AdaptiveEnvironmentExistsForInstrument index them by the current
            // memory.
            InitializeCurrentSettingAdjustments();
            
            // Right Panel //
            #region Right Panel

            if (m_rightDataLog != null)
            {
                // Create the data logging adaptive environment layout
                m_rightStatisticsLayout = new UserControlDataLogAdaptiveEnvironment("m_rightStatisticsLayout", DoesInstrumentSupportEnvironmentalFeatures(Hia.Audiology.Side.Right), GetCombinedEnvironmentsForOtherSounds(Side.Right), State.RightContext.Instrument.GetMemory(0).Channels.Count, m_rightEnvironmentNames);
                // The layout above is built from the environmental-feature check, the combined
                // other-sounds flags, the channel count of memory 0 and the right name table.
                // Layout is suspended while its properties are set, so it lays out once at
                // ResumeLayout and PerformLayout.
                m_rightStatisticsLayout.SuspendLayout();
                m_rightStatisticsLayout.Dock = DockStyle.Fill;
                m_rightStatisticsLayout.Padding = new Padding(20, 10, 30, 5);
                m_rightStatisticsLayout.Name = "m_rightStatisticsLayout";
                m_rightStatisticsLayout.Side = Hia.Audiology.Side.Right;

                // Create the Thermometers
                GetThermometers(Side.Right);

                // GetThermometers has just filled m_rightThermometers, which UpdateControls hands
                // to the layout. Passing true asks the base update to reinitialize.
                UpdateControls(Hia.Audiology.Side.Right, m_rightStatisticsLayout, true);
                m_rightStatisticsLayout.ResumeLayout(false);
                m_rightStatisticsLayout.PerformLayout();

                // Add the layout to the statistics panel
                if (!m_rightStatisticsPanel.Controls.Contains(m_rightStatisticsLayout))
                {
                    m_rightStatisticsPanel.SuspendLayout();
                    m_rightStatisticsPanel.Controls.Add(m_rightStatisticsLayout);
                    m_rightStatisticsPanel.ResumeLayout(false);
                    m_rightStatisticsPanel.PerformLayout();
                }

                // Ask the directed controls to keep track of it
                DirectedControls.Add("m_rightStatisticsLayout", m_rightStatisticsLayout);
            }
            #endregion

            // Left Panel //
            #region Left Panel

            if (m_leftDataLog != null)
            {
                // Create the data logging adaptive environment layout
                m_leftStatisticsLayout = new UserControlDataLogAdaptiveEnvironment("m_leftStatisticsLayout", DoesInstrumentSupportEnvironmentalFeatures(Hia.Audiology.Side.Left), GetCombinedEnvironmentsForOtherSounds(Side.Left), State.LeftContext.Instrument.GetMemory(0).Channels.Count, m_leftEnvironmentNames);
                // The left side repeats the right-side construction with the left context and the
                // left name table.
                m_leftStatisticsLayout.SuspendLayout();
                m_leftStatisticsLayout.Dock = DockStyle.Fill;
                m_leftStatisticsLayout.Padding = new Padding(20, 10, 30, 5);
                m_leftStatisticsLayout.Name = "m_leftStatisticsLayout";
                m_leftStatisticsLayout.Side = Hia.Audiology.Side.Left;

                // Create the Thermometers
                GetThermometers(Hia.Audiology.Side.Left);
                
                UpdateControls(Hia.Audiology.Side.Left, m_leftStatisticsLayout, true);
                m_leftStatisticsLayout.ResumeLayout(false);
                m_leftStatisticsLayout.PerformLayout();

                // Add the layout to the statistics panel
                if (!m_leftStatisticsPanel.Controls.Contains(m_leftStatisticsLayout))
                {
                    m_leftStatisticsPanel.SuspendLayout();
                    m_leftStatisticsPanel.Controls.Add(m_leftStatisticsLayout);
                    m_leftStatisticsPanel.ResumeLayout(false);
                    m_leftStatisticsPanel.PerformLayout();
                }

                // Ask the directed controls to keep track of it
                DirectedControls.Add("m_leftStatisticsLayout", m_leftStatisticsLayout);
            }
            #endregion

			// Recommendations Panel //
			#region Recommendations Panel
			
            if (m_rightDataLog != null)
            {
                // Each list panel sits inside its recommendation panel, 50 pixels from the left
                // and 50 below the shared top margin. It is 75 pixels narrower and 150 shorter
                // than its parent, so a 400 by 300 parent gives a 325 by 150 list. The four-way
                // anchor then stretches it along with the parent.
                m_rightRecommendationListPanel = new DoubleBufferedPanel();
                m_rightRecommendationListPanel.Name = "rightRecommendations";
                m_rightRecommendationListPanel.Top = RecommendationsPanelTopMargin + 50;
                m_rightRecommendationListPanel.Left = 50;
                m_rightRecommendationListPanel.Width = m_rightRecommendationPanel.Width - 75;
                m_rightRecommendationListPanel.Height = m_rightRecommendationPanel.Height - 150;
                m_rightRecommendationListPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                // AutoScroll lets a long recommendation list scroll within the fixed area.
                m_rightRecommendationListPanel.AutoScroll = true;
                m_rightRecommendationPanel.Controls.Add(m_rightRecommendationListPanel);
                DirectedControls.Add("m_rightRecommendationListPanel", m_rightRecommendationListPanel);   
            }
            if (m_leftDataLog != null)
            {
                m_leftRecommendationListPanel = new DoubleBufferedPanel();
                m_leftRecommendationListPanel.Name = "leftRecommendations";
                m_leftRecommendationListPanel.Top = RecommendationsPanelTopMargin + 50;
                m_leftRecommendationListPanel.Left = 50;
                m_leftRecommendationListPanel.Width = m_leftRecommendationPanel.Width - 75;
                m_leftRecommendationListPanel.Height = m_leftRecommendationPanel.Height - 150;
                m_leftRecommendationListPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                m_leftRecommendationListPanel.AutoScroll = true;
                m_leftRecommendationPanel.Controls.Add(m_leftRecommendationListPanel);
                DirectedControls.Add("m_leftRecommendationListPanel", m_leftRecommendationListPanel);  
            }
            #endregion
        }

        /// <summary>
        /// For each side with a data log, picks the per-memory adjustment whose performance string
        /// is shown as the card's current setting. A flag guards the work, so the calls from
        /// CreateControls and AdaptiveEnvironmentExistsForInstrument build the arrays once per
        /// initialization.
        /// </summary>
        private void InitializeCurrentSettingAdjustments()
        {
            if (!m_currentSettingAdjustmentsInitialized)
            {
                if (m_rightDataLog != null)
                {
                    // Quiet and TV choose their adjustment by whether memory 0 has
                    // OwnSpeechGainReduction. With it, they use QuietGainReduction and
                    // OtherSpeechGainReduction; without it, Expansion and NoiseManagement. Noise,
                    // Machine and Wind use their gain-reduction adjustments in every case.
                    switch (m_adaptiveEnvironment)
                    {
                        case EnvironmentType.Machine_MonauralProduct:
                            m_rightCurrentSettingAdjustment = InitializeCurrentSettingAdjustmentArray(State.RightContext, "MachineNoiseGainReduction", DataLoggingAdaptiveEnvironmentFormDirector_RightPositionChangeAttempted);
                            break;
                        case EnvironmentType.Wind:
                            m_rightCurrentSettingAdjustment = InitializeCurrentSettingAdjustmentArray(State.RightContext, "WindNoiseGainReduction", DataLoggingAdaptiveEnvironmentFormDirector_RightPositionChangeAttempted);
                            break;
                        case EnvironmentType.Quiet:
                            if (this.DoesInstrumentSupportEnvironmentalFeatures(Hia.Audiology.Side.Right))
                            {
                                m_rightCurrentSettingAdjustment = InitializeCurrentSettingAdjustmentArray(State.RightContext, "QuietGainReduction", DataLoggingAdaptiveEnvironmentFormDirector_RightPositionChangeAttempted);
                            }
                            else
                            {
                                m_rightCurrentSettingAdjustment = InitializeCurrentSettingAdjustmentArray(State.RightContext, "Expansion", DataLoggingAdaptiveEnvironmentFormDirector_RightPositionChangeAttempted);
                            }
                            break;
                        case EnvironmentType.TV:
                            if (this.DoesInstrumentSupportEnvironmentalFeatures(Hia.Audiology.Side.Right))
                            {
                                m_rightCurrentSettingAdjustment = InitializeCurrentSettingAdjustmentArray(State.RightContext, "OtherSpeechGainReduction", DataLoggingAdaptiveEnvironmentFormDirector_RightPositionChangeAttempted);
                            }
                            else
                            {
                                m_rightCurrentSettingAdjustment = InitializeCurrentSettingAdjustmentArray(State.RightContext, "NoiseManagement", DataLoggingAdaptiveEnvironmentFormDirector_RightPositionChangeAttempted);
                            }
                            break;
                        case EnvironmentType.Noise:
                            m_rightCurrentSettingAdjustment = InitializeCurrentSettingAdjustmentArray(State.RightContext, "NoiseOnlyGainReduction", DataLoggingAdaptiveEnvironmentFormDirector_RightPositionChangeAttempted);
                            break;
                        default:
                            // TV_ZoomFeature, Travel and any other value land here and throw,
                            // which propagates out of CreateControls, InitializeDirector and the
                            // constructor.
                            throw new Exception("Unknown Environment Type.");
                    }
                }
                if (m_leftDataLog != null)
                {
                    // Same mapping as the right side, with the left handler so that changes reach
                    // the left layout.
                    switch(m_adaptiveEnvironment)
                    {
                        case EnvironmentType.Machine_MonauralProduct:
                            m_leftCurrentSettingAdjustment = InitializeCurrentSettingAdjustmentArray(State.LeftContext, "MachineNoiseGainReduction", DataLoggingAdaptiveEnvironmentFormDirector_LeftPositionChangeAttempted);
                            break;
                        case EnvironmentType.Wind:
                            m_leftCurrentSettingAdjustment = InitializeCurrentSettingAdjustmentArray(State.LeftContext, "WindNoiseGainReduction", DataLoggingAdaptiveEnvironmentFormDirector_LeftPositionChangeAttempted);
                            break;
                        case EnvironmentType.Quiet:
                            if (this.DoesInstrumentSupportEnvironmentalFeatures(Hia.Audiology.Side.Left))
                            {
                                m_leftCurrentSettingAdjustment = InitializeCurrentSettingAdjustmentArray(State.LeftContext, "QuietGainReduction", DataLoggingAdaptiveEnvironmentFormDirector_LeftPositionChangeAttempted);
                            }
                            else
                            {
                                m_leftCurrentSettingAdjustment = InitializeCurrentSettingAdjustmentArray(State.LeftContext, "Expansion", DataLoggingAdaptiveEnvironmentFormDirector_LeftPositionChangeAttempted);
                            }
                            break;
                        case EnvironmentType.TV:
                            if (this.DoesInstrumentSupportEnvironmentalFeatures(Hia.Audiology.Side.Left))
                            {
                                m_leftCurrentSettingAdjustment = InitializeCurrentSettingAdjustmentArray(State.LeftContext, "OtherSpeechGainReduction", DataLoggingAdaptiveEnvironmentFormDirector_LeftPositionChangeAttempted);
                            }
                            else
                            {
                                m_leftCurrentSettingAdjustment = InitializeCurrentSettingAdjustmentArray(State.LeftContext, "NoiseManagement", DataLoggingAdaptiveEnvironmentFormDirector_LeftPositionChangeAttempted);
                            }
                            break;
                        case EnvironmentType.Noise:
                            m_leftCurrentSettingAdjustment = InitializeCurrentSettingAdjustmentArray(State.LeftContext, "NoiseOnlyGainReduction", DataLoggingAdaptiveEnvironmentFormDirector_LeftPositionChangeAttempted);
                            break;
                        default:
                            throw new Exception("Unknown Environment Type.");
                    }
                }
                // Set even when neither side has a data log, in which case both arrays remain
                // null.
                m_currentSettingAdjustmentsInitialized = true;
            }
        }

        /// <summary>
        /// Builds one slot per memory, in the order Instrument.Memories yields them, and callers
        /// index the result by CurrentMemoryIndex. A memory that lacks the named adjustment keeps a
        /// null slot. Each non-null adjustment gets the handler on PerformanceStringChanged, which
        /// Dispose removes again.
        /// </summary>
        private IAdjustment[] InitializeCurrentSettingAdjustmentArray(SideContext currentContext, string adjustmentName, EventHandler handler)
        {
            List<IAdjustment> adjustmentList = new List<IAdjustment>();

            foreach (IMemory memory in currentContext.Instrument.Memories)
            {                
                int memoryIndex = memory.MemoryIndex;
                // The memory is fetched again by its MemoryIndex. The explicit cast throws
                // InvalidCastException for a non-null adjustment that is not an IMemoryAdjustment.
                IMemoryAdjustment adjustment = (IMemoryAdjustment)currentContext.Instrument.GetMemory(memoryIndex).Adjustments[adjustmentName];
                
                // Added before the null check, so a missing adjustment still occupies its memory's
                // slot.
                adjustmentList.Add(adjustment);

                if (adjustment != null)
                {
                    ((IMemoryAdjustment)currentContext.Instrument.GetMemory(memoryIndex).Adjustments[adjustmentName]).PerformanceStringChanged += handler;
                }
            }
            return adjustmentList.ToArray();
        }

        /// <summary>
        /// Runs when any right-side memory's adjustment changes its performance string, because the
        /// handler is attached to every memory. It filters on the current memory of a valid right
        /// context, so changes to inactive memories leave the displayed current setting unchanged.
        /// </summary>
        private void DataLoggingAdaptiveEnvironmentFormDirector_RightPositionChangeAttempted(object sender, EventArgs e)
        {
            IMemoryAdjustment adjustment = sender as IMemoryAdjustment;

            if(State.RightContext.IsValidContext && State.RightContext.CurrentMemoryAssigned && adjustment != null && adjustment.ParentMemory != null &&  adjustment.ParentMemory.MemoryIndex == State.RightContext.CurrentMemoryIndex)
            {
                ((UserControlDataLogAdaptiveEnvironment)m_rightStatisticsLayout).UpdateCurrentSettingValue(adjustment.PerformanceString);
            }
        }
        /// <summary>
        /// Left counterpart, with the same filtering against the left context's current memory.
        /// </summary>
        private void DataLoggingAdaptiveEnvironmentFormDirector_LeftPositionChangeAttempted(object sender, EventArgs e)
        {
            IMemoryAdjustment adjustment = sender as IMemoryAdjustment;

            if (State.LeftContext.IsValidContext && State.LeftContext.CurrentMemoryAssigned && adjustment != null && adjustment.ParentMemory != null && adjustment.ParentMemory.MemoryIndex == State.LeftContext.CurrentMemoryIndex)
            {
                ((UserControlDataLogAdaptiveEnvironment)m_leftStatisticsLayout).UpdateCurrentSettingValue(adjustment.PerformanceString);
            }
        }

        /// <summary>
        /// Creates a fresh thermometer array for one side, sized by the channel count of memory 0.
        /// Each thermometer is filled from the data log memory that matches the side's current
        /// memory type. UpdateThermometers later rewrites these same objects in place.
        /// </summary>
        private void GetThermometers(Hia.Audiology.Side side)
        {
            SideContext currentContext;
            IDataLogV1 currentDataLog;
            IDataLogMemoryV1 currentMemory;
            int channelCount;
            if (side == Side.Right)
            {
                currentContext = State.RightContext;
                currentDataLog = m_rightDataLog;
                // The data log memory is chosen by the side's current memory type, so the new bars
                // show the memory that is active when they are created.
                currentMemory = currentDataLog.GetDataLogMemory(MemoryTypeForContext(currentContext));
                channelCount = currentContext.Instrument.GetMemory(0).Channels.Count;
                m_rightThermometers = new Thermometer[channelCount];
            }
            else
            {
                currentContext = State.LeftContext;
                currentDataLog = m_leftDataLog;
                currentMemory = currentDataLog.GetDataLogMemory(MemoryTypeForContext(currentContext));
                channelCount = currentContext.Instrument.GetMemory(0).Channels.Count;
                m_leftThermometers = new Thermometer[channelCount];
            }
            
            // The rounded percentages are used here only to blank the bars when this environment's
            // share rounds to zero.
            ArrayDictionary environmentPercentage = GetEnvironmentRoundedPercentage(currentMemory);

            // Bars are 16 wide and spaced 20 apart starting at x = 100, which leaves a 4-pixel
            // gap. Channel 0 sits at 100 and channel 3 at 160.
            int channelSpace = 20;

            //Create the new Thermometers
            for (int i = 0; i < channelCount; i++)
            {
                Thermometer thermometer = new Thermometer();

                const int LeftStart = 100;
                int left = LeftStart + i * channelSpace;
                thermometer.Top = 20;
                thermometer.Left = left;
                thermometer.Width = 16;
                thermometer.Height = 70;
                thermometer.ScaleAreaWidth = 0;
                thermometer.CenterBarWidth = 16;
                thermometer.MarkerAreaWidth = 0;
                thermometer.LegendAreaHeight = 0;
                thermometer.CenterThermometerHorizontally = true;
                thermometer.CenterBarBackColor = CenterBarBackColor;
                thermometer.CenterBarHighlightedRangeColor = CenterBarHighlightedRangeColor;
                thermometer.EndCapHeight = 7;
                thermometer.CenterBarMargin = 3;
                thermometer.CenterBarMarginLeftColor = CenterBarMarginLeftColor;
                thermometer.CenterBarMarginRightColor = CenterBarMarginRightColor;
                // The scale runs from the environment's maximum gain adaptation, stored in
                // Minimum, up to 0. LowerValue is pinned to Minimum, and UpperValue holds the
                // logged per-channel reduction.
                thermometer.Maximum = 0;
                thermometer.DisplayMinimumAtTop = false;

                // Noise and TV share the NoiseOnly limit and the
                // NoiseManagementGainReductionPerChannel data, so both cards draw identical bars.
                // Wind uses the PdiSupported limit when the circuit supports SpeechSeparator. Each
                // per-channel array is read at index i, so it must hold at least channelCount
                // entries.
                switch (m_adaptiveEnvironment)
                {
                    case EnvironmentType.Machine_MonauralProduct:
                        thermometer.Minimum = currentDataLog.MaxEnvironmentGainAdaptationData.MachineNoise;
                        thermometer.LowerValue = thermometer.Minimum;
                        thermometer.UpperValue = currentMemory.MachineNoiseGainReductionPerChannel[i];
                        break;
                    case EnvironmentType.Wind:
                        if (currentContext.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.SpeechSeparator))
                        {
                            thermometer.Minimum = currentDataLog.MaxEnvironmentGainAdaptationData.WindNoisePdiSupported;
                        }
                        else
                        {
                            thermometer.Minimum = currentDataLog.MaxEnvironmentGainAdaptationData.WindNoise;
                        }
                        thermometer.LowerValue = thermometer.Minimum;
                        thermometer.UpperValue = currentMemory.WindNoiseGainReductionPerChannel[i];
                        break;
                    case EnvironmentType.Noise:
                    case EnvironmentType.TV:
                        thermometer.Minimum = currentDataLog.MaxEnvironmentGainAdaptationData.NoiseOnly;
                        thermometer.LowerValue = thermometer.Minimum;
                        thermometer.UpperValue = currentMemory.NoiseManagementGainReductionPerChannel[i];
                        break;
                    case EnvironmentType.Quiet:
                        thermometer.Minimum = currentDataLog.MaxEnvironmentGainAdaptationData.Quiet;
                        thermometer.LowerValue = thermometer.Minimum;
                        thermometer.UpperValue = currentMemory.QuietGainReductionPerChannel[i];
                        break;
                    default:
                        throw new Exception("Unknown Environment Type.");
                }

                // When this environment's rounded share is 0%, UpperValue is forced to 0, the
                // scale maximum, so the bar no longer reflects the logged reduction. For example,
                // a fraction of 0.004 becomes 0.4%, rounds to 0 and blanks every bar.
                if((int)environmentPercentage[m_adaptiveEnvironment] == 0)
                {
                    thermometer.UpperValue = 0;
                }
                
                if (side == Side.Right)
                {
                    m_rightThermometers[i] = thermometer;
                }
                else
                {
                    m_leftThermometers[i] = thermometer;
                }
            }
        }

        /// <summary>
        /// Rewrites one side's existing thermometers in place from the current memory's data log,
        /// using the same limits and zero-share rule as GetThermometers. It does nothing when the
        /// current memory lacks the card's adjustment, which leaves the previous values in place.
        /// </summary>
        private void UpdateThermometers(Hia.Audiology.Side sideToUpdate)
        {
            if (AdaptiveEnvironmentExistsForInstrument(sideToUpdate))
            {
                int channelCount;
                Thermometer[] thermometers;
                IDataLogMemoryV1 currentDataLogMemory;
                IDataLogV1 currentDataLog;
                SideContext currentContext;

                if (sideToUpdate == Side.Right)
                {
                    currentContext = State.RightContext;
                    MemoryType memoryType = MemoryTypeForContext(State.RightContext);
                    currentDataLog = m_rightDataLog;
                    currentDataLogMemory = currentDataLog.GetDataLogMemory(memoryType);

                    // Uses the channel count of memory 0, the same count GetThermometers used to
                    // size this side's array.
                    channelCount = State.RightContext.Instrument.GetMemory(0).Channels.Count;
                    thermometers = m_rightThermometers;
                }
                else
                {
                    currentContext = State.LeftContext;

                    MemoryType memoryType = MemoryTypeForContext(State.LeftContext);
                    currentDataLog = m_leftDataLog;
                    currentDataLogMemory = currentDataLog.GetDataLogMemory(memoryType);

                    channelCount = State.LeftContext.Instrument.GetMemory(0).Channels.Count;
                    thermometers = m_leftThermometers;
                }

                ArrayDictionary environmentPercentage = GetEnvironmentRoundedPercentage(currentDataLogMemory);


                for (int i = 0; i < channelCount; i++)
                {
                    // Keep this switch in step with the one in GetThermometers. Otherwise a memory
                    // change would draw the bars against a different limit or data set than first
                    // creation did.
                    switch (m_adaptiveEnvironment)
                    {
                        case EnvironmentType.Machine_MonauralProduct:
                            thermometers[i].Minimum = currentDataLog.MaxEnvironmentGainAdaptationData.MachineNoise;
                            thermometers[i].LowerValue = thermometers[i].Minimum;
                            thermometers[i].UpperValue = currentDataLogMemory.MachineNoiseGainReductionPerChannel[i];
                            break;
                        case EnvironmentType.Wind:
                            if (currentContext.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.SpeechSeparator))
                            {
                                thermometers[i].Minimum = currentDataLog.MaxEnvironmentGainAdaptationData.WindNoisePdiSupported;
                            }
                            else
                            {
                                thermometers[i].Minimum = currentDataLog.MaxEnvironmentGainAdaptationData.WindNoise;
                            }
                            thermometers[i].LowerValue = thermometers[i].Minimum;
                            thermometers[i].UpperValue = currentDataLogMemory.WindNoiseGainReductionPerChannel[i];
                            break;
                        case EnvironmentType.Noise:
                        case EnvironmentType.TV:
                            thermometers[i].Minimum = currentDataLog.MaxEnvironmentGainAdaptationData.NoiseOnly;
                            thermometers[i].LowerValue = thermometers[i].Minimum;
                            thermometers[i].UpperValue = currentDataLogMemory.NoiseManagementGainReductionPerChannel[i];
                            break;
                        case EnvironmentType.Quiet:
                            thermometers[i].Minimum = currentDataLog.MaxEnvironmentGainAdaptationData.Quiet;
                            thermometers[i].LowerValue = thermometers[i].Minimum;
                            thermometers[i].UpperValue = currentDataLogMemory.QuietGainReductionPerChannel[i];
                            break;
                        default:
                            throw new Exception("Unknown Environment Type.");
                    }

                    if ((int)environmentPercentage[m_adaptiveEnvironment] == 0)
                    {
                        thermometers[i].UpperValue = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the "&lt;name&gt; &lt;n&gt;%" caption for one side from the current memory's
        /// rounded percentages. The side's data log must exist.
        /// </summary>
        private string GetEnvironmentLabelText(Hia.Audiology.Side side)
        {
            IDataLogMemoryV1 currentDataLogMemory;
            SideContext currentContext = null;
            if (side == Side.Right)
            {
                currentDataLogMemory = m_rightDataLog.GetDataLogMemory(MemoryTypeForContext(State.RightContext));
                currentContext = State.RightContext;
            }
            else
            {
                currentDataLogMemory = m_leftDataLog.GetDataLogMemory(MemoryTypeForContext(State.LeftContext));
                currentContext = State.LeftContext;
            }

            ArrayDictionary environmentRoundedPercentage = GetEnvironmentRoundedPercentage(currentDataLogMemory);

            // Starts from this environment's rounded share, already corrected so that all shares
            // add up to 100.
            int environmentToShow = (int)environmentRoundedPercentage[m_adaptiveEnvironment];

            //If the instrument doesn't support environmental features and we are on the OtherSounds card
            //we need to combine the environmental percentages together.
            if ((DoesInstrumentSupportEnvironmentalFeatures(side) == false) && (m_adaptiveEnvironment == EnvironmentType.TV))
            {
                // Without OwnSpeechGainReduction, the TV card stands for all other sounds and sums
                // the Machine, TV and Noise shares, plus Wind when the flags below include it. For
                // example, Machine 10, TV 15, Noise 20 and Wind 5 give 45, or 50 when Wind is
                // added.
                environmentToShow = 
                    (int)environmentRoundedPercentage[EnvironmentType.Machine_MonauralProduct] +
                    (int)environmentRoundedPercentage[EnvironmentType.TV] +
                    (int)environmentRoundedPercentage[EnvironmentType.Noise];

                CombinedEnvironmentsForOtherSounds combinedEnvironments = this.GetCombinedEnvironmentsForOtherSounds(side);

                // The flags come from GetCombinedEnvironmentsForOtherSounds, which starts from All
                // and toggles the Wind bit when memory 0 has WindNoiseGainReduction. Whether wind
                // time is added here therefore depends on that adjustment.
                if ((combinedEnvironments & CombinedEnvironmentsForOtherSounds.Wind) == CombinedEnvironmentsForOtherSounds.Wind)
                {
                    environmentToShow += (int)environmentRoundedPercentage[EnvironmentType.Wind];
                }
            }

            object environmentName;
            // TV is named from the instrument's Environment synonym rather than the name table.
            // Other environments use the side's table, whose indexer returns object.
            if (m_adaptiveEnvironment == EnvironmentType.TV)
            {
                environmentName = currentContext.Instrument.GetTranslatedSynonym(Synonyms.Environment);
            }
            else if (Hia.Audiology.Side.Right == side)
            {
                environmentName = m_rightEnvironmentNames[m_adaptiveEnvironment];
            }
            else
            {
                environmentName = m_leftEnvironmentNames[m_adaptiveEnvironment];
            }

            // Invariant culture fixes the number format; a name N with a share of 40 gives "N
            // 40%".
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}%", environmentName, environmentToShow);
        }

        /// <summary>
        /// This method is different as we need to update all the thermometers as multiple Adaptive Environment cards use the same
        /// parameters.
        /// </summary>
        /// <param name="memoryIndex">The index of the new memory.</param>
        /// <param name="side">The side whose memory changed.</param>
        protected override void State_MemoryChanged(int memoryIndex, Hia.Audiology.Side side)
        {
            // The base handling runs first. The side argument is not used to filter: both sides
            // compare their stored memory type with the current one and update only on a
            // difference.
            base.State_MemoryChanged(memoryIndex, side);

            // If the new memory index is the same as the old one no updates are needed
            if (m_rightDataLog != null && m_rightMemory != MemoryTypeForContext(State.RightContext))
            {
                // UpdateControls runs whether or not the card is visible, so the layout holds
                // fresh values even while hidden. Only the recommendation list and the repaint
                // wait for IsShowing.
                UpdateControls(Hia.Audiology.Side.Right, m_rightStatisticsLayout, false);

                // Update the memory index value
                m_rightMemory = MemoryTypeForContext(State.RightContext);
                
                if (IsShowing)
                {
                    // Refresh the right recommendations list
                    PopulateRecommendationsList(Side.Right, GetRecommendationCategoryForEnvironmentType(m_adaptiveEnvironment), m_rightRecommendationListPanel);
                    
                    m_rightStatisticsLayout.Refresh();
                }

            }
            if (m_leftDataLog != null && m_leftMemory != MemoryTypeForContext(State.LeftContext))
            {
                // The left side follows the same order as the right.
                UpdateControls(Hia.Audiology.Side.Left, m_leftStatisticsLayout, false);

                // Update the memory index value
                m_leftMemory = MemoryTypeForContext(State.LeftContext);
                
                if (IsShowing)
                {
                    // Refresh the left recommendations list
                    PopulateRecommendationsList(Side.Left, GetRecommendationCategoryForEnvironmentType(m_adaptiveEnvironment), m_leftRecommendationListPanel);
                    
                    m_leftStatisticsLayout.Refresh();
                }
            }
        }

        protected override void State_MemoryModeChanged(MemoryMode memoryMode, Hia.Audiology.Side side)
        {
            base.State_MemoryModeChanged(memoryMode, side);
            // Changes to SimpleUseAdvanced, and any change before initialization finishes, are
            // ignored. As with memory changes, a side is rebuilt only when its memory type no
            // longer matches the stored one.
            if (this.Initialized && (memoryMode != MemoryMode.SimpleUseAdvanced))
            {
                    // Update the Right Panel
                    if (m_rightDataLog != null && m_rightMemory != MemoryTypeForContext(State.RightContext))
                    {
                        UpdateControls(Side.Right, m_rightStatisticsLayout, false);

                        // Update the memory index value
                        m_rightMemory = MemoryTypeForContext(State.RightContext);
                        
                        if (IsShowing)
                        {
                            // Refresh the right recommendations list
                            PopulateRecommendationsList(Side.Right, GetRecommendationCategoryForEnvironmentType(m_adaptiveEnvironment), m_rightRecommendationListPanel);
                        }

                        // Unlike State_MemoryChanged, the layout repaints here even while the card
                        // is not showing. Only the recommendation list waits for IsShowing.
                        m_rightStatisticsLayout.Refresh();
                    }

                    // Update the Left Panel
                    if (m_leftDataLog != null && m_leftMemory != MemoryTypeForContext(State.LeftContext))
                    {
                        UpdateControls(Side.Left, m_leftStatisticsLayout, false);

                        // Update the memory index value
                        m_leftMemory = MemoryTypeForContext(State.LeftContext);

                        if (IsShowing)
                        {
                            // Refresh the left recommendations list
                            PopulateRecommendationsList(Side.Left, GetRecommendationCategoryForEnvironmentType(m_adaptiveEnvironment), m_leftRecommendationListPanel);
                        }

                        m_leftStatisticsLayout.Refresh();
                    }                
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// When the recommendations change for the Right Side, refresh the Recommendations List
        /// </summary>
        protected override void RecommendationsChanged_Right(object sender, EventArgs e)
        {
            // Refresh the right recommendations list
            PopulateRecommendationsList(Side.Right, GetRecommendationCategoryForEnvironmentType(m_adaptiveEnvironment), m_rightRecommendationListPanel);
        }

        /// <summary>
        /// When the recommendations change for the Left Side, refresh the Recommendations List
        /// </summary>
        protected override void RecommendationsChanged_Left(object sender, EventArgs e)
        {
            // Refresh the left recommendation panel
            PopulateRecommendationsList(Side.Left, GetRecommendationCategoryForEnvironmentType(m_adaptiveEnvironment), m_leftRecommendationListPanel);            
        }

        /// <summary>
        /// Any environment change on a right-side memory rebuilds the whole right list for this
        /// card's category. The memory and environment arguments are not consulted.
        /// </summary>
        protected override void EnvironmentChanged_Right(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            PopulateRecommendationsList(Side.Right, GetRecommendationCategoryForEnvironmentType(m_adaptiveEnvironment), m_rightRecommendationListPanel); 
        }

        protected override void EnvironmentChanged_Left(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            PopulateRecommendationsList(Side.Left, GetRecommendationCategoryForEnvironmentType(m_adaptiveEnvironment), m_leftRecommendationListPanel); 
        }

        /// <summary>
        /// Applies only the recommendations in the category mapped from this card's environment.
        /// </summary>
        protected void m_applyRecommendationsButton_Click(object sender, EventArgs e)
        {
            this.ApplyRecommendations(GetRecommendationCategoryForEnvironmentType(m_adaptiveEnvironment));
        }

        /// <summary>
        /// Attached to both sides' RecommendationsChanged while the card is shown. Whichever side
        /// raised the event, it synchronizes every existing list, then sets Enabled from
        /// ShouldApplyButtonBeEnabled for this card's category.
        /// </summary>
        protected void RecommendationsChanged_UpdateApplyButton(object sender, EventArgs e)
        {
            if (m_rightDataLog != null)
            {
                this.SynchronizeRecommendationList(m_rightRecommendationListPanel);
            }
            if (m_leftDataLog != null)
            {
                this.SynchronizeRecommendationList(m_leftRecommendationListPanel);
            }

            m_applyRecommendationsButton.Enabled = ShouldApplyButtonBeEnabled(GetRecommendationCategoryForEnvironmentType(m_adaptiveEnvironment));
        }
        #endregion
        
        #region Update Controls
        
        /// <summary>
        /// Updates the values in a userControlDataLogBase.
        /// </summary>
        /// <param name="side">The side to update.</param>
        /// <param name="userControl">The control to update.</param>
        /// <param name="reInitialize">Whether the control is being reinitialized.</param>
        protected override void UpdateControls(Hia.Audiology.Side side, UserControlDataLogBase userControl, bool reInitialize)
        {
            // The base update runs first. The director-specific part runs only when the side's
            // current memory type is not None and InitializeDirector has finished.
            base.UpdateControls(side, userControl, reInitialize);
            if ((side == Side.Right && MemoryTypeForContext(State.RightContext) != MemoryType.None) || (side == Side.Left && MemoryTypeForContext(State.LeftContext) != MemoryType.None))
            {
                if (this._Initialized)
                {
                    // Get the correct instrument
                    IAdjustment[] adjustmentArray = null;
                    IDataLogV1 instrumentDataLog = null;
                    IFittingContext instrumentFittingContext = null;
                    Thermometer[] thermometerControls = null;
                    // Picks the side's data log, context, adjustment array and thermometer array.
                    // The thermometer array is the one GetThermometers created and
                    // UpdateThermometers rewrites.
                    switch (side)
                    {
                        case Side.Right:
                            instrumentDataLog = m_rightDataLog;
                            instrumentFittingContext = State.RightContext;
                            adjustmentArray = m_rightCurrentSettingAdjustment;
                            thermometerControls = m_rightThermometers;
                            break;
                        case Side.Left:
                            instrumentDataLog = m_leftDataLog;
                            instrumentFittingContext = State.LeftContext;
                            adjustmentArray = m_leftCurrentSettingAdjustment;
                            thermometerControls = m_leftThermometers;
                            break;
                    }

                    // Every cast below assumes the control passed in is a
                    // UserControlDataLogAdaptiveEnvironment, as the layouts built by
                    // CreateControls are.
                    if(instrumentDataLog != null)
                    {
                        ((UserControlDataLogAdaptiveEnvironment)userControl).UpdateAverageDailyUsageValue(instrumentDataLog);
                    }
                    ((UserControlDataLogAdaptiveEnvironment)userControl).UpdateEnvironmentPercentageString(this.GetEnvironmentLabelText(side), AdaptiveEnvironmentExistsForInstrument(side));
                    // The thermometers must be refreshed before the array is handed to the layout,
                    // so the layout receives values for the current memory.
                    this.UpdateThermometers(side);
                    if (thermometerControls != null)
                    {
                        ((UserControlDataLogAdaptiveEnvironment)userControl).UpadateChannelsControl(thermometerControls, AdaptiveEnvironmentExistsForInstrument(side));
                    }
                    ((UserControlDataLogAdaptiveEnvironment)userControl).SetSelectedEnvironment(m_adaptiveEnvironment);
                    ((UserControlDataLogAdaptiveEnvironment)userControl).UpdateEnvironmentData(this.GetEnvironmentsDataArray(side));

                    //Update the tips.
                    if (instrumentFittingContext != null)
                    {
                        ((UserControlDataLogAdaptiveEnvironment)userControl).TooltipsEnabled = true;
                        // The current setting is read from the adjustment array at the context's
                        // CurrentMemoryIndex. When that memory has no such adjustment, the text is
                        // cleared instead.
                        if (adjustmentArray != null && AdaptiveEnvironmentExistsForInstrument(side))
                        {
                            ((UserControlDataLogAdaptiveEnvironment)userControl).UpdateCurrentSettingValue(adjustmentArray[instrumentFittingContext.CurrentMemoryIndex].PerformanceString);
                        }
                        else
                        {
                            ((UserControlDataLogAdaptiveEnvironment)userControl).UpdateCurrentSettingValue(string.Empty);
                        }
                        // The average input level is rounded half away from zero before display,
                        // so 64.5 becomes 65 and 64.4 becomes 64.
                        if (instrumentDataLog != null)
                        {
                            ((UserControlDataLogAdaptiveEnvironment)userControl).UpdateAverageInputLevelValue(Convert.ToInt32(Math.Round(instrumentDataLog.GetDataLogMemory(MemoryTypeForContext(instrumentFittingContext)).AverageInputLevel, MidpointRounding.AwayFromZero)));
                        }
                    }
                }
            }
        }

        public override void Dispose()
        {
            // Detaches the State handlers and every adjustment handler attached during
            // initialization, so a disposed director no longer reacts to memory, mode or setting
            // changes. The arrays themselves are kept, and InitializeDirector rebuilds them if the
            // director is initialized again.
            State.MemoryChanged -= State_MemoryChanged;
            State.MemoryModeChanged -= State_MemoryModeChanged;

            if (m_rightCurrentSettingAdjustment != null)
            {
                foreach (IAdjustment adjustment in m_rightCurrentSettingAdjustment)
                {
                    if (adjustment != null)
                    {
                        adjustment.PerformanceStringChanged -= DataLoggingAdaptiveEnvironmentFormDirector_RightPositionChangeAttempted;
                    }
                }
            }
            if (m_leftCurrentSettingAdjustment != null)
            {
                foreach (IAdjustment adjustment in m_leftCurrentSettingAdjustment)
                {
                    if (adjustment != null)
                    {
                        adjustment.PerformanceStringChanged -= DataLoggingAdaptiveEnvironmentFormDirector_LeftPositionChangeAttempted;
                    }
                }
            }

            // Base disposal runs after this director's own handlers are removed.
            base.Dispose();
        }

        /// <summary>
        /// Reports whether the side's current memory has the card's adjustment, building the arrays
        /// on first use. It indexes the array by CurrentMemoryIndex, so the side's data log must
        /// exist, since the array is built only in that case.
        /// </summary>
        private bool AdaptiveEnvironmentExistsForInstrument(Hia.Audiology.Side side)
        {
            InitializeCurrentSettingAdjustments();

            if (side == Side.Right)
            {
                return m_rightCurrentSettingAdjustment[State.RightContext.CurrentMemoryIndex] != null;
            }
            else
            {
                return m_leftCurrentSettingAdjustment[State.LeftContext.CurrentMemoryIndex] != null;
            }
        }

        /// <summary>
        /// Returns true when memory 0 of the side's instrument has an OwnSpeechGainReduction
        /// adjustment. Any Side value other than Right or Left gives false.
        /// </summary>
        private bool DoesInstrumentSupportEnvironmentalFeatures(Hia.Audiology.Side side)
        {
            bool foundFeature = false;

            bool sideIsValid = (side == Side.Right) || (side == Side.Left);

            if (sideIsValid)
            {
                SideContext sideContext = null;

                switch (side)
                {
                    case Side.Right:
                        sideContext = State.RightContext;
                        break;
                    case Side.Left:
                        sideContext = State.LeftContext;
                        break;
                }

                if (sideContext != null)
                {
                    // Only memory 0 is checked, and the result is used for every memory of that
                    // side.
                    IAdjustment ownSpeechGainReduction = sideContext.Instrument.GetMemory(0).Adjustments["OwnSpeechGainReduction"];

                    foundFeature = (ownSpeechGainReduction != null);
                }
            }

            return foundFeature;
        }

        /// <summary>
        /// Starts from All and toggles the Wind bit when memory 0 has WindNoiseGainReduction. An
        /// invalid side or a null context gives None. The result goes to the layout constructor and
        /// to the wind check in GetEnvironmentLabelText.
        /// </summary>
        private CombinedEnvironmentsForOtherSounds GetCombinedEnvironmentsForOtherSounds(Hia.Audiology.Side side)
        {
            CombinedEnvironmentsForOtherSounds retValue = CombinedEnvironmentsForOtherSounds.None;

            bool sideIsValid = (side == Side.Right) || (side == Side.Left);

            if (sideIsValid)
            {
                SideContext sideContext = null;

                switch (side)
                {
                    case Side.Right:
                        sideContext = State.RightContext;
                        break;
                    case Side.Left:
                        sideContext = State.LeftContext;
                        break;
                }

                if (sideContext != null)
                {
                    retValue = CombinedEnvironmentsForOtherSounds.All;

                    if (sideContext.Instrument.GetMemory(0).Adjustments["WindNoiseGainReduction"] != null)
                    {
                        retValue ^= CombinedEnvironmentsForOtherSounds.Wind;
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// The Conditional attribute drops calls to this method unless the compilation symbol
        /// "Debug" is defined, and symbol names are case-sensitive.
        /// </summary>
        [Conditional("Debug")]
        private void CheckThatAllEnvironmentalAdjustmentsArePresentIfAnyArePresent(SideContext currentContext)
        {
            bool ownSpeech = (currentContext.Instrument.GetMemory(0).Adjustments["OwnSpeechGainReduction"] != null);
            bool otherSpeech = (currentContext.Instrument.GetMemory(0).Adjustments["OtherSpeechGainReduction"] != null);
            bool quiet = (currentContext.Instrument.GetMemory(0).Adjustments["QuietGainReduction"] != null);
            bool wind = (currentContext.Instrument.GetMemory(0).Adjustments["WindNoiseGainReduction"] != null);
            bool machineNoise = (currentContext.Instrument.GetMemory(0).Adjustments["MachineNoiseGainReduction"] != null);
        }

        /// <summary>
        /// Converts each environment's logged fraction into a whole percentage, then corrects the
        /// rounding drift. For example, 0.125, 0.125 and 0.75 round to 13, 13 and 75, which total
        /// 101, so the 75 becomes 74.
        /// </summary>
        private ArrayDictionary GetEnvironmentRoundedPercentage(IDataLogMemoryV1 dataLogMemory)
        {
            ArrayDictionary environmentPercentage = new ArrayDictionary(typeof(EnvironmentType));

            int total = 0;
            EnvironmentTypeDoubleCollection actualPercentage = dataLogMemory.EnvironmentPercentage;
            // Every EnvironmentType value is read, including types this card never shows, so the
            // total covers all logged time.
            foreach (EnvironmentType environmentType in Enum.GetValues(typeof(EnvironmentType)))
            {
                double envPercent = actualPercentage[environmentType];
                // Fractions are scaled to percent before rounding half away from zero, so 0.375
                // becomes 37.5, which rounds to 38.
                environmentPercentage[environmentType] = Convert.ToInt32(Math.Round((envPercent * 100), MidpointRounding.AwayFromZero));
                total += (int)environmentPercentage[environmentType];
            }

            // Bump the environment that's reporting the most usage so that the sum is 100
            if (total != 100 && total != 0)
            {
                // A total of 0 means no logged usage and is left unchanged. Otherwise the largest
                // share absorbs the difference, and the strict comparison gives ties to the
                // earliest enum value. For example, 33, 33 and 33 total 99, so the first 33
                // becomes 34.
                int maxSeenUsage = 0;
                EnvironmentType environmentWithMostUsage = EnvironmentType.Machine_MonauralProduct;
                foreach (EnvironmentType environmentType in Enum.GetValues(typeof(EnvironmentType)))
                {
                    if ((int)environmentPercentage[environmentType] > maxSeenUsage)
                    {
                        maxSeenUsage = (int)environmentPercentage[environmentType];
                        environmentWithMostUsage = environmentType;
                    }
                }

                // Adding 100 minus the total works in both directions: a total of 101 lowers the
                // largest share by 1, and a total of 98 raises it by 2.
                environmentPercentage[environmentWithMostUsage] = (int)environmentPercentage[environmentWithMostUsage] + 100 - total;

            }

            return environmentPercentage;
        }

        /// <summary>
        /// Returns the rounded percentage of every environment, in enum order, for the layout's
        /// environment data. It returns null when every share is 0.
        /// </summary>
        private int[] GetEnvironmentsDataArray(Hia.Audiology.Side side)
        {
            IDataLogMemoryV1 currentDataLogMemory;
            if (side == Side.Right)
            {
                currentDataLogMemory = m_rightDataLog.GetDataLogMemory(MemoryTypeForContext(State.RightContext));
            }
            else
            {
                currentDataLogMemory = m_leftDataLog.GetDataLogMemory(MemoryTypeForContext(State.LeftContext));
            }

            ArrayDictionary environmentRoundedPercentage = GetEnvironmentRoundedPercentage(currentDataLogMemory);

            // The sum only decides between returning null and returning an array. The loop can
            // stop at an entry of 100 because the total is already non-zero by then.
            int total = 0;
            foreach (EnvironmentType environment in Enum.GetValues(typeof(EnvironmentType)))
            {
                total += (int)environmentRoundedPercentage[environment];
                if ((int)environmentRoundedPercentage[environment] == 100)
                {
                    break;
                }
            }

            List<int> environmentPercentageList = null;
            if (total != 0)
            {
                environmentPercentageList = new List<int>();
                foreach (EnvironmentType environment in Enum.GetValues(typeof(EnvironmentType)))
                {
                    environmentPercentageList.Add((int)environmentRoundedPercentage[environment]);
                }
            }

            return environmentPercentageList == null ? null : environmentPercentageList.ToArray();
        }
        #endregion
    }
}
