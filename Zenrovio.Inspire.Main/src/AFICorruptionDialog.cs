/*
 * A dialog that offers to run a feedback-intercept feature command through the manager returned by
 * AFIManager, and that tracks the command's progress in its own controls. The Execute button
 * starts the command; when the manager raises its initiated event, Execute is hidden, Cancel is
 * centred and a wait animation is shown. The completed event swaps Cancel for a Close button.
 * Manager events are subscribed in OnShown and removed in OnClosed. Closing is vetoed until
 * _IsOkayToClose is set, and an accepted close resets the controller's pending reinitialization
 * side to Side.None.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

using InspireStringEnums;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// The Controller must be an InspireFittingController, because the FittingController property
    /// casts it and every handler reads state through that cast.
    /// </summary>
    public class AFICorruptionDialog : ShellFormView
    {
        #region Field Variables

        private AntiAliasLabel lblDescription;
        private RoundButton btnExecute;
        private RoundButton btnCancel;
        private RoundButton btnClose;
        private System.Windows.Forms.PictureBox pictureBoxWaitAnimation;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Starts false and is never reset, so every close attempt is vetoed in OnClosing until
        /// Cancel, Close or the unexpected-exception handler sets it.
        /// </summary>
        private bool _IsOkayToClose;

        #endregion Field Variables

        #region Constructors

        public AFICorruptionDialog()
        {
            // User painting with double buffering lets OnPaint draw the full gradient itself
            // without flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            InitializeComponent();

            MaximizeBox = false;
            MinimizeBox = false;
            // With no control box there is no title-bar close button, so the dialog's own buttons
            // are the only way out.
            ControlBox = false;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            lblDescription = new AntiAliasLabel();
            btnExecute = new RoundButton();
            btnCancel = new RoundButton();
            btnClose = new RoundButton();
            this.pictureBoxWaitAnimation = new System.Windows.Forms.PictureBox();
            SuspendLayout();

            this.ClientSize = new System.Drawing.Size(524, 174);

            this.lblDescription.BackColor = Color.Transparent;
            this.lblDescription.Location = new System.Drawing.Point(16, 24);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(492, 84);
            this.lblDescription.TabIndex = 1;
            this.lblDescription.Text = UITranslator.GetString(InspireStringKeys.ZenrovioAFIRebuildInterruptedKey);

            Font = FontTheme.GetFont(ThemeFont.ItalicCalibri15);
            this.ForeColor = ColorTheme.GetColor(ThemeColor.SecondaryDarkBlue);

            // Wait animation
            this.pictureBoxWaitAnimation.Name = "pictureBoxWaitAnimation";
            this.pictureBoxWaitAnimation.TabStop = false;
            Image wa = ThemeManager.Instance.GetThemeImage(ThemeImage.WaitAnimation);
            this.pictureBoxWaitAnimation.Image = wa;
            this.pictureBoxWaitAnimation.BackColor = Color.Transparent;
            this.pictureBoxWaitAnimation.Location = new System.Drawing.Point(((Width - this.pictureBoxWaitAnimation.Width) / 2), 70);
            this.pictureBoxWaitAnimation.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBoxWaitAnimation.Visible = false;

            this.btnExecute.Location = new System.Drawing.Point(178, 128);
            this.btnExecute.Size = new System.Drawing.Size(85, 25);
            this.btnExecute.Name = "btnExecute";
            this.btnExecute.TabIndex = 3;         
            this.btnExecute.Text = UITranslator.GetString(InspireStringKeys.RedoMeasurementButton);
            ThemeManager.Instance.ApplyTheme(btnExecute, RoundButtonTheme.LightBlue);
            this.btnExecute.Click += new EventHandler(OK_Click);

            this.btnCancel.Location = new System.Drawing.Point(274, 128);
            this.btnCancel.Size = new System.Drawing.Size(85, 25);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = UITranslator.GetString(InspireStringKeys.CancelButton);
            ThemeManager.Instance.ApplyTheme(btnCancel, RoundButtonTheme.LightBlue);
            this.btnCancel.Click += new EventHandler(Cancel_Click);

            this.btnClose.Location = new System.Drawing.Point(274, 128);
            this.btnClose.Size = new System.Drawing.Size(85, 25);
            this.btnClose.Name = "btnClose";
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = UITranslator.GetString(InspireStringKeys.AFIRedoMeasurementCloseKey);
            ThemeManager.Instance.ApplyTheme(btnClose, RoundButtonTheme.LightBlue);
            this.btnClose.Click += new EventHandler(Close_Click);
            this.btnClose.Visible = false;

            Controls.Add(this.pictureBoxWaitAnimation);
            Controls.Add(btnClose);
            Controls.Add(btnCancel);
            Controls.Add(btnExecute);
            Controls.Add(lblDescription);

            Name = "AFICorruptionDialog";
            Text = UITranslator.GetString(InspireStringKeys.AFIRedoMeasurementDialogTitleKey);
            ResumeLayout(false);
        }
        #endregion

        public override bool ShouldSkipShow
        {
            // Without a controller, the FittingController cast and every manager lookup would
            // fail, so the dialog is not shown at all.
            get { return Controller == null; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Skips the fill for a zero-size form, because a gradient brush cannot be built over
            // an empty rectangle.
            if ((Width > 0) && (Height > 0))
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle,
                    ColorTheme.GetColor(ThemeColor.StandardWhite), ColorTheme.GetColor(ThemeColor.StandardWhiteGradient),
                    LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // When a reinitialization side is pending, the instructions text is placed before the
            // existing label text with a blank line between them. This happens before base.OnLoad
            // runs.
            if (FittingController.SideForAFINeedsReinitialization != Side.None)
            {
                string pleaseReattach = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.AFIConcatenatedInstructionsKey);
                this.lblDescription.Text = pleaseReattach + "\n\n" + this.lblDescription.Text;
                LogIfReInit("FBCDlg OnLoad");
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Each subscription here is paired with a removal in OnClosed, so the manager holds no
            // handlers after the dialog closes.
            AFIManager.FeatureCommandCompleted += AFIManager_FeatureCommandCompleted;
            AFIManager.FeatureCommandInitiated += AFIManager_FeatureCommandInitiated;
            AFIManager.FeatureCommandProgress += AFIManager_FeatureCommandProgress;
            AFIManager.UnexpectedExceptionEaten += AFIManager_UnexpectedExceptionEaten;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // Veto the closed operation if the dialog is busy.
            if (!_IsOkayToClose)
            {
                // Cancelling here blocks both user and programmatic Close() calls while the flag
                // is false.
                e.Cancel = true;
            }
            else
            {
                LogIfReInit("FBCDlg _Closing");

                // Clearing the side makes later LogIfReInit calls silent and stops the next load
                // from adding the instructions again.
                FittingController.SideForAFINeedsReinitialization = Side.None;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            AFIManager.FeatureCommandCompleted -= AFIManager_FeatureCommandCompleted;
            AFIManager.FeatureCommandInitiated -= AFIManager_FeatureCommandInitiated;
            AFIManager.FeatureCommandProgress -= AFIManager_FeatureCommandProgress;
            AFIManager.UnexpectedExceptionEaten -= AFIManager_UnexpectedExceptionEaten;
        }

        /// <summary>
        /// Throws an InvalidCastException if the Controller is some other type.
        /// </summary>
        private InspireFittingController FittingController
        {
            get { return (InspireFittingController)Controller; }
        }

        private FittingModel FittingState
        {
            get { return FittingController.Model; }
        }

        private IFeatureCommandExecutor AFIManager
        {
            // Resolved again on every access, not cached.
            get { return FittingState.FittingDataManager.ActiveFeedbackInterceptManager; }
        }

        // Event Handlers
        private void OK_Click(object sender, EventArgs e)
        {
            // Uses the pending reinitialization side if there is one; otherwise it falls back to
            // the model's current side. For example, a pending side of None with a current side of
            // Left begins on Left.
            Side side = FittingController.SideForAFINeedsReinitialization;
            if (side == Side.None)
            {
                side = FittingState.CurrentSide;
            }

            LogIfReInit("FBCDlg Pre:BeginPerformFBCInit");
            AFIManager.Begin(side);
            LogIfReInit("FBCDlg Post:BeginPerformFBCInit");
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            // The user deposition will be handled when the canceled indication comes back to us
            _IsOkayToClose = true;

            // The wait animation is only visible between the initiated and completed events, so
            // its visibility shows whether a command is still running.
            if (pictureBoxWaitAnimation.Visible)
            {
                LogIfReInit("FBCDlg Pre:CancelPerformFBCInit");
                // The dialog is not closed here. The flag is already true, so the completed
                // handler closes the dialog when the cancellation comes back.
                AFIManager.Cancel();
                LogIfReInit("FBCDlg Post:CancelPerformFBCInit");
            }
            else
            {
                // To get here we declined to perform the FBA init.
                // Do not want to leave this dialog dangling with no controls to get it to close. Happens when calling
                // from Fitting when we saw unexpected loss of FBA1. If we were looking at Software Support tab and
                // had decided not to do an AFI init, that meant there were no controls left on this dialog to close.
                Close();

                LogIfReInit("FBCDlg Cancel_Click: dialog dismissed w/o starting AFI init");
            }
        }

        /// <summary>
        /// The FBCI operation is complete, the user has acknowledged it, req permission to close the dialog
        /// </summary>
        private void Close_Click(object sender, EventArgs e)
        {
            // Setting the flag first lets OnClosing accept this Close() call.
            _IsOkayToClose = true;
            Close();
        }

        private void AFIManager_FeatureCommandInitiated(object sender, System.EventArgs e)
        {
            this.lblDescription.Text = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.AFIInitInProgress2Key);
            this.btnExecute.Visible = false;
            // Centres the button on the form width. For a width of 540, Left becomes (540 - 85) /
            // 2 = 227.
            this.btnCancel.Left = (Width - this.btnCancel.Width) / 2;
            this.pictureBoxWaitAnimation.Left = ((Width - this.pictureBoxWaitAnimation.Width) / 2);
            this.pictureBoxWaitAnimation.Visible = true;
        }

        private void AFIManager_FeatureCommandProgress(object sender, FeatureCommandProgressArgs e)
        {
            // no progress update
        }

        private void AFIManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            // A Canceled status only adds a log line; the UI changes below apply whatever the
            // status is.
            if (e.FeatureCommandCompletedStatus == FeatureCommandCompletedStatus.Canceled)
            {
                LogIfReInit("FBCDlg Cancel_Click: cancel success");
            }

            btnCancel.Visible = false;
            this.pictureBoxWaitAnimation.Visible = false;
            this.btnClose.Left = (Width - this.btnClose.Width) / 2;
            this.btnClose.Visible = true;
            // The same completion text is shown for every completed status, including Canceled.
            this.lblDescription.Text = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.RestoreRealEarSuccessCompleteKey);

            // If the Close button has been clicked...
            if (_IsOkayToClose)
            {
                // ..we can close the window now
                Close();
            }
        }

        private void AFIManager_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
        {
            string err = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.AFIRedoMeasurementErrorKey);
            SimpleCustomWpfMessageBox.Show(err, Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.MessageBoxCaption_ErrorKey), MessageBoxButtons.OK, CustomMessageBoxIcon.Error, "", (ITopMostDialogOwner)null, false);
            // Only the flag changes; the controls stay as they were, and the next Close() is
            // allowed through.
            _IsOkayToClose = true;      // if unexpected exception...dialog dead-ends with no exit
        }

        private void LogIfReInit(string errorMsg)
        {
            // Logging happens only while a reinitialization side is pending. Once OnClosing resets
            // it to None, these calls write nothing.
            if (FittingController.SideForAFINeedsReinitialization != Side.None)
            {
                // If we're here, then we're re-initializing AFI.  So this call is used to track down a bug
                BasicLogManager.GetLogger(this.GetType()).Info(errorMsg + " - side = " +
                    FittingController.SideForAFINeedsReinitialization.ToString());
            }
        }
        #endregion Methods
    }
}
