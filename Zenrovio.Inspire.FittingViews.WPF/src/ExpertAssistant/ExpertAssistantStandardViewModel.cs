/*
 * Drives the standard expert-assistant mode, which steps through one complaint by way of a list of
 * responses. The constructor fills the list with two placeholder responses. Manager response
 * events then rebuild the list from the manager's responses, in reverse order. Begin-complaint
 * availability comes straight from the manager and is re-announced when the manager reports a
 * change or the side changes. Handlers are attached in SetActive and detached in SetInactive,
 * around the base class's own activation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.ExpertAssistant;
using Zenrovio.Shared.Controls.WPF;
using IFeatureCommandExecutor = Zenrovio.Inspire.Framework.FittingLogicCore.IFeatureCommandExecutor;

namespace Zenrovio.Inspire.FittingViews.WPF.ExpertAssistant
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExpertAssistantStandardViewModel : ExpertAssistantViewModel
    {
        #region Local fields

        private ICommand _beginComplaintCommand;
        /// <summary>
        /// Replaced with a new instance rather than changed in place, so a change of Responses must
        /// be raised by hand.
        /// </summary>
        private ObservableCollection<ResponseViewModelBase> _responses;
        #endregion

        #region Commands

        /// <summary>
        /// Created on first use and then reused, so bindings always get the same command object.
        /// </summary>
        public ICommand BeginComplaintCommand => _beginComplaintCommand ?? (_beginComplaintCommand = new DelegateCommand(parameter => BeginComplaint()));

        #endregion

        #region Properties

        protected override ExpertAssistantMode Mode => ExpertAssistantMode.Standard;

        public bool CanBeginComplaint => _expertAssistant.BeginComplaintEnabled;

        public IEnumerable<ResponseViewModelBase> Responses => _responses;
        #endregion

        #region Constructors

        [ImportingConstructor]
        public ExpertAssistantStandardViewModel(IFittingViewModelContext context, ExpertAssistantManager expertAssistant,
            IUndoService undoService, IMediaPlayerService mediaPlayerService, IFeatureCommandExecutor activeFeedbackInterceptManager,
            IAlertPostMemoryCopy postMemoryCopyAlerter, INavigateToFeedbackCanceller feedbackCancellerNavigator)
            : base(context, expertAssistant, undoService, mediaPlayerService, activeFeedbackInterceptManager, postMemoryCopyAlerter, feedbackCancellerNavigator)
        {
            // Range(1, 2) gives ids 1 and 2, which look up the keys PC_EXPERTRESPONSE_1 and
            // PC_EXPERTRESPONSE_2. After Reverse, id 2 comes first.
            _responses = new ObservableCollection<ResponseViewModelBase>(Enumerable.Range(1, 2)
                .Select(id => new DummyResponseViewModel(
                    id, PCTranslator.GetString(string.Format(CultureInfo.InvariantCulture, "PC_EXPERTRESPONSE_{0}", id))))
                .Reverse());
        }
        #endregion

        #region Command methods

        private void BeginComplaint()
        {
            // The tracked entry is the selected complaint's ID followed by " - Begin", formatted
            // invariantly so it reads the same on every locale.
            TrackData.ExpertAssistantStandardBegin(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} - Begin", SelectedComplaint.ID));
            _expertAssistant.BeginComplaint();
        }

        #endregion

        #region ExpertAssistantManger event handling

        private void ExpertAssistant_ResponsesChanged(object sender, EventArgs e)
        {
            CalculateResponses();
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// With no manager responses the current collection is kept, whether placeholders or
        /// earlier responses, and each item is only disabled. Otherwise a new reversed collection
        /// replaces it: responses A, B, C are shown as C, B, A.
        /// </summary>
        private void CalculateResponses()
        {
            // when there are no responses, mark all existing view models as disabled
            // it is assumed these will be unattached from ui when there are no responses
            // any subscribed ui elements will unsubscribe and garbage collection will handle the rest
            if (_expertAssistant.Responses.Count == 0)
            {
                foreach (var response in Responses)
                {
                    response.Disable();
                }
            }
            else
            {
                // create the response view models
                _responses = new ObservableCollection<ResponseViewModelBase>(_expertAssistant.Responses.Cast<Hia.Fitting.ExpertAssistant.Response>()
                    .Select(response => new ResponseViewModel(response, _expertAssistant))
                    .Reverse());
                RaisePropertyChanged(() => Responses);
            }
        }

        private void ExpertAssistant_BeginComplaintEnabledChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => CanBeginComplaint);
        }
        #endregion

        #region Overridden methods

        /// <summary>
        /// Runs after the base handling so that responses and enablement are read from the manager
        /// for the new side.
        /// </summary>
        protected override void HandleSideChanged()
        {
            base.HandleSideChanged();
            CalculateResponses();
            RaisePropertyChanged(() => CanBeginComplaint);
        }

        /// <summary>
        /// Handlers are attached before base activation and detached after base deactivation, so
        /// they cover the whole active period of the base.
        /// </summary>
        protected override void SetActive()
        {
            _expertAssistant.ResponsesChanged += ExpertAssistant_ResponsesChanged;
            _expertAssistant.BeginComplaintEnabledChanged += ExpertAssistant_BeginComplaintEnabledChanged;   
            base.SetActive();
        }

        protected override void SetInactive()
        {
            base.SetInactive();
            _expertAssistant.ResponsesChanged -= ExpertAssistant_ResponsesChanged;
            _expertAssistant.BeginComplaintEnabledChanged -= ExpertAssistant_BeginComplaintEnabledChanged;
        }
        #endregion
    }
}
