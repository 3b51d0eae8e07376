/*
 * Temporarily recolors a RoundButton's inner border and gradient to a lime-to-white highlight,
 * then restores its earlier look. The constructor snapshots the six inner colors of the normal and
 * mouse-over styles, EmphasizeButton overwrites them, and DemphasizeButton writes the snapshot
 * back. The snapshot is taken once, so DemphasizeButton overwrites any later change to those six
 * colors.
 */
using Zenrovio.Shared.Controls.Widgets;
using System.Drawing;

namespace Zenrovio.Inspire.Main.FittingPanels
{
    class ButtonEmphasizer
    {
        #region fields 
        //
        //=============================== fields ================================
        //
        private RoundButton _button;
        /// <summary>
        /// Normal-style snapshot, filled once by CacheDefaultButtonColors; the mouse-over trio
        /// below mirrors it.
        /// </summary>
        private Color _defaultNormalStyleInnerBorderColor;
        private Color _defaultNormalStyleInnerGradientStartColor;
        private Color _defaultNormalStyleInnerGradientEndColor;
        private Color _defaultMouseOverStyleInnerBorderColor;
        private Color _defaultMouseOverStyleInnerGradientStartColor;
        private Color _defaultMouseOverStyleInnerGradientEndColor;
        #endregion

        #region constructor
        //
        //=========================== constructor ===============================
        //
        public ButtonEmphasizer( RoundButton button )
        {
            _button = button;
            // Caching here, before any EmphasizeButton call, keeps the button's own colors rather
            // than the highlight as the restore target.
            CacheDefaultButtonColors();
        }
        #endregion

        #region methods
        //
        //============================= methods =================================
        //
        private void CacheDefaultButtonColors()
        {
            _defaultNormalStyleInnerBorderColor = _button.NormalStyle.InnerBorderColor;
            _defaultNormalStyleInnerGradientStartColor = _button.NormalStyle.InnerGradientStartColor;
            _defaultNormalStyleInnerGradientEndColor = _button.NormalStyle.InnerGradientEndColor;
            _defaultMouseOverStyleInnerBorderColor = _button.MouseOverStyle.InnerBorderColor;
            _defaultMouseOverStyleInnerGradientStartColor = _button.MouseOverStyle.InnerGradientStartColor;
            _defaultMouseOverStyleInnerGradientEndColor = _button.MouseOverStyle.InnerGradientEndColor;
        }

        /// <summary>
        /// Both styles get the same highlight so it stays visible while the pointer hovers.
        /// Repeated calls only rewrite the same values and never touch the cached defaults.
        /// </summary>
        public void EmphasizeButton()
        {
            _button.NormalStyle.InnerBorderColor = Color.Lime;
            _button.NormalStyle.InnerGradientStartColor = Color.Lime;
            _button.NormalStyle.InnerGradientEndColor = Color.White;
            _button.MouseOverStyle.InnerBorderColor = Color.Lime;
            _button.MouseOverStyle.InnerGradientStartColor = Color.Lime;
            _button.MouseOverStyle.InnerGradientEndColor = Color.White;
        }
        /// <summary>
        /// Restores the constructor-time snapshot; calling it without a prior EmphasizeButton
        /// simply reassigns the colors the button already has, unless they were changed elsewhere.
        /// </summary>
        public void DemphasizeButton()
        {
            _button.NormalStyle.InnerBorderColor = _defaultNormalStyleInnerBorderColor;
            _button.NormalStyle.InnerGradientStartColor = _defaultNormalStyleInnerGradientStartColor;
            _button.NormalStyle.InnerGradientEndColor = _defaultNormalStyleInnerGradientEndColor;
            _button.MouseOverStyle.InnerBorderColor = _defaultMouseOverStyleInnerBorderColor;
            _button.MouseOverStyle.InnerGradientStartColor = _defaultMouseOverStyleInnerGradientStartColor;
            _button.MouseOverStyle.InnerGradientEndColor = _defaultMouseOverStyleInnerGradientEndColor;
        }
        #endregion
    }
}
