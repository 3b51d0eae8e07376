/*
 * Dialog contract: ShowDialog returns an untyped result, plus a close call and a ContentRendered
 * event.
 */
using System;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public interface IWPFDialog
    {
        object ShowDialog();
        void PerformClose();
        event EventHandler ContentRendered;
    }
}
