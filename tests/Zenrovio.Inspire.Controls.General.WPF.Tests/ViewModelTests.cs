/*
 * Checks AccordionViewModel's section handling. Selecting a section expands it and, unless
 * AllowMultipleSelections is set, deselects and collapses the others.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using Xunit;

namespace Zenrovio.Inspire.Controls.General.WPF.Tests
{
    // WPF does not run under Mono: these tests cover the view models beneath the controls.
    public class ViewModelTests
    {
        [Fact]
        public void SelectingASectionClosesTheOthersUnlessSeveralMayStayOpen()
        {
            var accordion = new AccordionViewModel();
            var a = new AccordionSectionViewModel(false, "a");
            var b = new AccordionSectionViewModel(false, "b");
            // Both sections start collapsed and are added to one accordion, which ties their
            // selection together.
            accordion.AddItem(a);
            accordion.AddItem(b);

            // Selecting b after a collapses and deselects a.
            a.IsSelected = true;
            b.IsSelected = true;
            Assert.False(a.IsExpanded);
            Assert.False(a.IsSelected);
            Assert.True(b.IsExpanded);

            // Once several sections may stay open, selecting a again expands it while b stays
            // expanded.
            accordion.AllowMultipleSelections = true;
            a.IsSelected = true;
            Assert.True(a.IsExpanded);
            Assert.True(b.IsExpanded);
        }
    }
}
