/*
 * View model for one environment entry that may have child entries. It raises PropertyChanged for
 * changes to name, checked, enabled and both highlight flags. Assigning Children wraps them in a
 * new SingleSelectionMediator. When that mediator reports a selection, the entry checks itself,
 * and a Normal Offset entry also takes the checked child's name. SelectCommand checks the entry
 * directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
    public class EnvAdjustmentViewModel : INotifyPropertyChanged
    {
        string _Name;
        bool _IsChecked;
        bool _IsEnabled;
        IEnumerable<EnvAdjustmentViewModel> _Children;
        bool _IsHighlightedArtificially;
        bool _IsHighlighted;
        /// <summary>
        /// Set once the entry is recognised as a Normal Offset. It keeps that role after Name has
        /// been replaced by a child's name that no longer contains the phrase.
        /// </summary>
        bool _IsNormalOffset;

        public EnvAdjustmentViewModel()
        {
            IsEnabled = true;
            SelectCommand = new DelegateCommand(ExecuteSelectCommand);
        }
        
        void ExecuteSelectCommand(object obj)
        {
            IsChecked = true;
        }

        public SingleSelectionMediator ChildrenSingleSelectionMediator { get; private set; }

        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// Unlike the other setters, this one notifies on every assignment, even when the value is
        /// unchanged. Setting true again therefore still reaches listeners such as the binaural
        /// mediator.
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set 
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set 
            {
                if (_IsEnabled != value)
                {
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// Each assignment builds a new mediator over the new children and subscribes to its
        /// selection event.
        /// </summary>
        public IEnumerable<EnvAdjustmentViewModel> Children
        {
            get { return _Children; }
            set
            {
                _Children = value;
                ChildrenSingleSelectionMediator = new SingleSelectionMediator(_Children);
                ChildrenSingleSelectionMediator.MediatedObjectSelected += ChildrenSingleSelectionMediator_MediatedObjectSelected;
            }
        }
        void ChildrenSingleSelectionMediator_MediatedObjectSelected(object sender, SingleSelectionMediator.MediatedObjectSelectedEventArgs e)
        {
            // Example: an entry named "Normal Offset" whose child "Soft" is selected renames
            // itself "Soft" and sets the flag, so later selections still rename it. First throws
            // if no child is checked.
            if ((_IsNormalOffset || Name.Contains("Normal Offset")) && Children != null)
            {
                _IsNormalOffset = true;
                Name = Children.Where(o => o.IsChecked).First().Name;
            }

            IsChecked = true;
        }
        public ICommand SelectCommand { get; private set; }
        /// <summary>
        /// Written by the binaural mediator from the other side's IsHighlighted, and kept apart
        /// from this entry's own IsHighlighted.
        /// </summary>
        public bool IsHighlightedArtificially 
        {
            get { return _IsHighlightedArtificially; }
            set
            {
                if (_IsHighlightedArtificially != value)
                {
                    _IsHighlightedArtificially = value;
                    OnPropertyChanged("IsHighlightedArtificially");
                }
            }
        }
        public bool IsHighlighted 
        {
            get { return _IsHighlighted; }
            set
            {
                if (_IsHighlighted != value)
                {
                    _IsHighlighted = value;
                    OnPropertyChanged("IsHighlighted");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
