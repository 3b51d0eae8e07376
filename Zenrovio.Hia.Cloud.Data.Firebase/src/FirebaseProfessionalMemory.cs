/*
 * Holds one professional memory read from the cloud and decodes its raw pending footprint as soon
 * as it is assigned. The decoding function is injected through the constructor, and each
 * assignment of the raw value reruns it and overwrites the decoded property.
 */
using Newtonsoft.Json;
using System;

namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    [Serializable]
    internal class FirebaseProfessionalMemory : ICloudProfessionalMemory
    {
        private readonly Func<string, string> _dataDecodingMethod;
        /// <summary>
        /// Raw cloud text, kept as given even when decoding fails.
        /// </summary>
        private string _pendingFootprintRawCloudData;

        // ### Public Properties ###

        public string HASerialNumber { get; set; }
        public int MemoryIndex { get; set; }
        public string Name { get; set; }
        public string UniqueId { get; set; }
        public string PendingFootprintParametersInNextGenFormat { get; set; }


        /// <summary>
        /// Serialized under the key PendingFootprint rather than the property name.
        /// </summary>
        [JsonProperty("PendingFootprint")]
        public string PendingFootprintRawCloudData
        {
            get
            {
                return _pendingFootprintRawCloudData;
            }
            set
            {
                _pendingFootprintRawCloudData = value;
                // Any exception from decoding, including one from the null decoding function left
                // by the private constructor, sets the decoded property to an empty string instead
                // of propagating.
                try
                {
                    var decoded = _dataDecodingMethod(value);
                    PendingFootprintParametersInNextGenFormat = decoded;
                }
                catch (Exception)
                {
                    PendingFootprintParametersInNextGenFormat = String.Empty;
                }
            }
        }

        // ### Public Methods ###
        
        // NOTE: The parameterized constructor should ALWAYS be specified
        private FirebaseProfessionalMemory() { }

        public FirebaseProfessionalMemory(Func<string, string> dataDecodingMethod)
        {
            _dataDecodingMethod = dataDecodingMethod;
        }
    }
}
