using System;
using System.Collections.Generic;
using Xunit;
using Zenrovio.Hia.Audiology.Feature.Providers.Common;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Common.Tests
{
    public class PropertyChangedHelperTests
    {
        // A controller shaped like the feature controllers that derive from the helper.
        private sealed class DurationController : PropertyChangedHelper
        {
            private int _selected;
            private int _field;

            public int SelectedOption
            {
                get { return _selected; }
                set { _selected = value; RaisePropertyChanged(() => SelectedOption); }
            }

            public void RaiseForField() => RaisePropertyChanged(() => _field);

            public void RaiseForCall() => RaisePropertyChanged(() => ToString());

            public void RaiseForNull() => RaisePropertyChanged<int>(null);
        }

        [Fact]
        public void Setting_a_property_tells_the_view_its_name()
        {
            var controller = new DurationController();
            var names = new List<string>();
            controller.PropertyChanged += (s, e) => { Assert.Same(controller, s); names.Add(e.PropertyName); };

            controller.SelectedOption = 3;

            Assert.Equal(new[] { nameof(DurationController.SelectedOption) }, names);
        }

        [Fact]
        public void Without_listeners_raising_does_nothing()
        {
            var controller = new DurationController();
            controller.SelectedOption = 5;
            Assert.Equal(5, controller.SelectedOption);
        }

        [Fact]
        public void An_expression_that_is_not_a_property_is_refused()
        {
            var controller = new DurationController();
            var raised = false;
            controller.PropertyChanged += (s, e) => raised = true;

            Assert.Throws<ArgumentException>(() => controller.RaiseForField());
            Assert.Throws<ArgumentException>(() => controller.RaiseForCall());
            Assert.Throws<ArgumentNullException>(() => controller.RaiseForNull());
            Assert.False(raised);
        }
    }
}
