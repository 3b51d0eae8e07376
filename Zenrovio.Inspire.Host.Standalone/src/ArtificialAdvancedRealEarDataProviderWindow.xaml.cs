/*
 * Makes a mock advanced real-ear command executor the global executor in FittingDataManager while
 * this window is open, and clears that registration when the window closes. When the executor
 * raises FeatureCommandInitiated, the handler queues work on the UI dispatcher that completes the
 * command. The per-side result is read from two combo boxes. Two check boxes add or remove sides
 * from the executor's supported-side collection. The executor is created on first access, so
 * whichever member touches it first builds it and subscribes the handler, and this happens only
 * once.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Host.Standalone
{
    /// <summary>
    /// Interaction logic for ArtificialAdvancedRealEarDataProviderWindow.xaml
    /// </summary>
    public partial class ArtificialAdvancedRealEarDataProviderWindow : Window
    {
        /// <summary>
        /// Backing field for AREExecutor. It stays null until that getter runs for the first time.
        /// </summary>
        private MockAdvancedRealEarExecutor _AREExecutor;

        public ArtificialAdvancedRealEarDataProviderWindow()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Reading AREExecutor here creates the executor if nothing has created it yet.
            FittingDataManager.AdvancedRealEarCommandExecutor = AREExecutor;
        }

        protected override void OnClosed(EventArgs e)
        {
            // The registration is cleared before base.OnClosed, so FittingDataManager stops
            // routing commands to an executor whose window is gone.
            FittingDataManager.AdvancedRealEarCommandExecutor = null;
            base.OnClosed(e);
        }

        private MockAdvancedRealEarExecutor AREExecutor
        {
            get
            {
                if (this._AREExecutor == null)
                {
                    // The executor receives GetInstrument as a delegate, so it looks up the
                    // current model's instrument for a side each time it needs one.
                    this._AREExecutor = new MockAdvancedRealEarExecutor(GetInstrument);
                    this._AREExecutor.FeatureCommandInitiated += AREExecutor_FeatureCommandInitiated;
                }
                return this._AREExecutor;
            }
        }

        private FittingInstrument GetInstrument(Side side)
        {
            return Model.FittingDataManager.GetInstrument(side);
        }

        private void AREExecutor_FeatureCommandInitiated(object sender, SideEventArgs e)
        {
            // BeginInvoke queues the completion on the window's dispatcher, where the combo boxes
            // can be read. It also means the event raiser returns before CompleteCommand runs.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                AREExecutor.CompleteCommand
                    (
                    AREExecutor.CommandSupportedSide.Side,
                    GetStatusAndGenCurvesForSuccess(Hia.Audiology.Side.Left),
                    GetStatusAndGenCurvesForSuccess(Hia.Audiology.Side.Right)
                    );
            }));
        }


        private void chkRightSupported_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate (null) state counts as unchecked
            // and removes the side.
            if (chkRightSupported.IsChecked.HasValue && chkRightSupported.IsChecked.Value)
            {
                AREExecutor.CommandSupportedSide.Add(Hia.Audiology.Side.Right);
            }
            else
            {
                AREExecutor.CommandSupportedSide.Remove(Hia.Audiology.Side.Right);
            }
        }

        private void chkLeftSupported_Checked(object sender, RoutedEventArgs e)
        {
            if (chkLeftSupported.IsChecked.HasValue && chkLeftSupported.IsChecked.Value)
            {
                AREExecutor.CommandSupportedSide.Add(Hia.Audiology.Side.Left);
            }
            else
            {
                AREExecutor.CommandSupportedSide.Remove(Hia.Audiology.Side.Left);
            }
        }

        private FittingModel Model => AppController.Instance.SessionController.FittingController.Model;

        /// <summary>
        /// Maps the text of the combo box's current item to a status. For example, "Failed" gives
        /// Failed, and any text outside the three cases, including an empty selection, gives None.
        /// </summary>
        private FeatureCommandCompletedStatus GetStatusAndGenCurvesForSuccess(Hia.Audiology.Side side)
        {
            switch (GetComboBox(side).SelectionBoxItem.ToString())
            {
                case "Success": return FeatureCommandCompletedStatus.Successful;
                case "Failed": return FeatureCommandCompletedStatus.Failed;
                case "Canceled": return FeatureCommandCompletedStatus.Canceled;
                default: return FeatureCommandCompletedStatus.None;
            }
        }

        /// <summary>
        /// Any side other than Right selects the left combo box.
        /// </summary>
        private ComboBox GetComboBox(Hia.Audiology.Side side) =>
            side == Hia.Audiology.Side.Right ? cboRightCommandStatus : cboLeftCommandStatus;

        private Curve GetOffsetCurve(Curve curve, int dbOffset)
        {
            // SubtractCurve runs on a clone, not on the curve the caller passed in.
            var curveToOffset = (Curve)curve.Clone();
            return curveToOffset.SubtractCurve(dbOffset);
        }

        /// <summary>
        /// Parses with the current culture. Any exception returns the fallback, such as a format
        /// error for "abc" or an overflow for "99999999999".
        /// </summary>
        private int GetTextBoxValue(TextBox textbox, int defaultOnException)
        {
            try
            {
                return Convert.ToInt32(textbox.Text, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                return defaultOnException;
            }
        }
    }
}
