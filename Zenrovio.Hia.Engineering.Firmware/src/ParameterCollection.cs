/*
 * Keeps a list of ParamDefinition items plus two maps from key to list position: one keyed by
 * ParamSpecification (name, id, channel) and one keyed by CompositeKey (id and channel), which
 * every Find overload uses. Add, Insert, Remove, RemoveAt, Clear and the indexer hide the List
 * members with new, so the maps stay in step only when these are called through a
 * ParameterCollection reference. Each stored item's ParamSpecChanged event is handled so its keys
 * move with it, and RebuildDictionary repairs positions after items shift. The set type number and
 * name are kept paired through ParamSetTypeStrings.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Framework;
using System;
using System.Collections.Generic;
using System.Text;
using Zenrovio.Hia;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Contains a collection of parameters
    /// </summary>
    public class ParameterCollection : List<ParamDefinition>
        , IParameterCollection
    {
        /// <summary>
        /// This enum enumerates the properties that are changed/added to 
        /// a ParameterCollection object... not the parameter definitions within
        /// this ParameterCollection... since the parameter definitions are
        /// handled by ParamDefinition objects, each of which have their own
        /// change notification events.
        /// </summary>
        [global::System.Reflection.Obfuscation( Exclude = true )]
        public enum Properties
        {
            Unknown = 0,
            ParamSetType,
            ParamDefinition
        };

        #region Private Instance Variables
        /// <summary>
        /// Key made only of parameter id and channel, so a lookup needs no name. Equals and both
        /// operators compare the two ints.
        /// </summary>
        private struct CompositeKey
        {
            private readonly int _paramId;
            private readonly int _channel;

            public CompositeKey(int paramId, int channel)
            {
                _paramId = paramId;
                _channel = channel;
            }

            public CompositeKey(IParameterSetting parameterSetting)
                : this((int)parameterSetting.ParamIdentifier, parameterSetting.Channel)
            {
            }

            /// <summary>
            /// Turns the name into an id through ParamDefinition.GetParameterIdForName before
            /// building the key.
            /// </summary>
            public CompositeKey(string paramId, int channel)
                : this(ParamDefinition.GetParameterIdForName(paramId), channel)
            {
            }

            /// <summary>
            /// The unsigned channel is cast to int, so channels above int.MaxValue become negative
            /// keys.
            /// </summary>
            public CompositeKey(ParamSpecification paramSpecification)
                : this(paramSpecification.ParamIdentifier, (int)paramSpecification.Channel)
            {
            }

            public override bool Equals(object obj)
            {
                var isCompositeKey = obj is CompositeKey;
                if (isCompositeKey)
                {
                    var key = (CompositeKey)obj;
                    return _paramId == key._paramId && _channel == key._channel;
                }
                return false;
            }


            public static bool operator ==(CompositeKey key1, CompositeKey key2)
            {
                return key1._paramId == key2._paramId && key1._channel == key2._channel;
            }

            public static bool operator !=(CompositeKey key1, CompositeKey key2)
            {
                return key1._paramId != key2._paramId || key1._channel != key2._channel;
            }

            /// <summary>
            /// Puts the id in the bits above 16 and the low 16 bits of the channel below. For
            /// example, id 3 with channel 2 gives 0x30002, which is 196610. Channels that differ
            /// only above bit 15 share a hash, but Equals still tells them apart.
            /// </summary>
            public override int GetHashCode()
            {
                return (_paramId << sizeof(short)*8) | (_channel & UInt16.MaxValue);
            }
        }
        private bool m_DefinitionModified;
        private int m_Version;
        /// <summary>
        /// Kept as an int rather than the enum, so it can hold numbers handed out by
        /// FreeParamSetType that have no enum member.
        /// </summary>
        private int m_ParamSetType;
        private string m_ParamSetTypeName;
        private ParamSets m_ParentCollection;
        /// <summary>
        /// Maps each item's name, id and channel to its index in the list. Add and Insert use it to
        /// reject a second item with the same specification.
        /// </summary>
        private Dictionary<ParamSpecification, int> m_Dictionary;
        /// <summary>
        /// Maps id and channel to the list index. All Find overloads read this map, so an item
        /// missing here cannot be found, even if it is in the list.
        /// </summary>
        private Dictionary<CompositeKey, int> m_ParamIdentifierMap;
        #endregion


        #region Public Methods
        /// <summary>
        /// Constructor
        /// </summary>
        public ParameterCollection()
        {
            m_DefinitionModified = false;
            m_ParamSetType = 0;
            // The name starts as a non-null string because the ParamSetTypeName setter calls
            // CompareTo on the current value.
            m_ParamSetTypeName = "Unknown";
            m_ParentCollection = null;
            m_Version = 0;

            m_Dictionary = new Dictionary<ParamSpecification, int>();
            m_ParamIdentifierMap = new Dictionary<CompositeKey, int>();
        }

        /// <summary>
        /// This method over-rides the List<T>.Add method to allow the internal dictionary to stay in synch
        /// </summary>
        /// <param name="paramDef">The parameter definition to add.</param>
        public new void Add(ParamDefinition paramDef)
        {
            ParamSpecification spec;
            // The string constructor resolves the name through ParamIdentifierStrings, so the name
            // must already be known there.
            spec = new ParamSpecification(paramDef.ParameterName, paramDef.Channel);

            // The parent is set before the duplicate check, so a definition that is rejected still
            // points at this collection.
            paramDef.ParentCollection = this;

            // An item whose specification is already present is skipped without any signal. The
            // list, the maps and the modified flag are left unchanged.
            if (!m_Dictionary.ContainsKey(spec))
            {
                base.Add(paramDef);

                // The item was just appended, so its position is Count - 1.
                m_Dictionary.Add(spec, this.Count - 1);
                paramDef.ParamSpecChanged += new ParamSpecChanged_EventHandler(ParamSpecChanged_Handler);
                this.DefinitionModified = true;

                var compositeKey = new CompositeKey(paramDef.ParameterId, (int)paramDef.Channel); 
                // Dictionary.Add throws ArgumentException if another item already has this id and
                // channel. By then the item has already been appended to the list and to the first
                // map.
                m_ParamIdentifierMap.Add(compositeKey, this.Count - 1);
            }
        }


        /// <summary>
        /// Clears the collection's own flag and also every item's flag. The DefinitionModified
        /// getter reports true while any single item is still flagged.
        /// </summary>
        public void ClearDefinitionModifiedFlags()
        {
            this.DefinitionModified = false;
            foreach (ParamDefinition paramDef in this)
            {
                paramDef.DefinitionModified = false;
            }
        }

        public bool GetDefault(ParamIdentifier paramId, int channel, out double value)
        {
            string paramIdentifier = ParamDefinition.GetParameterTypeName(paramId);
            return GetDefault(paramIdentifier, channel, out value);
        }

        /// <summary>
        /// Returns false and sets value to 0 when no definition matches the name and channel.
        /// </summary>
        public bool GetDefault(string paramIdentifer, int channel, out double value)
        {
            bool found = false;
            value = 0;
            ParamDefinition paramDef = this.Find(paramIdentifer, channel);
            if (null != paramDef)
            {
                found = true;
                value = paramDef.Default;
            }
            return found;
        }

        /// <summary>
        /// This method over-rides the List<T>.Insert method to allow the internal dictionary to stay in synch
        /// </summary>
        public new void Insert(int index, ParamDefinition value)
        {
            // Contains compares definitions as objects, not by name and channel, so the spec is
            // checked as well; a different object with the same spec is not inserted.
            if (!this.Contains(value) && !m_Dictionary.ContainsKey(new ParamSpecification(value.ParameterName, value.Channel)))
            {
                // Inserting shifts every later item up by one. The indices stored for those items
                // are corrected by RebuildDictionary below.
                base.Insert(index, value);
                ParamSpecification spec;
                spec = new ParamSpecification(value.ParameterName, value.Channel);

                m_Dictionary.Add(spec, index);
                // Throws ArgumentException if the id and channel are already mapped. In that case
                // the item is already in the list and in the first map.
                m_ParamIdentifierMap.Add(new CompositeKey(value.ParameterId, (int)value.Channel), index);
                value.ParamSpecChanged += new ParamSpecChanged_EventHandler(ParamSpecChanged_Handler);
            }
            else
            {
                // A rejected insert does not set the modified flag.
                return;
            }

            // Rewrites the positions of the items after index. For example, inserting at 2 in a
            // five-item list re-maps the items now at 3 to 5.
            RebuildDictionary(index);
            DefinitionModified = true;
        }

        /// <summary>
        /// Try to find a parameter definition in this collection by ID.</summary>
        /// <param name="ParamId">The parameter identifier.</param>
        /// <param name="Channel">The channel to which the parameter applies.</param>
        /// <returns>The parameter definition for that ID and parameter Type, and null if not found.</returns>
        public virtual ParamDefinition Find(ParamIdentifier ParamId, int Channel)
        {
            int ParamIndex = 0;
            // Only id and channel take part in the lookup. The item's name is not compared.
            bool ParamFound = this.m_ParamIdentifierMap.TryGetValue(new CompositeKey((int)ParamId, Channel), out ParamIndex);
            if (!ParamFound)
            {
                return null;
            }
            return this[ParamIndex];
        }

        /// <summary>
        /// Try to find a parameter definition in this collection by Name.</summary>
        /// <param name="ParamId">The parameter identifier.</param>
        /// <param name="Channel">The channel to which the parameter applies.</param>
        /// <returns>The parameter definition for that Name, and null if not found.</returns>
        public virtual ParamDefinition Find(string ParamId, int Channel)
        {
            int ParamIndex = 0;
            bool ParamFound = this.m_ParamIdentifierMap.TryGetValue(new CompositeKey(ParamId, Channel), out ParamIndex);
            if (!ParamFound)
            {
                return null;
            }
            return this[ParamIndex];

        }

        /// <summary>
        /// Uses only the specification's id and channel. ParamIdString is not checked against the
        /// found item.
        /// </summary>
        public virtual ParamDefinition Find(ParamSpecification paramSpec)
        {
            int paramIndex = 0;
            bool paramFound = m_ParamIdentifierMap.TryGetValue(new CompositeKey(paramSpec.ParamIdentifier, (int)paramSpec.Channel), out paramIndex);
            if (!paramFound)
            {
                return null;
            }
            return this[paramIndex];
        }

        /// <summary>
        /// Overrides List.RemoveAt and removes ParamDefinition and all references to it in the dictionary(s)
        /// </summary>
        /// <param name="index">The item in the list that you want removed</param>
        public new void RemoveAt(int index)
        {
            // An index at or past Count is ignored. A valid index is passed on to Remove by
            // object.
            if (index < this.Count)
            {
                ParamDefinition paramDef = this[index];
                Remove(paramDef);
            }
        }

        /// <summary>
        /// This method over-rides the List<T>.Remove method to allow the internal dictionary to stay in synch
        /// </summary>
        public new void Remove(ParamDefinition value)
        {
            // The position is taken before removal so that the items that follow it can be
            // re-indexed afterwards.
            int index = IndexOf(value);
            base.Remove(value);
            value.ParamSpecChanged -= new ParamSpecChanged_EventHandler(ParamSpecChanged_Handler);

            ParamSpecification spec;
            spec = new ParamSpecification(value.ParameterName, value.Channel);
            bool removed = m_Dictionary.Remove(spec);
            // Both map entries are removed using the item's current name and channel. If
            // ParamSpecChanged has kept the maps current, these match the stored keys.
            m_ParamIdentifierMap.Remove(new CompositeKey(spec.ParamIdentifier, (int)spec.Channel));

            // Re-indexes from the removed position onward. For example, removing index 3 calls
            // RebuildDictionary(2), which rewrites the items that moved down into positions 3 and
            // beyond. An index of 0 or -1 starts the rebuild at 0.
            RebuildDictionary(Math.Max(index, 0) - 1);
            DefinitionModified = true;
        }


        /// <summary>
        /// Serialize the entire collection of parameter definitions in tab separated format.
        /// </summary>
        /// <returns>Parameter definition content in tab separated format</returns>
        public string SerializeDefinitions()
        {
            // The output is the set type name on the first line, then a header row, then one
            // tab-separated row per item ending in CRLF. Address, offset, shift and mask are
            // written as 0x plus four hex digits, so 26 becomes 0x001A. Numbers use the invariant
            // culture.
            StringBuilder definitionContent = new StringBuilder(this.ParamSetTypeName);
            definitionContent.Append("\r\nDescription\tParameter Identifier\tCh.\tBlock Address\tBlock Offset\tLeft Bit Shift\t");
            definitionContent.Append("BitMask\tScale Factor\tDefault\tMax Value\tMin Value\tSigned Value\tTranslator Id.\r\n");
            foreach (ParamDefinition paramDef in this)
            {
                definitionContent.Append(paramDef.Description);
                definitionContent.Append("\t");
                definitionContent.AppendFormat(CultureInfo.InvariantCulture, "{0} ({1})", paramDef.ParameterName, paramDef.ParameterId);
                definitionContent.Append("\t");
                definitionContent.Append(paramDef.Channel.ToString(CultureInfo.InvariantCulture));
                definitionContent.Append("\t0x");
                definitionContent.Append(paramDef.BlockAddress.ToString("X4", CultureInfo.InvariantCulture));
                definitionContent.Append("\t0x");
                definitionContent.Append(paramDef.BlockOffset.ToString("X4", CultureInfo.InvariantCulture));
                definitionContent.Append("\t0x");
                definitionContent.Append(paramDef.LeftBitShiftCount.ToString("X4", CultureInfo.InvariantCulture));
                definitionContent.Append("\t0x");
                definitionContent.Append(paramDef.BitMask.ToString("X4", CultureInfo.InvariantCulture));
                definitionContent.Append("\t");
                definitionContent.Append(paramDef.ScaleFactor.ToString(CultureInfo.InvariantCulture));
                definitionContent.Append("\t");
                definitionContent.Append(paramDef.Default.ToString(CultureInfo.InvariantCulture));
                definitionContent.Append("\t");
                definitionContent.Append(paramDef.MaxValue.ToString(CultureInfo.InvariantCulture));
                definitionContent.Append("\t");
                definitionContent.Append(paramDef.MinValue.ToString(CultureInfo.InvariantCulture));
                definitionContent.Append("\t");
                definitionContent.Append(paramDef.SignedValue.ToString());
                definitionContent.Append("\t");
                definitionContent.Append(paramDef.TranslatorIdentifier.ToString());
                definitionContent.Append("\r\n");
            }
            return definitionContent.ToString();
        }
        #endregion

        /// <summary>
        /// The getter is true if the collection's own flag or any item's flag is set. The setter
        /// changes only the collection's flag, so setting false does not clear the items.
        /// </summary>
        public bool DefinitionModified
        {
            get
            {
                if (this.m_DefinitionModified == true)
                {
                    return true;
                }
                else
                {
                    foreach (ParamDefinition paramDef in this)
                    {
                        if (paramDef.DefinitionModified == true)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            set
            {
                this.m_DefinitionModified = value;
            }
        }

        public int Version
        {
            get
            {
                return this.m_Version;
            }
            set
            {
                // Only a real change of version marks the collection modified.
                if (this.m_Version != value)
                {
                    this.DefinitionModified = true;
                    this.m_Version = value;
                }
            }
        }

        public ParamSetType ParamSetType
        {
            get
            {
                ParamSetType result = (ParamSetType)this.m_ParamSetType;
                return result;
            }
            set
            {
                if (this.m_ParamSetType != (int)value)
                {
                    int oldSetType = this.m_ParamSetType;
                    // The event is raised before the fields change, so handlers still read the old
                    // ParamSetType and ParamSetTypeName.
                    FireParamSetTypeChanging((int)value, oldSetType);
                    this.DefinitionModified = true;
                    this.m_ParamSetType = (int)value;
                    // The name is looked up from the enum value so the number and name stay
                    // paired.
                    this.m_ParamSetTypeName = (string)ParamSetTypeStrings.Instance.EnumToStringMap[value];
                }
            }
        }

        public string ParamSetTypeName
        {
            get
            {
                return this.m_ParamSetTypeName;
            }
            set
            {
                // Uses culture-sensitive CompareTo. An equal name is a no-op and raises no event.
                // Unlike ParamSetType, this setter leaves DefinitionModified unchanged.
                if (this.m_ParamSetTypeName.CompareTo(value) != 0)
                {
                    m_ParamSetTypeName = value;
                    int oldSetType = this.m_ParamSetType;
                    if (ParamSetTypeStrings.Instance.StringToEnumMap.Contains(value))
                    {
                        // For a known name the number is looked up. The event is then raised after
                        // both fields already hold the new values.
                        this.m_ParamSetType = (int)ParamSetTypeStrings.Instance.StringToEnumMap[value];
                        FireParamSetTypeChanging(this.m_ParamSetType, oldSetType);
                    }
                    else
                    {
                        // For an unknown name a fresh number is taken from FreeParamSetType and
                        // registered under the name, so later name lookups resolve it.
                        this.m_ParamSetType = FreeParamSetType.Instance.GetNextValue();
                        ParamSetTypeStrings.Instance.StringToEnumMap.Add(m_ParamSetTypeName, this.m_ParamSetType);

                        try
                        {
                            // If the number already has a name in the reverse map, the
                            // ArgumentException is swallowed. The reverse map then keeps its
                            // earlier name for that number.
                            ParamSetTypeStrings.Instance.EnumToStringMap.Add(this.m_ParamSetType, m_ParamSetTypeName);
                        }
                        catch (System.ArgumentException)
                        {
                            //Do nothing as this is just a name update...not a value update.
                        }
                        FireParamSetTypeChanging(this.m_ParamSetType, oldSetType);
                    }
                }
            }
        }

        public event ParamSetTypeChanging_EventHandler ParamSetTypeChanging;

        /// <summary>
        /// Returns the raw number, which may be a free value outside the ParamSetType members.
        /// </summary>
        public int ParamSetID
        {
            get
            {
                return m_ParamSetType;
            }
        }

        /// <summary>
        /// The replaced item is taken out of the lookup maps and unsubscribed, and the new item is
        /// indexed and subscribed in its place.
        /// </summary>
        public new ParamDefinition this[int defindex]
        {
            get
            {
                return base[defindex];
            }
            set
            {
                // Only a different item triggers the work below. The old item's keys are removed
                // before the new ones are added, so a replacement with the same specification does
                // not collide.
                if (base[defindex] != value)
                {
                    ParamDefinition oldDef = base[defindex];
                    oldDef.ParamSpecChanged -= new ParamSpecChanged_EventHandler(ParamSpecChanged_Handler);
                    ParamSpecification oldSpec = new ParamSpecification(oldDef.ParameterName, oldDef.Channel);
                    m_Dictionary.Remove(oldSpec);
                    m_ParamIdentifierMap.Remove(new CompositeKey(oldSpec.ParamIdentifier, (int)oldSpec.Channel));
                    this.DefinitionModified = true;
                    base[defindex] = value;
                    ParamSpecification newSpec = new ParamSpecification(value.ParameterName, value.Channel);
                    // Throws ArgumentException if another position already holds the new item's
                    // specification. By then the list slot has already been replaced.
                    m_Dictionary.Add(newSpec, defindex);
                    m_ParamIdentifierMap.Add(new CompositeKey(value.ParameterId, (int)value.Channel), defindex);
                    value.ParamSpecChanged += new ParamSpecChanged_EventHandler(ParamSpecChanged_Handler);
                }
            }
        }
        /// <summary>
        /// Parent collection in the hierarchy of collections
        /// </summary>
        public ParamSets ParentCollection
        {
            get
            {
                return this.m_ParentCollection;
            }
            set
            {
                // Assigning a different parent marks the collection modified.
                if (this.m_ParentCollection != value)
                {
                    this.DefinitionModified = true;
                    this.m_ParentCollection = value;
                }
            }
        }

        private string _sourceFile;

        public void SetSourceFile(string sourceFile)
        {
            _sourceFile = sourceFile;
        }

        public string SourceFile
        {
            get { return _sourceFile; }
        }
        
        public IParameterSpecifications ParamSpecifications
        {
            // Reads through ParentCollection, so it throws NullReferenceException until a parent
            // is assigned.
            get { return ParentCollection.ParentCircuit; }
        }

        public IParamDefinition FindParameter(ParamIdentifier paramId, int channel)
        {
           return Find(paramId, channel);
        }

        public List<IParamDefinition> ParameterDefinitionList
        {
            get 
            {
                // Builds a new list on each call. Adding to it or removing from it does not change
                // this collection.
                List<IParamDefinition> paramList = new List<IParamDefinition>();

                foreach (ParamDefinition pDef in this)
                {
                    paramList.Add(pDef);
                }
                return paramList;
            }
        }

        /// <summary>
        /// Monitor the ParamDefinition objects contained in this list... this permits 
        /// the dictionary to stay synchronized when the ParamDefinition keys change
        /// for any reason.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ParamSpecChanged_Handler(object sender, ParamSpecChanged_EventArgs e)
        {
            // Handles the event raised when a stored item's key changes. It finds the index under
            // the old specification and adds the new keys before removing the old ones. A missing
            // old key throws KeyNotFoundException. A new key that already exists throws
            // ArgumentException, which is rethrown after any key added earlier in the same call
            // has stayed in place.
            int index = -1;
            try
            {
                index = m_Dictionary[e.OldSpecification];
                m_Dictionary.Add(e.NewSpecification, index);
                m_ParamIdentifierMap.Add(new CompositeKey(e.NewSpecification.ParamIdentifier, (int)e.NewSpecification.Channel), index);

                m_Dictionary.Remove(e.OldSpecification);
                m_ParamIdentifierMap.Remove(new CompositeKey(e.OldSpecification.ParamIdentifier, (int)e.OldSpecification.Channel));
            }
            catch (ArgumentException)
            {
                throw;
            }
        }


        /// <summary>
        /// This method over-rides the List<T>.Clear method to allow the internal dictionary to stay in synch
        /// </summary>
        public new void Clear()
        {
            // Handlers are detached before base.Clear, because after clearing there would be no
            // items left to enumerate.
            foreach (ParamDefinition paramDef in this)
            {
                paramDef.ParamSpecChanged -= new ParamSpecChanged_EventHandler(ParamSpecChanged_Handler);
            }
            base.Clear();
            m_Dictionary.Clear();
            m_ParamIdentifierMap.Clear();
        }

        /// <summary>
        /// Takes the new value first but passes the old value first to the event args. No event is
        /// raised when there are no subscribers.
        /// </summary>
        private void FireParamSetTypeChanging(int newValue, int oldType)
        {
            if (this.ParamSetTypeChanging != null)
            {
                ParamSetTypeChanging_EventArgs arg = new ParamSetTypeChanging_EventArgs(oldType, newValue);
                ParamSetTypeChanging(this, arg);
            }
        }

        /// <summary>
        /// Create a string representation of this collection
        /// </summary>
        /// <returns>The string representation</returns>
        public override string ToString()
        {
            // Pads the set ID to four digits, so 7 prints as 0007, followed by the type name and
            // the item count.
            string output = String.Format(CultureInfo.InvariantCulture, "{0:D4} \t{1} \tCount:{2}", this.ParamSetID, this.ParamSetTypeName, this.Count);
            return output;
        }

        /// <summary>
        /// Overwrites the index of every item after startIndex using the indexer, which adds the
        /// key if it is missing. Items at or before startIndex are left untouched.
        /// </summary>
        private void RebuildDictionary(int startIndex)
        {
            for (int count = startIndex + 1; count < this.Count; count++)
            {
                ParamDefinition paramDef = this[count];
                ParamSpecification spec = new ParamSpecification(paramDef.ParameterName, paramDef.Channel);
                m_Dictionary[spec] = count;

                var compositeKey = new CompositeKey(spec.ParamIdentifier, (int) spec.Channel);
                m_ParamIdentifierMap[compositeKey] = count; 
            }
        }
    }
}
