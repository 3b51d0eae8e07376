//----------------------------------------------------------------------------
// <summary>
// This file contains all supporting handling of the AdaptiveFeatures form 
// decoration at runtime.  It contains all dependencies on control placement, 
// resizing, display, and event handling, as well integration of that control 
// with the UI and the directors.
// </summary>
// ---------------------------------------------------------------------------
namespace Zenrovio.Inspire.Main
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.Integration;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Controls.General;
    using Zenrovio.Inspire.Controls.General.Animation;
    using Zenrovio.Inspire.Controls.General.WPF.FeatureAnimations;
    using Zenrovio.Inspire.Framework.SoundEnvironments;
    using Zenrovio.Inspire.Controls.ListBoxBalloonWindow;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Framework;
    using Zenrovio.Shared.Controls.Widgets;
    using Zenrovio.Inspire.Main.Directors;
    using InspireStringEnums;
    using Zenrovio.Inspire.Framework.CustomMessageCore;
    using Zenrovio.Shared.Controls.LayoutMgr;
    using WebBrowser = Zenrovio.Inspire.Controls.General.WebBrowser;

namespace FittingDecorators
{
    /// <summary>
    /// Builds the adaptive-features screen inside the form: a row of animated feature buttons, a
    /// help or instructions area, and a feature panel that shows the adjustment control for the
    /// selected feature next to gain thermometers, a directional indicator or a speech-only
    /// message. The selected feature is held by the shared SelectedFeatureManager, so the selection
    /// is kept when the screen is rebuilt.
    /// </summary>
    public class RealTimeAdaptiveFeaturesFormDecorator : AdaptiveFeaturesFormDecorator
    {
        /// <summary>
        /// Keys of m_adjustmentControls and _ToolTipText, and values of m_buttonToFeatureMap.
        /// CreateAdjustmentControls adds no entry for OwnVoice, so no button is built for it. The
        /// switches on tooltip text, animation style and thermometer range still handle OwnVoice.
        /// </summary>
        public enum FeatureButton { Directional, OwnVoice, OtherSounds, Wind, Machine, Quiet, NoiseOnly, SpeechOnly, SpeechInNoise };
        /// <summary>
        /// Chooses what the right-hand container shows: the feature button grid or the lazily
        /// created web browser holding HelpInstructionsHTML. It is applied through the
        /// ButtonHelpDisplay setter.
        /// </summary>
        public enum ButtonHelpDisplayOption { Buttons, HelpInstructions };
        /// <summary>
        /// Pairs a feature with the adjustment name used to create its control and with the control
        /// that SetUIForFeatureButton places in the feature panel. For Directional the control is a
        /// layout that can hold two adjustment boxes, while the name is only the primary one.
        /// </summary>
        private struct AdjustmentRelationship
        {
            public string PrimaryAdjustmentName;
            public Control Control;

            public AdjustmentRelationship(string primaryAdjustmentName, Control control)
            {
                PrimaryAdjustmentName = primaryAdjustmentName;
                Control = control;
            }
        }

        #region Constructors
        /// <summary>
        /// The manager is shared with callers outside this class. Decorate reads its
        /// SelectedFeature to restore the last choice, and ForceActiveFeatureDisplay writes it back
        /// on every selection.
        /// </summary>
        public RealTimeAdaptiveFeaturesFormDecorator(FittingDirector director,
                                               ControlCreationImplementorBase implementor,
                                               SelectedFeatureManager selectedFeatureManager)
            : base(director, implementor)
        {
            m_selectedFeatureManager = selectedFeatureManager;                
        }
        #endregion

        #region Major Startup methods for reconfiguring Adaptive Features form

        /// <summary>
        /// Builds a one-row, three-column table. Column 0 is a fixed 460-pixel column holding the
        /// feature outline group, column 1 holds the special-instructions button, and column 2
        /// takes the remaining width for the button/help container. Creation order matters: the
        /// thermometers come before their layout, m_adjustmentControls before the button grid that
        /// iterates it, and the container before ButtonHelpDisplay is set at the end.
        /// </summary>
        public DoubleBufferedTableLayoutPanel CreateMainLayoutPanel()
        {
            // Created first because CreateThermometerLayoutControl places these same instances.
            // UpdateAdaptationThermometerRanges later changes this same array in place.
            m_adaptationGainThermometers = CreateAdaptationGainThermometers(State.ChannelCount);

            DoubleBufferedTableLayoutPanel mainLayoutControl = new DoubleBufferedTableLayoutPanel();

            // Dispose of all the animated buttons
            foreach (InspireAnimatedPictureBox animatedPictureBoxControl in m_buttonToFeatureMap.Keys)
            {
                if (animatedPictureBoxControl != null) animatedPictureBoxControl.Dispose();
            }

            // Cleared after disposal so that featureButton_Click, GetFeatureFromButton and
            // ForceActiveFeatureDisplay only see the buttons rebuilt below. The Disposed handler
            // has already unhooked each old button's events.
            m_buttonToFeatureMap.Clear();

            foreach (InspireAnimatedPictureBox animatedPictureBoxControl in m_buttonToStateMap.Keys)
            {
                if (animatedPictureBoxControl != null) animatedPictureBoxControl.Dispose();
            }

            // Must be emptied before the rebuild, because CreateFeatureButton adds a false entry
            // for each new button and SetFeatureActive indexes this map directly.
            m_buttonToStateMap.Clear();

            using (new LayoutSentry(mainLayoutControl, false))
            {
                mainLayoutControl.RowCount = 1;
                mainLayoutControl.RowStyles.Add(new RowStyle());
                mainLayoutControl.ColumnCount = 3;

                // Must run before CreateFeatureButtonLayoutControl. That method sizes its grid
                // from this dictionary's Count and creates one button per present key.
                m_adjustmentControls = CreateAdjustmentControls();

                m_thermometerLayoutControl = CreateThermometerLayoutControl(State.ChannelCount, m_adaptationGainThermometers);
                m_speechOnlyLayoutControl = CreateSpeechOnlyLayoutControl();

                m_featureOutlineGroup = CreateFeatureOutlineGroup();
                                
                // Create Special Instructions Button
                m_buttonSpecialInstructions = new GraphicButton();
                // All three images come from the FittingDefaults theme. The Normal image's size
                // becomes the button size, which in turn sets the width of column 1 further down.
                Image image0 = ButtonThemeLoader.LoadButtonImage(ButtonTheme.FittingDefaults, ButtonImageType.Disabled);
                Image image1 = ButtonThemeLoader.LoadButtonImage(ButtonTheme.FittingDefaults, ButtonImageType.Normal);
                Image image2 = ButtonThemeLoader.LoadButtonImage(ButtonTheme.FittingDefaults, ButtonImageType.MouseOver);

                m_buttonSpecialInstructions.NormalImage = image1;
                m_buttonSpecialInstructions.MouseOverImage = image2;
                // The pressed state reuses the mouse-over image, so a click shows no separate
                // look.
                m_buttonSpecialInstructions.DownImage = image2;
                m_buttonSpecialInstructions.DisabledImage = image0;
                m_buttonSpecialInstructions.Size = m_buttonSpecialInstructions.NormalImage.Size;
                m_buttonSpecialInstructions.Visible = true;
                // Hovering shows the HTML bulleted special instructions from
                // GetInfoButtonToolTipHTML, and leaving hides them again.
                m_buttonSpecialInstructions.MouseHover += new EventHandler(buttonSpecialInstructions_MouseHover);
                m_buttonSpecialInstructions.MouseLeave += new EventHandler(buttonSpecialInstructions_MouseLeave);
                m_buttonSpecialInstructions.Anchor = AnchorStyles.Top;


                m_featureButtonLayoutControl = CreateFeatureButtonLayoutControl();
                // The container first holds only the feature button grid. ButtonHelpDisplay later
                // adds the web browser to the same container on first use, which is why the
                // container is kept in m_webBrowserInstructionsContainer.
                DoubleBufferedPanel webContainer = new DoubleBufferedPanel();
                webContainer.SuspendLayout();
                webContainer.Dock = DockStyle.Fill;
                webContainer.Controls.Add(m_featureButtonLayoutControl);
                webContainer.ResumeLayout();
                m_webBrowserInstructionsContainer = webContainer;


                
                mainLayoutControl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 460));
                mainLayoutControl.Controls.Add(m_featureOutlineGroup, 0, 0);

                // The column is the button's image width plus 10 pixels. For example, a
                // 40-pixel-wide image gives a 50-pixel column.
                mainLayoutControl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, Convert.ToUInt32(m_buttonSpecialInstructions.Size.Width) + 10));
                mainLayoutControl.Controls.Add(m_buttonSpecialInstructions, 1, 0);

                // Takes all the width left after the 460-pixel column and the button column.
                mainLayoutControl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                mainLayoutControl.Controls.Add(webContainer, 2, 0);
                    
                
            }

            // Shows the button grid and hides any web browser. This needs
            // m_featureButtonLayoutControl, which was created above.
            ButtonHelpDisplay = ButtonHelpDisplayOption.Buttons;

            return mainLayoutControl;
        }

        /// <summary>
        /// Creates a 3x4 grid where only row 1 and columns 1 and 2 are auto-sized, with 40%/60%
        /// spacer rows and 50%/50% spacer columns. Content that SetUIForFeatureButton puts at (1,1)
        /// and (2,1) therefore sits centred horizontally and a little above the vertical middle.
        /// SetUIForFeatureButton later replaces the outline group's caption with the selected
        /// feature's tooltip text.
        /// </summary>
        private OutlineGroupBox CreateFeatureOutlineGroup()
        {
            m_featurePanel = new DoubleBufferedTableLayoutPanel();
            m_featurePanel.Name = "featurePanel";
            m_featurePanel.RowCount = 3;

            m_featurePanel.RowStyles.Clear();
            m_featurePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 40));
            m_featurePanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            m_featurePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 60));

            m_featurePanel.ColumnCount = 4;
            m_featurePanel.ColumnStyles.Clear();
            m_featurePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            m_featurePanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            m_featurePanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            m_featurePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));

            m_featurePanel.Dock = DockStyle.Fill;
            m_featurePanel.Margin = new Padding(6,3,3,3);

            OutlineGroupBox featureOutlineGroup = new OutlineGroupBox();
            featureOutlineGroup.Name = "featureOutlineGroup";
            featureOutlineGroup.Font = FontTheme.GetFont(ThemeFont.Detail);
            featureOutlineGroup.Dock = DockStyle.Fill;
            featureOutlineGroup.AntiAliased = true;
            featureOutlineGroup.Controls.Add(m_featurePanel);

            return featureOutlineGroup;
        }


        /// <summary>
        /// Returns one entry per feature the device supports. Quiet is added unconditionally, so
        /// the dictionary is never empty and Decorate's fallback to Quiet always has a control.
        /// Entries are only added once per feature, so Dictionary.Add will not throw on duplicates
        /// here.
        /// </summary>
        private Dictionary<FeatureButton, AdjustmentRelationship> CreateAdjustmentControls()
        {
            Dictionary<FeatureButton, AdjustmentRelationship> adjustmentControls = new
                Dictionary<FeatureButton, AdjustmentRelationship>();

            Control adjustmentControl = null;
            string adjustmentName;

            // Create Directional control.
            if (IsFeatureSupported(CircuitFeatures.Directional))
            {
                // A 1-row, 2-column explicit grid that puts the directionality box and the
                // optional low-frequency roll-off box side by side, indented 40 pixels and spaced
                // 10 pixels apart.
                GridLayout directionalLayout = new GridLayout(1, 2, GridLayout.LayoutStyle.Explicit, GridLayout.LayoutStyle.Explicit);
                directionalLayout.TableStyle.LeftPadding = 40;
                directionalLayout.TableStyle.HorizontalCellSpacing = 10;
                directionalLayout.AutoSize = true;

                LayoutControl directionalLayoutControl = new LayoutControl(directionalLayout);
                directionalLayoutControl.BackColor = System.Drawing.Color.Transparent;
                directionalLayoutControl.Anchor = AnchorStyles.Left | AnchorStyles.Top;

                // Add directionality adjustment box. This one is always present.
                adjustmentControl = CreateOptionMemoryAdjustmentControl("Directionality");
                
                // The taper override is set on both the binaural and the monaural variant. A
                // control of any other type is left unchanged.
                if (adjustmentControl is BinauralOptionAdjustmentControl)
                    ((BinauralOptionAdjustmentControl)adjustmentControl).OverrideTaperEnabledIfPositionSelected = true;
                else if (adjustmentControl is MonauralOptionAdjustmentControl)
                    ((MonauralOptionAdjustmentControl)adjustmentControl).OverrideTaperEnabledIfPositionSelected = true;


                directionalLayoutControl.Controls.Add(CreateControlWithTitle(adjustmentControl, 
                InspireStringKeys.Inspire_Main_AdaptiveFeatures_DirectionalityGroupBoxTitle, 0));

                // The roll-off box is only added when the device supports that adjustment.
                // Otherwise the second grid cell stays empty.
                if (IsMemoryAdjustmentSupported("DirectionalLowFrequencyRollOff"))
                {
                    adjustmentControl = CreateOptionMemoryAdjustmentControl("DirectionalLowFrequencyRollOff");
                    directionalLayoutControl.Controls.Add(CreateControlWithTitle(adjustmentControl, 
                    InspireStringKeys.Inspire_Main_AdaptiveFeatures_DirectionalHLFRollOffGroupBoxTitle, 0));
                }

                // The whole two-box layout becomes the Directional entry's control. Its primary
                // name stays "Directionality" even when the roll-off box is present.
                adjustmentControls.Add(FeatureButton.Directional, 
                    new AdjustmentRelationship("Directionality", directionalLayoutControl));
            }

            // Create Other Speech Gain Reduction control.
            if (!IsAudiologyFeatureSupported(AudiologyFeature.AudibilityExtender))
            {
                // This block runs only when AudibilityExtender is unsupported. It prefers
                // OtherSpeechGainReduction and falls back to NoiseManagement. With
                // AudibilityExtender, the NoiseOnly, SpeechOnly and SpeechInNoise entries below
                // are created instead of OtherSounds.
                if (IsMemoryAdjustmentSupported("OtherSpeechGainReduction"))
                    adjustmentName = "OtherSpeechGainReduction";
                else
                    adjustmentName = "NoiseManagement";

                // The adjustmentControl variable is reused for every feature. Each Add stores the
                // reference it holds at that moment, so later assignments do not change earlier
                // entries.
                adjustmentControl = CreateOptionMemoryAdjustmentControl(adjustmentName);
                adjustmentControls.Add(FeatureButton.OtherSounds, new AdjustmentRelationship(adjustmentName, adjustmentControl));
            }
            

            // Create Machine Noise Gain Reduction control.
            if (IsMemoryAdjustmentSupported("MachineNoiseGainReduction"))
            {
                adjustmentControl = CreateOptionMemoryAdjustmentControl("MachineNoiseGainReduction");
                adjustmentControls.Add(FeatureButton.Machine, new AdjustmentRelationship("MachineNoiseGainReduction", adjustmentControl));
            }

            
            // Create Windy Noise Gain Reduction control.
            if (IsMemoryAdjustmentSupported("WindNoiseGainReduction"))
            {
                adjustmentControl = CreateOptionMemoryAdjustmentControl("WindNoiseGainReduction");
                adjustmentControls.Add(FeatureButton.Wind, new AdjustmentRelationship("WindNoiseGainReduction", adjustmentControl));
            }

            // Create Quiet Environment feature button.
            if (IsMemoryAdjustmentSupported("QuietGainReduction"))
                adjustmentName = "QuietGainReduction";                
            else
                adjustmentName = "Expansion";

            // Always runs, choosing QuietGainReduction when supported and otherwise Expansion.
            // This guarantees a Quiet entry.
            adjustmentControl = CreateOptionMemoryAdjustmentControl(adjustmentName);
            adjustmentControls.Add(FeatureButton.Quiet,
                new AdjustmentRelationship(adjustmentName, adjustmentControl));

            // Create Noise Only feature button.
            if (IsAudiologyFeatureSupported((AudiologyFeature.AudibilityExtender)))
            {
                // The next three entries depend on the same AudibilityExtender check, so they are
                // either all present or all absent.
                adjustmentControl = CreateOptionMemoryAdjustmentControl("NoiseOnlyGainReduction");
                adjustmentControls.Add(FeatureButton.NoiseOnly, new AdjustmentRelationship("NoiseOnlyGainReduction", adjustmentControl));
            }

            // Create Speech Only feature button.
            if (IsAudiologyFeatureSupported((AudiologyFeature.AudibilityExtender)))
            {
                // This entry gets its own control instance from a separate call.
                // SetUIForFeatureButton removes the adjustment panel when SpeechOnly is chosen, so
                // this control is not left showing for that feature.
                adjustmentControl = CreateOptionMemoryAdjustmentControl("NoiseOnlyGainReduction");
                adjustmentControls.Add(FeatureButton.SpeechOnly, new AdjustmentRelationship("NoiseOnlyGainReduction", adjustmentControl));
            }

            // Create Speech in Babble feature button.
            if (IsAudiologyFeatureSupported((AudiologyFeature.AudibilityExtender)))
            {
                adjustmentControl = CreateOptionMemoryAdjustmentControl("OtherSpeechGainReduction");
                // With AudibilityExtender, OtherSpeechGainReduction is used here rather than for
                // OtherSounds, which was skipped above.
                adjustmentControls.Add(FeatureButton.SpeechInNoise, new AdjustmentRelationship("OtherSpeechGainReduction", adjustmentControl));
            }
            return adjustmentControls;
        }

        // the featureOutlineGroup has to be initialized before this can be called
        public override void Decorate()
        {
            if (_IsDecorated) return;

            // Configure everything on the form.
            FeatureButton featureButton = m_adjustmentControls.ContainsKey(m_selectedFeatureManager.SelectedFeature) ? m_selectedFeatureManager.SelectedFeature : FeatureButton.Quiet;
            
            // Falls back to Quiet when the remembered feature has no control in this build, for
            // example when Directional was selected on a device without directional support.
            // ForceActiveFeatureDisplay then finds the matching button, sets the thermometer
            // ranges, records the selection and rebuilds the feature panel.
            ForceActiveFeatureDisplay(featureButton);
        }

        public override void UnDecorate()
        {
        }

        /// <summary>
        /// Sets every thermometer to the range for the given feature and moves its lower value to
        /// that range's minimum. SpeechOnly and any unlisted value return early and leave the
        /// ranges unchanged, since SpeechOnly shows no thermometers.
        /// </summary>
        private void UpdateAdaptationThermometerRanges(FeatureButton featureButton, Thermometer[] adaptationGainThermometers)
        {
            double minimum;
            double maximum;   

            switch (featureButton)
            {
                case FeatureButton.Wind:
                    // Wind uses a deeper range only when a Directional button was built. For
                    // example, a device with both Directional and Wind gets a range of -40 to 0
                    // with the lower value at -40; without Directional it gets -20 to 0.
                    if (m_buttonToFeatureMap.ContainsValue(FeatureButton.Directional))
                        minimum = -40;
                    else
                        minimum = -20;

                    maximum = 0;
                    break;

                case FeatureButton.OwnVoice:
                case FeatureButton.OtherSounds:
                case FeatureButton.Machine:
                case FeatureButton.Quiet:
                case FeatureButton.NoiseOnly:
                case FeatureButton.SpeechInNoise:
                    minimum = -20;
                    maximum = 0;
                    break;

                case FeatureButton.SpeechOnly:
                default:
                    return;
                
            }

            for (int i = 0; i < adaptationGainThermometers.Length; i++)
            {
                adaptationGainThermometers[i].Minimum = minimum;
                adaptationGainThermometers[i].Maximum = maximum;
            }

            if (ControlCreationImplementorBase is ControlCreationImplementorBinaural)
            {
                // The array cast succeeds only because CreateAdaptationGainThermometers built a
                // BinauralThermometer[] under the same implementor check. Through array covariance
                // that array is held as Thermometer[]. A plain Thermometer[] would throw
                // InvalidCastException here.
                BinauralThermometer[] thermometers = (BinauralThermometer[])adaptationGainThermometers;
                for (int i = 0; i < thermometers.Length; i++)
                {
                    thermometers[i].LeftSideLowerValue = minimum;
                    thermometers[i].RightSideLowerValue = minimum;
                }
            }
            else
            {
                for (int i = 0; i < adaptationGainThermometers.Length; i++)
                {
                    adaptationGainThermometers[i].LowerValue = minimum;
                }
            }
        }

        internal void SetDirectionalityIndicator(ElementHost directionalityIndicator, Side side, bool enabled, bool isActive)
        {
            // The host's child must be the DestinyDirectionalAnimation set by
            // CreateDirectionalLayoutControl, or this cast throws.
            DestinyDirectionalAnimation animation = (DestinyDirectionalAnimation)directionalityIndicator.Child;

            // Three-way mapping applied to one side only: disabled gives Disabled, enabled and
            // active gives StrongDirectionality, and enabled but inactive gives OmniDirectional.
            // Any side other than Right, including Binaural, sets the left-side mode.
            if (enabled == true)
            {
                if (isActive == true)
                {
                    if (side == Side.Right)
                        animation.RightSideDirectionalityMode = DestinyDirectionalityMode.StrongDirectionality;
                    else
                        animation.LeftSideDirectionalityMode = DestinyDirectionalityMode.StrongDirectionality;
                }
                else
                {
                    if (side == Side.Right)
                        animation.RightSideDirectionalityMode = DestinyDirectionalityMode.OmniDirectional;
                    else
                        animation.LeftSideDirectionalityMode = DestinyDirectionalityMode.OmniDirectional;
                }
            }
            else
            {
                if (side == Side.Right)
                    animation.RightSideDirectionalityMode = DestinyDirectionalityMode.Disabled;
                else
                    animation.LeftSideDirectionalityMode = DestinyDirectionalityMode.Disabled;
            }


        }


        /// <summary>
        /// This method is called to change the feature state to active / not active, but the animation
        /// is relegated to operation state.
        /// </summary>
        /// <param name="animatedPictureBoxControl">the animated control</param>
        /// <param name="isActive">The feature requested state</param>
        internal void SetFeatureActive(InspireAnimatedPictureBox animatedPictureBoxControl, bool isActive)
        {
            // A disabled button is always treated as inactive, whatever the caller requested.
            if (!animatedPictureBoxControl.Enabled)
                isActive = false;

            // The indexer throws KeyNotFoundException for a button not registered by
            // CreateFeatureButton. When the requested state equals the recorded one, the animation
            // state is left untouched.
            if (m_buttonToStateMap[animatedPictureBoxControl] != isActive)
            {
                //record last state of button
                m_buttonToStateMap[animatedPictureBoxControl] = isActive;

                if (!isActive)
                {
                    // Keeps hover intact: a button under the mouse moves to the MouseOverWhile
                    // variant of its new state, and any other button goes to plain Idle or Active.
                    // For example, deactivating a button in MouseOverWhileActive yields
                    // MouseOverWhileIdle.
                    if (animatedPictureBoxControl.SequenceState == AnimationSequenceState.MouseOverWhileActive ||
                        animatedPictureBoxControl.SequenceState == AnimationSequenceState.MouseOverWhileIdle)
                        animatedPictureBoxControl.SequenceState = AnimationSequenceState.MouseOverWhileIdle;
                    else
                        animatedPictureBoxControl.SequenceState = AnimationSequenceState.Idle;
                }
                else
                {
                    if (animatedPictureBoxControl.SequenceState == AnimationSequenceState.MouseOverWhileActive ||
                        animatedPictureBoxControl.SequenceState == AnimationSequenceState.MouseOverWhileIdle)
                        animatedPictureBoxControl.SequenceState = AnimationSequenceState.MouseOverWhileActive;
                    else
                        animatedPictureBoxControl.SequenceState = AnimationSequenceState.Active;
                }
            }
        }

        /// <summary>
        /// This method is called when we're unselecting one button and selecting another.  It also does not
        /// care about operational state, transitions immediately to feature state, because we're going to all
        /// normal buttons.
        /// </summary>
        /// <param name="selectedButton"></param>
        private void SetSelectedButton(InspireAnimatedPictureBox selectedButton)
        {
            foreach (InspireAnimatedPictureBox buttonControl in m_buttonToFeatureMap.Keys)
            {
                // The selected button moves to a mouse-over state but keeps its idle/active
                // flavour. Any state other than Idle or MouseOverWhileIdle becomes
                // MouseOverWhileActive.
                if (buttonControl.Equals(selectedButton))
                {
                    if (buttonControl.SequenceState == AnimationSequenceState.Idle ||
                        buttonControl.SequenceState == AnimationSequenceState.MouseOverWhileIdle)
                    {
                        buttonControl.SequenceState = AnimationSequenceState.MouseOverWhileIdle;
                    }
                    else
                        buttonControl.SequenceState = AnimationSequenceState.MouseOverWhileActive;
                }
                else
                {
                    // Every other button loses its mouse-over state: MouseOverWhileIdle becomes
                    // Idle, and MouseOverWhileActive or Active becomes Active.
                    if (buttonControl.SequenceState == AnimationSequenceState.Idle ||
                        buttonControl.SequenceState == AnimationSequenceState.MouseOverWhileIdle)
                        buttonControl.SequenceState = AnimationSequenceState.Idle;
                    else
                        buttonControl.SequenceState = AnimationSequenceState.Active;
                }
            }
        }

        /// <summary>
        /// The right cell (2,1) gets a new single-column panel each call, holding the feature's
        /// control in an auto-sized middle row between 40%/60% spacers. The left cell (1,1) gets
        /// the directional indicator, the thermometers or the speech-only text, depending on the
        /// feature. The feature's control is reused from m_adjustmentControls, and adding it to the
        /// new panel moves it out of the old one.
        /// </summary>
        private void SetUIForFeatureButton(FeatureButton featureButton)
        {
            if (m_adjustmentPanelContainedInFeaturePanel != null)
                m_featurePanel.Controls.Remove(m_adjustmentPanelContainedInFeaturePanel);

            m_adjustmentPanelContainedInFeaturePanel = new DoubleBufferedTableLayoutPanel();
            m_adjustmentPanelContainedInFeaturePanel.Name = "adjustmentPanelContainedInFeaturePanel";
            m_adjustmentPanelContainedInFeaturePanel.AutoSize = true;
            m_adjustmentPanelContainedInFeaturePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_adjustmentPanelContainedInFeaturePanel.RowCount = 3;
            m_adjustmentPanelContainedInFeaturePanel.ColumnCount = 1;
            m_adjustmentPanelContainedInFeaturePanel.RowStyles.Clear();
            m_adjustmentPanelContainedInFeaturePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 40));
            m_adjustmentPanelContainedInFeaturePanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // Throws KeyNotFoundException if the feature has no entry. Buttons are only created
            // for keys of m_adjustmentControls, and ForceActiveFeatureDisplay only gets here when
            // a button was found.
            m_adjustmentPanelContainedInFeaturePanel.Controls.Add(m_adjustmentControls[featureButton].Control, 0, 1);
            m_adjustmentPanelContainedInFeaturePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 60));
            m_adjustmentPanelContainedInFeaturePanel.Dock = DockStyle.Fill;
            m_featurePanel.Controls.Add(m_adjustmentPanelContainedInFeaturePanel, 2, 1);

            using (new LayoutSentry(m_featurePanel, true))
            {
                if (featureButton == FeatureButton.Directional)
                {
                    m_featurePanel.Controls.Remove(m_thermometerLayoutControl);
                    m_featurePanel.Controls.Remove(m_speechOnlyLayoutControl);

                    // The directional layout is created only when needed and is disposed whenever
                    // another feature is shown. Each visit to Directional therefore builds a new
                    // ElementHost, and the DirectionalIndicator setter disposes the previous one.
                    if (m_directionalLayoutControl == null)
                    {
                        m_directionalLayoutControl     = CreateDirectionalLayoutControl();
                        m_directionalLayoutControl.Dock = DockStyle.Fill;
                    }

                    // Keeps the layout from being added a second time if it is already in the
                    // panel.
                    if (m_featurePanel.Controls.IndexOf(m_directionalLayoutControl) == -1)
                        m_featurePanel.Controls.Add(m_directionalLayoutControl, 1, 1);

                }
                else if (featureButton == FeatureButton.SpeechOnly)
                {
                    // Remove directional and thermometer controls.
                    m_featurePanel.Controls.Remove(m_thermometerLayoutControl);
                    
                    if (m_directionalLayoutControl != null)
                    {
                        m_featurePanel.Controls.Remove(m_directionalLayoutControl);
                        m_directionalLayoutControl.Dispose();
                        m_directionalLayoutControl = null;
                    }

                    // Since we don't have the adjustment panel, remove it.
                    m_featurePanel.Controls.Remove(m_adjustmentPanelContainedInFeaturePanel);
                    
                    m_speechOnlyLayoutControl.Dock = DockStyle.Fill;
                    m_featurePanel.Controls.Add(m_speechOnlyLayoutControl, 1, 1);

                }
                else
                {
                    // Remove  directional control.
                    if (m_directionalLayoutControl != null)
                    {
                        m_featurePanel.Controls.Remove(m_directionalLayoutControl);
                        m_directionalLayoutControl.Dispose();
                        m_directionalLayoutControl = null;
                    }

                    // The thermometer layout is kept for the object's whole life and only moved in
                    // and out of the panel. Its thermometers keep the ranges set by
                    // UpdateAdaptationThermometerRanges.
                    m_featurePanel.Controls.Remove(m_speechOnlyLayoutControl);
                    m_thermometerLayoutControl.Dock = DockStyle.Fill;
                    m_featurePanel.Controls.Add(m_thermometerLayoutControl, 1, 1);
                }
            }
            // The group box caption becomes the feature's tooltip text, which GetFeatureToolTip
            // caches after the first lookup.
            m_featureOutlineGroup.Text = GetFeatureToolTip(featureButton);
        }

        /// <summary>
        /// Builds a resource key from the enum value's name. A value named X looks up
        /// "Inspire_SurroundTownMacro_Help_X_Default". Any exception from the lookup or from the
        /// HTML wrapping is swallowed, and an empty string is returned instead.
        /// </summary>
        private static string GetHelpText(SoundEnvironment soundEnvironment)
        {
            // Always use the "Cast In Plaster available values"
            string resourceKey = "Inspire_SurroundTownMacro_Help_" + Enum.GetName(typeof(SoundEnvironment), soundEnvironment) + "_Default";

            try
            {
                return HtmlUtilities.MakeBoldDocumentBody(UITranslator.GetString(resourceKey));
            }
            catch (Exception) { }

            return string.Empty;
        }

        /// <summary>
        /// Creates a 60x60 animated button and registers it in the three button dictionaries. It
        /// also sets the button's tooltip and adds it to the parent panel, leaving its grid cell
        /// for the caller to set.
        /// </summary>
        private InspireAnimatedPictureBox CreateFeatureButton(FeatureButton feature, string adjustmentName, DoubleBufferedTableLayoutPanel parentControl,
            EventHandler featureButtonEventHandler)
        {
            int width = 60;
            int height = 60;

            // All buttons share the single animationBuilder field. The animation style is chosen
            // per feature and throws for values outside the enum.
            InspireAnimatedPictureBox animatedPictureBoxControl = new InspireAnimatedPictureBox(animationBuilder, GetFeatureSpecificAnimatedButtonStyle(feature));
            animatedPictureBoxControl.Height = height;
            animatedPictureBoxControl.Width = width;

            animatedPictureBoxControl.Disposed += new EventHandler(animatedPictureBoxControl_Disposed);

            animatedPictureBoxControl.Click += new EventHandler(featureButtonEventHandler);

            // Every button starts as inactive, so the first SetFeatureActive(true) call counts as
            // a change.
            m_buttonToStateMap.Add(animatedPictureBoxControl, false);

            // The delay is set again on the shared tooltip for each button. The tooltip text is
            // the same cached string used for the outline group caption.
            this.toolTip.InitialDelay = 5;
            this.toolTip.SetToolTip(animatedPictureBoxControl, GetFeatureToolTip(feature));

            parentControl.Controls.Add(animatedPictureBoxControl);

            animatedPictureBoxControl.Visible = true;

            m_buttonToFeatureMap.Add(animatedPictureBoxControl, feature);
            // This dictionary is the one Dispose iterates to dispose the buttons.
            // CreateMainLayoutPanel clears the other two dictionaries, but not this one.
            m_flashControlToEventHandlerMap.Add(animatedPictureBoxControl, featureButtonEventHandler);

            // Accessibility
            animatedPictureBoxControl.CreateControl();

            return animatedPictureBoxControl;
        }



        /// <summary>
        /// All nine defined FeatureButton values have a style. Only an undefined cast value reaches
        /// the default branch and throws ArgumentOutOfRangeException.
        /// </summary>
        private AnimationStyle GetFeatureSpecificAnimatedButtonStyle(FeatureButton feature)
        {
            switch (feature)
            {
                case FeatureButton.Directional:
                    return AnimationStyle.DirectionalMicrophones;

                case FeatureButton.Machine:
                    return AnimationStyle.MachineNoiseManager;

                case FeatureButton.NoiseOnly:
                    return AnimationStyle.NoiseOnlyEnvironment;

                case FeatureButton.OtherSounds:
                    return AnimationStyle.DialoguePriority;
                case FeatureButton.OwnVoice:
                    return AnimationStyle.DefaultAnimationStyle;

                case FeatureButton.Quiet:
                    return AnimationStyle.QuietEnvironment;

                case FeatureButton.SpeechInNoise:
                    return AnimationStyle.SpeechInBabble;

                case FeatureButton.SpeechOnly:
                    return AnimationStyle.SpeechOnlyEnvironment;

                case FeatureButton.Wind:
                    return AnimationStyle.WindManager;

                default:
                    throw new ArgumentOutOfRangeException("Feature", feature, "This feature is currently not support for conversion to Animated Pictures");
            }
        }

        /// <summary>
        /// Disposes the current directional host, every button recorded in
        /// m_flashControlToEventHandlerMap and the tooltip. Each button's Disposed handler only
        /// unhooks events and does not change the dictionary, so enumerating its keys while
        /// disposing does not fail.
        /// </summary>
        public override void Dispose()
        {
            // Dispose of the directional control.
            if (DirectionalIndicator != null)
                DirectionalIndicator.Dispose();

            // Dispose of our custom animated buttons.
            foreach (InspireAnimatedPictureBox catButton in m_flashControlToEventHandlerMap.Keys)
            {
                catButton.Dispose();
            }

            // Cleared so a second Dispose call does not dispose the same buttons again.
            m_flashControlToEventHandlerMap.Clear();

            if (toolTip != null)
            {
                toolTip.Dispose();
            }
        }

        /// <summary>
        /// Unhooks this handler and featureButton_Click from a button being disposed. Removing a
        /// delegate that was never subscribed has no effect.
        /// </summary>
        private void animatedPictureBoxControl_Disposed(object sender, EventArgs e)
        {
            if (sender is InspireAnimatedPictureBox)
            {
                InspireAnimatedPictureBox animatedPictureBoxControl = sender as InspireAnimatedPictureBox;
                animatedPictureBoxControl.Disposed -= new EventHandler(animatedPictureBoxControl_Disposed);
                animatedPictureBoxControl.Click -= new EventHandler(featureButton_Click);
            }
        }
        #endregion
        #region Data access Properties

        /// <summary>
        /// Works out each feature's text once and caches it in _ToolTipText. Later changes in
        /// instrument or side are not reflected. A value not covered by the switch caches an empty
        /// string.
        /// </summary>
        private string GetFeatureToolTip(FeatureButton featureButton)
        {
            if (!_ToolTipText.ContainsKey(featureButton))
            {
                string resource = string.Empty;
                switch (featureButton)
                {
                    case FeatureButton.Directional:
                        // Directional uses the host instrument's synonym when the supported side
                        // is Binaural or Right. Otherwise it uses the fitting data manager's
                        // winning synonym.
                        if (State.SupportedSide == Side.Binaural || State.SupportedSide == Side.Right)
                            resource = State.GetHostInstrument(State.SupportedSide).GetTranslatedSynonym(Synonyms.DirectionalMicrophones);
                        else
                            resource = State.FittingDataManager.GetWinningTranslatedSynonym(Synonyms.DirectionalMicrophones);
                        break;

                    case FeatureButton.Machine:
                        // BothAidsWithInstrumentA is mapped to the Right host. If that host is
                        // null or lacks MachineNoiseManager, the default translated text is used
                        // instead.
                        Side side = State.SupportedSide == Side.BothAidsWithInstrumentA ? Side.Right : State.SupportedSide;
                        IAudiologyInstrument hostInstrument = State.GetHostInstrument(side);
                        if (hostInstrument != null && hostInstrument.Has(AudiologyFeature.MachineNoiseManager))
                            resource = hostInstrument.GetTranslatedSynonym(Synonyms.RtFeaturesMachine);
                        else
                            resource = UITranslator.GetString(InspireStringKeys.Inspire_Main_AdaptiveFeatures_Machine_Toolip_default);
                        break;

                    case FeatureButton.OtherSounds:
                        resource = UITranslator.GetString(InspireStringKeys.Inspire_Main_AdaptiveFeatures_OtherSounds_Tooltip_default);
                        break;

                    case FeatureButton.OwnVoice:
                        resource = UITranslator.GetString(InspireStringKeys.Inspire_Main_AdaptiveFeatures_OwnVoice_Tooltip_default);
                        break;

                    case FeatureButton.Quiet:
                        resource = UITranslator.GetString(InspireStringKeys.Inspire_Main_AdaptiveFeatures_Quiet_Tooltip_default);
                        break;
                    case FeatureButton.Wind:
                        resource = UITranslator.GetString(InspireStringKeys.Inspire_Main_AdaptiveFeatures_Wind_Toolip_default);
                        break;

                    case FeatureButton.NoiseOnly:
                        resource = UITranslator.GetString(InspireStringKeys.Inspire_Main_AdaptiveFeatures_NoiseOnly_Toolip_default);
                        break;

                    case FeatureButton.SpeechOnly:
                        resource = UITranslator.GetString(InspireStringKeys.Inspire_Main_AdaptiveFeatures_SpeechOnly_Toolip_default);
                        break;

                    case FeatureButton.SpeechInNoise:
                        resource = UITranslator.GetString(InspireStringKeys.Inspire_Main_AdaptiveFeatures_SpeechInNoise_Toolip_default);
                        break;
                }

                _ToolTipText.Add(featureButton, resource);
            }

            return _ToolTipText[featureButton];
        }


        // Returns a Collection of all available button features in the current form configuration.
        public Dictionary<InspireAnimatedPictureBox, FeatureButton>.KeyCollection FeatureButtonCollection
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return m_buttonToFeatureMap.Keys; }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a button that was not created by the current
        /// CreateMainLayoutPanel build.
        /// </summary>
        public FeatureButton GetFeatureFromButton(InspireAnimatedPictureBox animatedPictureBoxControl)
        {
            return m_buttonToFeatureMap[animatedPictureBoxControl];
        }

        // Returns an array of thermometer controls.
        public Thermometer[] AdaptationGainThermometers
        {
            // Returns the live array, so range changes made by UpdateAdaptationThermometerRanges
            // show up through this property.
            get { return m_adaptationGainThermometers; }
        }

        /// <summary>
        /// Reads straight from the shared manager rather than from a field of this class.
        /// </summary>
        public FeatureButton SelectedFeature
        { [System.Diagnostics.DebuggerStepThrough] get { return m_selectedFeatureManager.SelectedFeature; } }

        public ElementHost DirectionalIndicator
        {
            get { return m_directionalIndicator; }
            // Disposes the previous host before storing the new one, so each call to
            // CreateDirectionalLayoutControl releases the indicator it replaces.
            private set
            {
                if (m_directionalIndicator != null)
                    m_directionalIndicator.Dispose();
                m_directionalIndicator = value;
            }
        }

        public string InputLevelValue
        {
            // Write-only; the text goes straight to the label, with no formatting.
            set { m_inputLevelValue.Text = value; }
        }
        #endregion

        /// <summary>
        /// Advances column by column. With numRows = 2, moving from (row 1, column 0) wraps to (row
        /// 0, column 1), and then the layout cursor is moved there.
        /// </summary>
        private void GoToNextGridCell(GridLayout layout, ref int row, ref int column, int numRows)
        {
            row = row + 1;
            if (row >= numRows)
            {
                row = 0;
                column = column + 1;
            }
            layout.GoTo(row, column);
        }

        /// <summary>
        /// The HTML is stored so that a browser created later by ButtonHelpDisplay can receive it.
        /// If the browser already exists, the HTML is applied at once.
        /// </summary>
        public string HelpInstructionsHTML
        {
            set
            {
                m_helpInstructionsHTML = value;
                if (m_webBrowserInstructions != null)
                    m_webBrowserInstructions.HTML = value;
            }
        }

        /// <summary>
        /// Write-only switch between the button grid and the help browser. The browser is created
        /// and added to the container on the first HelpInstructions request and is reused after
        /// that. Selecting Buttons before any browser exists just shows the grid.
        /// </summary>
        public ButtonHelpDisplayOption ButtonHelpDisplay
        {
            set
            {
                switch (value)
                {
                    case ButtonHelpDisplayOption.Buttons:
                        if (m_webBrowserInstructions != null)
                            m_webBrowserInstructions.Visible = false;
                        m_featureButtonLayoutControl.Visible = true;
                        break;

                    case ButtonHelpDisplayOption.HelpInstructions:
                        m_featureButtonLayoutControl.Visible = false;
                        
                        if (m_webBrowserInstructions == null)
                        {
                            m_webBrowserInstructions = CreateWebBrowser();
                            m_webBrowserInstructionsContainer. Controls.Add(m_webBrowserInstructions);
                            m_webBrowserInstructions.HTML = m_helpInstructionsHTML;
                        }

                        m_webBrowserInstructions.Visible = true;

                        break;
                }
            }
        }
        #region Helper Methods for building UI controls

        /// <summary>
        /// Lays out three button columns between 40%/60% spacer columns and spacer rows. Buttons
        /// are placed left to right in _FeatureButtonSortOrder, skipping features without an
        /// adjustment control.
        /// </summary>
        private Control CreateFeatureButtonLayoutControl()
        {

            DoubleBufferedTableLayoutPanel featureButtonPanel = new DoubleBufferedTableLayoutPanel();
            using (new LayoutSentry(featureButtonPanel, true))
                {

                    int adjustmentCount = m_adjustmentControls.Count;
                    int columnCount = 3;
                    // Ceiling division: 7 controls give 1 + 6/3 = 3 rows, and 3 controls give 1
                    // row.
                    int rowCount = 1 + (adjustmentCount - 1) / columnCount;
                    featureButtonPanel.ColumnCount = columnCount + 2;
                    featureButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
                    featureButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                    featureButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                    featureButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                    featureButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));

                    // Two rows are added for the 40% top and 60% bottom spacers around the button
                    // rows.
                    featureButtonPanel.RowCount = rowCount + 2;
                    featureButtonPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 40));
                    for(int i = 0; i < rowCount; i++)
                        featureButtonPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                    featureButtonPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 60));

                    int row = 1;
                    int column = 1;

                    foreach (FeatureButton featureButton in _FeatureButtonSortOrder)
                    {
                        if (m_adjustmentControls.ContainsKey(featureButton))
                        {
                            string adjustmentName = m_adjustmentControls[featureButton].PrimaryAdjustmentName;

                            Control control = CreateFeatureButton(featureButton,
                                adjustmentName,
                                featureButtonPanel,
                                featureButton_Click);
                            // The position is set after CreateFeatureButton has already added the
                            // control to the panel, which moves it into its cell.
                            featureButtonPanel.SetCellPosition(control, new TableLayoutPanelCellPosition(column, row));
                            control.Margin = new Padding(2,2,3,3);
                            column++;  
                            // ColumnCount - 1 is 4, the right spacer column, so the placement
                            // wraps after column 3. For example, the fourth button lands at column
                            // 1, row 2.
                            if (column >= featureButtonPanel.ColumnCount - 1)
                            {                               
                                column = 1;
                                row++;
                            }
                        }
                    }


                    featureButtonPanel.Dock = DockStyle.Fill;
                }

            return featureButtonPanel;
        }

        private WebBrowser CreateWebBrowser()
        {
            // Docked to fill the help container, with the background taken from the theme colour
            // and a fixed body font for the HTML.
            WebBrowser rectangedGrainWebView = new WebBrowser();
            rectangedGrainWebView.Height = 151;
            rectangedGrainWebView.Dock = DockStyle.Fill;
            rectangedGrainWebView.BackColor = ColorTheme.GetColor(ThemeColor.Background);
            rectangedGrainWebView.HTMLBodyFontFamily = "MS Sans Serif";
            rectangedGrainWebView.HTMLBodyFontSize = "8pt";
            
            return rectangedGrainWebView;
        }

        private void ForceActiveFeatureDisplay(FeatureButton featureButton)
        {
            // Passing null makes the overload below look up the button from the feature.
            ForceActiveFeatureDisplay(featureButton, null);
        }

        private void ForceActiveFeatureDisplay(FeatureButton featureButton, InspireAnimatedPictureBox selectedControl)
        {
            // With no control given, the first button mapped to the feature is used. If none
            // exists, nothing changes and the selection is not recorded.
            if (selectedControl == null)
            {
                foreach (KeyValuePair<InspireAnimatedPictureBox, FeatureButton> featureButtonKVPair in m_buttonToFeatureMap)
                {
                    if (featureButtonKVPair.Value == featureButton)
                    {
                        selectedControl = featureButtonKVPair.Key;
                        break;
                    }
                }
            }

            if (selectedControl != null)
            {
                // The ranges are set before the panel shows the thermometers. The selection is
                // stored in the shared manager so Decorate can restore it after a rebuild.
                UpdateAdaptationThermometerRanges(featureButton, m_adaptationGainThermometers);
                m_selectedFeatureManager.SelectedFeature = featureButton;
                SetSelectedButton(selectedControl);
                SetUIForFeatureButton(featureButton);
            }
        }

        /// <summary>
        /// Creates one thermometer per channel, all of the same kind. Binaural thermometers get
        /// both side colours, while monaural ones get the colour of State.CurrentSide. Zero
        /// channels give an empty array.
        /// </summary>
        private Thermometer[] CreateAdaptationGainThermometers(int numberOfChannels)
        {

            bool binaural = ControlCreationImplementorBase is ControlCreationImplementorBinaural;

            Thermometer thermometer;

            System.Collections.ArrayList thermometers = new System.Collections.ArrayList();

            for (int i = 0; i < numberOfChannels; i++)
            {
                if (binaural)
                {
                    thermometer = new BinauralThermometer();
                    ((BinauralThermometer)thermometer).CenterBarRightSideHighlightedRangeColor = ColorTheme.GetColor(ThemeColor.RightHearingAidColor);
                    ((BinauralThermometer)thermometer).CenterBarLeftSideHighlightedRangeColor = ColorTheme.GetColor(ThemeColor.LeftHearingAidColor);
                }
                else
                {
                    thermometer = new Thermometer();
                    if (State.CurrentSide == Side.Right)
                        thermometer.CenterBarHighlightedRangeColor = ColorTheme.GetColor(ThemeColor.RightHearingAidColor);
                    else
                        thermometer.CenterBarHighlightedRangeColor = ColorTheme.GetColor(ThemeColor.LeftHearingAidColor);
                }

                thermometer.BackColor = System.Drawing.Color.Transparent;
                thermometer.Width = 24;
                thermometer.ScaleAreaWidth = 0;
                thermometer.CenterBarWidth = 16;
                thermometer.MarkerAreaWidth = 0;
                thermometer.CenterBarMargin = 3;
                thermometer.LegendAreaHeight = 0;
                thermometer.Height = 80;
                thermometer.CenterThermometerHorizontally = true;
                thermometer.CenterBarBackColor = System.Drawing.Color.White;
                thermometer.EndCapHeight = 7;
                // The maximum starts at 0, and UpdateAdaptationThermometerRanges sets the minimum
                // later when a feature is selected.
                thermometer.Maximum = 0;
                thermometer.DisplayMinimumAtTop = false;

                thermometers.Add(thermometer);
            }

            // ToArray with an element type creates an array of that runtime type.
            // UpdateAdaptationThermometerRanges relies on this when it casts the array back to
            // BinauralThermometer[].
            if (binaural)
                return (BinauralThermometer[])thermometers.ToArray(typeof(BinauralThermometer));
            else
                return (Thermometer[])thermometers.ToArray(typeof(Thermometer));
        }

        /// <summary>
        /// Column 0 holds the caption labels and each channel gets its own 10% column. The two 50%
        /// rows let the top label align with one end of the thermometers and the bottom label with
        /// the other.
        /// </summary>
        private Control CreateThermometerLayoutControl(int numberOfChannels, Thermometer[] adaptationGainThermometers)
        {
            DoubleBufferedTableLayoutPanel thermometerLayoutControl = new DoubleBufferedTableLayoutPanel();
            using (new LayoutSentry(thermometerLayoutControl, true))
            {
               
                thermometerLayoutControl.ColumnCount = numberOfChannels + 1;

                thermometerLayoutControl.RowCount = 3;
                thermometerLayoutControl.RowStyles.Clear();
                thermometerLayoutControl.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
                thermometerLayoutControl.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
                thermometerLayoutControl.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                thermometerLayoutControl.ColumnStyles.Clear();
                thermometerLayoutControl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                thermometerLayoutControl.Font = FontTheme.GetFont(ThemeFont.Detail);

                thermometerLayoutControl.AutoSize = true;

                AntiAliasLabel maxLabel = new AntiAliasLabel();
                maxLabel.Name = "minLabel";
                maxLabel.Text = UITranslator.GetString(InspireStringKeys.Inspire_Main_ThermometerLabel_MaxAdaptationDB);
                maxLabel.AutoSize = true;
                maxLabel.Dock = DockStyle.Fill;
                maxLabel.Font = FontTheme.GetFont(ThemeFont.Detail);
                maxLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
                thermometerLayoutControl.Controls.Add(maxLabel, 0, 0);

                AntiAliasLabel minLabel = new AntiAliasLabel();
                minLabel.Name = "maxLabel";
                minLabel.Text = UITranslator.GetString(InspireStringKeys.Inspire_Main_ThermometerLabel_MinAdaptationDB);
                minLabel.AutoSize = true;
                minLabel.Dock = DockStyle.Fill;
                minLabel.Font = FontTheme.GetFont(ThemeFont.Detail);
                minLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
                thermometerLayoutControl.Controls.Add(minLabel, 0, 1);

                AntiAliasLabel chLabel = new AntiAliasLabel();
                chLabel.Name = "chLabel";
                chLabel.Text = UITranslator.GetString(InspireStringKeys.Inspire_Main_ThermometerLabel_Channel);
                chLabel.AutoSize = true;
                chLabel.Dock = DockStyle.Fill;
                chLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                thermometerLayoutControl.Controls.Add(chLabel, 0, 2);


                for (int i = 0; i < adaptationGainThermometers.Length; i++)
                {
                    thermometerLayoutControl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10));

                    Control thermometer = adaptationGainThermometers[i];
                    thermometer.Dock = DockStyle.Fill;
                    thermometerLayoutControl.Controls.Add(thermometer, i + 1, 0);
                    // Spanning rows 0 and 1 lines the thermometer up with both the max and min
                    // captions.
                    thermometerLayoutControl.SetRowSpan(thermometer, 2);

                    AntiAliasLabel chNumLabel = new AntiAliasLabel();
                    chNumLabel.Name = "chLabel";
                    chNumLabel.Text = (i + 1).ToString(System.Globalization.CultureInfo.CurrentCulture);
                    chNumLabel.AutoSize = true;
                    chNumLabel.Dock = DockStyle.Fill;
                    chNumLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                    // The channel number label is added without a cell position, so the table
                    // places it in the next free cell.
                    thermometerLayoutControl.Controls.Add(chNumLabel);
                }
            }

            return thermometerLayoutControl;
        }

        /// <summary>
        /// Hosts a DestinyDirectionalAnimation in a 100x100 ElementHost inside an auto-sized single
        /// cell. Assigning through the DirectionalIndicator setter disposes any earlier host.
        /// </summary>
        private Control CreateDirectionalLayoutControl()
        {
            DoubleBufferedTableLayoutPanel directionalLayoutControl = new DoubleBufferedTableLayoutPanel();
            directionalLayoutControl.Name = "directionalPanel";
            directionalLayoutControl.AutoSize = true;
            directionalLayoutControl.RowCount = 1;
            directionalLayoutControl.RowStyles.Clear();
            directionalLayoutControl.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            directionalLayoutControl.ColumnCount = 1;
            directionalLayoutControl.ColumnStyles.Clear();


            using (new LayoutSentry(directionalLayoutControl, true))
            {
                DirectionalIndicator = new ElementHost();
                DirectionalIndicator.Child = (new DestinyDirectionalAnimation());
                DirectionalIndicator.Height = 100;
                DirectionalIndicator.Width = 100;

                directionalLayoutControl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                directionalLayoutControl.Controls.Add(DirectionalIndicator, 0, 0);
            }

            return directionalLayoutControl;
        }

        /// <summary>
        /// Shows a single translated message in place of the thermometers when SpeechOnly is
        /// selected.
        /// </summary>
        private Control CreateSpeechOnlyLayoutControl()
        {
            DoubleBufferedTableLayoutPanel speechOnlyLayoutControl = new DoubleBufferedTableLayoutPanel();
            speechOnlyLayoutControl.AutoSize = true;
            speechOnlyLayoutControl.RowCount = 1;
            speechOnlyLayoutControl.RowStyles.Clear();
            speechOnlyLayoutControl.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            speechOnlyLayoutControl.ColumnCount = 1;
            speechOnlyLayoutControl.ColumnStyles.Clear();

            using (new LayoutSentry(speechOnlyLayoutControl, true))
            {
                AntiAliasLabel label = new AntiAliasLabel();
                label.AutoSize = true;
                label.Text = UITranslator.GetString(InspireStringKeys.Inspire_Main_AdaptiveFeatureEvent_SpeechOnlyMessage_default);
                label.Visible = true;

                speechOnlyLayoutControl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                speechOnlyLayoutControl.Controls.Add(label, 0, 0);
            }

            return speechOnlyLayoutControl;
        }

        #endregion

        #region Event Handlers for Info Button and Feature Buttons

        // Return an HTML string containing the special instructions for this feature panel
        private string GetInfoButtonToolTipHTML()
        {
            // Builds a translated heading with four translated bullet points. It is rebuilt on
            // every hover instead of being cached.
            return HtmlUtilities.MakeBulletedList("arial",
                                                                              "10",
                                                                              "10",
                                                                              0, UITranslator.GetString(InspireStringKeys.Inspire_Main_AdaptiveFeatures_Html_SpecialInstructions), new string[] {
                                                                              UITranslator.GetString(InspireStringKeys.Inspire_Main_AdaptiveFeatures_Html_SpecialInstructions_Point1),
                                                                              UITranslator.GetString(InspireStringKeys.Inspire_Main_AdaptiveFeatures_Html_SpecialInstructions_Point2),
                                                                              UITranslator.GetString(InspireStringKeys.Inspire_Main_AdaptiveFeatures_Html_SpecialInstructions_Point3),
                                                                              UITranslator.GetString(InspireStringKeys.Inspire_Main_AdaptiveFeatures_Html_SpecialInstructions_Point4)});
        }

        private void buttonSpecialInstructions_MouseLeave(object sender, EventArgs e)
        {
            if (htmlToolTip != null)
                htmlToolTip.Hide(false);
        }

        private void buttonSpecialInstructions_MouseHover(object sender, EventArgs e)
        {
            if (htmlToolTip != null)
            {
                htmlToolTip.Show(GetInfoButtonToolTipHTML());
            }
        }

        private void featureButton_Click(object sender, EventArgs e)
        {
            // Throws if the sender is not a registered InspireAnimatedPictureBox.
            InspireAnimatedPictureBox animatedPictureBoxControl = (InspireAnimatedPictureBox)sender;
            FeatureButton featureButton = m_buttonToFeatureMap[animatedPictureBoxControl];

            // Clicking the feature that is already selected does nothing and records no tracking
            // event. A new feature is tracked by its enum name and then displayed.
            if (SelectedFeature != featureButton)
            {
                // monitor if a user/fitting switches gain adaptation window
                Zenrovio.DataTracking.TrackData.FeaturesScreenGainAdaptationPopupNameChanged(featureButton.ToString());
                ForceActiveFeatureDisplay(featureButton, animatedPictureBoxControl);
            }
        }
        #endregion


        /// <summary>
        /// Built on first access and then cached, so the channel count read here is fixed for later
        /// calls. The activation and confidence arrays always hold 10 entries, while the
        /// per-channel arrays match the channel count.
        /// </summary>
        public RealTimeData_v2 EmptyRealTimeData
        {
            get
            {
                if (_EmptyRealTimeData == null)
                {
                    int channelCount = State.CurrentContext.ChannelCount;

                    _EmptyRealTimeData = new RealTimeData_v2(
                                    new double[10], //activationLevels,
                                    new double[10], //confidenceLevels,
                                    -1, //activeEnvironmentProgramNumber
                                    new bool[channelCount], //channelActivityArray,
                                    new double[channelCount],  //WindNoiseActivityLevel
                                    0, //TargetSoundPressureLevel,
                                    false, //isAntiWindEnabled,
                                    false, //isMachineEnabled,
                                    false, //isFanActive,
                                    false, //isDirectionalityActive,
                                    new double[channelCount],
                                    new double[channelCount]);
                    for (int i = 0; i < channelCount; i++)
                    {
                        _EmptyRealTimeData.IsExpansionActive[i] = false;
                        _EmptyRealTimeData.ExpansionGainPerChannel[i] = 0;
                        _EmptyRealTimeData.AdaptationGainPerChannel[i] = 0;
                        _EmptyRealTimeData.GainPerChannel[i] = 0;
                    }

                }
                return _EmptyRealTimeData;
            }
        }

        /// <summary>
        /// Same lazy caching as EmptyRealTimeData, with the three extra v3 flags set to false.
        /// </summary>
        public RealTimeData_v3 EmptyRealTimeDataV3
        {
            get
            {
                if (_EmptyRealTimeDataV3 == null)
                {
                    int channelCount = State.CurrentContext.ChannelCount;

                    _EmptyRealTimeDataV3 = new RealTimeData_v3(
                                    new double[10], //activationLevels,
                                    new double[10], //confidenceLevels,
                                    -1, //activeEnvironmentProgramNumber
                                    new bool[channelCount], //channelActivityArray,
                                    new double[channelCount],  //WindNoiseActivityLevel
                                    0, //TargetSoundPressureLevel,
                                    false, //isAntiWindEnabled,
                                    false, //isMachineEnabled,
                                    false, //isFanActive,
                                    false, //isDirectionalityActive,
                                    false, //isSpeechActive,
                                    false, //isSpeechInNoiseActive,
                                    false, //isFrequencyHintActive,
                                    new double[channelCount],
                                    new double[channelCount]);
                    for (int i = 0; i < channelCount; i++)
                    {
                        _EmptyRealTimeDataV3.IsExpansionActive[i] = false;
                        _EmptyRealTimeDataV3.ExpansionGainPerChannel[i] = 0;
                        _EmptyRealTimeDataV3.AdaptationGainPerChannel[i] = 0;
                        _EmptyRealTimeDataV3.GainPerChannel[i] = 0;
                    }

                }
                return _EmptyRealTimeDataV3;
            }
        }

        /// <summary>
        /// A v3 input returns the v3 placeholder and a v2 input the v2 one; null or any other type
        /// also gets v3. Because v3 is tested first, a RealTimeData_v3 that is also a
        /// RealTimeData_v2 still gets the v3 placeholder.
        /// </summary>
        public IRealTimeData GetEmptyRealTimeDataByVersion(IRealTimeData currentVersion)
        {
            if (currentVersion is RealTimeData_v3)
                return EmptyRealTimeDataV3;
            else if (currentVersion is RealTimeData_v2)
                return EmptyRealTimeData;
            else
                return EmptyRealTimeDataV3;
        }
        #region Data Members
        private bool _IsDecorated;

        /// <summary>
        /// One builder is shared by every animated button this instance creates.
        /// </summary>
        private IAnimationBuilder animationBuilder = new FileAnimationBuilder();

        /// <summary>
        /// Filled only by GetFeatureToolTip, one entry per feature requested.
        /// </summary>
        private Dictionary<FeatureButton, string> _ToolTipText = new Dictionary<FeatureButton, string>(8);

        /// <summary>
        /// Replaced on every SetUIForFeatureButton call, and the previous panel is removed from
        /// m_featurePanel.
        /// </summary>
        private DoubleBufferedTableLayoutPanel m_adjustmentPanelContainedInFeaturePanel;
        private Control m_thermometerLayoutControl;
        /// <summary>
        /// Null except while Directional is shown.
        /// </summary>
        private Control m_directionalLayoutControl;
        private Control m_speechOnlyLayoutControl;

        private AntiAliasLabel m_inputLevelValue = new AntiAliasLabel();

        private GraphicButton m_buttonSpecialInstructions;

        private Dictionary<FeatureButton, AdjustmentRelationship> m_adjustmentControls = new Dictionary<FeatureButton, AdjustmentRelationship>(8);

        private OutlineGroupBox m_featureOutlineGroup;
        private DoubleBufferedTableLayoutPanel m_featurePanel;
        private SelectedFeatureManager m_selectedFeatureManager;

        /// <summary>
        /// Keys are every button created. Only Dispose reads this dictionary, and it uses only the
        /// keys.
        /// </summary>
        private Dictionary<InspireAnimatedPictureBox, EventHandler> m_flashControlToEventHandlerMap =
            new Dictionary<InspireAnimatedPictureBox, EventHandler>(8);
        /// <summary>
        /// Maps each button to its feature. It is cleared and refilled on every
        /// CreateMainLayoutPanel call.
        /// </summary>
        private Dictionary<InspireAnimatedPictureBox, FeatureButton> m_buttonToFeatureMap =
            new Dictionary<InspireAnimatedPictureBox, FeatureButton>(8);
       
        private Thermometer[] m_adaptationGainThermometers;

        private ElementHost m_directionalIndicator;
        private HTMLToolTip htmlToolTip = new HTMLToolTip();

        private PFSToolTip toolTip = PFSToolTip.CreateToolTip();

        private Control m_featureButtonLayoutControl;
       
        private WebBrowser m_webBrowserInstructions;
        /// <summary>
        /// Last active state recorded per button by SetFeatureActive, starting at false.
        /// </summary>
        private Dictionary<InspireAnimatedPictureBox, bool> m_buttonToStateMap = new Dictionary<InspireAnimatedPictureBox, bool>(8);
        
        /// <summary>
        /// Sets the order of buttons in the grid. Features with no adjustment control are skipped,
        /// so the slots close up.
        /// </summary>
        FeatureButton[] _FeatureButtonSortOrder = new FeatureButton[]
        {
             FeatureButton.Quiet,
             FeatureButton.OtherSounds,
             FeatureButton.SpeechInNoise,
             FeatureButton.Machine,
             FeatureButton.Wind,
             FeatureButton.OwnVoice,
             FeatureButton.Directional,
             FeatureButton.NoiseOnly,
             FeatureButton.SpeechOnly,
        };

        /// <summary>
        /// Kept so HTML set before the browser exists can be applied when ButtonHelpDisplay creates
        /// it.
        /// </summary>
        private string m_helpInstructionsHTML;
        /// <summary>
        /// The panel created in CreateMainLayoutPanel that holds the button grid and, later, the
        /// help browser.
        /// </summary>
        private Control m_webBrowserInstructionsContainer;
        private RealTimeData_v2 _EmptyRealTimeData;
        private RealTimeData_v3 _EmptyRealTimeDataV3;
        #endregion
    }    
}
}
