using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Framework.Serialization;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Datalog state class allows the datalog logics to track which states have been applied. 
    /// </summary>
    public class DataLogState : IGpbSerializable
    {
        private const int StateDataCountField = 1;
        /// <summary>
        /// Maps memory index to which gain recommendations have been applied in that memory.
        /// </summary>
        private Dictionary<int, DataLogStateValues> _stateData = new Dictionary<int, DataLogStateValues>();

        public DataLogState()
        {
            // Memories 0 to 3 always start with both recommendations not applied.
            for (int i = 0; i < 4; i++)
            {
                _stateData.Add(i, new DataLogStateValues(false, false)); 
            }
        }

        /// <summary>
        /// Add into the data log state
        /// </summary>
        /// <param name="memoryIndex">the memory that the state was applied in</param>
        /// <param name="decreaseGainRecommendation">decrease gain recommendation has been applied</param>
        /// <param name="increaseGainRecommendation">increased gain recommendation has been applied</param>
        public void Add(int memoryIndex, bool decreaseGainRecommendation, bool increaseGainRecommendation)
        {
            // A repeated index replaces its earlier entry instead of throwing.
            if (_stateData.ContainsKey(memoryIndex))
            {
                _stateData.Remove(memoryIndex);
            }
            _stateData.Add(memoryIndex, new DataLogStateValues(decreaseGainRecommendation, increaseGainRecommendation)); 


        }
        /// <summary>
        /// Has the increase gain recommendation been applied.
        /// </summary>
        /// <param name="memoryIndex">the memory to check increased gain recommendation in.</param>
        /// <returns>if the recommendation has been applied retruns true, else returns false</returns>
        public bool IncreaseHasBeenApplied(int memoryIndex)
        {
            // Unknown memory indexes report false.
            return _stateData.ContainsKey(memoryIndex) ? _stateData[memoryIndex]._increaseGainRecommendationHasBeenApplied : false;
        }
        /// <summary>
        /// Has the decrease gain recommendation been applied.
        /// </summary>
        /// <param name="memoryIndex">the memory to check decrease gain recommendation in.</param>
        /// <returns>if the recommendation has been applied retruns true, else returns false</returns>
        public bool DecreaseHasBeenApplied(int memoryIndex)
        {
            return _stateData.ContainsKey(memoryIndex) ? _stateData[memoryIndex]._decreaseGainRecommendationHasBeenApplied : false;
        }


        /// <summary>
        /// Start the deserialize of read log state
        /// </summary>
        public void BeginDeserialize(CodedInputStream stream)
        {
            stream.BeginDeserialize(DeserializeField);
        }

        /// <summary>
        /// Serialize the data log state
        /// </summary>
        public void Serialize(CodedOutputStream stream)
        {
            // One tagged count, then untagged triples of key, decrease and increase;
            // DeserializeField reads in this order.
            stream.WriteInt32(StateDataCountField, _stateData.Count);
            foreach (KeyValuePair<int, DataLogStateValues> stateValue in _stateData)
            {
                stream.WriteInt32WithoutTag(stateValue.Key);
                stream.WriteBoolWithoutTag(stateValue.Value._decreaseGainRecommendationHasBeenApplied);
                stream.WriteBoolWithoutTag(stateValue.Value._increaseGainRecommendationHasBeenApplied);

            }
        }

        /// <summary>
        /// Compute the size of the datalog state.
        /// </summary>
        /// <returns></returns>
        public int ComputeSize()
        {
            int size = 0;

            // Must match Serialize field for field, or the computed size will be wrong.
            size += CodedOutputStream.ComputeInt32Size(StateDataCountField, _stateData.Count);
            foreach (KeyValuePair<int, DataLogStateValues> stateValue in _stateData)
            {
                size += CodedOutputStream.ComputeInt32SizeWithoutTag(stateValue.Key);
                size += CodedOutputStream.ComputeBoolSizeWithoutTag(stateValue.Value._decreaseGainRecommendationHasBeenApplied);
                size += CodedOutputStream.ComputeBoolSizeWithoutTag(stateValue.Value._increaseGainRecommendationHasBeenApplied);

            }

            return size;
        }

        /// <summary>
        /// Deserialize the state field by field. 
        /// </summary>
        /// <param name="fieldNumber"></param>
        /// <param name="stream"></param>
        public void DeserializeField(int fieldNumber, CodedInputStream stream)
        {
            if (fieldNumber == StateDataCountField)
            {
                int stateCount = stream.ReadInt32();
                for (int i = 0; i < stateCount; i++)
                {
                    int memoryKey = stream.ReadInt32();
                    if (_stateData.ContainsKey(memoryKey))
                    {
                        _stateData.Remove(memoryKey);
                    }
                    // Arguments are evaluated left to right, so the first bool read is decrease
                    // and the second increase, matching Serialize.
                    _stateData.Add(memoryKey, new DataLogStateValues(stream.ReadBool(), stream.ReadBool()));
                }

            }
        }

        public void EndDeserialize()
        {
        }

        private struct DataLogStateValues
        {
            internal bool _increaseGainRecommendationHasBeenApplied;
            internal bool _decreaseGainRecommendationHasBeenApplied;

            /// <summary>
            /// Takes decrease first, the opposite of the field declaration order.
            /// </summary>
            public DataLogStateValues(bool decrease, bool increase)
            {
                _decreaseGainRecommendationHasBeenApplied = decrease;
                _increaseGainRecommendationHasBeenApplied = increase;
            }
        }
    }
}
