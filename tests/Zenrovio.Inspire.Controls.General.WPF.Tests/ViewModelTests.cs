using System;
using System.Collections.Generic;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Xunit;

namespace Zenrovio.Inspire.Controls.General.WPF.Tests
{
    public class ViewModelTests
    {
        private sealed class SharedActive : IIsActive
        {
            private bool _isActive;
            public event EventHandler IsActiveChanged;

            public bool IsActive
            {
                get { return _isActive; }
                set
                {
                    if (_isActive != value)
                    {
                        _isActive = value;
                        IsActiveChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        private sealed class PageViewModel : ViewModelBase
        {
            public readonly List<string> Calls = new List<string>();
            public PageViewModel(IIsActive isActive) : base(isActive) { }
            protected override void SetActive() { Calls.Add("active"); }
            protected override void SetInactive() { Calls.Add("inactive"); }
        }

        private sealed class Section : AccordionSectionViewModel
        {
            public Func<bool> Approve = () => true;
            public Section() : base(false, "id") { }
            protected override bool OnSelected() { return Approve(); }
        }

        [Fact]
        public void ViewModelsSharingAnActiveFlagSwitchTogetherOnce()
        {
            var shared = new SharedActive();
            var first = new PageViewModel(shared);
            var second = new PageViewModel(shared);

            first.IsActive = true;
            first.IsActive = true;
            Assert.True(second.IsActive);
            Assert.Equal(new[] { "active" }, first.Calls);
            Assert.Equal(new[] { "active" }, second.Calls);

            shared.IsActive = false;
            Assert.False(first.IsActive);
            Assert.Equal(new[] { "active", "inactive" }, second.Calls);
        }

        [Fact]
        public void SelectingASectionClosesTheOthersUnlessSeveralMayStayOpen()
        {
            var accordion = new AccordionViewModel();
            var a = new Section();
            var b = new Section();
            accordion.AddItem(a);
            accordion.AddItem(b);

            a.IsSelected = true;
            b.IsSelected = true;
            Assert.False(a.IsExpanded);
            Assert.False(a.IsSelected);
            Assert.True(b.IsExpanded);

            accordion.AllowMultipleSelections = true;
            a.IsSelected = true;
            Assert.True(a.IsExpanded);
            Assert.True(b.IsExpanded);
        }

        [Fact]
        public void ARefusedOrFailingSelectionLeavesTheSectionClosed()
        {
            var refused = new Section { Approve = () => false };
            refused.IsSelected = true;
            Assert.False(refused.IsSelected);
            Assert.False(refused.IsExpanded);

            var failing = new Section { Approve = () => throw new InvalidOperationException() };
            failing.IsSelected = true;
            Assert.False(failing.IsExpanded);
        }
    }
}
