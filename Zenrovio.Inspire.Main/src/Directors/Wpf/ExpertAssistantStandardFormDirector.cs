using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Hia.Fitting.ExpertAssistant;
using Zenrovio.Inspire.FittingViews.WPF.ExpertAssistant;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Director for the Expert Assistant Standard form.
    /// This is the dialog that is used when Expert Assistant is
    /// being used in Inspire 2.6 and Accessibility or newer.
    /// </summary>
    internal class ExpertAssistantStandardFormDirector : ExpertAssistantFormDirectorBase
    {
        /// <summary>
        /// Sets up the ExpertAssistantStandardFormDirector.
        /// </summary>
        public ExpertAssistantStandardFormDirector(InspireFittingController controller)
            : base(controller)
        {
        }

        /// <summary>
        /// This is the abstract method that creates the bottom-of-dialog content.
        /// </summary>
        protected override FrameworkElement CreateLowerContent()
        {
            // The view is created lazily and then reused, so the same view instance serves every
            // later call.
            if (this._view == null)
                this._view = new ExpertAssistantStandardView();

            return this._view;
        }

        /// <summary>
        /// Creates the view model of the control.
        /// </summary>
        protected override object CreateViewModel(System.IServiceProvider serviceProvider)
        {
            // Each call builds a new child container that receives the shared expert-assistant
            // manager and the active feedback executor, so they can be imported by the view model.
            var container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
            AttributedModelServices.ComposeExportedValue<ExpertAssistantManager>(container, GlobalFittingData.Instance.ExpertAssistantMgr);
            // The executor is taken from the currently bound fitting state at creation time, not
            // when the view model is later used.
            AttributedModelServices.ComposeExportedValue<IFeatureCommandExecutor>(container, CurrentViewManager.Instance.BoundFittingState.FittingDataManager.ActiveFeedbackInterceptManager);
            return container.GetExportedValue<ExpertAssistantStandardViewModel>();
        }

        /// <summary>
        /// Overrides base show to increment incompatible window count.
        /// </summary>
        public override void Show()
        {
            // The count is changed only for the legacy graph decorator, and Hide tests the same
            // condition, so the increments and decrements stay balanced.
            if (_MainGraphDecorator is LegacyMainGraphDecorator)
            {
                CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();
            }
            base.Show();
        }

        /// <summary>
        /// Overrides base hide to decrement incompatible window count.
        /// </summary>
        public override void Hide()
        {
            // This check must match the one in Show, or the incompatible window count drifts.
            if (_MainGraphDecorator is LegacyMainGraphDecorator)
            {
                CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();
            }
            base.Hide();
        }
    }
}
