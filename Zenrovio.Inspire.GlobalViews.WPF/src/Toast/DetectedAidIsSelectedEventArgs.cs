/*
 * Event arguments carrying one flag, ShowDialog, fixed at construction because its setter is
 * private.
 */
using System;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public class DetectedAidIsSelectedEventArgs : EventArgs
    {
        public DetectedAidIsSelectedEventArgs(bool showDialog)
        {
            ShowDialog = showDialog;
        }

        public bool ShowDialog { get; private set; }
    }
}
