/*
 * Exercises OptionManager's accessory selection through OptionValue setters. Each test builds
 * groups with AddGroup, registered under Side.None on the manager held in a field. It then flips
 * one value's Value and checks the manager's events, the exception a refused change throws, and
 * the selection lists and saved state that follow. A change is checked against its group's
 * Required, Min and Max before it sticks, and refused or cancelled changes leave the values as
 * they were. xUnit builds a new instance per test, so each test works on a fresh manager with
 * fresh event handlers.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.ComponentModel;
using Zenrovio.Hia.Fitting.ProductSelection.Options;

namespace Zenrovio.Hia.Fitting.Tests
{
    public class OptionSelectionTests
    {
        /// <summary>
        /// One manager per test instance; AddGroup registers groups on it, so groups from one test
        /// never reach another.
        /// </summary>
        private readonly OptionManager manager = new OptionManager();

        public OptionSelectionTests()
        {
            // Runs once per instance, before any AddGroup call, so every test starts from a
            // manager prepared the same way.
            manager.RefreshAccessoryArrays();
        }

        // An accessory group the way the catalog load builds one: values created without a
        // parent (so the selected state is also the default), then attached to the group.
        private OptionProperty AddGroup(int id, string name, PropertyType type, bool required, int max, params (int id, string abbr, bool selected)[] values)
        {
            // Min follows Required: a required group needs at least 1 selected value and an
            // optional one 0; Max caps the count, e.g. 2 for Charger.
            var property = new OptionProperty { ID = id, Name = name, PropertyType = type, Required = required, Min = required ? 1 : 0, Max = max, Side = Side.None };
            // The group is linked to the manager before its values are attached and before it is
            // registered below.
            property.ParentOptionManager = manager;
            foreach (var v in values)
            {
                // Description is the group name, a space and the abbreviation, e.g. "Remote RC1";
                // it is also the key in PropertyValues and the text carried by change events.
                var ov = new OptionValue { ID = v.id, Abbreviation = v.abbr, Description = name + " " + v.abbr, DescriptionWithoutAbbreviation = name };
                ov.Value = v.selected;
                ov.ParentOptionProperty = property;
                property.PropertyValues.Add(ov.Description, ov);
            }
            ((OptionProperties)manager.OptionPropertiesPerSide(Side.None)).Add(name, property);
            return property;
        }

        private static OptionValue Value(OptionProperty property, string abbr)
        {
            // Rebuilds the key AddGroup used: Value(remote, "RC2") looks up "Remote RC2".
            return (OptionValue)property.PropertyValues[property.Name + " " + abbr];
        }

        [Fact]
        public void ChoosingAnAccessoryReplacesThePreviousChoiceAndIsSavedWithTheSession()
        {
            // Remote is single-select and required, with RC1 selected by default, so picking RC2
            // must drop RC1 rather than exceed Max 1.
            var remote = AddGroup(500, "Remote", PropertyType.SingleSelect, true, 1, (9001, "RC1", true), (9002, "RC2", false));
            var changes = new List<OptionSingleSelectPropertyChangedEventArgs>();
            var done = new List<OptionPropertiesDoneChangingEventArgs>();
            manager.OptionSingleSelectPropertyChanged += (s, e) => changes.Add(e);
            manager.OptionPropertiesDoneChanging += (s, e) => done.Add(e);

            // This one setter call gives exactly one single-select change event carrying the old
            // and new descriptions, then one done event reporting a commit.
            Value(remote, "RC2").Value = true;

            Assert.False(Value(remote, "RC1").Value);
            var change = Assert.Single(changes);
            Assert.Equal("Remote RC1", change.OldValue);
            Assert.Equal("Remote RC2", change.NewValue);
            Assert.True(Assert.Single(done).ChangesWereCommitted);
            // SelectedAccessories reports the chosen value's ID, with its abbreviation as Value.
            var selected = manager.SelectedAccessories;
            Assert.Equal(1, selected.Count);
            Assert.Equal(9002, selected[0].ID);
            Assert.Equal("RC2", selected[0].Value);

            var saved = new MemoryStream();
            manager.SerializeState(saved);
            // Rewound so that ReadXml starts at the first byte SerializeState wrote.
            saved.Position = 0;
            var data = new DataSet();
            data.ReadXml(saved, XmlReadMode.ReadSchema);
            // Rows with Side 'None' hold this group's selection, and there is exactly one, for
            // RC2.
            DataRow row = Assert.Single(data.Tables["SelectedOptions"].Select("Side = 'None'"));
            Assert.Equal(9002, row["ID"]);
        }

        [Fact]
        public void ACancelledChangeLeavesTheSelectionAsItWas()
        {
            var remote = AddGroup(500, "Remote", PropertyType.SingleSelect, true, 1, (9001, "RC1", true), (9002, "RC2", false));
            var done = new List<OptionPropertiesDoneChangingEventArgs>();
            // Every change is vetoed by setting Cancel in the starting-to-change handler.
            manager.OptionPropertiesStartingToChange += (s, e) => e.Cancel = true;
            manager.OptionPropertiesDoneChanging += (s, e) => done.Add(e);

            // The veto surfaces as an exception thrown from the setter itself.
            Assert.Throws<OptionChangeUserCanceledException>(() => Value(remote, "RC2").Value = true);

            Assert.True(Value(remote, "RC1").Value);
            Assert.False(Value(remote, "RC2").Value);
            // The done event is still raised once, with ChangesWereCommitted false.
            Assert.False(Assert.Single(done).ChangesWereCommitted);
        }

        [Fact]
        public void GroupLimitsRejectTheChangeAndKeepTheValue()
        {
            var remote = AddGroup(500, "Remote", PropertyType.SingleSelect, true, 1, (9001, "RC1", true), (9002, "RC2", false));
            // Remote requires one of one. Charger is optional with Max 2 and already has two of
            // its three values selected.
            var chargers = AddGroup(501, "Charger", PropertyType.MultiSelect, false, 2, (9011, "CH1", true), (9012, "CH2", true), (9013, "CH3", false));

            // Unselecting RC1 would leave the required group empty.
            Assert.Throws<OptionChangeCannotUnselectAllValuesForRequiredGroupException>(() => Value(remote, "RC1").Value = false);
            Assert.True(Value(remote, "RC1").Value);

            // Selecting CH3 would make three selected values against a Max of 2.
            Assert.Throws<OptionChangeCannotSelectMoreThanMaxValuesForGroupException>(() => Value(chargers, "CH3").Value = true);
            Assert.False(Value(chargers, "CH3").Value);
        }

        [Fact]
        public void ARemovedDefaultIsListedWithANegativeID()
        {
            // Both chargers start selected, so both are defaults.
            var chargers = AddGroup(501, "Charger", PropertyType.MultiSelect, false, 2, (9011, "CH1", true), (9012, "CH2", true));

            // Unselecting CH2 removes a default rather than clearing it silently.
            Value(chargers, "CH2").Value = false;

            // Per side, CH1 stays as 9011 and the removed default CH2 is listed as -9012 with
            // value "-CH2"; SelectedAccessories counts only the one still selected.
            var selected = manager.SelectedOptionsPerSide(Side.None);
            Assert.Equal(2, selected.Count);
            Assert.Equal(9011, selected[0].ID);
            Assert.Equal(-9012, selected[1].ID);
            Assert.Equal("-CH2", selected[1].Value);
            Assert.Equal(1, manager.SelectedAccessories.Count);
        }
    }
}
