/*
 * Holds a list of yes/no questions and exposes an advice string that a supplied function derives
 * from them. Every answer change on any question raises a change notice for SuggestionText, so
 * bound views re-read it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools.FallManagement
{
    public class QuestionnaireViewModel : NotifyPropertyChanged
    {
        private readonly Func<IEnumerable<YesOrNoQuestion>, string> _getSuggestionText;

        public QuestionnaireViewModel(string headerText, IEnumerable<string> questions, Func<IEnumerable<YesOrNoQuestion>, string> getSuggestionText)
        {
            HeaderText = headerText;
            _getSuggestionText = getSuggestionText;
            QuestionList = new ObservableCollection<YesOrNoQuestion>();

            foreach (var question in questions)
            {
                QuestionList.Add(new YesOrNoQuestion(question));
            }

            foreach (var question in QuestionList)
            {
                question.AnswerChanged += (sender, args) => RaisePropertyChanged(nameof(SuggestionText));
            }
        }

        public string HeaderText { get; }

        /// <summary>
        /// Recomputed on every read from the live list; nothing is cached.
        /// </summary>
        public string SuggestionText { get { return _getSuggestionText(QuestionList); } }

        public ObservableCollection<YesOrNoQuestion> QuestionList { get; }

        public void ClearResponses()
        {
            foreach (var question in QuestionList)
            {
                // Each assignment raises AnswerChanged, so clearing three questions sends six
                // SuggestionText notices.
                question.AnswerIsNo = false;
                question.AnswerIsYes = false;
            }
        }

    }
}
