using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using log4net;
using log4net.Appender;
using log4net.Config;
using Xunit;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UnhandledExceptions;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions.Tests
{
    internal class FakeUiThread : IBeginInvoke
    {
        public bool InvokeRequired { get; set; }
        public readonly List<Tuple<Delegate, object>> Queued = new List<Tuple<Delegate, object>>();

        public IAsyncResult BeginInvoke<T>(Action<T> method, T arg)
        {
            Queued.Add(Tuple.Create((Delegate)method, (object)arg));
            return null;
        }

        public IAsyncResult BeginInvoke(Action method) => throw new NotSupportedException();
        public IAsyncResult BeginInvoke<T1, T2>(Action<T1, T2> method, T1 arg1, T2 arg2) => throw new NotSupportedException();
        public IAsyncResult BeginInvoke<T1, T2, T3>(Action<T1, T2, T3> method, T1 arg1, T2 arg2, T3 arg3) => throw new NotSupportedException();
        public DispatcherOperation BeginInvokeWithPriority(DispatcherPriority priority, Action action) => throw new NotSupportedException();
        public void PumpMessages() { }
    }

    internal class FakeHandler : IExceptionHandler
    {
        public bool Handles;
        public readonly List<Exception> Seen = new List<Exception>();

        public bool TryHandleException(Exception ex)
        {
            Seen.Add(ex);
            return Handles;
        }
    }

    /// <summary>One manager per process: these tests share it, so they run one after another.</summary>
    [Collection("UnhandledExceptionManager")]
    public class UnhandledExceptionManagerTests : IDisposable
    {
        private readonly MemoryAppender _log = new MemoryAppender();
        private readonly FakeUiThread _ui = new FakeUiThread();
        private readonly FakeHandler _handler = new FakeHandler();
        private readonly List<Exception> _shown = new List<Exception>();

        public UnhandledExceptionManagerTests()
        {
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(UnhandledExceptionManager).Assembly), _log);
            UnhandledExceptionManager.ShowWpfExceptionDialog = e => _shown.Add(e);
            UnhandledExceptionManager.Instance.Startup(_handler, _ui);
        }

        public void Dispose()
        {
            UnhandledExceptionManager.Instance.Shutdown();
            UnhandledExceptionManager.ShowWpfExceptionDialog = null;
            LogManager.GetRepository(typeof(UnhandledExceptionManager).Assembly).ResetConfiguration();
        }

        private string[] FatalLines() => _log.GetEvents().Where(e => e.Level == log4net.Core.Level.Fatal).Select(e => e.RenderedMessage).ToArray();

        [Fact]
        public void AnUnhandledExceptionIsLoggedAsFatalAndShownInTheDialog()
        {
            var ex = new InvalidOperationException("boom");

            UnhandledExceptionManager.Instance.HandleUnhandledException(ex);

            Assert.Equal(new[] { ex }, _handler.Seen);
            Assert.Equal(new[] { ex }, _shown);
            var fatal = _log.GetEvents().Where(e => e.Level == log4net.Core.Level.Fatal).ToArray();
            Assert.Equal(2, fatal.Length);
            Assert.Same(ex, fatal[1].ExceptionObject);
        }

        [Fact]
        public void AHandlerThatTakesTheExceptionSuppressesTheDialogButNotTheLog()
        {
            _handler.Handles = true;

            UnhandledExceptionManager.Instance.HandleUnhandledException(new Exception("handled"));

            Assert.Empty(_shown);
            Assert.Equal(2, FatalLines().Length);
        }

        [Fact]
        public void FromAnotherThreadTheExceptionIsQueuedToTheUiThreadFirst()
        {
            _ui.InvokeRequired = true;
            var ex = new Exception("worker");

            UnhandledExceptionManager.Instance.HandleUnhandledException(ex);

            Assert.Empty(_shown);
            Assert.Empty(FatalLines());
            Assert.Single(_ui.Queued);
            Assert.Same(ex, _ui.Queued[0].Item2);
        }

        [Fact]
        public void AnExceptionDuringTheDialogIsLoggedWithoutASecondDialog()
        {
            var inner = new Exception("while showing");
            UnhandledExceptionManager.ShowWpfExceptionDialog = e =>
            {
                _shown.Add(e);
                if (e != inner)
                {
                    UnhandledExceptionManager.Instance.HandleUnhandledException(inner);
                }
            };

            UnhandledExceptionManager.Instance.HandleUnhandledException(new Exception("first"));
            Assert.Single(_shown);
            Assert.Equal(4, FatalLines().Length);

            // the flag is cleared once the dialog has closed
            UnhandledExceptionManager.Instance.HandleUnhandledException(inner);
            Assert.Equal(2, _shown.Count);
        }
    }
}
