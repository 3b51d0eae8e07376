/*
 * Runs the nFusion updater against a LocalServer answer. The tests check the POST to /Update and
 * the conversion of the offered update into an Update, including its version, update type, file
 * hash and exit codes. They also check that an HTTP error reaches the caller, that FileHash
 * compares file contents, and how exit-code ranges are parsed and written back.
 */
using System;
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.Tests
{
    public class UpdaterCommonTests
    {
        private static readonly byte[] SetupBytes = { 1, 2, 3, 4, 5 };
        /// <summary>
        /// This is the expected FileHash of SetupBytes, in Base64, as ComputeFileHash produces it
        /// for a file holding those five bytes.
        /// </summary>
        private const string SetupSha256 = "dPgf4WfZm0y0HW0MzagieMrunz4vJdXlo5Nv89zsYNA=";

        [Fact]
        public void CheckForUpdates_PostsTheApplicationPropertiesAndReadsTheOfferedUpdate()
        {
            var id = Guid.NewGuid();
            // HashValue carries the Base64 of SetupBytes itself; the update type and exit codes
            // are checked after the update is converted.
            var answer = "{\"Update\":{\"id\":\"" + id + "\",\"application\":\"Inspire OS\",\"title\":\"Inspire 2.1\"," +
                "\"Version\":\"2.1.0.7\",\"updateType\":1,\"files\":[{\"url\":\"http://127.0.0.1/setup.exe\",\"size\":5," +
                "\"HashValue\":\"" + Convert.ToBase64String(SetupBytes) + "\",\"successExitCodes\":[0,3010]}]},\"IsTimecorrect\":true}";
            // ClientId2 is static configuration, so the value set here goes into the request.
            Configuration.ClientId2 = "client-2";

            using (var server = new LocalServer(200, answer))
            {
                IUpdatesServer updatesServer = new UpdatesServerInternetFacade(server.Url);
                var wrapper = updatesServer.CheckForUpdates2(Guid.Empty, null, "Inspire OS",
                    new[] { new ApplicationProperty("Version", "System.Version", "2.0.0.0") }, false);

                // The request is posted to /Update under the server's base URL.
                Assert.Equal("/Update", server.RequestPath);
                var request = JObject.Parse(server.RequestBody);
                Assert.Equal("client-2", (string)request["ClientId2"]);
                Assert.Equal("Inspire OS", (string)request["Application"]);
                Assert.Equal("2.0.0.0", (string)request["Properties"][0]["Value"]);

                Assert.True(wrapper.IsTimecorrect);
                // The wrapper's Update is converted into the updater's own Update type.
                var update = new Update(wrapper.Update);
                Assert.Equal(id, update.Id);
                Assert.Equal(new Version(2, 1, 0, 7), update.Version);
                Assert.True(update.Version > new Version("2.0.0.0"));
                // updateType 1 in the JSON is read as FullInstall.
                Assert.Equal(UpdateType.FullInstall, update.UpdateType);
                // The Base64 HashValue is decoded back into the original five bytes.
                Assert.Equal(SetupBytes, update.Files[0].HashValue);
                // The exit codes [0, 3010] are written back as "0,3010".
                Assert.Equal("0,3010", update.Files[0].SuccessExitCodesAsString);
            }
        }

        [Fact]
        public void CheckForUpdates_ServerErrorReachesTheCaller()
        {
            using (var server = new LocalServer(500, "{}"))
            {
                IUpdatesServer updatesServer = new UpdatesServerInternetFacade(server.Url);
                Assert.Throws<WebException>(() => updatesServer.CheckForUpdates2(Guid.Empty, null, "Inspire OS", new ApplicationProperty[0], false));
            }
        }

        [Fact]
        public void FileHash_MatchesOnlyTheServersHashOfTheSameContent()
        {
            // A temp file is used, and the finally block deletes it even if an assert fails.
            var file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, SetupBytes);
                var observed = FileHash.ComputeFileHash(file);

                // byte[] casts to FileHash, and the two hashes compare equal by content.
                Assert.Equal((FileHash)Convert.FromBase64String(SetupSha256), observed);
                // The raw bytes are not equal to their own hash.
                Assert.NotEqual((FileHash)SetupBytes, observed);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SuccessExitCodes_RangesExpandAndFoldBack()
        {
            // "0:2" is an inclusive range, so this string stands for 0, 1, 2 and 3010.
            var file = new UpdateFile { SuccessExitCodesAsString = "3010,0:2" };

            // The codes come back sorted, with the range expanded.
            Assert.Equal(new[] { 0, 1, 2, 3010 }, file.SuccessExitCodes);
            // Consecutive codes fold back into "0:2", and the string is written in sorted order.
            Assert.Equal("0:2,3010", file.SuccessExitCodesAsString);
        }
    }
}
