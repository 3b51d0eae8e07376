using System;
using System.Xml;
using Xunit;
using Zenrovio.ModuleInterfaces;

namespace Zenrovio.Inspire.OfficeSystem.ProHearNet.Tests
{
    public class ProHearNetTests
    {
        // The practice database as the ProHear.NET host would hand it over: one user, one client, one session.
        private sealed class Host : IOfficeSystemProxy, IUser, IClient, ISessions, ISession, IActions
        {
            public byte[] StoredSetup;
            public int StoredForUser, StoredForModule;
            public IAction Audiogram;

            public IClient CurrentClient => this;
            public ISession CurrentSession => this;
            public IUser CurrentUser => this;
            public int CurrentUserID => 7;
            public bool ModuleStarted { get; set; }
            public void GetUserSetup(int userID, int moduleID, ref byte[] setup) { setup = userID == StoredForUser && moduleID == StoredForModule ? StoredSetup : null; }
            public void PutUserSetup(int userID, int moduleID, byte[] setup) { StoredForUser = userID; StoredForModule = moduleID; StoredSetup = setup; }

            int IUser.ID => 7;
            public string Name => "Dr. Hale";
            public string Initials => "DH";

            public string LastName => "Doe";
            public string FirstName => "Jane";
            public DateTime BirthDate => new DateTime(1950, 3, 4);
            public ISessions Sessions => this;
            public void BeginTransaction() { }
            public void CommitTransaction() { }
            public void RollbackTransaction() { }

            int ISessions.Count => 1;
            ISession ISessions.NewItem => this;
            ISession ISessions.Item(int index) => this;
            public ISession GetItemByNoahID(int sessionID) => this;
            public IAction GetMostRecentlyCreatedAudiogramAction() => Audiogram;

            int ISession.ID => 1;
            public DateTime CreateDate => DateTime.Today;
            public IActions Actions => this;

            int IActions.Count => 0;
            IAction IActions.NewItem => null;
            IAction IActions.Item(int index) => null;
            public void Remove(int index) { }
        }

        private sealed class Action : IAction
        {
            public int ID { get; set; }
            public int SessionID { get; set; }
            public int ModuleID { get; set; }
            public int ManufacturerCode { get; set; }
            public int UserID { get; set; }
            public string UserInitials { get; set; }
            public short DataTypeCode { get; set; }
            public short DataFmtStd { get; set; }
            public int DataFmtPrivate { get; set; }
            public DateTime ActionGroup { get; set; }
            public DateTime CreateDate { get; set; }
            public DateTime LastModifiedDate { get; set; }
            public string Description { get; set; }
            public byte[] PublicData { get; set; }
            public byte[] PrivateData { get; set; }
        }

        private static readonly Host TheHost = CreateLibrary();

        private static Host CreateLibrary()
        {
            var host = new Host();
            ProHearNetLibrary.CreateInstance(host);
            return host;
        }

        // The job: the user's preferences are stored zipped in the host's user setup for this module and read back.
        [Fact]
        public void UserPreferencesAreKeptInTheHostsUserSetup()
        {
            var preferences = new XmlDocument();
            preferences.LoadXml("<Preferences><Units>dB HL</Units></Preferences>");

            ProHearNetLibrary.Instance.SetUserInfo(preferences);
            string name = null;
            var readBack = new XmlDocument();
            ProHearNetLibrary.Instance.GetUserInfo(ref name, ref readBack);

            Assert.Equal(7, TheHost.StoredForUser);
            Assert.Equal(13, TheHost.StoredForModule);
            Assert.Equal("Dr. Hale", name);
            Assert.Equal(preferences.OuterXml, readBack.DocumentElement.OuterXml);
        }

        [Fact]
        public void RawAudiogramDropsTheTwoByteHeaderAndIsAbsentWithoutAnAudiogram()
        {
            TheHost.Audiogram = new Action { DataFmtStd = 100, PublicData = new byte[] { 9, 9, 1, 2, 3 }, LastModifiedDate = new DateTime(2020, 1, 2) };

            var raw = ProHearNetLibrary.Instance.GetRawAudiogram();

            Assert.Equal(new byte[] { 1, 2, 3 }, new[] { raw.PublicAudiogramData[0], raw.PublicAudiogramData[1], raw.PublicAudiogramData[2] });
            Assert.Equal(100, raw.AudiogramFormat);

            TheHost.Audiogram = null;
            Assert.Null(ProHearNetLibrary.Instance.GetRawAudiogram());
        }

        [Fact]
        public void RootRefusesToStartWithoutTheHostsProxy()
        {
            Assert.Throws<ArgumentNullException>(() => ProHearNetRoot.Instance.Initialize(new object[] { null, 13, -1, -1 }));
            Assert.False(ProHearNetRoot.Instance.IsInitialized);
        }
    }
}
