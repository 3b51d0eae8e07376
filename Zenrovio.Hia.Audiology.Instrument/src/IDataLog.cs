using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// A common interface for all datalog objects, regardless of their version
    /// </summary>
    public interface IDataLog
    {
        /// <summary>
        /// Selects which concrete data log interface (V1, V2, V4) the object can be treated as.
        /// </summary>
        int Version { get;}
        bool IsDataSimulated { get;}
        /// <summary>
        /// Simulated and retrieved are separate flags, so a log can have one without the other.
        /// </summary>
        bool IsDataRetrieved { get;}

        /// <summary>
        /// Serializes the DataLog to a JSON string containing the state data
        /// and explicitly serializing any non-trivial component parts.  This
        /// will not serialize to a JSON object so that you may store the state
        /// string in as many JSON objects as is needed, from a Dictionary, to
        /// an Array, to a single string.  If you need a more custom JSON
        /// structure (say you need to serialize several DataLogs in one array)
        /// then use the GetStateData() and SetStateData() methods below.  
        /// <seealso cref="GetStateData"/>
        /// <seealso cref="SetStateData"/>
        /// </summary>
        /// <returns>a JSON string containing the current state of the DataLog</returns>
        string SerializeStateData();

        /// <summary>
        /// Similar in function to SerializeStateData(), this method takes a 
        /// JSON string and restores the state data of the current instance of 
        /// the DataLog.  Also will deserialize any non-trivial component parts
        /// that are serialized in the JSON object. 
        /// <seealso cref="GetStateData"/>
        /// <seealso cref="SetStateData"/>
        /// </summary>
        /// <param name="serializedState">A JSON string containing the serialized state data of the DataLog</param>
        void DeserializeStateData(string serializedState);

        /// <summary>
        /// Returns an object populated with all private state data of the DataLog.
        /// This will not serialize the object to any other format, so that you can
        /// embed the DataLogState object within any other structure (though you will
        /// need to serialize separate non-trivial component parts).  Note that this
        /// will give you a reference to the instantiated DataLog state data, and you
        /// can create a deep copy, but if instead you are simply reading the existing
        /// data to encode into another format, you may wish to simply read the data 
        /// from this DataLogState object without making deep copies. 
        /// <seealso cref="SetStateData"/>
        /// </summary>
        /// <returns>A DataLogState object populated with the current state of this DataLog.</returns>
        DataLogState GetStateData();

        /// <summary>
        /// Causes the DataLog to restore its private state data to the values 
        /// of the DataLogState provided.  This method takes a reference to the
        /// DataLogState provided, so you will need to generate a deep copy to
        /// use here if the state data will be changing in your object.  This
        /// provides an interface to restore the state data for use with other
        /// cases where a JSON string is not appropriate. 
        /// <seealso cref="GetStateData"/>
        /// </summary>
        /// <param name="state">The DataLogState object containing the current state to be used to restore the state of this DataLog.</param>
        void SetStateData(DataLogState state);

    }//end interface IDataLog
}//end namespace Zenrovio.Hia.Audiology.Instrument
