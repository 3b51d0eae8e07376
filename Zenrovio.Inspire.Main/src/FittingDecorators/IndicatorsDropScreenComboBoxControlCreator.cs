/*
 * Builds two panels for the indicators drop screen: a voice language selector and a reminder date
 * selector with date labels. Both panels get their combo box from the shared bound-control
 * factory, which yields a binaural or monaural control depending on the current side. The reminder
 * panel also places one label per side in column 2, and each label is handled by a small manager
 * object. That manager writes the instrument's reminder date into the label and rewrites it
 * whenever the adjustment reports a position change attempt. Binaural combo boxes report composite
 * undo to the global undo manager and unhook those handlers when they are disposed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    public class IndicatorsDropScreenComboBoxControlCreator
    {
        /// <summary>
        /// Passed to each date label manager, which wraps its label updates in a layout sentry on
        /// this panel.
        /// </summary>
        private Panel dropScreen;

        public IndicatorsDropScreenComboBoxControlCreator(Panel dropScreen)
        {
            this.dropScreen = dropScreen;
        }

        /// <summary>
        /// When the instrument has no voice language adjustment, the panel is returned empty, with
        /// neither the title label nor a combo box added.
        /// </summary>
        public Control CreateLanguagePanel(FittingModel state)
        {
            var result = new DoubleBufferedTableLayoutPanel();
            using (new LayoutSentry(result, true))
            {
                result.RowCount = 1;
                result.RowStyles.Clear();
                result.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
                result.ColumnCount = 2;
                result.ColumnStyles.Clear();
                result.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                result.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

                Label lblGroupTitleLabel = CreateGroupTitleLabel(UITranslator.GetString(InspireStringEnums.InspireStringKeys.GroupingLanguage));
                Control cbox = CreateComboBoxAdjustmentControl(state, "VoiceLanguage");
                if (cbox != null)
                {
                    result.Controls.Add(lblGroupTitleLabel, 0, 0);
                    // The height is 35 pixels when the view reports 120 DPI and 32 otherwise;
                    // width 230. AutoSize is turned off next, so this size is kept.
                    cbox.Size = new Size(230, InspireView.Is120DPI ? 35 : 32);
                    cbox.AutoSize = false;
                    cbox.Dock = DockStyle.Fill;
                    result.Controls.Add(cbox, 1, 0);
                }

                result.AutoSize = true;
                result.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            }
            return result;
        }

        /// <summary>
        /// Lays out three columns: title label in column 0 (only when showLabel is true), combo box
        /// in column 1, and date detail labels in column 2. If the reminder adjustment is not
        /// found, the panel is returned with only its size settings.
        /// </summary>
        public Control CreateRemindersPanel(FittingModel state, bool showLabel)
        {
            var result = new DoubleBufferedTableLayoutPanel();

            using (new LayoutSentry(result, true))
            {
                result.ColumnCount = 3;
                result.ColumnStyles.Clear();
                result.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                result.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                result.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

                Control reminderDateIntervalControl = CreateComboBoxAdjustmentControl(state, "ReminderDateInterval");
                if (reminderDateIntervalControl != null)
                {
                    bool enabled = false;
                    bool bothSides = false;
                    bool workingState = false;
                    // Computes whether the combo box is enabled from each side's context source,
                    // where true means the side was initialized from Default. For a single side
                    // this is just that side's value. For both sides the first side sets the value
                    // and the second keeps it only when equal, otherwise false. For example, right
                    // Default and left not gives true then false, so the result is false. The
                    // combo is enabled only when every side is Default.
                    foreach (Side side in new SideHelper(state.CurrentSide).SingleSideIterator)
                    {
                        workingState = state.GetContextInitializeCondition(side) == FittingInstrumentSource.Default;
                        // This depends on the current side, not on the loop variable, so on a
                        // single-side fitting the loop stops after its first pass.
                        if (new SideHelper(state.CurrentSide).IsSingleSide)
                        {
                            enabled = workingState;
                            break;
                        }
                        if (!bothSides)
                        {
                            bothSides = true;
                            enabled = workingState;
                        }
                        else
                        {
                            enabled = (enabled == workingState) ? enabled : false;
                        }
                    }
                    Size comboBoxSize = new Size(130, InspireView.Is120DPI ? 35 : 32);
                    reminderDateIntervalControl.AutoSize = false;
                    reminderDateIntervalControl.Size = comboBoxSize;
                    reminderDateIntervalControl.MaximumSize = comboBoxSize;
                    reminderDateIntervalControl.MinimumSize = comboBoxSize;
                    reminderDateIntervalControl.Enabled = enabled;
                    result.Controls.Add(reminderDateIntervalControl, 1, 0);

                    if (showLabel)
                    {
                        Label groupTitleLabel = CreateGroupTitleLabel(UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReminderDate));
                        result.Controls.Add(groupTitleLabel, 0, 0);
                    }

                    // In binaural mode each side gets its own detail label. Each label is added
                    // only if that side came from Default and its instrument has the reminder
                    // adjustment.
                    if (state.CurrentSide == Side.Both)
                    {
                        Label rightDetailLabel = CreateDetailLabel();
                        Label leftDetailLabel = CreateDetailLabel();

                        // The && short-circuits, so for a side not initialized from Default no
                        // date label manager is created and no handler is attached.
                        bool hasRightDateInterval = state.GetContextInitializeCondition(Side.Right) == FittingInstrumentSource.Default &&AttemptToAttachAdjustmentHandler(rightDetailLabel, state.RightContext.Instrument);
                        bool hasLeftDateInterval = state.GetContextInitializeCondition(Side.Left) == FittingInstrumentSource.Default &&AttemptToAttachAdjustmentHandler(leftDetailLabel, state.LeftContext.Instrument);
                        // With both labels present the table gets two 50 percent rows. The
                        // controls added so far (combo and optional title) are set to span both
                        // rows, so the right label sits on row 0 and the left label on row 1
                        // beside them.
                        if (hasRightDateInterval && hasLeftDateInterval)
                        {
                            result.RowCount = 2;
                            result.RowStyles.Clear();
                            result.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
                            result.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
                            foreach (Control child in result.Controls)
                            {
                                result.SetRowSpan(child, 2);
                            }
                        }

                        // Row advances only after a label is placed, so a single available label
                        // lands on row 0.
                        int row = 0;
                        if (hasRightDateInterval)
                        {
                            result.Controls.Add(rightDetailLabel, 2, row++);
                        }

                        if (hasLeftDateInterval)
                        {
                            result.Controls.Add(leftDetailLabel, 2, row++);
                        }
                    }
                    else
                    {
                        Label label = new AntiAliasLabel();
                        label.AutoSize = true;
                        label.Dock = DockStyle.Fill;
                        label.TextAlign = ContentAlignment.MiddleLeft;
                        // Unlike the binaural branch, the single-side label is not gated on the
                        // context source; it is added whenever the instrument has the reminder
                        // adjustment.
                        SideContext sc = (SideContext)state.CurrentContext;
                        if (AttemptToAttachAdjustmentHandler(label, sc.Instrument))
                        {
                            result.Controls.Add(label, 2, 0);
                        }
                    }
                }

                // Fixes the panel height at 42 pixels; a width of 0 in both bounds leaves the
                // width unconstrained, so auto-sizing still sets it.
                result.MinimumSize = result.MaximumSize = new Size(0, 42);
                result.AutoSize = true;
                result.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            }
            return result;
        }

        private static Label CreateGroupTitleLabel(string text)
        {
            Label result = new AntiAliasLabel();
            result.Text = text;
            result.Font = FontTheme.GetFont(ThemeFont.Adjustments);
            result.AutoSize = true;
            result.Dock = DockStyle.Fill;
            result.TextAlign = ContentAlignment.TopCenter;
            result.Padding = new Padding(0, 5, 5, 0);
            return result;
        }

        /// <summary>
        /// Passes no tooltip component, so the factory leaves the control's ToolTip unset. Returns
        /// null when the adjustment is not found on the relevant side or sides.
        /// </summary>
        private Control CreateComboBoxAdjustmentControl(FittingModel state, string adjustmentName)
        {
            Control adjustmentControl = BoundAdjustmentControlCreator.CreateBoundAdjustmentControl<BinauralComboBoxAdjustmentControl, MonauralComboBoxAdjustmentControl>(state, adjustmentName, null);

            if (adjustmentControl != null)
            {
                adjustmentControl.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                adjustmentControl.Font = FontTheme.GetFont(ThemeFont.SecondaryLinks);
            }

            // The `as` casts pick out whichever of the two concrete types the factory returned; at
            // most one of these blocks runs, and neither runs for null.
            BinauralComboBoxAdjustmentControl bbox = adjustmentControl as BinauralComboBoxAdjustmentControl;
            if (bbox != null)
            {
                bbox.RemoveDisabledTaperItems = true;
                bbox.BinauralImage = ThemeManager.Instance.GetThemeImage(ThemeImage.Instruments);
                bbox.LeftImage = ThemeManager.Instance.GetThemeImage(ThemeImage.Left);
                bbox.RightImage = ThemeManager.Instance.GetThemeImage(ThemeImage.Right);
                bbox.UndoCompositeTransactionBegin += binauralControl_UndoCompositeTransactionBegin;
                bbox.UndoCompositeTransactionEnd += binauralControl_UndoCompositeTransactionEnd;
                // Unhooking on dispose removes this creator's handlers from the control, so the
                // control no longer holds a reference back to this creator.
                bbox.Disposed += binauralControl_Disposed;
            }

            MonauralComboBoxAdjustmentControl mbox = adjustmentControl as MonauralComboBoxAdjustmentControl;
            if (mbox != null)
            {
                mbox.RemoveDisabledTaperItems = true;
                mbox.Size = mbox.DoubleComboBoxSize;
            }

            return adjustmentControl;
        }

        private Label CreateDetailLabel()
        {
            Label result = new AntiAliasLabel();
            result.AutoSize = true;
            result.Font = FontTheme.GetFont(ThemeFont.SecondaryLinks);
            result.TextAlign = ContentAlignment.MiddleLeft;
            return result;
        }

        /// <summary>
        /// Returns false when the instrument is null or lacks the reminder adjustment; in either
        /// case no manager is created and the caller leaves the label out.
        /// </summary>
        private bool AttemptToAttachAdjustmentHandler(System.Windows.Forms.Label label, IAudiologyInstrument instrument)
        {
            if (instrument == null)
            {
                return false;
            }

            IAdjustment adj = instrument.Adjustments["ReminderDateInterval"];
            if (adj == null)
            {
                return false;
            }

            // The manager is not stored; it stays reachable through its subscription to the
            // adjustment's event until the label is disposed and that subscription is removed.
            new DateLabelManager(dropScreen, label, instrument, adj);
            return true;
        }

        #region IndicatorsDropScreenComboBoxControlCreator
        /// <summary>
        /// Only binaural combo boxes subscribe to this handler, so the sender is always that type
        /// here.
        /// </summary>
        void binauralControl_Disposed(object sender, EventArgs e)
        {
            BinauralComboBoxAdjustmentControl bbox = sender as BinauralComboBoxAdjustmentControl;
            bbox.UndoCompositeTransactionBegin -= binauralControl_UndoCompositeTransactionBegin;
            bbox.UndoCompositeTransactionEnd -= binauralControl_UndoCompositeTransactionEnd;
            bbox.Disposed -= binauralControl_Disposed;
        }

        private void binauralControl_UndoCompositeTransactionBegin(object sender, CompositeUndoEventArgs e)
        {
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(e.Description, Hia.Audiology.Side.Both);
        }

        private void binauralControl_UndoCompositeTransactionEnd(object sender, CompositeUndoEventArgs e)
        {
            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
        }
        #endregion

        /// <summary>
        /// Keeps one label in step with one instrument's reminder date for as long as the label
        /// lives.
        /// </summary>
        private class DateLabelManager
        {
            readonly Control dropScreen;
            readonly Label label;
            readonly IAudiologyInstrument instrument;
            readonly IAdjustment adjustment;

            public DateLabelManager(Control dropScreen, Label label, IAudiologyInstrument instrument, IAdjustment adjustment)
            {
                this.dropScreen = dropScreen;
                this.label = label;
                this.instrument = instrument;
                this.adjustment = adjustment;
                // Fills the label at construction so it shows the current date before any position
                // change occurs.
                UpdateDateLabel(label, instrument);
                adjustment.PositionChangeAttempted += adjustment_PositionChangeAttempted;
                label.Disposed += label_Disposed;
            }

            void adjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
            {
                UpdateDateLabel(label, instrument);
            }

            /// <summary>
            /// Removes the only subscription that keeps this manager alive, so after the label is
            /// disposed the manager stops updating and can be collected.
            /// </summary>
            void label_Disposed(object sender, EventArgs e)
            {
                adjustment.PositionChangeAttempted -= adjustment_PositionChangeAttempted;
            }

            void UpdateDateLabel(Label label, IAudiologyInstrument instrument)
            {
                using (new LayoutSentry(dropScreen, true))
                {
                    DateTime dateInterval = instrument.ReminderDateInterval;
                    // DateTime.MinValue marks no reminder date, so the label is cleared instead of
                    // showing a formatted minimum date; the return still disposes the sentry.
                    if (dateInterval == DateTime.MinValue)
                    {
                        label.Text = string.Empty;
                        return;
                    }
                    // The localized format string receives the date as a short date in the current
                    // culture as its single argument.
                    label.Text = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReminderDateFormat), dateInterval.ToShortDateString());
                }
            }
        }
    }
}
