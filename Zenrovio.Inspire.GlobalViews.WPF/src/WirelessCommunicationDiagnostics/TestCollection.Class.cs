using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics
{
    /// <summary>
    /// Represents a collection of wireless diagnostic tests that are executed in order.
    /// </summary>
    public class TestCollection : ObservableCollection<Test>
    {
        private bool _cancelled;
        private bool _hasRun;
        private bool _isRunning;
        /// <summary>
        /// These enumerators keep the current test and subtest between asynchronous completions.
        /// Changing either collection during a run makes its enumerator throw on the next MoveNext.
        /// </summary>
        private IEnumerator<Test> _currentTestEnumerator;
        private IEnumerator<SubTest> _currentSubTestEnumerator;
        private readonly IWirelessCommDiagnosticsService _service;

        /// <summary>
        /// Gets the View Model
        /// </summary>
        public WirelessCommViewModel WirelessCommViewModel { get; private set; }

        /// <summary>
        /// Initialize the constructor using the specified communication service.
        /// </summary>
        /// <param name="wcvm">The WirelessCommViewModel</param>
        /// <param name="service">The remoting service to use.</param>
        /// <param name="commProxy">The Communications proxy</param>
        /// <param name="commVM">The Communications view model</param>
        public TestCollection(WirelessCommViewModel wcvm, IWirelessCommDiagnosticsService service, ICommuncationsFittingProxy commProxy, CommunicationsViewModel commVM)
        {
            this.WirelessCommViewModel = wcvm;
            _service = service;
            // Add the test sequence 

            this.Add(new CheckWirelessProgrammerTest(service, commProxy));
            // Tests run in the order they are added here.
            this.Add(new CheckEnvironmentTest(service));
            this.Add(new CheckWirelessCommunicationsTest(service, commProxy, commVM));

        }

        /// <summary>
        /// Occurs when a subtest is completed.
        /// </summary>
        public event EventHandler<SubTestCompletedEventArgs> SubTestCompleted;

        /// <summary>
        /// Occurs when someone maybe wants to put up a dialog, or maybe not.
        /// </summary>
        public event EventHandler<NotificationPromptEventArgs> NotificationEvent;
        

        /// <summary>
        /// Gets a value indicating whether this controller has been cancelled.
        /// </summary>
        public bool IsCancelled
        {
            get { return _cancelled; }
            private set
            {
                if (_cancelled == value) return;
                _cancelled = value;
                // Whether the close or cancel command is available depends on this flag.
                WirelessCommViewModel.CloseCancelCommand.FireCanExecuteChanged();
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsCancelled"));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this controller has been run.
        /// </summary>
        public bool HasRun
        {
            get { return _hasRun; }
            private set
            {
                if (_hasRun == value) return;
                _hasRun = value;
                // When the whole sequence finishes, the instrument is disconnected. A
                // ProgrammerException from the disconnect is ignored so that finishing still
                // updates the state.
                if (_hasRun)
                {
                    IsCancelled = false;

                    // Ensure the instrument is disposed of
                    try
                    {
                        _service.DisconnectAndDisposeInstrument();
                    }
                    catch (ProgrammerException)
                    {
                    }
                }

                WirelessCommViewModel.CloseCancelCommand.FireCanExecuteChanged();
                this.OnPropertyChanged(new PropertyChangedEventArgs("HasRun"));
            }
        }

        /// <summary>
        /// True while the test sequence is running.
        /// </summary>
        public bool IsRunning 
        {
            get { return _isRunning; }
            private set
            {
                if (_isRunning == value) return;
                _isRunning = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsRunning"));
            }
        }
       
        /// <summary>
        /// Starts executing the wireless diagnostic tests.
        /// </summary>
        public void StartExecution()
        {
            // Every test and subtest is cleared before a new run.
            this.Reset();
            IsRunning = true;
            _currentTestEnumerator = this.GetEnumerator();
            if (_currentTestEnumerator.MoveNext())
            {
                //clean the test state
                _currentTestEnumerator.Current.IsRunning = true;
                _currentSubTestEnumerator = _currentTestEnumerator.Current.SubTests.GetEnumerator();
                // A subtest's handlers are attached just before it starts and are removed in
                // subTest_SubTestCompleted, so repeated runs do not subscribe twice.
                if (_currentSubTestEnumerator.MoveNext())
                {
                    var subTest = _currentSubTestEnumerator.Current;
                    subTest.SubTestCompleted += subTest_SubTestCompleted;
                    subTest.NotificationEvent += new EventHandler<NotificationPromptEventArgs>(subTest_NotificationEvent);
                    subTest.StartAsychronously();
                }
            }
            else //nothing to execute
            {
                IsRunning = false;
                HasRun = true;
            }
        }

        /// <summary>
        /// Moves on after the current subtest has completed. StartExecution must already have set
        /// both enumerators.
        /// </summary>
        public void ExecuteNext()
        {
            Test test = _currentTestEnumerator.Current;
            SubTest subTest = _currentSubTestEnumerator.Current;

            // On cancel, the current test is marked as not run instead of passed or failed.
            if (IsCancelled)
            {
                //Set the state information
                IsRunning = false;
                HasRun = true;
                if (test != null)
                {
                    test.IsRunning = false;
                    test.HasRun = false;
                }
                return;
            }

            // Only a failure of a critical subtest stops the sequence. A non-critical failure lets
            // the remaining subtests and tests run.
            if (subTest.Failed && subTest.IsCriticalTest)
            {
                /* 
                 * Subtest failed.  Cancel everything.
                 */
                subTest.ParentTest.HasRun = true;
                subTest.ParentTest.IsRunning = false;
                // The remaining subtests of this test are flagged, and after them every test that
                // has not started yet.
                while (_currentSubTestEnumerator.MoveNext())
                {
                    //mark all remaining subtest as cancelled.
                    _currentSubTestEnumerator.Current.IsCancelled = true;
                    _currentSubTestEnumerator.Current.IsRunning = false;
                    _currentSubTestEnumerator.Current.HasRun = false;
                }
                while (_currentTestEnumerator.MoveNext())
                {
                    //mark all remaining tests as cancelled.
                    _currentTestEnumerator.Current.IsCancelled = true;
                    _currentTestEnumerator.Current.IsRunning = false;
                    _currentTestEnumerator.Current.HasRun = false;
                }

                IsRunning = false;
                HasRun = true;
                return;
            }
            
            // The next subtest of the same test is started.
            if (_currentSubTestEnumerator.MoveNext())  //execute the next sub test
            {
                var nextSubTest = _currentSubTestEnumerator.Current;
                nextSubTest.SubTestCompleted += subTest_SubTestCompleted;
                nextSubTest.NotificationEvent += new EventHandler<NotificationPromptEventArgs>(subTest_NotificationEvent);
                nextSubTest.StartAsychronously();
            }
            else //subtest are all done move to next test
            {
                // Clearing IsRunning raises the test's TestCompleted.
                test.IsRunning = false;
                test.HasRun = true;
                // The next test is started with its first subtest, if it has one.
                if (_currentTestEnumerator.MoveNext())
                {
                    //clean the test state
                    _currentTestEnumerator.Current.IsRunning = true;
                    _currentSubTestEnumerator = _currentTestEnumerator.Current.SubTests.GetEnumerator();
                    if (_currentSubTestEnumerator.MoveNext())
                    {
                        var nextSubTest = _currentSubTestEnumerator.Current;
                        nextSubTest.SubTestCompleted += subTest_SubTestCompleted;
                        nextSubTest.NotificationEvent += new EventHandler<NotificationPromptEventArgs>(subTest_NotificationEvent);
                        nextSubTest.StartAsychronously();
                    }
                }
                else //we're done!
                {
                    this.IsRunning = false;
                    this.HasRun = true;
                }
            }
        }
        
        /// <summary>
        /// Reset everything in the collection.
        /// </summary>
        public void Reset()
        {
            foreach (var test in this)
            {
                test.Reset();
            }
            this.IsCancelled = false;
            this.HasRun = false;
            this.IsRunning = false;
        }

        /// <summary>
        /// Cancel all test in process.
        /// </summary>
        public void Cancel()
        {
            foreach (var test in this)
            {
                test.Cancel();
            }
            // Tests are cancelled before the collection's flag is set.
            this.IsCancelled = true;
        }
        

        #region Subtest Event Handlers

        /// <summary>
        /// Detaches from the finished subtest, then forwards the event.
        /// </summary>
        private void subTest_SubTestCompleted(object sender, SubTestCompletedEventArgs e)
        {
            //remove ouselves from the subtest event notification
            e.SubTest.SubTestCompleted -= subTest_SubTestCompleted;
            e.SubTest.NotificationEvent -= subTest_NotificationEvent;

            if (SubTestCompleted != null)
                SubTestCompleted(this, e);
        }

        /// <summary>
        /// The original subtest is forwarded as the sender.
        /// </summary>
        private void subTest_NotificationEvent(object sender, NotificationPromptEventArgs e)
        {
            if (NotificationEvent != null)
                NotificationEvent(sender, e);
        }

        #endregion
    }
}
