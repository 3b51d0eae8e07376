/*
 * Checks DelegateCommand, its generic form and AsyncDelegateCommand: how CanExecute follows a
 * predicate, how Execute passes or converts its parameter, and that an async command runs again
 * while an earlier run is still pending.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zenrovio.Shared.Controls.WPF;
using Xunit;

namespace Zenrovio.Shared.Controls.WPF.Tests
{
    // WPF (PresentationFramework/PresentationCore) does not exist under Mono: the assembly loads,
    // but the value converters, which implement IValueConverter, cannot be loaded here. The tests
    // cover the commands and ConverterUtils, which the converters rest on.
    public class CommandTests
    {
        [Fact]
        public void CommandFollowsItsCanExecuteAndRunsWithTheParameter()
        {
            string name = null;
            var saved = new List<object>();
            var command = new DelegateCommand(o => saved.Add(o), o => !string.IsNullOrEmpty(name));
            var requeries = 0;
            command.CanExecuteChanged += (s, e) => requeries++;

            // The predicate is read on each call, so it sees name change from null to "Left".
            Assert.False(command.CanExecute(null));
            name = "Left";
            // FireCanExecuteChanged raises CanExecuteChanged once, which tells bound controls to
            // ask CanExecute again.
            command.FireCanExecuteChanged();
            Assert.Equal(1, requeries);
            Assert.True(command.CanExecute(null));

            command.Execute("param");
            Assert.Equal(new object[] { "param" }, saved);
        }

        [Fact]
        public void CommandWithoutCanExecuteIsAlwaysEnabledAndNeedsAnAction()
        {
            Assert.True(new DelegateCommand(o => { }).CanExecute(null));
            Assert.Throws<ArgumentNullException>(() => new DelegateCommand(null));
        }

        [Fact]
        public void TypedCommandConvertsTheXamlStringParameter()
        {
            var flags = new List<bool>();
            var command = new DelegateCommand<bool>(flags.Add);
            // The string "True", the form in which XAML passes a parameter, is converted to bool.
            command.Execute("True");
            command.Execute(false);
            Assert.Equal(new[] { true, false }, flags);

            bool? nullable = true;
            // A null parameter reaches a nullable command as null.
            new DelegateCommand<bool?>(p => nullable = p).Execute(null);
            Assert.Null(nullable);

            // A string that does not convert to bool throws.
            Assert.ThrowsAny<Exception>(() => command.Execute("maybe"));
        }

        [Fact]
        public void AsyncCommandStaysEnabledSoItCanBeRunAgainWhileRunning()
        {
            var pending = new TaskCompletionSource<bool>();
            var calls = 0;
            var command = new AsyncDelegateCommand(o => { calls++; return pending.Task; }, o => true);

            command.Execute(null);
            // The first task is still pending, yet the command stays enabled and the second
            // Execute runs the action again.
            Assert.True(command.CanExecute(null));
            command.Execute(null);
            Assert.Equal(2, calls);
            pending.SetResult(true);

            // Called through the base type, CanExecute still uses the async command's predicate.
            DelegateCommandBase asBase = new AsyncDelegateCommand(o => Task.CompletedTask, o => false);
            Assert.False(asBase.CanExecute(null));
        }
    }
}
