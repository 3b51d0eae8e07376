using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Xunit;

namespace Zenrovio.Inspire.Controls.General.WPF.Tests
{
    // WPF does not run under Mono: these tests cover the view models beneath the binaural
    // checkbox controls, not the controls.
    public class BinauralAdjustmentTests
    {
        private sealed class EarAdjustment : IBooleanAdjustmentViewModel
        {
            private bool _isSelected;
            private bool _isEnabled = true;

            public event PropertyChangedEventHandler PropertyChanged;

            public bool IsSelected
            {
                get { return _isSelected; }
                set { _isSelected = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSelected")); }
            }

            public bool IsEnabled
            {
                get { return _isEnabled; }
                set { _isEnabled = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsEnabled")); }
            }

            public bool IsAdjustmentActive => true;
            public string Name => "Ear";
            public bool IsPreviewed { get; set; }
            public string ToolTip => null;
            public ICommand SetIsSelectedCommand => null;
            public void Dispose() { }
        }

        [Fact]
        public void BinauralCheckboxShowsTheImageOfTheEarsThatAreSelected()
        {
            var left = new EarAdjustment();
            var right = new EarAdjustment();
            var composite = new BinauralBooleanAdjustmentCompositeViewModel
            {
                CurrentSide = Side.Binaural,
                LeftAdjustment = left,
                RightAdjustment = right
            };
            Assert.Equal(Side.None, composite.ShowImageSide);

            right.IsSelected = true;
            Assert.Equal(Side.Right, composite.ShowImageSide);
            left.IsSelected = true;
            Assert.Equal(Side.Binaural, composite.ShowImageSide);
            Assert.Equal(new IBooleanAdjustmentViewModel[] { left, right }, composite.Adjustments);
        }

        [Fact]
        public void SingleSideImageNeedsTheOptionAndNeverShowImageWins()
        {
            var left = new EarAdjustment { IsSelected = true };
            var composite = new BinauralBooleanAdjustmentCompositeViewModel { LeftAdjustment = left, CurrentSide = Side.Left };
            Assert.Equal(Side.None, composite.ShowImageSide);

            composite.ShowImageWhenSingleSide = true;
            Assert.Equal(Side.Left, composite.ShowImageSide);

            composite.NeverShowImage = true;
            Assert.Equal(Side.None, composite.ShowImageSide);
        }

        [Fact]
        public void IsEnabledFollowsTheCurrentEarsAndAReplacedEarIsNoLongerHeard()
        {
            var oldRight = new EarAdjustment();
            var left = new EarAdjustment { IsEnabled = false };
            var composite = new BinauralBooleanAdjustmentCompositeViewModel { LeftAdjustment = left, RightAdjustment = oldRight, CurrentSide = Side.Left };
            Assert.False(composite.IsEnabled);
            composite.CurrentSide = Side.Binaural;
            Assert.True(composite.IsEnabled);

            composite.RightAdjustment = new EarAdjustment();
            var notices = new List<string>();
            composite.PropertyChanged += (s, e) => notices.Add(e.PropertyName);
            oldRight.IsEnabled = false;
            Assert.Empty(notices);
        }
    }
}
