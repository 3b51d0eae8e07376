/*
 * Drives an on/off label for an adjustment made of a right and a left sub-adjustment, found by
 * name. Binding subscribes to both sides' EnabledChanged, so the control stays enabled while
 * either side is. A click flips each enabled side between 0 and 1. When both sides change, the
 * flips are wrapped in one composite undo transaction. Unbinding removes the handlers that binding
 * added.
 */
#region Using directives

using System;

#endregion

namespace Zenrovio.Inspire.Controls.General
{
   public class BinauralClickableLabelAdjustmentControl : ClickableLabelAdjustmentControlBase<Zenrovio.Hia.Audiology.Instrument.IMultiAdjustment>
   {
      #region Constructors

      public BinauralClickableLabelAdjustmentControl()
      {
      }

      #endregion Constructors

      #region Event plumbing

      #region Attaching events

      protected override void BindToAdjustment()
      {
         base.BindToAdjustment();
         RightAdjustment.EnabledChanged += new EventHandler(Adjustment_EnabledChanged);
         LeftAdjustment.EnabledChanged += new EventHandler(Adjustment_EnabledChanged);

         SetToolTip(BinauralAdjustment);

         // Sets the starting state, since the handler runs only on later changes; for example,
         // right disabled and left enabled gives Enabled true.
         this.Enabled = RightAdjustment.Enabled || LeftAdjustment.Enabled;
      }

      #endregion Attaching events

      #region Detaching events

      protected override void UnbindFromAdjustment()
      {
         base.UnbindFromAdjustment();
         // A new delegate instance still removes the earlier one, because delegates compare equal
         // by target and method.
         RightAdjustment.EnabledChanged -= new EventHandler(Adjustment_EnabledChanged);
         LeftAdjustment.EnabledChanged -= new EventHandler(Adjustment_EnabledChanged);
      }

      #endregion Detaching events

      #endregion Event plumbing

      #region Misc

      protected override void OnLabelClick()
      {
         base.OnLabelClick();

         if (BinauralAdjustment != null)
         {
            if (RightAdjustment.Enabled && LeftAdjustment.Enabled)
            {
               // The begin and end calls bracket both writes so they undo as a single step.
               OnUndoCompositeTransactionBegin(new CompositeUndoEventArgs(BinauralAdjustment.UndoText));

               // Any non-zero position becomes 0, and 0 becomes 1; for example, 2 becomes 0.
               RightAdjustment.Position = RightAdjustment.Position == 0 ? 1 : 0;
               // Left copies right's new value, so sides that differed end up equal: right 1 and
               // left 0 both become 0.
               LeftAdjustment.Position = RightAdjustment.Position;

               OnUndoCompositeTransactionEnd(new CompositeUndoEventArgs(BinauralAdjustment.UndoText));
            }
            else if (RightAdjustment.Enabled)
            {
               RightAdjustment.Position = RightAdjustment.Position == 0 ? 1 : 0;
            }
            else if (LeftAdjustment.Enabled)
            {
               LeftAdjustment.Position = LeftAdjustment.Position == 0 ? 1 : 0;
            }
         }
      }

      #endregion Misc

      #region Properties

      private Zenrovio.Hia.Audiology.Instrument.IMultiAdjustment BinauralAdjustment
      {
         get
         {
            return this.Adjustment;
         }
      }

      protected Zenrovio.Hia.Audiology.Instrument.IAdjustment RightAdjustment
      {
         get
         {
            if (this.BinauralAdjustment == null) return null;
            // The child key is the adjustment's name plus "Right"; for example, "Noise" gives
            // "NoiseRight". The as cast yields null if the entry is not an IAdjustment.
            return this.BinauralAdjustment.Adjustments[this.BinauralAdjustment.Name + "Right"] as Zenrovio.Hia.Audiology.Instrument.IAdjustment;
         }
      }

      protected Zenrovio.Hia.Audiology.Instrument.IAdjustment LeftAdjustment
      {
         get
         {
            if (this.BinauralAdjustment == null) return null;
            return this.BinauralAdjustment.Adjustments[this.BinauralAdjustment.Name + "Left"] as Zenrovio.Hia.Audiology.Instrument.IAdjustment;
         }
      }

      #endregion Properties

      #region Event handler

      private void Adjustment_EnabledChanged(object sender, System.EventArgs e)
      {
         // Both sides share this handler, so a change on either side recomputes the combined
         // state.
         this.Enabled = RightAdjustment.Enabled || LeftAdjustment.Enabled;
      }

      #endregion Event handler
   }
}
