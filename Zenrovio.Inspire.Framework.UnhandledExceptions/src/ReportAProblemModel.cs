/*
 * Holds the contact details entered for a problem report and the previous submissions, listed
 * newest first.
 */
using System.Collections.Generic;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    public class ReportAProblemModel
    {
        private List<ReportAProblemSubmissionModel> _submissions = new List<ReportAProblemSubmissionModel>();

        public string ContactName { get; set; }
        public string ContactEmailOrPhoneNumber { get; set; }
        public string AccountNumber { get; set; }
        public IReadOnlyList<ReportAProblemSubmissionModel> Submissions => _submissions;

        public void Add(ReportAProblemSubmissionModel submission)
        {
            // A submission already in the list, by its type's equality, is ignored; new ones go to
            // the front, so the list stays newest first.
            if (!_submissions.Contains(submission))
            {
                _submissions.Insert(0, submission);
            }
        }
    }
}
