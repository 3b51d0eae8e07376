/*
 * Wraps one memory's self-learning object for the graph: a fixed delta, its side, its graph
 * memory, a gray-out flag and an Undone state read live from the object. Setting Undone to true
 * asks the object to remove its applied learning. While active, the item listens to the object's
 * change event, re-raises Undone and fires SelfLearningUndoneChanged so the owning view models can
 * refresh.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    public class SelfLearningItemViewModel : PropertyChangedViewModel
    {
        public event System.EventHandler SelfLearningUndoneChanged;

        private bool _isGrayedOut;
        private int _delta;
        private ISelfLearning _SelfLearning;

        public SelfLearningItemViewModel(int delta, GraphMemoryViewModel mem, Side side, ISelfLearning selfLearning)
        {
            _delta = delta;
            Side = side;
            Memory = mem;
            _SelfLearning = selfLearning;
        }

        /// <summary>
        /// Attached only between SetToActive and SetToInactive.
        /// </summary>
        private void _SelfLearning_SelfLearningChanged(object sender, System.EventArgs e)
        {
            RaisePropertyChanged(() => Undone);

            if (SelfLearningUndoneChanged != null)
            {
                SelfLearningUndoneChanged(this, new System.EventArgs());
            }
        }

        public int Delta
        {
            get
            {
                return _delta;
            }
            set
            {
                _delta = value;
                RaisePropertyChanged(() => Delta);
                RaisePropertyChanged(() => IsDeltaGreaterThanZero);
            }
        }

        public bool IsDeltaGreaterThanZero
        {
            // True for 1 and above; zero and negative deltas give false.
            get { return this.Delta >= 1; }
        }

        public Side Side { get; set; }

        public GraphMemoryViewModel Memory { get; set; }

        public bool Undone
        {
            // Read from the self-learning object each time, not cached.
            get { return _SelfLearning.SelfLearningUnlearned; }
            set
            {
                // Setting false only raises the notification; setting true calls
                // RemoveAppliedLearning only when the learning is not already removed.
                if (value == true && !_SelfLearning.SelfLearningUnlearned)
                {
                    _SelfLearning.RemoveAppliedLearning();
                }

                RaisePropertyChanged(() => Undone);
            }
        }

        public bool IsGrayedOut
        {
            get { return _isGrayedOut; }
            set
            {
                _isGrayedOut = value;
                RaisePropertyChanged(() => IsGrayedOut);
            }
        }

        /// <summary>
        /// Must pair with SetToActive, or the object keeps a reference to this item through the
        /// handler.
        /// </summary>
        public void SetToInactive()
        {
            _SelfLearning.SelfLearningChanged -= _SelfLearning_SelfLearningChanged;
        }

        public void SetToActive()
        {
            _SelfLearning.SelfLearningChanged += _SelfLearning_SelfLearningChanged;
            // Notifies Undone at once so the view picks up any change made while the item was
            // inactive.
            RaisePropertyChanged(() => Undone);
        }
    }
}
