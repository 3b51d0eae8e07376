/*
 * A small form that uses a timer set up in the designer to poll real-time latency figures every
 * 500 ms and show them as text formatted in the current culture.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    public partial class RealTimeDiagnostics : Form
    {
        public RealTimeDiagnostics()
        {
            InitializeComponent();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            FittingModel fittingModel = CurrentViewManager.Instance.BoundFittingState;
            // When no fitting is bound to the current view, the labels keep their last text, which
            // is blank until the first bound tick.
            if (fittingModel != null)
            {
                Zenrovio.Inspire.Framework.FittingLogicCore.RealTime.RealTimeManager realTimeManager = fittingModel.FittingDataManager.RealTimeManager;

                commLatencyValue.Text = realTimeManager.CommThreadRTDDelay.ToString(CultureInfo.CurrentCulture);
                uiLatencyValue.Text = realTimeManager.UIThreadRTDDelay.ToString(CultureInfo.CurrentCulture);
                animationLatencyValue.Text = AnimationCoordinator.AnimationDelay.ToString(CultureInfo.CurrentCulture);
            }
        }

    }
}
