/*
 * Models one question answered through two independent boolean flags. Each accepted change is
 * announced through both a property-change notification and the AnswerChanged event.
 */
using System;
using Zenrovio.Hia.Audiology;


namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools.FallManagement
{
    public class YesOrNoQuestion : NotifyPropertyChanged
    {
        private bool _answerIsNo;
        private bool _answerIsYes;
        /// <summary>
        /// True only while a property-change notification is being raised; assignments to either
        /// answer during that window are ignored.
        /// </summary>
        private bool _isUpdating;

        public YesOrNoQuestion(string questionText)
        {
            this.QuestionText = questionText;
        }

        public string QuestionText { get; }

        public bool AnswerIsYes
        {
            get
            {
                return _answerIsYes;
            }
            set
            {
                if (!_isUpdating)
                {
                    _answerIsYes = value;
                    _isUpdating = true;
                    RaisePropertyChanged(nameof(AnswerIsYes));
                    _isUpdating = false;
                    // Raised after the guard is released, for every accepted assignment, even when
                    // the value did not change.
                    AnswerChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public bool AnswerIsNo
        {
            get
            {
                return _answerIsNo;
            }
            set
            {
                if (!_isUpdating)
                {
                    _answerIsNo = value;
                    _isUpdating = true;
                    RaisePropertyChanged(nameof(AnswerIsNo));
                    _isUpdating = false;
                    AnswerChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public bool HasQuestionBeenAnswered
        {
            // Answered means at least one flag is set; both false means unanswered.
            get { return _answerIsNo || _answerIsYes; }
        }

        public EventHandler AnswerChanged;

    }
}
