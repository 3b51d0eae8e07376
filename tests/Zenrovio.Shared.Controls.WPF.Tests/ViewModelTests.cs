using System;
using System.Collections.Generic;
using System.ComponentModel;
using Zenrovio.Shared.Controls.WPF;
using Xunit;

namespace Zenrovio.Shared.Controls.WPF.Tests
{
    public class ViewModelTests
    {
        private sealed class SideViewModel : PropertyChangedViewModel
        {
            private int _side;
            public readonly List<string> Seen = new List<string>();

            public int Side
            {
                get => _side;
                set => SetProperty(ref _side, value);
            }

            public int Field;

            public void Refresh() => RaisePropertyChanged(() => Side);
            public void RefreshAll() => OnPropertyChanged();
            public void RefreshField() => RaisePropertyChanged(() => Field);

            protected override void OnPropertyChanged(string propertyName)
            {
                Seen.Add(propertyName);
                base.OnPropertyChanged(propertyName);
            }
        }

        [Fact]
        public void EveryNotificationGoesThroughTheOverridableOnPropertyChanged()
        {
            var vm = new SideViewModel();
            var raised = new List<string>();
            ((INotifyPropertyChanged)vm).PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            vm.Side = 2;
            vm.Side = 2;
            vm.Refresh();
            vm.RefreshAll();

            Assert.Equal(new[] { "Side", "Side", "" }, raised);
            Assert.Equal(raised, vm.Seen);
        }

        [Fact]
        public void AnExpressionThatSelectsAFieldIsRejected()
        {
            var vm = new SideViewModel();
            Assert.Throws<ArgumentException>(() => vm.RefreshField());
        }
    }
}
