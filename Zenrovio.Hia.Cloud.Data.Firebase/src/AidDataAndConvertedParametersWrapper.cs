namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    using Newtonsoft.Json;

    using System.Collections.Generic;

    /// <summary>This class wraps the serialization of the complete aid as well as the parameters in all the footprints.</summary>
    internal class AidDataAndConvertedParametersWrapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AidDataAndConvertedParametersWrapper"/> class.
        /// </summary>
        public AidDataAndConvertedParametersWrapper()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="AidDataAndConvertedParametersWrapper" /> class.</summary>
        /// <param name="aidID">The aid ID.</param>
        /// <param name="nextGenSerialization">The FIRE Aid in next gen format.</param>
        /// <param name="customMemories">Custom Memories list</param>
        public AidDataAndConvertedParametersWrapper(string aidID, byte[] nextGenSerialization, List<ICloudCustomMemory> customMemories)
        {
            // A null customMemories throws here, and the aid ID and serialization are then left
            // unset because they are assigned after the loop.
            foreach (var customMemory in customMemories)
            {
                // Item1 holds the memory's own footprint and Item2 its parent's, both already
                // decoded to next gen format by the memory.
                var footprintParametersInNextGenFormat = new System.Tuple<string, string>(customMemory.FootprintParametersInNextGenFormat,
                    customMemory.ParentFootprintParametersInNextGenFormat);
                // Dictionary.Add throws on a repeated MemoryIdentifier, so two memories sharing an
                // identifier abort construction.
                this.FootPrintSerializationsInNextGenformat.Add(customMemory.MemoryIdentifier, footprintParametersInNextGenFormat);
            }

            this.CompleteAidSerializationInNextGenformat = nextGenSerialization;
            this.UniqueIdentifier = aidID;
        }

        /// <summary>Gets or sets the complete aid serialization in next gen format.</summary>
        /// <value>The complete aid serialization in next gen format.</value>
        public byte[] CompleteAidSerializationInNextGenformat { get; set; }

        /// <summary>Gets or sets the unique identifier of the aid.</summary>
        /// <value>The UniqueIdentifier of the aid.</value>
        public string UniqueIdentifier { get; set; }

        /// <summary>Gets or sets the parameters of the complete aid in current gen format.</summary>
        /// <value>The complete hearing aid represented in the current gen format.</value>
        public string CurrentGenParametersOfCompleteAid { get; set; }

        /// <summary>Gets or sets the serialization of the parameters of footprint in next gen format.</summary>
        /// <value>The serialization of the parameters of footprint in next gen format.</value>
        public Dictionary<int, System.Tuple<string, string>> FootPrintSerializationsInNextGenformat { get; set; } = new Dictionary<int, System.Tuple<string, string>>();

        /// <summary>Gets or sets the footprint parameters.</summary>
        /// <value>The footprint parameters in current gen format.</value>
        public Dictionary<int, System.Tuple<string, string>> FootPrintSerializationsInCurrentGenFormat { get; set; } = new Dictionary<int, System.Tuple<string, string>>();

        /// <summary>Determines whether [should serialize footprintparametersincurrentgenformat].</summary>
        /// <returns></returns>
        public bool ShouldSerializeFootPrintSerializationsInCurrentGenFormat()
        {
            // Json.NET calls this ShouldSerialize convention method, so the current gen footprints
            // never reach the serialized output.
            return false;
        }

        /// <summary>Determines whether [should serialize currentgenparametersofcompleteaid].</summary>
        /// <returns></returns>
        public bool ShouldSerializeCurrentGenParametersOfCompleteAid()
        {
            // Returning false keeps the current gen parameters of the whole aid out of the
            // serialized JSON.
            return false;
        }
    }
}
