/*
 * Runs UpdatesServerInternetFacade against LocalServer. The tests check that client IDs stored in
 * the common configuration file go out in the JSON request and that the offered update is parsed
 * from the answer. An answer with no Update gives null, and an HTTP error status comes back as
 * WebException.
 */
using System;
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;
using Zenrovio.Updater2.Common;

namespace Zenrovio.Updater2.Common.Tests
{
    public class Updater2CommonTests
    {
        [Fact]
        public void CheckForUpdates_SendsTheStoredClientIdsAndReturnsTheUpdate()
        {
            // The directory is created first because File.WriteAllText does not create one; any
            // existing configuration file is overwritten.
            Directory.CreateDirectory(Configuration.ConfigurationBasePath);
            File.WriteAllText(Configuration.CommonConfigLocation,
                "<Configuration><ClientId>id-1</ClientId><ClientId2>id-2</ClientId2></Configuration>");
            var answer = "{\"Update\":{\"id\":\"" + Guid.NewGuid() + "\",\"application\":\"Hi-Pro\",\"Version\":\"3.4.0.0\"," +
                "\"files\":[{\"url\":\"http://127.0.0.1/driver.zip\",\"size\":10}]}}";

            using (var server = new LocalServer(200, answer))
            {
                IUpdatesServer updatesServer = new UpdatesServerInternetFacade(server.Url);
                var update = updatesServer.CheckForUpdates2(Guid.Empty, null, "Hi-Pro",
                    new[] { new ApplicationProperty { Name = "Version", TypeName = "System.Version", Value = "3.3.0.0" } }, false);

                // The body can be read here because CheckForUpdates2 has returned, so the server
                // stored the body before it answered.
                var request = JObject.Parse(server.RequestBody);
                Assert.Equal("id-1", (string)request["ClientId"]);
                Assert.Equal("id-2", (string)request["ClientId2"]);
                Assert.Equal(new Version(3, 4, 0, 0), update.Version);
                Assert.Equal("http://127.0.0.1/driver.zip", update.Files[0].Url);
            }
        }

        [Fact]
        public void CheckForUpdates_AnswerWithoutUpdateMeansNoUpdate_ServerErrorIsThrown()
        {
            IUpdatesServer updatesServer;
            using (var server = new LocalServer(200, "{}"))
            {
                updatesServer = new UpdatesServerInternetFacade(server.Url);
                // "{}" has no Update member, which is read as no update.
                Assert.Null(updatesServer.CheckForUpdates2(Guid.Empty, null, "Hi-Pro", new ApplicationProperty[0], false));
            }
            using (var server = new LocalServer(503, "{}"))
            {
                updatesServer = new UpdatesServerInternetFacade(server.Url);
                // Status 503 is expected to reach the caller as WebException.
                Assert.Throws<WebException>(() => updatesServer.CheckForUpdates2(Guid.Empty, null, "Hi-Pro", new ApplicationProperty[0], false));
            }
        }
    }
}
