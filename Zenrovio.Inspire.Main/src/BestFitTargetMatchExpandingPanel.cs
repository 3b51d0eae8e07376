/*
 * Hosts a column of fit buttons inside a rounded panel that can collapse to hide three of them.
 * One button and the toggle button sit directly on the rounded panel and stay visible, while the
 * other three sit in a panel inside an animation host. SetExpanded shows or hides that host,
 * either at once or through its animation, and sets the rounded panel and the control itself to
 * the expanded or collapsed height. The buttons are exposed through read-only properties so the
 * owner can handle their events.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main {
    public class BestFitTargetMatchExpandingPanel : UserControl {
        /// <summary>
        /// This flag starts false, so the constructor opens the panel collapsed.
        /// </summary>
        private bool m_Expanded;
        private int m_ExpandedHeight;
        private int m_CollapsedHeight;
        private IContainer components;
        private GraphicToggleButton toggleButton;
        private GraphicButton targetFitAllButton;
        private GraphicButton targetFitSingleButton;
        private GraphicButton bestFitAllButton;
        private DoubleBufferedPanel panelDoubleBuffered1;
        private AnimationControlHost animationControlHost1;
        private AutoResizingPanel autoResizingPanel1;
        private GraphicButton bestFitSingleButton;
        private RoundedCornerPanel roundedCornerPanel1;

        /// <summary>
        /// ctor
        /// </summary>
        public BestFitTargetMatchExpandingPanel() {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            m_ExpandedHeight = 185;
            // With the designer's 120-pixel button panel, the collapsed height is 185 - 120 = 65.
            // This line reads the designer layout, so it has to run after InitializeComponent.
            m_CollapsedHeight = m_ExpandedHeight - panelDoubleBuffered1.Height;
            // Passing zero milliseconds applies the initial state at once, without animation.
            SetExpanded(m_Expanded, 0);
        }

        /// <summary>
        /// get the toggle button
        /// </summary>
        public GraphicToggleButton ToggleButton {
            get {
                return toggleButton;
            }
        }

        /// <summary>
        /// get the target fit all button
        /// </summary>
        public GraphicButton TargetFitAllButton {
            get {
                return targetFitAllButton;
            }
        }

        /// <summary>
        /// get the target fit single button
        /// </summary>
        public GraphicButton TargetFitSingleButton {
            get {
                return targetFitSingleButton;
            }
        }

        /// <summary>
        /// get the best fit all button.
        /// </summary>
        public GraphicButton BestFitAllButton {
            get {
                return bestFitAllButton;
            }
        }

        /// <summary>
        /// get the best fit single button.
        /// </summary>
        public GraphicButton BestFitSingleButton {
            get {
                return bestFitSingleButton;
            }
        }

        /// <summary>
        /// get the MainPanel
        /// </summary>
        public RoundedCornerPanel MainPanel {
            get {
                return roundedCornerPanel1;
            }
        }

        /// <summary>
        /// get or set Expanded
        /// </summary>
        public bool Expanded {
            get {
                return m_Expanded;
            }
            // The setter only stores the flag; visibility and heights change only through
            // SetExpanded.
            set {
                m_Expanded = value;
            }
        }

        /// <summary>
        /// Set Expanded/Deflated
        /// </summary>
        /// <param name="expanded">true if expanding</param>
        /// <param name="milliseconds">duration in milliseconds</param>
        public void SetExpanded(Boolean expanded, int milliseconds) {
            m_Expanded = expanded;
            // Only the sign of milliseconds matters here: any positive value takes the animated
            // path, and the number itself is not passed on.
            if (milliseconds > 0) {
                animationControlHost1.SetVisible(m_Expanded, AnchorStyles.Top);
            } else {
                animationControlHost1.Visible = m_Expanded;
            }

            // The height changes at once, even while the host may still be animating.
            roundedCornerPanel1.Height = m_Expanded ? m_ExpandedHeight : m_CollapsedHeight;
            // The control takes the rounded panel's height, so its own bounds match the panel in
            // both states.
            this.Height = roundedCornerPanel1.Height;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(Boolean disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.toggleButton = new GraphicToggleButton();
            this.targetFitAllButton = new GraphicButton();
            this.targetFitSingleButton = new GraphicButton();
            this.bestFitAllButton = new GraphicButton();
            this.panelDoubleBuffered1 = new DoubleBufferedPanel();
            this.animationControlHost1 = new AnimationControlHost();
            this.autoResizingPanel1 = new AutoResizingPanel();
            this.bestFitSingleButton = new GraphicButton();
            this.roundedCornerPanel1 = new RoundedCornerPanel();
            this.panelDoubleBuffered1.SuspendLayout();
            this.animationControlHost1.SuspendLayout();
            this.autoResizingPanel1.SuspendLayout();
            this.roundedCornerPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toggleButton
            // 
            this.toggleButton.Anchor = AnchorStyles.Bottom;
            this.toggleButton.BackColor = System.Drawing.Color.Transparent;
            this.toggleButton.Location = new System.Drawing.Point(17, 172);
            this.toggleButton.Name = "toggleButton";
            this.toggleButton.OverlayImage = null;
            this.toggleButton.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.toggleButton.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.toggleButton.Selectable = true;
            this.toggleButton.Size = new System.Drawing.Size(13, 11);
            this.toggleButton.TabIndex = 4;
            this.toggleButton.UseVisualStyleBackColor = true;
            // 
            // targetFitAllButton
            // 
            this.targetFitAllButton.BackColor = System.Drawing.Color.Transparent;
            this.targetFitAllButton.Location = new System.Drawing.Point(2, 80);
            this.targetFitAllButton.Name = "targetFitAllButton";
            this.targetFitAllButton.OverlayImage = null;
            this.targetFitAllButton.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.targetFitAllButton.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.targetFitAllButton.Selectable = true;
            this.targetFitAllButton.Size = new System.Drawing.Size(39, 39);
            this.targetFitAllButton.TabIndex = 2;
            this.targetFitAllButton.UseVisualStyleBackColor = true;
            // 
            // targetFitSingleButton
            // 
            this.targetFitSingleButton.BackColor = System.Drawing.Color.Transparent;
            this.targetFitSingleButton.Location = new System.Drawing.Point(2, 40);
            this.targetFitSingleButton.Name = "targetFitSingleButton";
            this.targetFitSingleButton.OverlayImage = null;
            this.targetFitSingleButton.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.targetFitSingleButton.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.targetFitSingleButton.Selectable = true;
            this.targetFitSingleButton.Size = new System.Drawing.Size(40, 39);
            this.targetFitSingleButton.TabIndex = 1;
            this.targetFitSingleButton.UseVisualStyleBackColor = true;
            // 
            // bestFitAllButton
            // 
            this.bestFitAllButton.BackColor = System.Drawing.Color.Transparent;
            this.bestFitAllButton.Location = new System.Drawing.Point(2, 0);
            this.bestFitAllButton.Name = "bestFitAllButton";
            this.bestFitAllButton.OverlayImage = null;
            this.bestFitAllButton.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.bestFitAllButton.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.bestFitAllButton.Selectable = true;
            this.bestFitAllButton.Size = new System.Drawing.Size(40, 39);
            this.bestFitAllButton.TabIndex = 0;
            this.bestFitAllButton.UseVisualStyleBackColor = true;
            // 
            // panelDoubleBuffered1
            // 
            this.panelDoubleBuffered1.BackColor = System.Drawing.Color.Transparent;
            this.panelDoubleBuffered1.Controls.Add(this.targetFitAllButton);
            this.panelDoubleBuffered1.Controls.Add(this.targetFitSingleButton);
            this.panelDoubleBuffered1.Controls.Add(this.bestFitAllButton);
            this.panelDoubleBuffered1.Location = new System.Drawing.Point(0, 0);
            this.panelDoubleBuffered1.Name = "panelDoubleBuffered1";
            this.panelDoubleBuffered1.Size = new System.Drawing.Size(43, 120);
            this.panelDoubleBuffered1.TabIndex = 2;
            // 
            // animationControlHost1
            // 
            this.animationControlHost1.AnimationMilliseconds = 250;
            this.animationControlHost1.BackColor = System.Drawing.Color.Transparent;
            this.animationControlHost1.Controls.Add(this.panelDoubleBuffered1);
            this.animationControlHost1.Location = new System.Drawing.Point(0, 0);
            this.animationControlHost1.Name = "animationControlHost1";
            this.animationControlHost1.Size = new System.Drawing.Size(43, 120);
            this.animationControlHost1.TabIndex = 1;
            // 
            // autoResizingPanel1
            // 
            this.autoResizingPanel1.ArcRadius = 1;
            this.autoResizingPanel1.BackColor = System.Drawing.Color.Empty;
            this.autoResizingPanel1.BorderThickness = 0;
            this.autoResizingPanel1.Controls.Add(this.animationControlHost1);
            this.autoResizingPanel1.HighlightedControl = null;
            this.autoResizingPanel1.Location = new System.Drawing.Point(1, 40);
            this.autoResizingPanel1.Name = "autoResizingPanel1";
            this.autoResizingPanel1.Size = new System.Drawing.Size(43, 122);
            this.autoResizingPanel1.TabIndex = 3;
            // 
            // bestFitSingleButton
            // 
            this.bestFitSingleButton.BackColor = System.Drawing.Color.Transparent;
            this.bestFitSingleButton.Location = new System.Drawing.Point(3, 2);
            this.bestFitSingleButton.Name = "bestFitSingleButton";
            this.bestFitSingleButton.OverlayImage = null;
            this.bestFitSingleButton.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.bestFitSingleButton.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.bestFitSingleButton.Selectable = true;
            this.bestFitSingleButton.Size = new System.Drawing.Size(40, 39);
            this.bestFitSingleButton.TabIndex = 1;
            this.bestFitSingleButton.UseVisualStyleBackColor = true;
            // 
            // roundedCornerPanel1
            // 
            this.roundedCornerPanel1.ArcSize = 20;
            this.roundedCornerPanel1.BackColor = System.Drawing.Color.Transparent;
            this.roundedCornerPanel1.BorderWidth = 2F;
            this.roundedCornerPanel1.BottomMargin = 1;
            this.roundedCornerPanel1.Controls.Add(this.toggleButton);
            this.roundedCornerPanel1.Controls.Add(this.autoResizingPanel1);
            this.roundedCornerPanel1.Controls.Add(this.bestFitSingleButton);
            this.roundedCornerPanel1.FooterBackColor = System.Drawing.Color.Transparent;
            this.roundedCornerPanel1.FooterVerticalPadding = 20;
            this.roundedCornerPanel1.LeftMargin = 1;
            this.roundedCornerPanel1.Location = new System.Drawing.Point(0, 0);
            this.roundedCornerPanel1.Name = "roundedCornerPanel1";
            this.roundedCornerPanel1.RightMargin = 1;
            this.roundedCornerPanel1.ShowFooter = true;
            this.roundedCornerPanel1.ShowFooterBorder = true;
            this.roundedCornerPanel1.Size = new System.Drawing.Size(47, 190);
            this.roundedCornerPanel1.TabIndex = 0;
            this.roundedCornerPanel1.TopMargin = 1;
            // 
            // BestFitTargetMatchExpandingPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.roundedCornerPanel1);
            this.Name = "BestFitTargetMatchExpandingPanel";
            this.Size = new System.Drawing.Size(47, 190);
            this.panelDoubleBuffered1.ResumeLayout(false);
            this.animationControlHost1.ResumeLayout(false);
            this.autoResizingPanel1.ResumeLayout(false);
            this.roundedCornerPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
