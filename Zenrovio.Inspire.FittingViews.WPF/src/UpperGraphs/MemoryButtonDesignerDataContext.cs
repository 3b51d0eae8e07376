/*
 * Bindable state for one memory button's designer popup. OpenPopupCommand opens the popup only
 * when its parameter is true, and IsPopupOpen raises PropertyChanged only when its value actually
 * changes. The index, current-memory flag and environment name are plain properties that raise no
 * change notification.
 */
using Zenrovio.Shared.Controls.WPF;
using System.ComponentModel;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
    public class MemoryButtonDesignerDataContext : INotifyPropertyChanged
    {
        private bool _IsPopupOpen;

        public MemoryButtonDesignerDataContext()
        {
            OpenPopupCommand = new DelegateCommand(ExecuteOpenPopup);
        }

        public int MemoryIndex { get; set; }
        public bool IsCurrentMemory { get; set; }
        public string CurrentEnvironmentName { get; set; }

        public ICommand OpenPopupCommand { get; set; }

        public void ExecuteOpenPopup(object obj)
        {
            // The parameter is unboxed directly, so it must be a boxed bool; null or any other
            // type throws.
            bool isAllowed = (bool)obj;
            if (isAllowed)
            {
                // A false parameter leaves the popup as it is; this command never closes it.
                IsPopupOpen = true;
            }
        }

        public bool IsPopupOpen 
        {
            get 
            {
                return _IsPopupOpen; 
            }
            set
            {
                if (_IsPopupOpen != value)
                {
                    _IsPopupOpen = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsPopupOpen"));
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
