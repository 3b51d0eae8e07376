using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    /// <summary>
    /// Factory for adjustment controls bound either to both ears at once or to a single ear, picked
    /// from the fitting's current side.
    /// </summary>
    public static class BoundAdjustmentControlCreator
    {
        #region BoundAdjustmentControlCreator
        ///<summary>
        /// Creates and binds a control to an audiology instrument.
        ///</summary>
        ///<param name="state">Current state of the fitting</param>
        ///<param name="adjustmentName">name of the adjustment to bind to</param>
        ///<param name="toolTipComponent">
        /// A pfsToolTip component that the control can pass a 
        /// string to in order to provide a tooltip for a control. 
        /// Required for any control that is going to display tooltips.
        ///</param>
        ///<typeparam name="BinauralT">
        /// Control to create if instrument is a binaural instrument
        ///</typeparam>
        ///<typeparam name="MonauralT">
        /// Control to create if instrument is a monaral instrument
        ///</typeparam>
        public static AdjustmentControlBase CreateBoundAdjustmentControl<BinauralT, MonauralT>(FittingModel state, string adjustmentName, PFSToolTip toolTipComponent)
            where BinauralT : GenericAdjustmentControlBase<IMultiAdjustment>, new()
            where MonauralT : GenericAdjustmentControlBase<IAdjustment>, new()
        {
            // In both-ear mode a binaural control is preferred; it needs a binaural adjustment
            // with this name.
            if (state.CurrentSide == Side.Both)
            {
                // Create binaural control
                BinauralContext cbc = state.BinauralContext;
                BinauralAdjustment ba = cbc.GetInstrumentAdjustment(adjustmentName);
                if (ba == null)
                {
                    // No binaural adjustment exists, so a single-ear control is bound to whichever
                    // ear has the adjustment, left first. This may still return null.
                    return GetMonauralControlForBinauralState<MonauralT>(state, adjustmentName);
                }

                BinauralT cb = new BinauralT();
                cb.AutoSize = true;
                cb.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                
                ///There are some controls that are being made that do not have tooltips asociated with them.. 
                ///tooltips have been made with the required controls.
                if (toolTipComponent != null)
                {
                    // A null tooltip component is allowed; the control is then left without one.
                    cb.ToolTip = toolTipComponent;
                }
                cb.BoundAdjustment = ba;
                return cb;
            }
            // Any side other than Both is treated as a single-ear context, so the cast assumes
            // CurrentContext is a SideContext here.
            SideContext sc = (SideContext)state.CurrentContext;
            IAdjustment ia = sc.Instrument.Adjustments[adjustmentName];
            if (ia == null)
            {
                // Callers must handle null: the adjustment is absent on this instrument and no
                // control is built.
                return null;
            }

            MonauralT cm = new MonauralT();
            if (toolTipComponent != null)
            {
                cm.ToolTip = toolTipComponent;
            }
            cm.AutoSize = true;
            cm.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            cm.BoundAdjustment = ia;
            return cm;
        }

        /// <summary>
        /// Fallback for both-ear mode when only per-ear adjustments exist. The left ear wins if
        /// both have it, so the control shows and edits only that ear. No tooltip is attached on
        /// this path.
        /// </summary>
        private static AdjustmentControlBase GetMonauralControlForBinauralState<MonauralT>(FittingModel state, string adjustmentName) where MonauralT : AdjustmentControlBase, new()  
        {
            IAdjustment lia = null;
            IAdjustment ria = null;
            // A side may have no instrument; that side is skipped rather than dereferenced.
            if (state.LeftContext.Instrument != null)
            {
                lia = state.LeftContext.Instrument.Adjustments[adjustmentName];
            }
            if (state.RightContext.Instrument != null)
            {
                ria = state.RightContext.Instrument.Adjustments[adjustmentName];
            }

            // If we failed to find on either side, fail out.
            IAdjustment ia = lia ?? ria;
            if (ia == null)
            {
                return null;
            }

            MonauralT cm = new MonauralT();
            cm.AutoSize = true;
            cm.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            cm.BoundAdjustment = ia;

            return cm;
        }
        #endregion
    }
}
