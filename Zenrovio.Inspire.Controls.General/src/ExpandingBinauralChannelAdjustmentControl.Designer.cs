using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Controls.General
{
    public partial class ExpandingBinauralChannelAdjustmentControl
    {
        private System.Windows.Forms.Timer rightBlinkTimer;
        private AntiAliasLabel rightLoudLabel;
        private GraphicButtonNonSelectable rightIncrementButton;
        private DualThumbTrackBar rightDualThumbTrackBar;
        private GraphicButtonNonSelectable rightDecrementButton;
        private AntiAliasLabel rightSoftLabel;
        private GraphicButtonNonSelectable binauralIncrementButton;
        private GraphicButtonNonSelectable binauralDecrementButton;
        private System.Windows.Forms.Timer leftBlinkTimer;
        private AntiAliasLabel leftLoudLabel;
        private GraphicButtonNonSelectable leftIncrementButton;
        private DualThumbTrackBar leftDualThumbTrackBar;
        private GraphicButtonNonSelectable leftDecrementButton;
        private AntiAliasLabel leftSoftLabel;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
    }
}
