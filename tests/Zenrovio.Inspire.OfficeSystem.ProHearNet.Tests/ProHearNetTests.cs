using System;
using System.Linq;
using System.Xml;
using Xunit;
using Zenrovio.AudiogramModule.Data;
using Zenrovio.ModuleInterfaces;

namespace Zenrovio.Inspire.OfficeSystem.ProHearNet.Tests
{
    public class ProHearNetTests
    {
        private static readonly OfficeSystemProxy Host = new OfficeSystemProxy { CurrentUser = new User(7, "Dr. Hale", "DH") };
        private static readonly Client Doe = new Client("Doe", "Jane", new DateTime(1950, 3, 4));
        private static readonly byte[] AudiogramRecord;
        private static readonly int SessionsBeforeStart, SessionsAfterStart;

        // The root starts once a run, as ProHear.NET starts the module (Zenrovio.Inspire.Host.ProHearNET's InspireConnector.Execute hands over its
        // proxy): with the user logged in and Jane Doe chosen, whose earlier session holds an audiogram, and no
        // session open.
        static ProHearNetTests()
        {
            TonePoint point = new TonePoint(1000) { Intensity1 = 40 };
            SessionData session = new SessionData();
            session.UpdateThresholdCurve(PureToneAudiogramType.Air, Side.Left, point);
            AudiogramRecord = new DataConverter100().GetAudiogramData(session);

            IAction audiogram = Doe.Sessions.NewItem.Actions.NewItem;
            audiogram.DataTypeCode = 1;
            audiogram.DataFmtStd = 100;
            // ProHear.NET keeps two bytes before the NOAH record.
            audiogram.PublicData = new byte[] { 9, 9 }.Concat(AudiogramRecord).ToArray();

            Host.CurrentClient = Doe;
            SessionsBeforeStart = Doe.Sessions.Count;
            ProHearNetRoot.Instance.Initialize(new object[] { Host, (int)ModuleIDEnum.ZenrovioFitting, -1, -1 });
            SessionsAfterStart = Doe.Sessions.Count;
        }

        // The job: the client chosen in ProHear.NET and the audiogram of the client's session are read by the module,
        // and an item it saves is kept in a new session of the client, where the module finds it again.
        [Fact]
        public void ClientAndSessionAreReadAndASavedItemIsFoundAgain()
        {
            Host.CurrentClient = Doe;
            Assert.Equal("Doe", ProHearNetRoot.Instance.CurrentClient.LastName);
            Assert.Equal("Jane", ProHearNetRoot.Instance.CurrentClient.FirstName);
            Assert.Equal(new DateTime(1950, 3, 4), ProHearNetRoot.Instance.CurrentClient.BirthDate);

            OfficeSystemRawAudiogramData raw = ProHearNetRoot.Instance.GetRawAudiogramData();
            Assert.Equal(100, raw.AudiogramFormat);
            Assert.Equal(AudiogramRecord, raw.PublicAudiogramData.Take(AudiogramRecord.Length));

            IOfficeSystemEarmold earmold = ProHearNetRoot.Instance.CreateEarmold();
            int sessions = Doe.Sessions.Count;
            earmold.Save();

            Assert.Equal(sessions + 1, Doe.Sessions.Count);
            IAction kept = Doe.Sessions.Item(sessions).Actions.Item(0);
            Assert.Equal((int)ModuleIDEnum.ZenrovioFitting, kept.ModuleID);
            Assert.Equal("DH", kept.UserInitials);
            Assert.NotNull(kept.PrivateData);
            Assert.Same(kept, ProHearNetLibrary.Instance.FindAction((OfficeSystemToken)earmold.Token).OriginalAction);
        }

        // With no session open the start dates the module's session from a new session of the client, which it
        // rolls back, so the client keeps only its own sessions.
        [Fact]
        public void WithoutAnOpenSessionTheStartDatesASessionItDoesNotKeep()
        {
            Assert.True(ProHearNetRoot.Instance.IsInitialized);
            Assert.Equal(DateTime.Today, ProHearNetRoot.Instance.CurrentSessionDate);
            Assert.Equal(SessionsBeforeStart, SessionsAfterStart);
        }

        [Fact]
        public void RawAudiogramIsAbsentWhenTheClientHasNone()
        {
            Host.CurrentClient = new Client("Roe", "John", new DateTime(1960, 1, 2));
            try
            {
                Assert.Null(ProHearNetRoot.Instance.GetRawAudiogramData());
            }
            finally
            {
                Host.CurrentClient = Doe;
            }
        }

        // A client with no audiogram yet is read with an empty audiogram.
        [Fact]
        public void AClientWithoutAnAudiogramIsReadWithAnEmptyAudiogram()
        {
            Host.CurrentClient = new Client("Roe", "John", new DateTime(1960, 1, 2));
            try
            {
                IOfficeSystemClient client = ProHearNetRoot.Instance.CurrentClient;
                client.Fetch();
                Assert.Equal("Roe", client.LastName);
                Assert.Null(client.Audiogram.AudiogramXml);
            }
            finally
            {
                Host.CurrentClient = Doe;
                ProHearNetRoot.Instance.CurrentClient.Fetch();
            }
        }

        // The user's preferences are stored zipped in the host's user setup for this module and read back.
        [Fact]
        public void UserPreferencesAreKeptInTheHostsUserSetup()
        {
            var preferences = new XmlDocument();
            preferences.LoadXml("<Preferences><Units>dB HL</Units></Preferences>");

            ProHearNetLibrary.Instance.SetUserInfo(preferences);
            string name = null;
            var readBack = new XmlDocument();
            ProHearNetLibrary.Instance.GetUserInfo(ref name, ref readBack);

            byte[] stored = null;
            Host.GetUserSetup(7, 13, ref stored);
            Assert.NotNull(stored);
            Assert.Equal("Dr. Hale", name);
            Assert.Equal(preferences.OuterXml, readBack.DocumentElement.OuterXml);
        }
    }
}
