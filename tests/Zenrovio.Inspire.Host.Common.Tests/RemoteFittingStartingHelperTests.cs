using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using Zenrovio.Inspire.Host.Common;
using Zenrovio.Inspire.Host.Common.RemoteFitting;
using Zenrovio.Inspire.Host.Common.TelririaRemoteProgrammer;

namespace Zenrovio.Inspire.Host.Common.Tests
{
    // The remote-fitting links that the host selector (036) hands on, as the hosts read them.
    public class RemoteFittingStartingHelperTests
    {
        [Theory]
        [InlineData("inspireremotefitting://osName=NOAH4&moduleId=589836", true, "589836")]
        [InlineData("InspireRemoteFitting://osName=PB&moduleId=589934&note=a b", true, "589934")]
        [InlineData("inspireremotefitting://osName=PB", true, "")]
        [InlineData("launch", false, "")]
        [InlineData("C:\\InspireTestData\\session.xml", false, "")]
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
        public void ALinkTheSelectorLeavesForTheRunningProgramIsRaisedOnce()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zenrovio Laboratories", "InspireOS");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "RemoteFitting.txt");
            const string link = "inspireremotefitting://osName=PB&moduleId=589836";

            var helper = new RemoteFittingStartingHelper();
            string received = null;
            int count = 0;
            helper.LiveRemoteFittingRequested += (sender, e) => { received = e; Interlocked.Increment(ref count); };

            // Written as the selector writes it when the host already runs.
            File.Delete(file);
            File.WriteAllText(file, link);
            for (int i = 0; i < 100 && count == 0; i++)
            {
                Thread.Sleep(100);
            }

            Thread.Sleep(500);
            Assert.Equal(link, received);
            Assert.Equal(1, count);
            Assert.False(File.Exists(file));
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
