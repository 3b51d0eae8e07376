/*
 * Abstract base that joins IDataLog and IXmlTextSerializable without adding behaviour. Each
 * subclass must supply its version and data flags, convert its state to and from both a string and
 * a DataLogState, and write and read its XML form.
 */
using System.Xml;
using Zenrovio.Framework.Xml;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Base Datalog that all operations will share. 
    /// </summary>
    public abstract class DataLogBase : IDataLog, IXmlTextSerializable
    {
        public abstract int Version { get; }
        public abstract bool IsDataSimulated { get; }
        public abstract bool IsDataRetrieved { get; }
        public abstract string SerializeStateData();
        public abstract void DeserializeStateData(string serializedState);
        public abstract DataLogState GetStateData();
        public abstract void SetStateData(DataLogState state);
        public abstract void WriteXml(XmlWriter writer);
        public abstract void ReadXml(XmlReader reader);


    }
}
