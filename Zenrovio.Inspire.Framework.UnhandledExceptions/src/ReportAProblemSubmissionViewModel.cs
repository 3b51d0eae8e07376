/*
 * Read-only row for the previous-submissions table, wrapping one submission model. Date and Time
 * convert the stored UTC timestamp to local time on each read and format it with the current
 * culture's short patterns.
 */
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    public class ReportAProblemSubmissionViewModel : PropertyChangedViewModel
    {
        private readonly ReportAProblemSubmissionModel _model;

        public ReportAProblemSubmissionViewModel(ReportAProblemSubmissionModel model)
        {
            _model = model;
        }

        public string RetrievalCode => _model.RetrievalCode;

        public string Date => _model.SubmissionTimestampUtc.ToLocalTime().ToShortDateString();

        public string Time => _model.SubmissionTimestampUtc.ToLocalTime().ToShortTimeString();

        public string Description => _model.Description;
    }
}
