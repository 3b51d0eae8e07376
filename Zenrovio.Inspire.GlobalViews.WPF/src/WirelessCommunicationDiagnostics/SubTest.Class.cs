using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;
using InStr = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics
{
    /// <summary>
    /// Tests are composed of one or more subtests.  When a test is executed all its subtests are executed, in order, until one of them fails.  A
    /// subtest may have an accompanying criticality attribute.  If a subtest fails and it is deemed critical, further execution of the subtest 
    /// list is halted.
    /// </summary>
    public abstract class SubTest : INotifyPropertyChanged
    {
        /// <summary>
        /// Minimum visible time in milliseconds for an asynchronous subtest. For example, a subtest
        /// that finishes in 200 ms is followed by a 550 ms pause before completion is reported.
        /// </summary>
        private const int MINIMUM_SUBTEST_DURATION = 750;
        private bool _failed;
        private bool _isCriticalTest;
        private bool _hasRun;
        private bool _isRunning;
        private Exception _failureException;
        private Test _parentTest;
        private readonly IWirelessCommDiagnosticsService _service;
        private DateTime _startTime;
        private bool _cancel;
        private string _name = string.Empty;
        private TaskProgress _progress;
        private string _failureMessage = string.Empty;
        private string _passMessage = string.Empty;
        private string _recommendations = String.Empty;
        private bool _isSynchronous;

        /// <summary>
        /// Derived classes must implement this method to execute the subtest.  Once this method is called it is up to the subtest to call one
        /// of the 'ReportXXXX' methods.
        /// </summary>
        protected abstract void BeginExecuteSubTest();
        

        /// <summary>
        /// Occurs when progress changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Occurs when the subtest is complete.
        /// </summary>
        public event EventHandler<SubTestCompletedEventArgs> SubTestCompleted;

        /// <summary>
        /// Occurs when a notification needs to be sent.  The subtest is responsible to raising
        /// this event.  It is up to someone else to do something with the information.
        /// </summary>
        public event EventHandler<NotificationPromptEventArgs> NotificationEvent;


        /// <summary>
        /// Initializes a new instance of the 'SubTest' class.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "NA.1")]
        internal SubTest()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the 'SubTest' class.
        /// </summary>
        /// <param name="service"></param>
        internal SubTest(IWirelessCommDiagnosticsService service)
        {
            _service = service;
        }

        /// <summary>
        /// Gets the progress value for this subtest. 
        /// </summary>
	    public TaskProgress Progress
	    {
		    get { return _progress;}
		    internal set
		    {
			    // Setting the same value again raises no events. InProgress is raised as well,
			    // because it is derived from Progress.
			    if (value == _progress) return;
			    _progress = value;
			    OnPropertyChanged("Progress");
                OnPropertyChanged("InProgress");
		    }
	    }

        /// <summary>
        /// Gets a value indicating whether this subtest is currently transitioning between different progress values or if a 
        /// result is prepending.
        /// </summary>
        public bool InProgress
        {
            // This has no backing field of its own. The Progress setter raises the change
            // notification for it.
            get { return Progress == TaskProgress.Running; }
        }

        /// <summary>
        /// Gets the name associated with this subtest.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set 
            {
                if (_name == value) return;
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets the parent test of this subtest.
        /// </summary>
        public Test ParentTest
        {
            get { return _parentTest; }
            internal set
            {
                if(_parentTest == value) return;
                _parentTest = value;
                OnPropertyChanged("ParentTest") ;
            }
        }

        /// <summary>
        /// True if the subtest is run synchronously.
        /// </summary>
        public bool IsSynchronous 
        { 
            get { return _isSynchronous; }
            internal set
            {
                if (_isSynchronous == value) return;
                _isSynchronous = value;
                OnPropertyChanged("IsSynchronous");
            }
        }

        /// <summary>
        /// Gets a value indicating if this subtest failed.
        /// </summary>
        public bool Failed
        {
            get { return _failed; }
            internal set
            {
                if (_failed == value) return;
                _failed = value;
                // A failure is passed up to the parent test. Clearing Failed here never clears the
                // parent's Failed flag.
                if (_failed && ParentTest != null)
                    ParentTest.Failed = true;

                // ResultMessage depends on Failed, so bindings to it must be refreshed as well.
                OnPropertyChanged("Failed");
                OnPropertyChanged("ResultMessage");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this subtest has been run.
        /// </summary>
        public bool HasRun
        {
            get { return _hasRun; }
            internal set
            {
                if(_hasRun == value) return;
                _hasRun = value;
                // Clearing HasRun also clears the failure state, so a rerun does not show the
                // previous result.
                if (!_hasRun)
                {
                    Failed = false;
                    FailureMessage = null;
                }

                OnPropertyChanged("HasRun");
                OnPropertyChanged("ResultMessage");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this subtest has been cancelled.
        /// </summary>
        public bool IsCancelled
        {
            get { return _cancel; }
            internal set
            {
                if (_cancel == value) return;
                _cancel = value;
                OnPropertyChanged("IsCancelled");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this subtest is considered a critical.
        /// </summary>
        public bool IsCriticalTest
        {
            get { return _isCriticalTest; }
            internal set
            {
                if (_isCriticalTest == value) return;
                _isCriticalTest = value;
                OnPropertyChanged("IsCriticalTest");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the subtest is currently running.
        /// </summary>
        public bool IsRunning
        {
            get { return _isRunning; }
            set
            {
                if (_isRunning == value) return;
                _isRunning = value;
                OnPropertyChanged("IsRunning");
            }
        }

        /// <summary>
        /// Gets the exception associated with the failure, if IsFailed is true.
        /// </summary>
        public Exception FailureException
        {
            get { return _failureException; }
            internal set
            {
                if (_failureException == value) return;
                _failureException = value;
                OnPropertyChanged("FailureException");
            }
        }

        /// <summary>
        /// Gets a text message associated with the failure, if IsFailed is true.
        /// </summary>
        public string FailureMessage
        {
            get { return _failureMessage; }
            internal set
            {
                if (_failureMessage == value) return;
                _failureMessage = value;
                OnPropertyChanged("FailureMessage");
                OnPropertyChanged("ResultMessage");
            }
        }

        /// <summary>
        /// Gets a text message associated with the success, if IsFailed is false.
        /// </summary>
        public string PassMessage
        {
            get { return _passMessage; }
            set 
            {
                if (_passMessage == value) return;
                _passMessage = value;
                OnPropertyChanged("PassMessage");
                OnPropertyChanged("ResultMessage");
            }
        }

        /// <summary>
        /// Gets a message explaining the result (pass/fail/not tested/cancelled) of the subtest.
        /// </summary>
        public string ResultMessage
        {
            get 
            {
                // The order of these checks decides which message wins: not-run comes before pass,
                // and pass before fail.
                if (IsCancelled) return UITranslator.GetString(InStr.UI_TestCancelled);
                if (!this.HasRun) return UITranslator.GetString(InStr.UI_TestNotTested);
                if (!this.Failed) return this.PassMessage;
                return this.FailureMessage;
            }
        }

        /// <summary>
        /// Gets any recommendations associated with the failure, if IsFailed is true.
        /// </summary>
        public string Recommendations
        {
            get { return _recommendations; }
            set
            {
                if (_recommendations == value) return;
                _recommendations = value;
                OnPropertyChanged("Recommendations");
            }
        }

        /// <summary>
        /// Gets the remoting service.
        /// </summary>
        protected IWirelessCommDiagnosticsService Service
        {
            get { return _service; }

        }
       

        /// <summary>
        /// Starts the subtest operation asynchronously.
        /// </summary>
        internal void StartAsychronously()
        {      
            try
            {
                // IsRunning must be true before UpdateProgress so that Progress becomes Running.
                this.IsRunning = true;
                this.UpdateProgress();
                if (IsCancelled)
                {
                    OnSubTestCompleted(this);
                    return;
                }
                // OnSubTestCompleted measures the elapsed time from this point to size the pause.
                _startTime = DateTime.Now;
                this.BeginExecuteSubTest();
            }
            catch (Exception ex)
            {
                //some unexpected exception occurred, return a failed subtest
                this.FailureException = ex;
                // An exception thrown while starting is reported as a failed subtest. Completion
                // is still raised so that the sequence can continue.
                this.Failed = true;
                this.OnSubTestCompleted(this);
            }
           
        }

        /// <summary>
        /// Resets this subtests states
        /// </summary>
        internal void Reset()
        {
            // HasRun = false sets FailureMessage to null. The later assignment leaves it as an
            // empty string instead.
            this.IsRunning = false;
            this.HasRun = false;
            this.IsCancelled = false;
            this.Failed = false;
            this.Progress = TaskProgress.NotRunning;
            this.FailureMessage = String.Empty;
        }

        /// <summary>
        /// Cancels this subtest;
        /// </summary>
        internal void Cancel()
        {
            this.IsCancelled = true;
        }

        /// <summary>
        /// Called when a property on this instance changes.
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <param name="subTest">The sentting subtest.</param>
        protected virtual void OnSubTestCompleted(SubTest subTest)
        {
            /* Call the call back to continue the subtest processing.  This can be done asynchronously using a
            * background task if the service exposes this feature.  If the service is not enabled for background 
            * tasks, we continue the thread, hence the potential GUI pauses during remoting.
            * 
            * Pause for a bit to allow people to see what's going on.  Subtract the execution time, it's already wasted.
            **/
            var runtime = DateTime.Now - _startTime;
            // Synchronous subtests are never padded. For example, if an asynchronous subtest takes
            // 300 ms, the pause is 750 - 300 = 450 ms. If the service cannot pause in the
            // background, completion is reported at once.
            if(!subTest.IsSynchronous && runtime.TotalMilliseconds < MINIMUM_SUBTEST_DURATION)
            {
                //Give instrument a chance to settle down
                if (!Service.BeginBackgroundPauseIfPossible(PauseCallback, Convert.ToInt32(MINIMUM_SUBTEST_DURATION - runtime.TotalMilliseconds), subTest))
                    PauseCallback(new PhonyAsyncResult(subTest));
                
            }
            else
            {
                // The completion path always goes through PauseCallback, so the subtest's state is
                // updated the same way whether or not there was a pause.
                PauseCallback(new PhonyAsyncResult(subTest));
            }
        }

        protected void OnNotificationEvent(string notification)
        {
            if (NotificationEvent != null)
                NotificationEvent(this, new NotificationPromptEventArgs(notification));
        }

        /// <summary>
        /// Runs after the pause, or straight away. IsRunning is cleared before HasRun is set, so
        /// UpdateProgress yields Passed or Failed rather than Running.
        /// </summary>
        private void PauseCallback(IAsyncResult ar)
        {
            this.IsRunning = false;
            this.HasRun = true;
            UpdateProgress();
            if (this.SubTestCompleted != null)
                this.SubTestCompleted(this, new SubTestCompletedEventArgs(ar.AsyncState as SubTest));
        }
        
        /// <summary>
        /// Updates the progress value for this subtest.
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
        
        /// <summary>
        /// The subtest reports failure using this method.
        /// </summary>
        protected void HandleProgrammerExceptionFailure(Exception ex)
        {
            // Failed is set first so that the parent test is marked failed before the messages
            // change.
            this.Failed = true;
            this.FailureException = ex;
            this.FailureMessage = UITranslator.GetString(InStr.UI_SubtestNoResponse);
            this.Recommendations = UITranslator.GetString(InStr.UI_SubtestTestHardware);
        }

        #region Helper Classes

        protected class PhonyAsyncResult : IAsyncResult
        {
            private readonly SubTest _subTest;

            public PhonyAsyncResult(SubTest subTest)
            {
                _subTest = subTest;
            }

            public object AsyncState
            {
              get { return _subTest; }
            }

            public System.Threading.WaitHandle AsyncWaitHandle
            {
              get { return null; }
            }

            public bool CompletedSynchronously
            {
              get { return true; }
            }

            public bool IsCompleted
            {
              get { return true; }
            }
        }

        #endregion
    }
}
