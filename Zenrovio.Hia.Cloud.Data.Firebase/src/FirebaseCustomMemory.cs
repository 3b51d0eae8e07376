namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    using System;

    using Newtonsoft.Json;

    /// <summary>Hold the equivalent of Footprints and Custom Tiers from the Firebase DB to the corresponding footprints in the FIRE format.</summary>
    [Serializable]
    internal class FirebaseCustomMemory : ICloudCustomMemory
    {
        /// <summary>
        /// Every raw-data setter runs this delegate, so it must be present before any raw value is
        /// assigned.
        /// </summary>
        private readonly Func<string, string> _dataDecodingMethod;

        /// <summary>
        /// Backing fields keep the raw cloud text exactly as received, even when decoding fails.
        /// </summary>
        private string _parentFootprintRawCloudData;

        private string _footprintRawCloudData;

        private string _pendingFootprintRawCloudData;

        /// <summary>
        ///  Prevents a default instance of the <see cref="FirebaseCustomMemory"/> class from being created.
        /// </summary>
        private FirebaseCustomMemory()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FirebaseCustomMemory"/> class.
        /// </summary>
        /// <param name="dataDecodingMethod">Method to convert cloud data to NextGen format.</param>
        public FirebaseCustomMemory(Func<string, string> dataDecodingMethod)
        {
            this._dataDecodingMethod = dataDecodingMethod;
            // Starting with empty strings means a memory whose raw data never arrives still
            // reports empty parameters rather than null.
            this.ParentFootprintParametersInNextGenFormat = string.Empty;
            this.FootprintParametersInNextGenFormat = string.Empty;
            this.PendingFootprintParametersInNextGenFormat = string.Empty;
        }

        /// <summary>Gets or sets the hearing aid serial number.</summary>
        /// <value>The hearing aid serial number.</value>
        public string HASerialNumber { get; set; }

        /// <summary>Gets or sets the memory identifier.</summary>
        /// <value>The memory identifier.</value>
        public int MemoryIdentifier { get; set; }

        /// <summary>Gets or sets the name.</summary>
        /// <value>The name associated with the memory.</value>
        public string Name { get; set; }

        /// <summary>Gets or sets the parent index.</summary>
        /// <value>The parent index.</value>
        public int ParentIndex { get; set; }

        /// <summary>Gets or sets the unique identifier of the custom memory.</summary>
        /// <value>The unique identifier of the custom memory.</value>
        public string UniqueId { get; set; }

        /// <summary>Gets or sets the footprint parameters in next gen format</summary>
        /// <value>The footprint parameters in next gen format.</value>
        public string FootprintParametersInNextGenFormat { get; set; }

        /// <summary>Gets or sets the parent footprint parameters in next gen format</summary>
        /// <value>The parent footprint parameters in next gen format.</value>
        public string ParentFootprintParametersInNextGenFormat { get; set; }

        /// <summary>Gets or sets the pending footprint parameters in next gen format</summary>
        /// <value>The pending footprint parameters in next gen format.</value>
        public string PendingFootprintParametersInNextGenFormat { get; set; }

        /// <summary>Gets or sets the parent footprint binary data.</summary>
        /// <value>The parent footprint binary data.</value>
        [JsonProperty("ParentFootprint")]
        public string ParentFootprintRawCloudData
        {
            get
            {
                return this._parentFootprintRawCloudData;
            }

            set
            {
                // The raw value is stored before decoding, so the getter returns it even if
                // decoding throws.
                this._parentFootprintRawCloudData = value;

                try
                {
                    // The decoded result is produced again on every assignment; a null raw value
                    // is also passed to the decoder.
                    var convertedParameters = this._dataDecodingMethod(value);
                    this.ParentFootprintParametersInNextGenFormat = convertedParameters;
                }
                catch(Exception)
                {
                    // Any decoding failure, a missing delegate included, leaves empty parameters
                    // instead of propagating, so deserialization of the whole record keeps going.
                    this.ParentFootprintParametersInNextGenFormat = string.Empty;
                }
            }
        }

        /// <summary>Gets or sets the footprint binary data.</summary>
        /// <value>The footprint binary data.</value>
        [JsonProperty("Footprint")]
        public string FootprintRawCloudData
        {
            get
            {
                return this._footprintRawCloudData;
            }

            set
            {
                this._footprintRawCloudData = value;

                try
                {
                    var convertedParameters = this._dataDecodingMethod(value);
                    // The decoded result can overwrite parameters that were set directly through
                    // the property, depending on which was assigned last.
                    this.FootprintParametersInNextGenFormat = convertedParameters;
                }
                catch(Exception)
                {
                    // A failed decode clears parameters left from an earlier successful
                    // assignment, so stale data is never kept.
                    this.FootprintParametersInNextGenFormat = string.Empty;
                }
            }
        }

        /// <summary>Gets or sets the pending footprint binary data.</summary>
        /// <value>The pending footprint binary data.</value>
        [JsonProperty("PendingFootprint")]
        public string PendingFootprintRawCloudData
        {
            get
            {
                return this._pendingFootprintRawCloudData;
            }

            set
            {
                this._pendingFootprintRawCloudData = value;

                try
                {
                    // Pending data is decoded separately from the active footprint and cannot
                    // change it.
                    string convertedParameters = this._dataDecodingMethod(value);
                    this.PendingFootprintParametersInNextGenFormat = convertedParameters;
                }
                catch(Exception)
                {
                    // The same fallback as the other raw setters applies: no exception escapes a
                    // setter.
                    this.PendingFootprintParametersInNextGenFormat = string.Empty;
                }
            }
        }

        /// <summary>Gets or sets the footprint parameters in hex representing current gen format.</summary>
        /// <value>The footprint parameters in hex representing current gen format.</value>
        [JsonIgnore]
        public string FootprintParametersInCurrentGenFormat { get; set; }

        /// <summary>Gets or sets the parent footprint parameters in hex representing current gen format.</summary>
        [JsonIgnore]
        public string ParentFootprintParametersInCurrentGenFormat { get; set; }
    }
}
