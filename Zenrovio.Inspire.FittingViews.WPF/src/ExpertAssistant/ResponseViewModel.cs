/*
 * Wraps one Expert Assistant response for binding, exposing its ID, its text and a command that
 * runs it. The constructor rejects null arguments and starts the item enabled. Running the command
 * first records a tracking entry and then hands the response to the manager.
 */
using System;
using System.Globalization;
using System.Windows.Input;

using Zenrovio.DataTracking;
using Zenrovio.Hia.Fitting.ExpertAssistant;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.ExpertAssistant
{
    public class ResponseViewModel : ResponseViewModelBase
    {
        public override int ID
        {
            get { return this._response.ID; }
        }

        public override string Text
        {
            get { return this._response.Text; }
        }

        public override ICommand ExecuteResponseCommand
        {
            get { return this._executeResponseCommand; }
        }

        private readonly Response _response;
        private readonly ExpertAssistantManager _expertAssistant;
        private readonly ICommand _executeResponseCommand;

        public ResponseViewModel(Response response, ExpertAssistantManager expertAssistant)
            : base(true)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }

            if (expertAssistant == null)
            {
                throw new ArgumentNullException("expertAssistant");
            }

            this._response = response;
            this._expertAssistant = expertAssistant;

            this._executeResponseCommand = new DelegateCommand(parameter => this.ExecuteResponse());
        }

        /// <summary>
        /// The tracking string joins the selected complaint ID, the action ID of the last history
        /// entry and this response ID, for example "12 - 4 - 2", in invariant culture. It expects a
        /// selected complaint and a non-empty history list.
        /// </summary>
        private void ExecuteResponse()
        {
            TrackData.ExpertAssistantStandardResponse(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} - {1} - {2}",
                    this._expertAssistant.SelectedComplaint.ID,
                    this._expertAssistant.HistoryList[this._expertAssistant.HistoryList.Count - 1].ActionID,
                    this._response.ID));

            this._expertAssistant.ExecuteResponse(this._response);
        }
    }
}
