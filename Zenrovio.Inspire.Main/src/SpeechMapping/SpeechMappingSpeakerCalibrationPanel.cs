/*
 * Hosts an animated speaker picture with three toggle buttons, for left, right and binaural, laid
 * over it. The designer code creates and themes the buttons, but the picture box is built only by
 * Initialize, which swaps in a center or off-center animation and moves the buttons into it.
 * SetSpeaker rebuilds only when the speaker type changes, and Animate starts or stops the frames.
 * The picture box's PreImageUpdate event pumps the FMOD event system, so audio events advance
 * together with the picture.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FMODWrapper;
using Zenrovio.Inspire.Controls.General.Animation;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    /// <summary>
    /// Component container for animation
    /// </summary>
    public class SpeechMappingSpeakerCalibrationPanel : UserControl
    {
        /// <summary>
        /// Center has value 1; Initialize gives any other value, here Right, the off-center
        /// animation.
        /// </summary>
        public enum SpeakerType { Center = 1, Right }

        /// <summary>
        /// Shared by every picture box that Initialize creates, so a rebuild reuses the same
        /// builder.
        /// </summary>
        private IAnimationBuilder animationBuilder = new FileAnimationBuilder();
        InspireAnimatedPictureBox animatedPictureBoxControl;
        /// <summary>
        /// Starts as Center even though no picture box exists until Initialize runs.
        /// </summary>
        private SpeakerType _Speaker = SpeakerType.Center;
        private bool _IsAnimating;

        /// <summary>
        /// Holds the designer-created providers so Dispose(bool) releases them; the picture box is
        /// not added to it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ResourceContextChooser resourceContextChooser;
        private ControlThemeProvider controlThemeProvider;
        private GraphicToggleButton binauralButton;
        private GraphicToggleButton rightButton;
        private GraphicToggleButton leftButton;

        internal GraphicToggleButton LeftButton { get { return leftButton; } }
        internal GraphicToggleButton RightButton { get { return rightButton; } }
        internal GraphicToggleButton BinauralButton { get { return binauralButton; } }
        internal SpeakerType Speaker { get { return _Speaker; } }
        /// <summary>
        /// Changed only by Animate, and only while a picture box exists.
        /// </summary>
        internal bool IsAnimating { get { return _IsAnimating; } }
        /// <summary>
        /// Constructor
        /// </summary>
        public SpeechMappingSpeakerCalibrationPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the animated picturebox for the speaker indicated.
        /// </summary>
        /// <param name="speaker">The speaker whose animation will be initialized</param>
        internal void Initialize(SpeakerType speaker)
        {
            // On a rebuild, the old picture box is taken down before the new one is created;
            // Dispose(InspireAnimatedPictureBox) removes its Disposed handler first, so tearing it
            // down does not call back into this panel.
            if (animatedPictureBoxControl != null)
            {
                animatedPictureBoxControl.Controls.Remove(binauralButton);
                animatedPictureBoxControl.Controls.Remove(rightButton);
                animatedPictureBoxControl.Controls.Remove(leftButton);
                Dispose(animatedPictureBoxControl);
            }
            _Speaker = speaker;
            // Center gets the centered animation; any other speaker type, such as Right, gets the
            // off-center one.
            animatedPictureBoxControl = (_Speaker == SpeakerType.Center) ?
                new InspireAnimatedPictureBox(animationBuilder, AnimationStyle.SpeechMapperCenter) :
                new InspireAnimatedPictureBox(animationBuilder, AnimationStyle.SpeechMapperOffCenter);

            animatedPictureBoxControl.SequenceState = AnimationSequenceState.Transition;

            // Subscribed so that a picture box disposed from elsewhere still has its handler
            // removed.
            animatedPictureBoxControl.Disposed += new System.EventHandler(animatedPictureBoxControl_Disposed);
            animatedPictureBoxControl.Visible = true;
            animatedPictureBoxControl.TabIndex = 2;
            // The size matches the 750 by 300 panel set in InitializeComponent, so the picture
            // fills the control.
            animatedPictureBoxControl.Height = 300;
            animatedPictureBoxControl.Width = 750;
            animatedPictureBoxControl.TabStop = false;
            animatedPictureBoxControl.SendToBack();
            animatedPictureBoxControl.Framerate = 6;
            animatedPictureBoxControl.NoPaintBackground = true;
            animatedPictureBoxControl.PreImageUpdate += new System.EventHandler(animatedPictureBoxControl_PreImageUpdate);
            // The new box starts stopped even if the previous one was animating; Animate(true)
            // must be called again.
            animatedPictureBoxControl.Animate = false;

            // move the buttons into the newly added picturebox control.
            animatedPictureBoxControl.Controls.Add(binauralButton);
            // The buttons are moved into the new picture box. They were taken out of the old one
            // before it was disposed, so they survive.
            animatedPictureBoxControl.Controls.Add(rightButton);
            animatedPictureBoxControl.Controls.Add(leftButton);
            // Added to the panel only after the buttons are inside it.
            this.Controls.Add(animatedPictureBoxControl);
        }

        /// <summary>
        /// Requesting the Fmodwrapper.dll to update EE3.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void animatedPictureBoxControl_PreImageUpdate(object sender, EventArgs e)
        {
            FMODEventSystem.Instance.Update();
        }

        /// <summary>
        /// Starts or stops the animation for the panel.
        /// </summary>
        internal void Animate(bool flag)
        {
            // Before the first Initialize there is no picture box, so the call is ignored and
            // IsAnimating keeps its old value.
            if (animatedPictureBoxControl != null)
            {
                _IsAnimating = flag;
                animatedPictureBoxControl.Animate = flag;
            }
        }

        /// <summary>
        /// Adjust the picturebox to display the correct looping animation determinted by the speaker value.
        /// </summary>
        internal void SetSpeaker(SpeakerType speaker)
        {
            // A fresh panel already holds Center, so SetSpeaker(Center) before any Initialize
            // builds nothing; Initialize must be called once first. A change from Center to Right
            // rebuilds the picture box.
            if (_Speaker != speaker)
            {
                _Speaker = speaker;
                this.Initialize(speaker);
            }
        }

        /// <summary>
        /// Controls memory cleanup of the target picturebox
        /// </summary>
        /// <param name="picBox"></param>
        private void Dispose(InspireAnimatedPictureBox picBox)
        {
            if (animatedPictureBoxControl != null) 
            {
                // The handler is removed before disposing, so the box's own Disposed event no
                // longer reaches animatedPictureBoxControl_Disposed.
                picBox.Disposed -= new System.EventHandler(animatedPictureBoxControl_Disposed);
                picBox.Dispose();
            }
        }

        /// <summary>
        /// Called on disposal of the animated picturebox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void animatedPictureBoxControl_Disposed(object sender, EventArgs e)
        {
            // Senders of any other type are ignored.
            if (sender is InspireAnimatedPictureBox)
            {
                Dispose(sender as InspireAnimatedPictureBox);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer components are released here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpeechMappingSpeakerCalibrationPanel));
            Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme graphicButtonTheme3 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme graphicButtonTheme2 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme graphicButtonTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme();
            this.resourceContextChooser = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ResourceContextChooser(this.components);
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.binauralButton = new Zenrovio.Shared.Controls.Widgets.GraphicToggleButton();
            this.rightButton = new Zenrovio.Shared.Controls.Widgets.GraphicToggleButton();
            this.leftButton = new Zenrovio.Shared.Controls.Widgets.GraphicToggleButton();
            this.SuspendLayout();
            // 
            // binauralButton
            //
            this.binauralButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.binauralButton.BackColor = System.Drawing.Color.Transparent;
            this.binauralButton.Location = new System.Drawing.Point(680, 3);
            this.binauralButton.Name = "binauralButton";
            this.binauralButton.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.binauralButton.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.binauralButton.ScaleImage = false;
            this.binauralButton.Selectable = true;
            this.binauralButton.Size = new System.Drawing.Size(32, 32);
            this.binauralButton.TabIndex = 2;
            graphicButtonTheme3.ButtonTheme = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme>(Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme.BinauralToggleButton);
            this.controlThemeProvider.SetTheme(this.binauralButton, graphicButtonTheme3);
            this.binauralButton.UseVisualStyleBackColor = true;
            //
            // rightButton
            //
            this.rightButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rightButton.BackColor = System.Drawing.Color.Transparent;
            this.rightButton.Location = new System.Drawing.Point(645, 3);
            this.rightButton.Name = "rightButton";
            this.rightButton.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.rightButton.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.rightButton.ScaleImage = false;
            this.rightButton.Selectable = true;
            this.rightButton.Size = new System.Drawing.Size(32, 32);
            this.rightButton.TabIndex = 1;
            graphicButtonTheme2.ButtonTheme = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme>(Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme.RightToggleButton);
            this.controlThemeProvider.SetTheme(this.rightButton, graphicButtonTheme2);
            this.rightButton.UseVisualStyleBackColor = true;
            //
            // leftButton
            //
            this.leftButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.leftButton.BackColor = System.Drawing.Color.Transparent;
            this.leftButton.Location = new System.Drawing.Point(715, 3);
            this.leftButton.Name = "leftButton";
            this.leftButton.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.leftButton.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.leftButton.ScaleImage = false;
            this.leftButton.Selectable = true;
            this.leftButton.Size = new System.Drawing.Size(32, 32);
            this.leftButton.TabIndex = 0;
            graphicButtonTheme1.ButtonTheme = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme>(Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme.LeftToggleButton);
            this.controlThemeProvider.SetTheme(this.leftButton, graphicButtonTheme1);
            this.leftButton.UseVisualStyleBackColor = true;
            //
            // SpeakerCalibrationPanel
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "SpeechMappingSpeakerCalibrationPanel";
            this.Size = new System.Drawing.Size(750, 300);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
