/*
 * Tests filtering and sorting on the binding list of display parameters, and the rejection of
 * AllOfMemory when engineering parameter data is requested. One helper builds the list from name
 * and position pairs with every other constructor argument fixed, and another flattens it to
 * names, so assertions compare name arrays in list order. Filter, RemoveFilter and ApplySort
 * change the list in place, and each assertion reads the state left by the step just before it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Inspire.TechnicalToolbox.Tests
{
    public class ParameterListTests
    {
        private static AudiologyFilteredBindingList<AudiologyDisplayParameter> List(params (string name, int position)[] items)
        {
            var list = new AudiologyFilteredBindingList<AudiologyDisplayParameter>();
            foreach (var (name, position) in items)
                list.Add(new AudiologyDisplayParameter(name, "", position, 0, true, null, null));
            return list;
        }

        private static string[] Names(BindingList<AudiologyDisplayParameter> list) => list.Select(p => p.Name).ToArray();

        [Fact]
        public void ContainsFilterWithConjunctionKeepsMatchingRowsAndRemoveFilterRestoresAll()
        {
            // Of these, memoryLevel has position 3 and Volume has no Memory in its name, so the
            // combined filter keeps only MemoryGain and E2EMemory.
            var list = List(("MemoryGain", 1), ("memoryLevel", 3), ("Volume", 0), ("E2EMemory", 0));

            // The audiology panel's tooltip example "Memory AND Position<2", as its contains branch builds it.
            list.Filter = "Name % 'Memory AND Position<2'";
            Assert.Equal(new[] { "MemoryGain", "E2EMemory" }, Names(list));

            // The prefix match ignores case, so memoryLevel matches and E2EMemory does not;
            // memoryLevel coming back shows that a new filter applies to the full list and not to
            // the last result.
            list.Filter = "Name ^ 'memory'";
            Assert.Equal(new[] { "MemoryGain", "memoryLevel" }, Names(list));

            // Removing the filter restores every item in its insertion order.
            list.RemoveFilter();
            Assert.Equal(new[] { "MemoryGain", "memoryLevel", "Volume", "E2EMemory" }, Names(list));
        }

        [Fact]
        public void SortOrdersByBracketDepthThenName()
        {
            var list = List(("Gain[1][0]", 0), ("Volume", 0), ("Gain[0]", 0), ("Agc", 0));

            ((IBindingList)list).ApplySort(TypeDescriptor.GetProperties(typeof(AudiologyDisplayParameter))["Name"], ListSortDirection.Ascending);
            // Names with fewer bracket pairs sort first, then by name: Agc and Volume have none,
            // Gain[0] has one and Gain[1][0] has two.
            Assert.Equal(new[] { "Agc", "Volume", "Gain[0]", "Gain[1][0]" }, Names(list));

            ((IBindingList)list).ApplySort(TypeDescriptor.GetProperties(typeof(AudiologyDisplayParameter))["Name"], ListSortDirection.Descending);
            // Descending reverses both keys, the deepest names coming first.
            Assert.Equal(new[] { "Gain[1][0]", "Gain[0]", "Volume", "Agc" }, Names(list));
        }

        [Fact]
        public void SortingTellsTheBoundGridToRedraw()
        {
            var list = List(("Volume", 0), ("Agc", 0));
            // A bound grid's binding source redraws its rows on a Reset change notification.
            var resets = 0;
            list.ListChanged += (s, e) => { if (e.ListChangedType == ListChangedType.Reset) resets++; };

            ((IBindingList)list).ApplySort(TypeDescriptor.GetProperties(typeof(AudiologyDisplayParameter))["Name"], ListSortDirection.Ascending);

            Assert.Equal(new[] { "Agc", "Volume" }, Names(list));
            // One ApplySort raises exactly one Reset; with none, a bound grid would keep showing
            // the old order.
            Assert.Equal(1, resets);
        }

        [Fact]
        public void AllOfMemoryInAListIsRejected()
        {
            // The data source is null, so the exception comes from the AllOfMemory entry in the
            // list, which the message names.
            var ex = Assert.Throws<Exception>(() => EngineeringSupportMethods.GetEngineeringParameterData(null, new[] { MemoryTypeID.AllOfMemory }, false));
            Assert.Contains("AllOfMemory", ex.Message);
        }
    }
}
