/*
 * Gives the fitting views an acoustic-options service built on the injected fitting controller.
 * The constructor builds two change mediators over the same fitting data manager. Callers choose
 * one by calling the overload with or without a view model, and that overload initializes the
 * chosen mediator for a side. Dispose releases both mediators whether or not either was
 * initialized. The screen check reads the controller's current view type on each access, so its
 * answer follows whichever view is active at that moment.
 */
using System;
using System.ComponentModel.Composition;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AcousticOptions;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.AcousticPlumbing;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Main.FittingViewsServices
{
    [Export(typeof(IAcousticOptionsService))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AcousticOptionsService : IAcousticOptionsService, IDisposable
    {
        /// <summary>
        /// Mediator that the side-only listening overload initializes.
        /// </summary>
        private readonly AcousticPlumbingItemChangingMediator _ChangeMediator;
        /// <summary>
        /// Mediator that the overload taking a view model initializes.
        /// </summary>
        private readonly AcousticOptionChangingMediator _NewChangeMediator;
        private FittingController _fittingController;

        [ImportingConstructor]
        public AcousticOptionsService(InspireFittingController fittingController)
        {
            _ChangeMediator = new AcousticPlumbingItemChangingMediator(fittingController.Model.FittingDataManager);
            _NewChangeMediator = new AcousticOptionChangingMediator(fittingController.Model.FittingDataManager);
            _fittingController = fittingController;
        }

        public void Dispose()
        {
            _ChangeMediator.Dispose();
            _NewChangeMediator.Dispose();
        }

        public void ListenForAcousticPlumbingChange(Side side, AcousticOptionsViewModel vm)
        {
            _NewChangeMediator.Initialize(side, vm);
        }

        public void ListenForAcousticPlumbingChange(Side side)
        {
            _ChangeMediator.Initialize(side);
        }

        /// <summary>
        /// Reading this property has a side effect: on the dispensing fitting screens it
        /// shows a blocking message box before returning false.
        /// </summary>
        public bool ScreenSupportsAcousticOptions
        {
            get
            {
                // Manual fitting and every view type not listed here are allowed. Only the two
                // dispenser fitting screens are refused, and they return false once the message
                // box has been shown.
                switch (_fittingController.CurrentView.ViewType)
                {
                    case FittingViewType.ManualFittingView:
                        return true;
                    case FittingViewType.TeenFittingScreenDispenser:
                    case FittingViewType.AdultFittingScreenDispenser:
                        SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.SharedMessageAcousticPlumbingRequiresFineTuneOrManual),
                                      "", System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Question, "AcousticOptionsNotAllowedDialog");
                        return false;
                    default:
                        return true;
                }
            }
        }
    }
}
