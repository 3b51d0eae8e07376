/*
 * Records one log-file upload: its retrieval code, description and UTC creation time. The public
 * constructor stamps the current UTC time. The private JsonConstructor lets Json.NET rebuild
 * instances, and JsonRequired makes deserialization fail when the timestamp is absent.
 */
using Newtonsoft.Json;
using System;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    public class ReportAProblemSubmissionModel
    {
        [JsonConstructor]
        private ReportAProblemSubmissionModel()
        {

        }

        public ReportAProblemSubmissionModel(string retrievalCode, string description)
        {
            SubmissionTimestampUtc = DateTime.UtcNow;
            RetrievalCode = retrievalCode;
            Description = description;
        }

        [JsonRequired]
        public DateTime SubmissionTimestampUtc { get; private set; }

        public string RetrievalCode { get; set; }

        public string Description { get; set; }
    }
}
