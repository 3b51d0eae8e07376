/*
 * Embeds a WPF toolbox view in a WinForms panel that fills its parent. When the control loads, it
 * reads each side's instrument model from the fitting, using null for a side whose context is not
 * valid. It then hands both models, right first, together with the view's own graph, to the data
 * context it sets on the view.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public partial class AREPanel : UserControl
    {
        FittingModel _Fitting;

        public AREPanel(FittingModel fittingModel)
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
            ElementHost areElementHost = new ElementHost();
            ARETechToolboxView areView = new ARETechToolboxView();
            // A side without a valid context yields null instead of touching its Instrument, so
            // the data context must accept a missing side.
            var rightModel = _Fitting.RightContext.IsValidContext ? _Fitting.RightContext.Instrument.Model : null;
            var leftModel = _Fitting.LeftContext.IsValidContext ? _Fitting.LeftContext.Instrument.Model : null;
            ARETechToolBoxDataContext areTechToolBoxDataContext = new ARETechToolBoxDataContext(rightModel, leftModel, areView.Graph);
            areView.DataContext = areTechToolBoxDataContext;
            // NaN switches the view to WPF automatic sizing, so it stretches with the docked host
            // instead of keeping a fixed size.
            areView.Height = double.NaN;
            areView.Width = double.NaN;
            areElementHost.Child = areView;
            areElementHost.Dock = DockStyle.Fill;
            this.Controls.Add(areElementHost);
        }
    }
}
