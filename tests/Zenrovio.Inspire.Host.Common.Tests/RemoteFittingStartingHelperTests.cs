using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using Zenrovio.Inspire.Host.Common;
using Zenrovio.Inspire.Host.Common.RemoteFitting;
using Zenrovio.Inspire.Host.Common.TelririaRemoteProgrammer;

namespace Zenrovio.Inspire.Host.Common.Tests
{
    /// <summary>
    /// The InspireOS folder where the selector leaves links lies in the local application-data folder, which Mono takes from
    /// XDG_DATA_HOME: the tests give it a folder of their own before the helper first reads it.
    /// </summary>
    public sealed class OwnInspireOSFolder : IDisposable
    {
        private readonly string _data = Path.Combine(Path.GetTempPath(), "remote-fitting-" + Guid.NewGuid().ToString("N"));

        public OwnInspireOSFolder()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _data);
            Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zenrovio Laboratories", "InspireOS");
            Directory.CreateDirectory(Folder);
        }

        public string Folder { get; }

        public void Dispose()
        {
            Directory.Delete(_data, true);
        }
    }

    // The remote-fitting links that the host selector (Inspire.Host.Selector) hands on, as the hosts read them.
    public class RemoteFittingStartingHelperTests : IClassFixture<OwnInspireOSFolder>
    {
        private readonly string _folder;

        public RemoteFittingStartingHelperTests(OwnInspireOSFolder folder)
        {
            _folder = folder.Folder;
        }

        [Theory]
        [InlineData("InspireRemoteFitting://osName=PB&moduleId=589934&note=a b", true, "589934")]
        [InlineData("inspireremotefitting://osName=PB", true, "")]
        [InlineData("launch", false, "")]
        public void HostsReadTheManufacturerModuleOfARemoteFittingLink(string initialAction, bool isLink, string moduleId)
        {
            Assert.Equal(isLink, RemoteFittingStartingHelper.IsRemoteFittingStartingAction(initialAction));

            string manufacturerModuleID;
            // No running copy takes the link here (no selector beside this process), so this one goes on.
            Assert.False(RemoteFittingStartingHelper.StartAnotherProcessIfRequired(initialAction, new[] { initialAction }, out manufacturerModuleID));
            Assert.Equal(moduleId, manufacturerModuleID);

            InspireBootstrapper.Instance.PostStartupAction = null;
            new RemoteFittingStartingHelper().SetPostStartupAction(InspireBootstrapper.Instance, initialAction);
            Assert.Equal(isLink, InspireBootstrapper.Instance.PostStartupAction != null);
        }

        [Fact]
        public void EachLinkTheSelectorLeavesForTheRunningProgramIsRaisedOnce()
        {
            string file = Path.Combine(_folder, "RemoteFitting.txt");
            string[] links = { "inspireremotefitting://osName=PB&moduleId=589836", "inspireremotefitting://osName=NOAH4&moduleId=589836" };

            var helper = new RemoteFittingStartingHelper();
            var received = new List<string>();
            var raised = new SemaphoreSlim(0);
            helper.LiveRemoteFittingRequested += (sender, e) => { lock (received) received.Add(e); raised.Release(); };

            // Written as the selector writes them when the host already runs; the helper takes the file away with the link.
            foreach (string link in links)
            {
                File.Delete(file);
                File.WriteAllText(file, link);
                Assert.True(raised.Wait(TimeSpan.FromSeconds(30)));
                Assert.False(File.Exists(file));
            }

            lock (received)
            {
                Assert.Equal(links, received);
            }
        }

        [Fact]
        public void CommandLineArgumentsAreReadAsKeyValuePairs()
        {
            var arguments = new[] { "C:\\data\\start.xml", "ZenrovioFitting", "SessionId=ABC=1", "Env=" }.ParseCommandLineArguments().ToList();

            Assert.Equal(new[] { "C:\\data\\start.xml", "ZenrovioFitting", "SessionId", "Env" }, arguments.Select(a => a.Key));
            Assert.Equal(new[] { string.Empty, string.Empty, "ABC=1", string.Empty }, arguments.Select(a => a.Value));
        }
    }
}
