/*
 * A bindable row for one memory: the left and right environment names, a formatted display name,
 * and a per-side enabled flag. The flags come from the names: a side is enabled unless its name is
 * empty or equals the translated Bilateral text. Changing either name recomputes both flags and
 * notifies AreSameEnvironments. A flag cleared by a caller is therefore overwritten by the next
 * name change that actually differs.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    public class GraphMemoryViewModel : PropertyChangedViewModel
    {
        private bool _leftEnabled;
        private bool _rightEnabled;
        private string _LeftMemoryEnvironment;
        private string _RightMemoryEnvironment;

        /// <summary>
        /// The explicit recompute at the end covers names that the setters skip because they equal
        /// the field's current value.
        /// </summary>
        public GraphMemoryViewModel(string leftEnvironment, string rightEnvironment, MemoryType type)
        {
            LeftMemoryEnvironment = leftEnvironment;
            RightMemoryEnvironment = rightEnvironment;
            MemoryName = DataLogHelper.GetFormattedMemoryName(type);
            MemoryType = type;
            UpdateRightAndLeftEnabled();
        }

        public string LeftMemoryEnvironment
        {
            get { return _LeftMemoryEnvironment; }
            set
            {
                // The guard means an unchanged name neither raises events nor recomputes the
                // flags.
                if (_LeftMemoryEnvironment != value)
                {
                    _LeftMemoryEnvironment = value;
                    RaisePropertyChanged(() => LeftMemoryEnvironment);
                    UpdateRightAndLeftEnabled();
                    RaisePropertyChanged(() => AreSameEnvironments);
                }
            }
        }

        public string RightMemoryEnvironment
        {
            get { return _RightMemoryEnvironment; }
            set
            {
                if (_RightMemoryEnvironment != value)
                {
                    _RightMemoryEnvironment = value;
                    RaisePropertyChanged(() => RightMemoryEnvironment);
                    UpdateRightAndLeftEnabled();
                    RaisePropertyChanged(() => AreSameEnvironments);
                }
            }
        }

        /// <summary>
        /// Plain string equality, so two Bilateral texts or two empty names also count as the same.
        /// Only the name setters raise its change notification.
        /// </summary>
        public bool AreSameEnvironments
        {
            get { return LeftMemoryEnvironment == RightMemoryEnvironment; }
        }

        public string MemoryName { get; set; }
        public MemoryType MemoryType { get; set; }

        public bool LeftEnabled
        {
            get { return _leftEnabled; }
            set
            {
                if (_leftEnabled != value)
                {
                    _leftEnabled = value;
                    RaisePropertyChanged(() => LeftEnabled);
                }
            }
        }

        public bool RightEnabled
        {
            get { return _rightEnabled; }
            set
            {
                if (_rightEnabled != value)
                {
                    _rightEnabled = value;
                    RaisePropertyChanged(() => RightEnabled);
                }
            }
        }

        /// <summary>
        /// Compares against the translated Bilateral text in the current UI language. Example: left
        /// "Quiet" and right Bilateral give LeftEnabled true and RightEnabled false.
        /// </summary>
        private void UpdateRightAndLeftEnabled()
        {
            LeftEnabled = (LeftMemoryEnvironment != UITranslator.GetString(InspireStringEnums.InspireStringKeys.Bilateral)) && (LeftMemoryEnvironment != string.Empty);
            RightEnabled = (RightMemoryEnvironment != UITranslator.GetString(InspireStringEnums.InspireStringKeys.Bilateral)) && (RightMemoryEnvironment != string.Empty);
        }


    }
}
