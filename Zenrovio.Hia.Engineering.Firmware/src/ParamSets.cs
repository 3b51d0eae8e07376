/*
 * Keeps a list of parameter sets plus two maps, from type id and from type name, to each set's
 * list position, so the Find overloads can reach a set directly. Add, Insert, Remove, RemoveAt,
 * the indexer setter and Clear change the list and both maps together. They also subscribe to or
 * unsubscribe from each set's type-change event and set its parent collection. Insert and the
 * removals call ResequenceInnerDictionary so that stored positions follow the elements that
 * shifted. Static helpers convert between type names and ids through ParamSetTypeStrings, and the
 * modified state combines this collection's own flag with each contained set's flag.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Collection of parameter sets, looked up by type id or type name.
    /// </summary>
    public class ParamSets : List<ParameterCollection>
    {
        /// <summary>
        /// This is the collection's own flag only. The DefinitionModified getter also checks each
        /// contained set, so clearing this flag alone can still leave the collection reporting
        /// modified.
        /// </summary>
        private bool m_DefinitionModified = false;
        private int m_Version = 0;
        private FirmwareDefinition m_ParentCircuit = null;
        /// <summary>
        /// Maps a set's type id, as an int, to its position in the list. Every add, insert, removal
        /// and replacement updates it so that Find(int) indexes the right element.
        /// </summary>
        private Dictionary<int, int> m_Dictionary;
        /// <summary>
        /// Maps a type name to its list position and is kept in step with m_Dictionary.
        /// </summary>
        private Dictionary<string, int> m_stringDictionary;
        protected bool _suppressInnerDictionaryResequencing;

        public ParamSets()
        {
            this.m_ParentCircuit = null;
            this.m_Dictionary = new Dictionary<int, int>();
            this.m_stringDictionary = new Dictionary<string, int>();
        }

        /// <summary>
        /// Adds a parameter set to the collection.
        /// </summary>
        /// <param name="value">The parameter set</param>
        public new void Add(ParameterCollection value)
        {
            // Sets are unique by type id, so adding a second set whose id is already indexed is
            // silently ignored.
            if (!this.m_Dictionary.ContainsKey((int)value.ParamSetType))
            {
                base.Add(value);
                // The new set is last, so its position after base.Add is Count - 1; for example,
                // adding to a list of 3 stores index 3.
                this.m_Dictionary.Add((int)value.ParamSetType, this.Count - 1);
                this.m_stringDictionary.Add(value.ParamSetTypeName, this.Count - 1);
                // Subscribing lets value_ParamSetTypeChanging rekey both maps if this set later
                // changes its type.
                value.ParamSetTypeChanging += new ParamSetTypeChanging_EventHandler(value_ParamSetTypeChanging);
                this.DefinitionModified = true;
                value.ParentCollection = this;
            }
        }

        /// <summary>
        /// Setting DefinitionModified to false resets only this collection's own flag, so each
        /// contained set is cleared as well; after this the getter returns false until something
        /// changes again.
        /// </summary>
        public void ClearDefinitionModifiedFlags()
        {
            this.DefinitionModified = false;
            foreach (ParameterCollection collection in this)
            {
                collection.ClearDefinitionModifiedFlags();
            }
        }

        public virtual ParameterCollection Find(ParamSetType paramSetType)
        {
            return this.Find((int)paramSetType);
        }

        public virtual ParameterCollection Find(string paramSetType)
        {
            // An unknown name returns null rather than throwing, and the name must match the key
            // stored by Add, Insert or resequencing.
            if (this.m_stringDictionary.ContainsKey(paramSetType))
            {
                return this[this.m_stringDictionary[paramSetType]];
            }
            return null;
        }

        public virtual ParameterCollection Find(int paramSetType)
        {
            if (this.m_Dictionary.ContainsKey(paramSetType))
            {
                return this[this.m_Dictionary[paramSetType]];
            }
            return null;
        }

        public static int GetIdOfParamSetTypeString(string paramSetTypeStr)
        {
            // A name that is not in the map yields 0.
            int id = 0;
            if (ParamSetTypeStrings.Instance.StringToEnumMap.Contains(paramSetTypeStr))
            {
                id = (int)(ParamSetType)ParamSetTypeStrings.Instance.StringToEnumMap[paramSetTypeStr];
            }

            return id;
        }

        public static string GetParameterSetTypeName(ParamSetType typeid)
        {
            // The name is looked up under the enum value first, then under the same value as a
            // plain int key, and null is returned if neither is present.
            string typeName = (string)ParamSetTypeStrings.Instance.EnumToStringMap[typeid];
            if (typeName == null)      // Backwards compatibilty with user defined paramsets.
            {
                typeName = (string)ParamSetTypeStrings.Instance.EnumToStringMap[(int)typeid];
            }
            return typeName;
        }

        public new void Insert(int index, ParameterCollection value)
        {
            // Unlike Add, a duplicate here is judged by list Contains rather than by type id.
            if (!this.Contains(value))
            {
                base.Insert(index, value);
                this.m_Dictionary.Add((int)value.ParamSetType, index);
                this.m_stringDictionary.Add(value.ParamSetTypeName, index);
                value.ParentCollection = this;
                value.ParamSetTypeChanging += new ParamSetTypeChanging_EventHandler(value_ParamSetTypeChanging);
                this.DefinitionModified = true;
                // Inserting shifts every later element up by one, so their stored positions are
                // rewritten from index onward. For example, with [A, B] mapped A→0 and B→1,
                // inserting C at 0 gives [C, A, B], and resequencing yields C→0, A→1, B→2.
                this.ResequenceInnerDictionary(index);
            }
        }

        public new void Remove(ParameterCollection value)
        {
            // Only a set whose type id is indexed is removed; any other value is ignored.
            if (this.m_Dictionary.ContainsKey((int)value.ParamSetType))
            {
                value.ParamSetTypeChanging -= new ParamSetTypeChanging_EventHandler(value_ParamSetTypeChanging);
                this.m_Dictionary.Remove((int)value.ParamSetType);
                this.m_stringDictionary.Remove(value.ParamSetTypeName);
                this.DefinitionModified = true;
                // The position must be read before base.Remove, because afterwards the set is no
                // longer in the list. Its keys are already gone, so resequencing renumbers only
                // the elements that moved down.
                int index = this.IndexOf(value);
                base.Remove(value);
                this.ResequenceInnerDictionary(index);
            }
        }

        public new void RemoveAt(int Index)
        {
            // Every property of this[Index] is read before base.RemoveAt, because afterwards that
            // index holds the next element or is out of range.
            if (this.m_Dictionary.ContainsKey((int)this[Index].ParamSetType))
            {
                this[Index].ParamSetTypeChanging -= new ParamSetTypeChanging_EventHandler(value_ParamSetTypeChanging);
                this.m_Dictionary.Remove((int)this[Index].ParamSetType);
                this.m_stringDictionary.Remove(this[Index].ParamSetTypeName);
                this.DefinitionModified = true;
                base.RemoveAt(Index);
                // Elements after Index have moved down one. For example, removing index 1 from [A,
                // B, C] leaves C at 1, and this call rewrites C's stored position.
                this.ResequenceInnerDictionary(Index);
            }
        }

        /// <summary>
        /// The definition modified bit is set if any modification occurs to
        /// a parameter or parameterset.  For example a defined parameter is 
        /// renamed.
        /// </summary>
        public bool DefinitionModified
        {
            // Returns true if this collection's own flag is set or any contained set reports
            // modified; an empty collection with its flag clear returns false.
            get
            {
                if (m_DefinitionModified)
                    return true;

                // Check all parameter sets.
                foreach (ParameterCollection parameterSet in this)
                {
                    if (parameterSet.DefinitionModified)
                    {
                        return true;
                    }
                }

                return false;
            }
            set
            {
                m_DefinitionModified = value;
            }
        }

        /// <summary>
        /// The version is used to track the version of the group of parameters.
        /// </summary>
        public int Version
        {
            get { return m_Version; }
            set
            {
                // Assigning the same version does not mark the collection modified.
                if (m_Version != value)
                {
                    this.DefinitionModified = true;
                    m_Version = value;
                }
            }
        }

        /// <summary>
        /// Pointer to the circuit parent class.
        /// </summary>
        public FirmwareDefinition ParentCircuit
        {
            get { return this.m_ParentCircuit; }
            set
            {
                // Reassigning the same parent instance does not mark the collection modified.
                if (m_ParentCircuit != value)
                {
                    this.DefinitionModified = true;
                    this.m_ParentCircuit = value;
                }
            }
        }

        /// <summary>
        /// Gets / sets a parameter set.
        /// </summary>
        public new ParameterCollection this[int index]
        {
            get
            {
                return base[index];
            }
            // The replaced set is taken out of both dictionaries and unsubscribed, and the new set
            // is indexed, subscribed and parented in its place.
            set
            {
                // Assigning the set already at this index does nothing. Positions of other
                // elements are unchanged, so no resequencing is needed.
                if (base[index] != value)
                {
                    ParameterCollection oldSet = base[index];
                    oldSet.ParamSetTypeChanging -= new ParamSetTypeChanging_EventHandler(value_ParamSetTypeChanging);
                    this.m_Dictionary.Remove((int)oldSet.ParamSetType);
                    this.m_stringDictionary.Remove(oldSet.ParamSetTypeName);
                    this.DefinitionModified = true;
                    base[index] = value;
                    this.m_Dictionary.Add((int)value.ParamSetType, index);
                    this.m_stringDictionary.Add(value.ParamSetTypeName, index);
                    value.ParamSetTypeChanging += new ParamSetTypeChanging_EventHandler(value_ParamSetTypeChanging);
                    value.ParentCollection = this;
                }
            }
        }

        /// <summary>
        /// This method clears out the parameter set collection.
        /// </summary>
        public new void Clear()
        {
            // Handlers are removed before base.Clear, while the sets can still be enumerated, so
            // the removed sets no longer rekey this collection.
            foreach (ParameterCollection collection in this)
            {
                collection.ParamSetTypeChanging -= new ParamSetTypeChanging_EventHandler(value_ParamSetTypeChanging);
            }
            this.m_Dictionary.Clear();
            this.m_stringDictionary.Clear();
            base.Clear();
        }

        /// <summary>
        /// Rewrites stored positions from index to the end of the list. Callers have already
        /// dropped the keys of any removed set, so only current elements are renumbered.
        /// </summary>
        protected void ResequenceInnerDictionary(int index)
        {
            //For backwards compatibility, set the string to the Standard type name instead of the User defined type string.
            for (int i = index; i < this.Count; i++)
            {
                // Assigning through the indexer adds the id key if it is absent.
                m_Dictionary[(int)this[i].ParamSetType] = i;
                string typeString = (string)ParamSetTypeStrings.Instance.EnumToStringMap[this[i].ParamSetType];
                // Falls back to the set's own name when the standard name is empty or is not a
                // key, for example for a set added under a user-defined name.
                if(string.IsNullOrEmpty(typeString) || !m_stringDictionary.ContainsKey(typeString))
                {
                    typeString = this[i].ParamSetTypeName;
                }

                // The name map is only updated here and never extended.
                if(m_stringDictionary.ContainsKey(typeString))
                {
                    m_stringDictionary[typeString] = i;
                }
            }
        }

        /// <summary>
        /// Handles a parameter set that has changed it's type, and modifies the dictionaries accordingly.
        /// </summary>
        /// <param name="sender">The parameter set that changed.</param>
        /// <param name="e">Contains the new and old type keys.</param>
        private void value_ParamSetTypeChanging(object sender, ParamSetTypeChanging_EventArgs e)
        {
            int index = -1;
            try
            {
                // Both keys come from the standard name table, so the name map is rekeyed on
                // standard names.
                string oldKey = ParamSets.GetParameterSetTypeName((ParamSetType)e.OldParamSetType);
                string newKey = ParamSets.GetParameterSetTypeName((ParamSetType)e.NewParamSetType);
                if (this.m_stringDictionary.ContainsKey(oldKey))
                {
                    index = this.m_stringDictionary[oldKey];
                    this.m_stringDictionary.Remove(oldKey);
                }

                // The position is taken from the id map, replacing any value read from the name
                // map. If the old id is not indexed, this throws KeyNotFoundException, which the
                // catch below does not handle.
                index = m_Dictionary[e.OldParamSetType];
                this.m_stringDictionary.Add(newKey, index);
                // The new id is added before the old one is removed. Add throws ArgumentException
                // if the new name or id is already a key.
                this.m_Dictionary.Add(e.NewParamSetType, index);
                this.m_Dictionary.Remove(e.OldParamSetType);
            }
            catch (ArgumentException)
            {
                // Rethrows unchanged, so the exception propagates to whatever raised the event.
                throw;
            }
        }
    }
}
