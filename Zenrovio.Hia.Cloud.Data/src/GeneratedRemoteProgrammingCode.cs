/*
 * Pairs a generated remote-programming code string with its metadata; both are fixed at
 * construction and exposed read-only.
 */
using System;

namespace Zenrovio.Hia.Cloud.Data
{
    [Serializable]
    public class GeneratedRemoteProgrammingCode
    {
        /// <summary>
        /// Private fields rather than auto-properties back the values; field-based serializers pick
        /// them up through the Serializable attribute.
        /// </summary>
        string _code;
        GeneratedRemoteProgrammingCodeMetadata _metadata;

        public GeneratedRemoteProgrammingCode(string code, GeneratedRemoteProgrammingCodeMetadata metadata)
        {
            this._code = code;
            this._metadata = metadata;
        }

        public string Code => _code;

        public GeneratedRemoteProgrammingCodeMetadata Metadata => _metadata;
    }
}
