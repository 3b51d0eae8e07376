/*
 * Round-trips a report-a-problem history through Json.NET with the view model's settings. It also
 * checks the exception dialog's view model: its exception chain, its title, and the order in which
 * closing and reporting run.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Xunit;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions.Tests
{
    public class ReportAProblemModelTests
    {
        // The settings the report-a-problem view model saves and loads its history with.
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Populate };

        [Fact]
        public void SubmissionHistoryAndContactSurviveSavingAndLoading()
        {
            var model = new ReportAProblemModel { ContactName = "Ann", AccountNumber = "77" };
            var first = new ReportAProblemSubmissionModel("A1", "first");
            model.Add(first);
            model.Add(new ReportAProblemSubmissionModel("B2", "second"));
            // Adding the first submission again is expected to leave a single copy and move it
            // after B2, as the loaded order B2, A1 shows.
            model.Add(first);

            var loaded = JsonConvert.DeserializeObject<ReportAProblemModel>(JsonConvert.SerializeObject(model, Formatting.None, Settings), Settings);

            Assert.Equal("Ann", loaded.ContactName);
            Assert.Equal(new[] { "B2", "A1" }, loaded.Submissions.Select(s => s.RetrievalCode));
            // The timestamp must come back unchanged from the JSON text.
            Assert.Equal(first.SubmissionTimestampUtc, loaded.Submissions[1].SubmissionTimestampUtc);
        }

        [Fact]
        public void ASavedSubmissionWithoutTimestampIsRejected()
        {
            // A stored submission with only a retrieval code is expected to fail to load rather
            // than get a default timestamp, even with DefaultValueHandling.Populate.
            Assert.Throws<JsonSerializationException>(() =>
                JsonConvert.DeserializeObject<ReportAProblemModel>("{\"Submissions\":[{\"RetrievalCode\":\"A1\"}]}", Settings));
        }
    }

    public class InspireExceptionViewModelTests
    {
        [Fact]
        public void TheChainListsOuterFirstAndMissingCodeChangesTheTitle()
        {
            var outer = new Exception("outer", new InvalidOperationException("middle", new ArgumentException("inner")));
            var vm = new InspireExceptionViewModel(outer, () => { });

            Assert.Equal(new[] { "outer", "middle", "inner" }, vm.Exceptions.Select(e => e.Message));
            // The outermost exception is selected at first.
            Assert.Same(outer, vm.SelectedException);
            vm.Title = "custom";
            Assert.Equal("custom", vm.Title);

            // With a MissingMethodException in the chain, a custom title is expected to be
            // replaced.
            var missing = new InspireExceptionViewModel(new Exception("outer", new MissingMethodException("gone")), () => { }) { Title = "custom" };
            Assert.NotEqual("custom", missing.Title);
        }

        [Fact]
        public void ReportAProblemClosesTheDialogBeforeOpeningTheReport()
        {
            var order = "";
            // The second argument is the report action; the order string shows that PerformClose
            // runs before it.
            var vm = new InspireExceptionViewModel(new Exception("x"), () => order += "report;") { PerformClose = () => order += "close;" };
            vm.ReportAProblemCommand.Execute(null);
            Assert.Equal("close;report;", order);
        }
    }
}
