using System;
using System.ComponentModel;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics
{
    /// <summary>
    /// Tests are composed of one or more subtests.  When a test is executed all its subtests are executed, in order, until one of them fails.
    /// </summary>
    public abstract class Test : INotifyPropertyChanged
    {
        private bool _cancel;
        private bool _failed;
        private bool _isRunning;
        private string _name = string.Empty;
        private bool _hasRun;
        private TaskProgress _progress;

        /// <summary>
        /// Initializes a new instance of the 'Test' class.
        /// </summary>
        internal Test()
        {
            // The collection instance never changes after construction, because the setter is
            // private.
            SubTests = new SubTestCollection();
        }

        /// <summary>
        /// Occurs when property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Occurs when the test is finished.
        /// </summary>
        public event EventHandler<TestCompletedEventArgs> TestCompleted;


        /// <summary>
        /// Gets the progress value for this Test. 
        /// </summary>
        public TaskProgress Progress
        {
            get { return _progress; }
            internal set
            {
                if (value == _progress) return;
                _progress = value;
                OnPropertyChanged("Progress");
                OnPropertyChanged("InProgress");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this Test is currently transitioning between different progress values or if a 
        /// result is prepending.
        /// </summary>
        public bool InProgress
        {
            get { return Progress == TaskProgress.Running; }
        }

        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name == value) return;
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets a value indicating if this Test failed.
        /// </summary>
        public bool Failed
        {
            get { return _failed; }
            internal set
            {
                if (_failed == value) return;
                _failed = value;
                // Progress depends on Failed, so it is recomputed.
                UpdateProgress();
                OnPropertyChanged("Failed");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the test is currently running.
        /// </summary>
        public bool IsRunning
        {
            get { return _isRunning; }
            set
            {
                if (_isRunning == value) return;
                _isRunning = value;
                OnPropertyChanged("IsRunning");
                UpdateProgress();
                // Any change of IsRunning to false raises TestCompleted, and that in turn sets
                // HasRun to true.
                if (!_isRunning)
                    OnTestCompleted(this);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this Test has been run.
        /// </summary>
        public bool HasRun
        {
            get { return _hasRun; }
            internal set
            {
                if (_hasRun == value) return;
                _hasRun = value;
                // Clearing HasRun clears Failed, so the test shows as not run rather than failed.
                if (!_hasRun)
                    Failed = false;

                OnPropertyChanged("HasRun");
                UpdateProgress();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this Test has been cancelled.
        /// </summary>
        public bool IsCancelled
        {
            get { return _cancel; }
            internal set
            {
                if (_cancel == value) return;
                _cancel = value;
                OnPropertyChanged("IsCancelled");
                UpdateProgress();
            }
        }

        /// <summary>
        /// Gets the collection of subtests associated with this test.
        /// </summary>
        public SubTestCollection SubTests { get; private set; }

        /// <summary>
        /// Resets this Tests and all sub tests states
        /// </summary>
        internal void Reset()
        {
            // Subtests are reset before the test's own flags.
            foreach (var subTest in this.SubTests)
            {
                subTest.Reset();
            }
            this.Failed = false;
            // IsRunning is cleared through its field, so a reset does not complete the test.
            _isRunning = false;
            OnPropertyChanged("IsRunning");
            this.HasRun = false;
            this.IsCancelled = false;
            this.Progress = TaskProgress.NotRunning;
        }

        /// <summary>
        /// Cancels this Test and all subtests progress.
        /// </summary>
        internal void Cancel()
        {
            this.IsCancelled = true;
            foreach (var subTest in this.SubTests)
            {
                subTest.Cancel();
            }
        }

        /// <summary>
        /// Adds a subtest to the colection of subtests.
        /// </summary>
        /// <param name="subTest"></param>
        internal void AddSubTest(SubTest subTest)
        {
            // The parent is assigned before the subtest is added, so a subtest in the list can
            // always pass its failure up to its test.
            subTest.ParentTest = this;
            this.SubTests.Add(subTest);
        }

        /// <summary>
        /// Signals that a property on this Test value has changed.
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Called on the completion of the test
        /// </summary>
        /// <param name="test"></param>
        protected void OnTestCompleted(Test test)
        {
            // When this is reached from the IsRunning setter, the flag is already false, so this
            // assignment does nothing.
            this.IsRunning = false;
            this.HasRun = true;
            UpdateProgress();
            if (TestCompleted != null)
                TestCompleted(this, new TestCompletedEventArgs(test));
        }

        /// <summary>
        /// Updates the progress for this Test based on values of subtests
        /// </summary>
        protected void UpdateProgress()
        {
            // Running while IsRunning is true. After a run it is Passed or Failed according to
            // Failed. Otherwise it is NotRunning.
            Progress =
                IsCancelled ? TaskProgress.NotRunning :
                !IsRunning && !HasRun ? TaskProgress.NotRunning :
                IsRunning && !HasRun ? TaskProgress.Running :
                IsRunning && HasRun ? TaskProgress.Running :
                !IsRunning && HasRun ? (Failed ? TaskProgress.Failed : TaskProgress.Passed) : TaskProgress.NotRunning;
        }


    }
}
