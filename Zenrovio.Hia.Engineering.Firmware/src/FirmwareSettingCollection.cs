using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia;
using System.Collections;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// A container class for FirmwareSetting objects.
    /// </summary>
    public class FirmwareSettingCollection : IParameterSettings, IEnumerable
    {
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

            public CompositeKey( string paramId, int channel)
                : this( ParamDefinition.GetParameterIdForName( paramId), channel)
            {
            }

            public CompositeKey(ParamSpecification paramSpecification)
                : this(paramSpecification.ParamIdentifier, (int)paramSpecification.Channel)
            {
            }

            public override bool Equals(object obj)
            {
                var other = obj is CompositeKey;
                if (other)
                {
                    var toCompare = (CompositeKey)obj;
                    return ((_paramId == toCompare._paramId) && (_channel == toCompare._channel));
                }

                return false;

            }

            public static bool operator ==(CompositeKey key1, CompositeKey key2)
            {
                return ((key1._paramId == key2._paramId) && (key1._channel == key2._channel));
            }

            public static bool operator !=(CompositeKey key1, CompositeKey key2)
            {
                return ((key1._paramId != key2._paramId) || (key1._channel != key2._channel));
            }

            public override int GetHashCode()
            {
                // The id goes in the high 16 bits and the channel in the low 16. For example, id 5
                // and channel 2 give 0x50002. Channels outside 0 to 65535 share bits and can
                // collide in hash only; Equals still tells them apart.
                return _paramId << 16 | (_channel & 0xffff);
            }
        }

        
        #region Constructor and Create/Add/AddRange/Clear/Contains methods.

        /// <summary>
        /// I create Instances of the object and contain methods. 
        /// I am a factory.
        /// 
        /// Effectively, this should be an interface
        /// </summary>
        public FirmwareSettingCollection()
        {
            m_settingMap        = new Dictionary<CompositeKey, IParameterSetting>();
            m_settingMapDupes   = new Dictionary<CompositeKey, IParameterSetting>();
            m_settingCollection = new List<IParameterSetting>();
        }
    
        /// <summary>
        /// Creates an instance of a FirmwareSettingCollection object.
        /// <returns>A new FirmwareSettingCollection object.</returns>
        /// </summary>
        public virtual IParameterSettings CreateInstance()
        {
            return new FirmwareSettingCollection();
        }

        /// <summary>
        /// Adds a single dictionary entry.
        /// </summary>
        /// <param name="setting">IParameterSetting to add.</param>
        public void Add(IParameterSetting setting)
        {
            // Add throws on a duplicate parameter and channel, unlike AddRange.
            m_settingMap.Add(new CompositeKey( setting), setting);
            m_settingCollection.Add(setting);
        }

        /// <summary>
        /// Adds multiple dictionary entries from another collection.
        /// </summary>
        /// <param name="settings">IParameterSettings collection to copy from.</param>
        public void AddRange(IParameterSettings settings)
        {
            m_settingMapDupes.Clear();
            foreach (IParameterSetting setting in settings)
            {
                CompositeKey key = new CompositeKey(setting);

                // A duplicate key is ignored if it points at the same memory block addresses.
                // Otherwise it is recorded, and the method throws after the loop. Settings that
                // did not clash stay added.
                if (m_settingMap.ContainsKey(key))
                {
                    IParameterSetting dummy = null;
                    m_settingMap.TryGetValue(key, out dummy);
                    if (!SettingsMatch(setting, dummy))
                    {
                        // The dupes map is cleared at the start of each AddRange. A second clash
                        // on the same key throws from Dictionary.Add instead.
                        m_settingMapDupes.Add(new CompositeKey( setting), setting);
                    }
                }
                else
                {
                    m_settingMap.Add(new CompositeKey( setting), setting);
                    m_settingCollection.Add( setting);
                }
            }

            if (m_settingMapDupes.Count > 0)
            {
                throw new EngineeringException("Error: Trying to assign a new paramater to a memoryblock this is already in use.");
            }
        }

        private bool SettingsMatch(IParameterSetting setting, IParameterSetting setting1)
        {
            bool isMatch = (setting.MemoryBlockDefinition.BaseInstrumentAddress == setting1.MemoryBlockDefinition.BaseInstrumentAddress);
            isMatch = isMatch && (setting.MemoryBlockDefinition.DeviceAddress == setting1.MemoryBlockDefinition.DeviceAddress);
            isMatch = isMatch && (setting.MemoryBlockDefinition.VirtualAddress == setting1.MemoryBlockDefinition.VirtualAddress);
            return isMatch;
        }

        /// <summary>
        /// Determines if a collection contains the specified parameter.
        /// </summary>
        /// <param name="setting">Parameter setting to check</param>
        /// <returns>True if the collection contains an entry for the specified parameter, otherwise False</returns>
        public bool Contains(IParameterSetting setting)
        {
            return m_settingMap.ContainsKey(new CompositeKey( setting));
        }

        /// <summary>
        /// Clears the collection.
        /// </summary>
        public void Clear()
        {
          // The dupes map is cleared too.
          m_settingMapDupes.Clear();
          m_settingMap.Clear();
          m_settingCollection.Clear();
        }

        #endregion

        #region Get methods
        /// <summary>
        /// Gets a parameter setting object through the specified index (enumerated type).
        /// </summary>
        /// <param name="paramId">Enumerated Parameter identifier</param>
        /// <param name="channel">Channel of parameter to get.</param>
        /// <returns>The matching setting, or null.</returns>
        public IParameterSetting Get(ParamIdentifier paramId, int channel)
        {
          IParameterSetting setting;
          if ( !m_settingMap.TryGetValue( new CompositeKey( (int)paramId, channel), out setting))
            return null;
          return setting;
        }

        private IParameterSetting Get(int paramId, int channel)
        {
          CompositeKey targetKey = new CompositeKey(paramId, channel);
          IParameterSetting setting;
          if (!m_settingMap.TryGetValue(targetKey, out setting))
            return null;
          return setting;
        }

        /// <summary>
        /// Gets a parameter setting object through the specified index (string type).
        /// </summary>
        /// <param name="paramIdStr">Parameter name identifier.</param>
        /// <param name="channel">Channel of parameter to get</param>
        /// <returns>The matching setting, or null.</returns>
        public IParameterSetting Get(string paramIdStr, int channel)
        {
            return Get( ParamDefinition.GetParameterIdForName(paramIdStr), channel);
        }
        #endregion

        #region Properties, methods

        /// <summary>
        /// Number of items in the collection
        /// </summary>
        public int Count
        {
            get
            {
                // Count is taken from the map. It matches the list only while both are changed
                // together.
                return (m_settingMap.Count);
            }
        }

        /// <summary>
        /// Variation of the IEnumerable interface.
        /// </summary>
        /// <returns>IEnumerator</returns>
        public IEnumerator GetEnumerator()
        {
            return m_settingMap.Values.GetEnumerator();
        }

        /// <summary>
        /// The bindings wish to see it as an IList format, not IEnumerator format.
        /// </summary>
        /// <returns>The settings as a list.</returns>
        public IList GetBindableCollection()
        {
          // This returns the live list, so a caller that changes it also changes this collection's
          // index list.
          return m_settingCollection;
        }

        /// <summary>
        /// To create a subset. A subsetted collection is intersect of both original collection and ParamSpec[].
        /// </summary>
        /// <param name="paramSpecs">ParameterSpecificationd.</param>
        /// <returns>A subsetted collection.</returns>
        public IParameterSettings GetSubset(ParamSpecification[] paramSpecs)
        {
            IParameterSettings subset = CreateInstance();

            foreach (ParamSpecification paramSpec in paramSpecs)
            {
                IParameterSetting paramToAdd = this[paramSpec];

                if (paramToAdd != null)
                {
                    subset.Add(paramToAdd);
                }
            }

            return subset;
        }

        /// <summary>
        /// Allows the collection to get members via indexing.
        /// </summary>
        /// <param name="paramSpec">Indexing is ParamSpecification.</param>
        /// <returns>A parameter for a specified paramSpec.</returns>
        public IParameterSetting this[ParamSpecification paramSpec]
        {
            get
            {
                CompositeKey key = new CompositeKey(paramSpec);
                if (m_settingMap.ContainsKey(key))
                {
                    return m_settingMap[key];
                }

                return null;
            }
        }

        #endregion

        #region Data Members

        /// <summary>
        /// Sets the referenced MemoryBlockDefinition object
        /// You can also use this function in order to synchronize
        /// all items in the collection to a new or same MemoryBlockDefinition object
        /// </summary>
        public MemoryBlockDefinition MemoryBlockDefinition
        {
            get { return m_MemoryDefinition; }
            set
            {
                if (m_MemoryDefinition != null)
                {
                  // Unsubscribing with a new delegate works because delegates with the same target
                  // and method are equal. The old block then stops reaching this collection.
                  m_MemoryDefinition.MemoryBlockDataChanged -= new MemoryBlockDataChangedEventHandler(MemoryDefinition_MemoryBlockDataChanged);
                }

                m_MemoryDefinition = value;

                if (m_MemoryDefinition != null)
                {
                  m_MemoryDefinition.MemoryBlockDataChanged += new MemoryBlockDataChangedEventHandler(MemoryDefinition_MemoryBlockDataChanged);
                }
            }
        }

        #endregion

        #region Member variables
        private Dictionary<CompositeKey, IParameterSetting> m_settingMap;
        private Dictionary<CompositeKey, IParameterSetting> m_settingMapDupes;
        private List<IParameterSetting> m_settingCollection; // for indexing.
        private MemoryBlockDefinition m_MemoryDefinition;
        #endregion

        #region private methods.

        private void MemoryDefinition_MemoryBlockDataChanged(object sender, MemoryBlockDataChangedEventArgs e)
        {
          for (int cIndex = 0; cIndex < m_settingCollection.Count; cIndex++)
          {
            // The cast assumes every item is a FirmwareSetting; any other IParameterSetting throws
            // here.
            FirmwareSetting fs = (FirmwareSetting)m_settingCollection[ cIndex];
            ParamDefinition  param = fs.ParamDefinition;

            // The address uses the same unchecked sum as the settings themselves. The range is
            // half-open, from StartAddress up to but not including StartAddress + Length.
            int paramAddress = unchecked((int)(param.BlockAddress + param.BlockOffset) );
            int startAddress = e.StartAddress;
            int endAddress = e.StartAddress + e.Length;
            if (paramAddress >= startAddress && paramAddress < endAddress)
            {
              fs.SetStaleValueFlag();
            }
          }
        }
       #endregion
    }
}
