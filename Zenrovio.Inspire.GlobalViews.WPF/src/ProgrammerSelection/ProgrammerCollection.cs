/*
 * Holds the detected programmer view models for the selection list, together with state flags the
 * list binds to. The owner fills the list with Clear and Add and keeps HasSelected and
 * IsSearchingProgrammers up to date; the class computes neither itself. Whether the "not found"
 * text shows depends on the item count and the HideTextDuringSearch flag.
 * SelectProgrammerIfOnlyOneExists selects a lone available programmer when nothing is selected
 * yet.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    public class ProgrammerCollection : INotifyPropertyChanged
    {
        /// <summary>
        /// Read on every IsManagementEnabled get, so a change in the configuration shows on the
        /// next read.
        /// </summary>
        private IMachineConfigurationData _MachineConfig;
        private bool _HasSelected;
        private bool _IsSearchingProgrammers;
        private ObservableCollection<DetectedProgrammerViewModel> _Programmers;
        private bool _HideTextDuringSearch;

        public ProgrammerCollection(IMachineConfigurationData machineConfig)
        {
            _MachineConfig = machineConfig;
            _Programmers = new ObservableCollection<DetectedProgrammerViewModel>();
        }


        
        /// <summary>
        /// Nothing in this class sets it, so the owner must keep it in step with the items'
        /// selection.
        /// </summary>
        public bool HasSelected
        {
            get { return _HasSelected; }
            set
            {
                if (_HasSelected != value)
                {
                    _HasSelected = value;
                    OnPropertyChanged("HasSelected");
                }
            }
        }

        public bool IsSearchingProgrammers
        {
            get { return _IsSearchingProgrammers; }
            set
            {
                if (_IsSearchingProgrammers != value)
                {
                    _IsSearchingProgrammers = value;

                    OnPropertyChanged("IsSearchingProgrammers");
                } 
            }
        }


        /// <summary>
        /// The runtime object is the observable collection, so bindings still get change
        /// notifications even though callers see only IEnumerable.
        /// </summary>
        public IEnumerable<DetectedProgrammerViewModel> Programmers { get { return _Programmers; } }

        public bool IsManagementEnabled
        {
            get { return !_MachineConfig.DisableProgrammerManagementAndPersistence; }
        }
        public void Clear()
        {
            _Programmers.Clear();
        }
        public void Add(DetectedProgrammerViewModel vm)
        {
            _Programmers.Add(vm);
        }
        public DetectedProgrammerViewModel ElementAt(int index)
        {
            // An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
            return _Programmers[index];
        }

        public void UnselectAll()
        {
            foreach(DetectedProgrammerViewModel vm in _Programmers)
            {
                vm.IsSelected = false;
            }
        }

        public bool ShowNotFoundText
        {
            // With zero programmers and the flag off, this gives true. Its change notification is
            // raised only when HideTextDuringSearch is set, not by Clear or Add.
            get { return ((_Programmers.Count == 0) && !HideTextDuringSearch); }
        }

        public bool HideTextDuringSearch
        {
            get { return _HideTextDuringSearch; }
            set {
                // The notification is for ShowNotFoundText, which depends on this value. It is
                // raised on every set, even when the value is unchanged, and never under this
                // property's own name.
                _HideTextDuringSearch = value;
                OnPropertyChanged("ShowNotFoundText");
            }
        }

        /// <summary>
        /// Selects only when HasSelected is false, the list holds exactly one programmer, and that
        /// programmer is available. For example, one available programmer gets selected, while two
        /// programmers or one unavailable programmer leave the selection unchanged.
        /// </summary>
        public void SelectProgrammerIfOnlyOneExists()
        {
            if (!HasSelected)
            {
                if(_Programmers.Count == 1)
                {
                    DetectedProgrammerViewModel vm = _Programmers[0];
                    if (vm.AvailableForUse)
                        vm.IsSelected = true;

                }
            }


        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion



    }
}
