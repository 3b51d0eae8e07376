using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zenrovio.Shared.Controls.WPF;
using Xunit;

namespace Zenrovio.Shared.Controls.WPF.Tests
{
    // WPF (PresentationFramework/PresentationCore) does not exist under Mono: the assembly loads,
    // but the value converters, which implement IValueConverter, cannot be loaded here. The tests
    // cover the commands, the view model base and ConverterUtils, which the converters rest on.
    public class CommandTests
    {
        private sealed class SaveViewModel : PropertyChangedViewModel
        {
            private string _name;
            public readonly List<object> Saved = new List<object>();

            public SaveViewModel()
            {
                SaveCommand = new DelegateCommand(o => Saved.Add(o), o => !string.IsNullOrEmpty(Name));
            }

            public DelegateCommand SaveCommand { get; }

            public string Name
            {
                get => _name;
                set
                {
                    if (SetProperty(ref _name, value, () => Name))
                    {
                        SaveCommand.FireCanExecuteChanged();
                    }
                }
            }
        }

        [Fact]
        public void ViewModelCommandFollowsItsCanExecuteAndRunsWithTheParameter()
        {
            var vm = new SaveViewModel();
            var requeries = 0;
            vm.SaveCommand.CanExecuteChanged += (s, e) => requeries++;

            Assert.False(vm.SaveCommand.CanExecute(null));
            vm.Name = "Left";
            vm.Name = "Left";
            Assert.Equal(1, requeries);
            Assert.True(vm.SaveCommand.CanExecute(null));

            vm.SaveCommand.Execute("param");
            Assert.Equal(new object[] { "param" }, vm.Saved);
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
            command.Execute("True");
            command.Execute(false);
            Assert.Equal(new[] { true, false }, flags);

            bool? nullable = true;
            new DelegateCommand<bool?>(p => nullable = p).Execute(null);
            Assert.Null(nullable);

            Assert.ThrowsAny<Exception>(() => command.Execute("maybe"));
        }

        [Fact]
        public void AsyncCommandStaysEnabledSoItCanBeRunAgainWhileRunning()
        {
            var pending = new TaskCompletionSource<bool>();
            var calls = 0;
            var command = new AsyncDelegateCommand(o => { calls++; return pending.Task; }, o => true);

            command.Execute(null);
            Assert.True(command.CanExecute(null));
            command.Execute(null);
            Assert.Equal(2, calls);
            pending.SetResult(true);

            DelegateCommandBase asBase = new AsyncDelegateCommand(o => Task.CompletedTask, o => false);
            Assert.False(asBase.CanExecute(null));
        }
    }
}
