/*
 * Dialog view model for resetting the data log. The view binds the side check boxes and the
 * warning text, and the OK and Cancel commands record a DialogResult and then call the close
 * callback supplied by the owner. After the dialog closes, the owner reads DialogResult and
 * GetClearSide to learn which sides to clear.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.RemoteProgrammer.SoundPoint;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class ResetDataLogViewModel
    {
        private readonly Action close;
        private DelegateCommand okCommand;
        private DelegateCommand cancelCommand;

        public ResetDataLogViewModel(Action close)
        {
            this.close = close;
            // Defaults to Cancel, so a dialog closed without either command counts as cancelled.
            this.DialogResult = DialogResult.Cancel;
        }

        public Boolean RightSideEnabled { get; set; }
        public Boolean LeftSideEnabled { get; set; }

        public Boolean RightSideAvailable { get; set; }
        public Boolean LeftSideAvailable { get; set; }

        public String ResetDataLogWarningText { get; set; }

        public DialogResult DialogResult { get; set; }

        public Side GetClearSide()
        {
            // Each enabled side is added to the helper, and the helper's combined Side is
            // returned.
            var sideHelper = new SideHelper();
            if (this.RightSideEnabled)
            {
                sideHelper.Add(Side.Right);
            }
            if (this.LeftSideEnabled)
            {
                sideHelper.Add(Side.Left);
            }

            return sideHelper.Side;
        }

        public DelegateCommand OkCommand
        {
            get
            {
                // Created on first access and cached, so bindings always get the same command
                // instance.
                return this.okCommand ?? (this.okCommand = new DelegateCommand(obj =>
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }));
            }
        }

        public DelegateCommand CancelCommand
        {
            get
            {
                return this.cancelCommand ?? (this.cancelCommand = new DelegateCommand(obj =>
                {
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                }));
            }
        }

        private void Close()
        {
            // The callback is optional; without one, the commands only set DialogResult.
            if (this.close != null)
            {
                this.close();
            }
        }
    }
}
