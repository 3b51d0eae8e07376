/*
 * Immutable pair of a payload of type T and an HTTP status code.
 */
using System.Net;

namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    public class CloudHttpResponse<T>
    {
        public HttpStatusCode HttpStatusCode { get; }
        public T Data { get; }

        /// <summary>
        /// Neither argument is checked.
        /// </summary>
        public CloudHttpResponse(T data, HttpStatusCode httpStatusCode)
        {
            Data = data;
            HttpStatusCode = httpStatusCode;
        }

    }
}
