/*
 * Groups the left, right and binaural adjustment view models that AdjustmentBinding copies into
 * the up/down controls, together with an active adjustment. Dispose releases each of the left,
 * right and binaural adjustments that implements IDisposable. ActiveAdjustment is not disposed
 * here.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.Controls.General.WPF 
{
    public class UpDownBinauralAdjustmentViewModel: System.ComponentModel.INotifyPropertyChanged,IDisposable
    {
        public IUpDownAdjustmentViewModel LeftAdjustment { get; set; }
        public IUpDownAdjustmentViewModel RightAdjustment { get; set; }
        public IUpDownAdjustmentViewModel BinauralAdjustment { get; set; }
        public IUpDownAdjustmentViewModel ActiveAdjustment { get; set; }

        #region IDisposable Members

        /// <summary>
        /// Null adjustments and adjustments that do not implement IDisposable fail the is test and
        /// are skipped, so calling Dispose with any side unset is harmless.
        /// </summary>
        public void Dispose()
        {
            if (LeftAdjustment is IDisposable)
            {
                ((IDisposable)LeftAdjustment).Dispose();
            }
            if (RightAdjustment is IDisposable)
            {
                ((IDisposable)RightAdjustment).Dispose();
            }
            if (BinauralAdjustment is IDisposable)
            {
                ((IDisposable)BinauralAdjustment).Dispose();
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

    }
}
