/*
 * Supplies fixed sample data for binding: a left list and a right list, each with four
 * DisplayMatrix entries showing the same strings, all enabled and only the first selected.
 * DisplayMatrix raises PropertyChanged for IsSelected alone, so bound views see later changes to
 * selection but not to DisplayString, FullString, Gain or IsEnabled.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Zenrovio.Inspire.FittingViews.WPF.ReceiverChange
{
    public class DisplayMatrix : INotifyPropertyChanged
    {
        private bool _IsSelected;

        public string DisplayString { get; set; }
        public string FullString { get; set; }

        public int Gain { get; set; }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                // The guard keeps redundant sets silent: setting IsSelected to true on an entry
                // that is already selected raises no event.
                if (value != _IsSelected)
                {
                    _IsSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsEnabled { get; set; }

        private void OnPropertyChanged(string propertyName)
        {
            // The null check covers the case where nothing has subscribed, in which the event
            // field is null.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class DesignReceiverChangeViewModel
    {
        public DesignReceiverChangeViewModel()
        {
            // FullString and Gain are not set, so every entry keeps null and 0.
            RightMatrix = new List<DisplayMatrix>()
            {
                new DisplayMatrix()
                {
                    DisplayString = "110/40",
                    IsSelected = true,
                    IsEnabled = true
                },
                new DisplayMatrix()
                {
                    DisplayString = "115/50",
                    IsSelected = false,
                    IsEnabled = true
                },
                       new DisplayMatrix()
                {
                    DisplayString = "123/60",
                    IsSelected = false,
                    IsEnabled = true
                },
                           new DisplayMatrix()
                {
                    DisplayString = "131/71",
                    IsSelected = false,
                    IsEnabled = true
                },
            };
            // The left entries are separate instances from the right ones, so selecting an entry
            // in one list does not change the other list.
            LeftMatrix = new List<DisplayMatrix>()
            {
                new DisplayMatrix()
                {
                    DisplayString = "110/40",
                    IsSelected = true,
                    IsEnabled = true
                },
                new DisplayMatrix()
                {
                    DisplayString = "115/50",
                    IsSelected = false,
                    IsEnabled = true
                },
                       new DisplayMatrix()
                {
                    DisplayString = "123/60",
                    IsSelected = false,
                    IsEnabled = true
                },
                           new DisplayMatrix()
                {
                    DisplayString = "131/71",
                    IsSelected = false,
                    IsEnabled = true
                },
            };
        }


        /// <summary>
        /// These setters raise no notification, so a list swapped in after binding is not picked up
        /// by the view.
        /// </summary>
        public List<DisplayMatrix> RightMatrix { get; set; }
        public List<DisplayMatrix> LeftMatrix { get; set; }
    }
}
