/*
 * Exposes the fitting model's RMS display flag and its change notification through the
 * IShowingRMSValue contract. Handlers added or removed here are attached directly to the model's
 * own event, so the model holds them. The flag is read from the model on every access.
 */
using System;
using System.ComponentModel.Composition;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;

namespace Zenrovio.Inspire.Main.FittingViewsServices
{
    [Export(typeof(IShowingRMSValue))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FittingModelShowingRMSValue : IShowingRMSValue
    {
        private FittingModel _FittingModel;

        [ImportingConstructor]
        public FittingModelShowingRMSValue(InspireFittingController fittingController)
        {
            _FittingModel = fittingController.Model;
        }

        public event EventHandler ShowingRMSValueChanged
        {
            add { _FittingModel.ShowRMSValueChanged += value; }
            remove { _FittingModel.ShowRMSValueChanged -= value; }
        }

        public bool ShowingRMSValue
        {
            get { return _FittingModel.ShowRMSValue; }
        }
    }
}
