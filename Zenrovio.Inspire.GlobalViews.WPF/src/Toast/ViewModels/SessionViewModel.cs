using System;
using System.Collections.ObjectModel;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels
{
    /// <summary>
    /// One day's group of retrieved sessions: its date, its header text, the actions of that day and
    /// the sides those actions cover.
    /// </summary>
    public class SessionViewModel
    {
        public DateTime Date { get; set; }

        public string Description { get; set; }

        public ObservableCollection<ActionViewModel> Actions { get; set; }

        public Side Side { get; set; }
    }
}
