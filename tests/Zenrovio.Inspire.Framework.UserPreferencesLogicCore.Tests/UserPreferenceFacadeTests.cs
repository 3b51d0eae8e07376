using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore.Tests
{
    // The manager's constructor reaches WPF message boxes and advapi32, which Mono lacks, so the
    // manager the facades share is set up here with the data its constructor would have loaded.
    public class UserPreferenceFacadeTests
    {
        private class OfficeSystem : IUserPreferenceServices
        {
            public XmlDocument Saved;
            public string Manufacturer => "Zenrovio";
            public string DefaultPreferencesFilesRootDirectory => "";
            public void SaveToOfficeSystem(XmlDocument preferencesXml) { Saved = preferencesXml; }
            public XmlDocument LoadFromOfficeSystem() { return null; }
            public bool IsCheckForMissingPreferencesPerformedOnLoad => false;
            public bool IsDebugAssertForMissingPreference => false;
        }

        private readonly OfficeSystem _office = new OfficeSystem();
        private int _birthDateChanges;

        private UserPreferencesManager UseManager(string prefs)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<PFSNETUserPreferences version=\"6\">" + prefs + "</PFSNETUserPreferences>");
            var manager = (UserPreferencesManager)FormatterServices.GetUninitializedObject(typeof(UserPreferencesManager));
            Set(manager, "_UserPreferenceServices", _office);
            Set(manager, "_UserPreferencesData", new UserPreferencesData(doc));
            Set(manager, "_PendingPreferencesChanged", new UserPreferencesCollection());
            Set(manager, "_PreferencesAllowingOptionsSetInBulk", new[] { UserPreference.BillToAccountNumber });
            typeof(UserPreferencesManagerProxy).GetField("_Manager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, manager);
            return manager;
        }

        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        private void OnBirthDateChanged() { _birthDateChanges++; }

        [Fact]
        public void DSLioSettingsAreStagedThenCommittedToTheOfficeSystem()
        {
            var manager = UseManager("<Pref id=\"47\" value=\"\" /><Pref id=\"48\" value=\"0\" />");
            var tab = new DSLioTabUserPreferencesFacade();
            tab.BirthDateChanged += OnBirthDateChanged;

            tab.BirthDate = new DateTime(2012, 3, 15);
            tab.TransducerType = (DSLTransducerEnum)2;
            Assert.Equal(DateTime.Today, tab.BirthDate);
            Assert.Equal(0, _birthDateChanges);

            manager.CommitPendingUpdates(false);

            Assert.Equal(new DateTime(2012, 3, 15), new DSLioAccessUserPreferencesFacade().BirthDate);
            Assert.Equal((DSLTransducerEnum)2, tab.TransducerType);
            Assert.Equal(1, _birthDateChanges);
            Assert.Equal("03/15/2012", _office.Saved.SelectSingleNode("//Pref[@id='47']/@value").Value);
        }

        [Fact]
        public void UnreadableStoredValuesFollowTheirOwnRules()
        {
            UseManager("<Pref id=\"47\" value=\"15.03.2012\" /><Pref id=\"146\" value=\"soon\" />");
            Assert.Throws<FormatException>(() => new DSLioAccessUserPreferencesFacade().BirthDate);
            Assert.Equal(DateTime.MinValue, new ShippingAccessUserPreferencesFacade().RemindMeDateTime);
        }

        [Fact]
        public void EachNewBillToNumberIsRememberedOnceAndAnEmptyOneOnlyClears()
        {
            var manager = UseManager("<Pref id=\"33\" value=\"A1\"><Option name=\"A1\" value=\"A1\" /></Pref>");
            var shipping = new ShippingAccessUserPreferencesFacade();

            shipping.BillToAccountNumber = "B2";
            shipping.BillToAccountNumber = "A1";
            manager.CommitPendingUpdates(false);
            Assert.Equal("A1", shipping.BillToAccountNumber);
            Assert.Equal(2, shipping.BillToAccountNumberOptions.Rows.Count);

            shipping.BillToAccountNumber = "";
            manager.CommitPendingUpdates(false);
            Assert.Equal("", shipping.BillToAccountNumber);
            Assert.Equal(2, shipping.BillToAccountNumberOptions.Rows.Count);
        }

        [Fact]
        public void FormulasSortInTheListOrderWithNullsFirst()
        {
            var list = new SortedList(new FittingFormulaComparer());
            list.Add(FittingFormula.Adult, "DSL (NAL)");
            list.Add(FittingFormula.Mild, "DSL");
            list.Add(FittingFormula.Pelvitix, "Pelvitix");

            Assert.Equal(new object[] { FittingFormula.Pelvitix, FittingFormula.Mild, FittingFormula.Adult }, new ArrayList(list.Keys).ToArray());
            Assert.True(new FittingFormulaComparer().Compare(null, FittingFormula.Pelvitix) < 0);
        }
    }
}
