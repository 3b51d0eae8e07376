using System;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Pairs a memory block with a parameter set. Each side is kept as an integer type id plus a
    /// name, and setting either one re-derives the other.
    /// </summary>
    public class ParamMap : IParamMap
    {
        private bool m_DefinitionModified = false;

        private bool m_Initialized = false;

        private int m_MemoryType;

        private string m_MemoryName = null;

        private MemoryBlockDefinition m_MemoryBlock = null;

        private int m_ParamSetType;

        private string m_ParamSetName = null;

        private ParameterCollection m_ParameterSet = null;

        /// <summary>
        /// The default ids are written straight into the fields, so no name is derived and both
        /// names stay null until a setter or MemoryBlock assigns one.
        /// </summary>
        public ParamMap()
        {
            m_MemoryType = 1;
            m_ParamSetType = 3;
            m_DefinitionModified = false;
        }

        /// <summary>
        /// Goes through the name setters, so each type id is looked up from its string and
        /// DefinitionModified ends up true whenever a name is non-null.
        /// </summary>
        public ParamMap (string memoryTypeString, string parameterSetTypeString)
        {
            this.MemoryName = memoryTypeString;
            this.ParamSetName = parameterSetTypeString;
        }

        /// <summary>
        /// These setters copy id and name from the given objects, and neither marks the map as
        /// modified.
        /// </summary>
        public ParamMap (MemoryBlockDefinition memoryBlock, ParameterCollection parameterSet)
        {
            this.MemoryBlock = memoryBlock;
            this.ParameterSet = parameterSet;
        }

        /// <summary>
        /// Descibes if the parameter map does not match the data read back from the DataBase.
        /// </summary>
        public bool DefinitionModified
        {
            get { return m_DefinitionModified; }
            set { m_DefinitionModified = value; }
        }

        /// <summary>
        /// This is used to indicate if the Memory and Parameter settings are initialized.
        /// </summary>
        public bool Initialized
        {
            get { return m_Initialized; }
            set { m_Initialized = value; }
        }

        /// <summary>
        /// Describes the definition of a chunk of memory.
        /// </summary>
        public MemoryTypeID MemoryType
        {
            get
            {
                return (MemoryTypeID)m_MemoryType;
            }
            set
            {
                // Assigning the current id again is a no-op, so DefinitionModified is raised only
                // by a real change.
                if (m_MemoryType != (int)value)
                {
                    this.DefinitionModified = true;
                    m_MemoryType = (int)value;
                    m_MemoryName = MemoryBlockDefinition.GetMemoryTypeName(value);
                }
            }
        }

        /// <summary>
        /// Describes the definition of a chunk of memory.
        /// </summary>
        public string MemoryName
        {
            get
            {
                return m_MemoryName;
            }
            set
            {
                // A name change re-derives the id through GetIdOfMemoryString, so the id and name
                // never drift apart.
                if (m_MemoryName != value)
                {
                    this.DefinitionModified = true;
                    m_MemoryName = value;
                    m_MemoryType = MemoryBlockDefinition.GetIdOfMemoryString(value);
                }
            }
        }

        /// <summary>
        /// Describes the definition of a chunk of memory.
        /// </summary>
        public MemoryBlockDefinition MemoryBlock
        {
            get
            {
                return m_MemoryBlock;
            }
            // The block is stored as given. When it is null, the previous id and name are kept
            // rather than cleared.
            set
            {
                m_MemoryBlock = value;
                if (value != null)
                {
                    m_MemoryType = value.MemoryID;
                    m_MemoryName = value.MemoryName;
                }
            }
        }

        /// <summary>
        /// Desribes the attributes and order of a set of Parameters in firmware.
        /// </summary>
        public ParamSetType ParamSetType
        {
            get
            {
                return (ParamSetType)m_ParamSetType;
            }
            set
            {
                // The name is taken from GetParameterSetTypeName, so after this the name is the
                // standard name for the id, not a custom string.
                if (m_ParamSetType != (int)value)
                {
                    this.DefinitionModified = true;
                    m_ParamSetType = (int)value;
                    m_ParamSetName = ParamSets.GetParameterSetTypeName(value);
                }
            }
        }

        /// <summary>
        /// Desribes the attributes and order of a set of Parameters in firmware.
        /// </summary>
        public string ParamSetName
        {
            get
            {
                return m_ParamSetName;
            }
            set
            {
                // ParamSets.GetIdOfParamSetTypeString returns 0 for an unknown string, so an
                // unrecognised name leaves the id at 0.
                if (m_ParamSetName != value)
                {
                    this.DefinitionModified = true;
                    m_ParamSetName = value;
                    m_ParamSetType = ParamSets.GetIdOfParamSetTypeString(value);
                }
            }
        }

        /// <summary>
        /// Desribes the attributes and order of a set of Parameters in firmware.
        /// </summary>
        public ParameterCollection ParameterSet
        {
            get
            {
                return m_ParameterSet;
            }
            // The set is stored as given. When it is null, the previous id and name are kept
            // rather than cleared.
            set
            {
                m_ParameterSet = value;
                if (value != null)
                {
                    m_ParamSetType = (int)value.ParamSetType;
                    m_ParamSetName = value.ParamSetTypeName;
                }
            }
        }

        /// <summary>
        /// Logically wraps up a MemoryBlockDefinition class to appear as a IMemoryBlockSpecification.
        /// </summary>
        public IMemoryBlockSpecification MemoryBlockSpecification
        {
            get 
            { 
                return this.MemoryBlock; 
            }
        }

        /// <summary>
        /// Logically wraps up a ParameterCollection class to appear as a IParameterCollection.
        /// </summary>
        public IParameterCollection ParameterCollection
        {
            get 
            { 
                return this.ParameterSet; 
            }
        }
    }
}
