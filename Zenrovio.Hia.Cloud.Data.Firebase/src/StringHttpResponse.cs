namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    using Zenrovio.Hia.Cloud.Data;

    using System.Net;

    /// <summary>Cloud HTTP response with data represented as a string.</summary>
    public class StringHttpResponse : CloudHttpResponse<string>
    {
        /// <summary>Initializes a new instance of the <see cref="StringHttpResponse"/> class.</summary>
        /// <param name="data">The data.</param>
        /// <param name="httpStatusCode">The HTTP status code.</param>
        public StringHttpResponse(string data, HttpStatusCode httpStatusCode)
            : base(data, httpStatusCode)
        {
        }
    }
}
