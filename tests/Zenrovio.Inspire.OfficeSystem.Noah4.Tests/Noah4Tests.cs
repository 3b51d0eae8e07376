using System;
using System.Runtime.Remoting;
using Himsa.Noah.Modules;
using Xunit;

namespace Zenrovio.Inspire.OfficeSystem.Noah4.Tests
{
    // Noah 4's start (Noah4Root.Initialize) asks the host's observer, 057's Noah4OfficeSystemObserver, which shows WPF
    // message boxes: it runs only with the WPF program. The module wrappers are tested beneath it.
    public class Noah4Tests
    {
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
