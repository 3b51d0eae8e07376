using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using Himsa.Noah.Modules;
using Xunit;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.OfficeSystem.Noah4.Tests
{
    public class Noah4Tests
    {
        private sealed class Observer : INoah4Observer
        {
            public readonly List<string> Messages = new List<string>();
            public string ExecutablePath() => "/opt/inspire/Inspire.exe";
            public void ExecuteOnUIThread(Delegate method, params object[] args) => method.DynamicInvoke(args);
            public void InvokeShutdown() { }
            public bool IsDirty() => false;
            public void NavigateToWelcome(bool displaySavePrompt) { }
            public void NavigateToTeleHear(bool displaySavePrompt) { }
            public bool IsSessionActive() => false;
            public void RestoreCursor(CursorType cursorType) { }
            public void SetCursor(CursorType cursorType) { }
            public void SetTitle(string title) { }
            public void ShowDebugMessage(string message) { }
            public bool ShowSaveDialog(string promptOverride) => true;
            public bool ShowUIMessageBox(string message, string caption, ButtonTypes buttons, IconTypes icon) { Messages.Add(message); return true; }
            public void CloseSplashScreen() { }
            public bool AbortSwitchPatient() => false;
            public void PrintAudiogram() { }
            public bool LaunchStandaloneAudiogramModule(byte[] audiogramData, out byte[] updatedAudiogramData, out bool didUpdateAudiogramData, out int audiogramBlobNoahVersion, out bool printAudiogram)
            { updatedAudiogramData = null; didUpdateAudiogramData = false; audiogramBlobNoahVersion = 0; printAudiogram = false; return false; }
            public void ShowThirdPartyWindowBegin() { }
            public void ShowThirdPartyWindowEnd() { }
            public byte[] SerializeFittingReport() => null;
        }

        private sealed class ModuleApi : HimsaModuleAPIWrapper
        {
            public Noah4NotificationType Map(NotificationType notification) => GetNoah4NotificationType(notification);
        }

        [Fact]
        public void WithoutNoah4InstalledTheUserContinuesStandaloneWithTheClientlessAudiogram()
        {
            var observer = new Observer();
            Noah4Root root = Noah4Root.Instance;
            root.UIObserver = observer;

            Assert.True(root.Initialize(new object[] { 589836, Guid.Empty }));

            Assert.Equal("Noah4NotInstalled", observer.Messages[0]);
            Assert.True(root.IsLaunchedAsStandalone);
            Assert.NotNull(root.ClientlessAudiogramProvider);
            Assert.True(root.OfficeSystemHasNoahAudModuleInstalled);
            Assert.True(root.ShowPatientBrowser());
        }

        [Fact]
        public void WithoutANoahHostTheModuleStaysDisconnectedAndHasNoPatient()
        {
            var api = new HimsaModuleAPIWrapper();

            Assert.Throws<RemotingException>(() => api.Connect(589836));

            Assert.False(api.CurrentPatient.IsSet());
            Assert.False(api.CurrentSession.IsSet());
            Assert.Empty(api.Modules);
            Assert.Null(api.GetLaunchInfoModuleID());
            Assert.False(api.LaunchWithAction("65596"));
            // The module name is parsed before the connection is checked.
            Assert.Throws<FormatException>(() => api.LaunchWithAction("Noah Audiogram"));
            Assert.False(api.IsNoahES);
        }

        [Fact]
        public void NoahNotificationsMapToTheModulesOwn()
        {
            var api = new ModuleApi();

            Assert.Equal(Noah4NotificationType.ModuleDisconnect, api.Map(NotificationType.LockPatientByInfo));
            Assert.Equal(Noah4NotificationType.MustDisconnect, api.Map(NotificationType.MustDisconnect));
            Assert.Equal(Noah4NotificationType.ServerConnectionLostReconnecting, api.Map(NotificationType.ServerConnectionLostReconnecting));
        }

        [Fact]
        public void SettingADataTypeKeepsTheFormatOnlyWhenTheActionHasOne()
        {
            var typed = new Himsa.Noah.Modules.Action { DataType = new DataType { Code = 1, Format = 200 } };
            new HimsaActionWrapper(typed).DataType = new HimsaDataTypeWrapper(new DataType { Code = 0x83, Format = 100 });
            Assert.Equal(0x83, typed.DataType.Code);
            Assert.Equal(200, typed.DataType.Format);

            var untyped = new HimsaActionWrapper(new Himsa.Noah.Modules.Action { Description = "fitting" });
            untyped.DataType = new HimsaDataTypeWrapper(new DataType { Code = 0x83, Format = 100 });
            Assert.Equal(0x83, untyped.DataType.Code);
            Assert.Equal(0, untyped.DataType.Format);
            // The action is replaced by a new one that holds only the data type.
            Assert.Null(untyped.Description);
        }
    }
}
