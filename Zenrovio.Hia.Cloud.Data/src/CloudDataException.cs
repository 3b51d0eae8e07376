/*
 * An exception that keeps the raw payload alongside the message, so a handler can log or inspect
 * the data that failed.
 */
using System;

namespace Zenrovio.Hia.Cloud.Data
{
    public class CloudDataException : Exception
    {
        public string RawData { get; }
        public CloudDataException(string message, string rawData="") : base(message)
        {
            RawData = rawData;
        }
    }
}
