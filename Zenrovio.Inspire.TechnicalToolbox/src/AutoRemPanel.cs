/*
 * Embeds a WPF toolbox view in a WinForms panel that fills its parent. On load it gathers, for
 * each side, the instrument model and the fitting instrument from that side's data manager,
 * substituting null wherever the side's context is not valid. It then passes all four values,
 * right before left, together with the view's own graph, to the data context it sets on the view.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public partial class AutoRemPanel : UserControl
    {
        FittingModel _Fitting;

        public AutoRemPanel(FittingModel fittingModel)
        {
            this._Fitting = fittingModel;
            InitializeComponent();
            this.Dock = DockStyle.Fill;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            PopulatePage();
        }

        private void PopulatePage()
        {
            ElementHost autoRemElementHost = new ElementHost();
            AutoRemTechToolBoxView autoRemView = new AutoRemTechToolBoxView();
            var rightModel = _Fitting.RightContext.IsValidContext ? _Fitting.RightContext.Instrument.Model : null;
            var leftModel = _Fitting.LeftContext.IsValidContext ? _Fitting.LeftContext.Instrument.Model : null;
            // Each context's data manager is asked for the instrument of its own side, so the
            // right and left values never cross.
            var rightFittingInstrument = _Fitting.RightContext.IsValidContext ? _Fitting.RightContext.FittingDataManager.GetInstrument(Hia.Audiology.Side.Right) : null;
            var leftFittingInstrument = _Fitting.LeftContext.IsValidContext ? _Fitting.LeftContext.FittingDataManager.GetInstrument(Hia.Audiology.Side.Left) : null;
            AutoRemTechToolBoxDataContext autoRemTechToolBoxDataContext = new AutoRemTechToolBoxDataContext(rightModel, leftModel, rightFittingInstrument, leftFittingInstrument, autoRemView.Graph);
            autoRemView.DataContext = autoRemTechToolBoxDataContext;
            // NaN leaves WPF sizing automatic, so the view fills the docked ElementHost.
            autoRemView.Height = double.NaN;
            autoRemView.Width = double.NaN;
            autoRemElementHost.Child = autoRemView;
            autoRemElementHost.Dock = DockStyle.Fill;
            this.Controls.Add(autoRemElementHost);
        }
    }
}
