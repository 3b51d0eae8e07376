namespace Zenrovio.Hia.Engineering.Instrument
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Zenrovio.Hia.Engineering.Data;
    using System.Data;
    using System.Globalization;

    /// <summary>
    /// EventArgs for ModelDataChanged event (old)
    /// </summary>
    public class ModelDataChangedEventArgs : EventArgs
    {
        private ModelDataComponent m_DataChanged;
        private DateTime m_When;

        /// <summary>
        /// Create a ModelDataChangedEventArgs object
        /// </summary>
        /// <param name="DataChanged">The data component changed.</param>
        public ModelDataChangedEventArgs(ModelDataComponent DataChanged)
        {
            m_DataChanged = DataChanged;
            // The timestamp is local time, taken when the event args are created.
            m_When = DateTime.Now;
        }

        /// <summary>
        /// modelDataChanged
        /// </summary>
        public ModelDataComponent DataChanged
        {
            get
            {
                return m_DataChanged;
            }
        }

        /// <summary>
        /// When
        /// </summary>
        public DateTime When
        {
            get
            {
                return m_When;
            }
        }
    }

    /// <summary>
    /// EventArgs for AcousticPlumbingItemChanged event
    /// </summary>
    public class AcousticPlumbingItemChangedEventArgs : EventArgs
    {
        private AcousticPlumbingItem _acousticPlumbingItem;
        private bool _loadParameters;

        public AcousticPlumbingItemChangedEventArgs(AcousticPlumbingItem item, bool loadParameters)
        {
            _acousticPlumbingItem = item;
            _loadParameters = loadParameters;
        }

        public AcousticPlumbingItem AcousticPlumbingItem 
        { 
            get 
            {
                return _acousticPlumbingItem;
            } 
        }

        public bool LoadParameters 
        { 
            get 
            { 
                return _loadParameters; 
            } 
        }
    }

    /// <summary>
    /// ModelData
    /// </summary>
    public class ModelData
    {
        /// <summary>
        /// Event  - triggered when ModelData has changed
        /// </summary>
        public event ModelDataChangedEventHandler ModelChanged;

        /// <summary>
        /// Event fired when the Acoustic Plumbing Item has changed.
        /// </summary>
        public event AcousticPlumbingItemChangedEventHandler AcousticPlumbingItemChanged;

        /// <summary>
        /// A value of -1 means not yet set; acoustic plumbing item lookups throw while the
        /// engineering instrument ID is still -1.
        /// </summary>
        int m_iReceiverID = -1;
        int m_iModelRevisionID = -1;
        int m_iEngineeringInstrumentID = -1;
        int m_iAcousticPlumbingItemID = -1;
        string m_fwconfigString = String.Empty;
        /// <summary>
        /// m_bHasAdrs - True of digital damper.
        /// </summary>
        private bool m_bHasAdrs = false;
        const string MODELDATA_INTERFACE = "IModelFactoryData";

        /// <summary>
        /// shadow data set
        /// </summary>
        private SortedList<ModelDataComponent, object> m_internalData;

        /// <summary>
        /// Store the results of IsThinTube for the last _cacheIsThinTubeSource.
        /// </summary>
        private bool _cacheIsThinTubeAnswer;
        /// <summary>
        /// If set (not IntMin), stores the results of calling IsThinTube for the specified source and avoids hitting the database.
        /// </summary>
        private int _cacheIsThinTubeSource = int.MinValue;

        /// <summary>
        /// Create a ModelData abstraction
        /// </summary>
        /// <param name="internalData">A set of data loaded for the model.</param>
        public ModelData(SortedList<ModelDataComponent, object> internalData)
        {
            m_internalData = internalData;
        }

        internal void SetReceiver(int ReceiverID)
        {
            m_iReceiverID = ReceiverID;
        }

        internal void SetModelRevision(int ModelRevisionID)
        {
            m_iModelRevisionID = ModelRevisionID;
        }

        internal void SetEngineeringInstrument(int EngineeringInstrumentID)
        {
            m_iEngineeringInstrumentID = EngineeringInstrumentID;
        }

        internal void SetFWConfigString(string fwconfigString)
        {
            m_fwconfigString = fwconfigString;
        }

        public bool Contains(ModelDataComponent modelDataComponent)
        {
            return (m_internalData.ContainsKey(modelDataComponent));
        }
        /// <summary>
        /// IsDigitalDamper - Returns True if it is a digital damper
        /// </summary>
        /// <returns></returns>
        public bool IsDigitalDamper()
        {
            return m_bHasAdrs;
        }
        /// <summary>
        /// SupportsDigitalDamper returns True if any of the supported acoustice plumbing items has ADRS filter data
        /// </summary>
        /// <returns></returns>
        public bool SupportsDigitalDamper()
        {
            var returnVal = false;
            var api = GetAvailableAcousticPlumbingItems();
            foreach (var item in api)
            {
                if (item.HasAdrsData)
                {
                    returnVal = true;
                    break;
                }
            }
            return returnVal;
        }
        /// <summary>
        /// Returns an AcousticPlumbingItem instance corresponding to the acousticPlumbingItemId passed in.
        /// </summary>
        /// <param name="acousticPlumbingItemId">AcousticPlumbingItem Id</param>
        /// <returns>AcousticPlumbingItem</returns>
        public AcousticPlumbingItem GetAcousticPlumbingItem(int acousticPlumbingItemId)
        {
            var modelFactoryData = (IModelFactoryData)new EngineeringDataFactory().Create(MODELDATA_INTERFACE);
            return modelFactoryData.GetAcousticPlumbingItem(acousticPlumbingItemId, m_fwconfigString);
        }

        /// <summary>
        /// Checks if the acoustic plumbing item is a thin tube one or not.
        /// </summary>
        /// <returns></returns>
        public bool IsThinTube()
        {
            // The answer is cached per plumbing item ID, so the database is queried only after the
            // item changes.
            if (this._cacheIsThinTubeSource == this.m_iAcousticPlumbingItemID)
            {
                return this._cacheIsThinTubeAnswer;
            }

            var isThinTube = false;

            // IDs of zero or below are treated as not thin tube without a lookup.
            if (this.m_iAcousticPlumbingItemID > 0)
            {
                isThinTube = this.GetAcousticPlumbingItem(this.m_iAcousticPlumbingItemID).IsThinTube;
            }

            this._cacheIsThinTubeAnswer = isThinTube;
            this._cacheIsThinTubeSource = m_iAcousticPlumbingItemID;

            return isThinTube;
        }

        /// <summary>
        /// Returns a set of all the available acoustic plumbing items for the ModelData EngineeringInstrumentID
        /// </summary>
        /// <returns></returns>
        public AcousticPlumbingItem[] GetAvailableAcousticPlumbingItems()
        {
            return GetAvailableAcousticPlumbingItemsFromModelFactoryData(m_iEngineeringInstrumentID);
        }

        private AcousticPlumbingItem[] GetAvailableAcousticPlumbingItemsFromModelFactoryData(int engInstId)
        {
            // The check uses the instance's own ID even when engInstId for a related instrument is
            // passed in.
            if (m_iEngineeringInstrumentID == -1)
            {
                throw new EngineeringException ("(No valid EngineeringInstrumentId) Instrument has not been constructed, so there is no way to return the list of valid acoustic plumbing items");
            }

            AcousticPlumbingItem[] returnSet;
            var modelFactoryData = (IModelFactoryData)new EngineeringDataFactory().Create(MODELDATA_INTERFACE);
            returnSet = modelFactoryData.GetAvailableAcousticPlumbingItems(engInstId, m_fwconfigString);
            modelFactoryData = null;
            return returnSet;
        }

        public AcousticPlumbingItem[] GetAvailableAcousticPlumbingItemsForARelatedInstrument(int engInstId)
        {
            return GetAvailableAcousticPlumbingItemsFromModelFactoryData(engInstId);
        }

        public void SetAcousticPlumbingItem(int acousticPlumbingItemId)
        {
            SetAcousticPlumbingItem(acousticPlumbingItemId, true);
        }

        public void SetAcousticPlumbingItem(int acousticPlumbingItemId, bool loadAPIParamsRequired)
        {
            SortedList<int, double> apiFilterData = new SortedList<int, double>();

            IDataReader dataReader = null;

            // The as-cast yields null if the factory returns another type, and the next call then
            // throws.
            var modelFactoryData = new EngineeringDataFactory().Create(MODELDATA_INTERFACE) as IModelFactoryData;

            try
            {
                dataReader = modelFactoryData.GetAcousticPlumbingItemFilterData(acousticPlumbingItemId);

                while (dataReader.Read())
                {
                    // Keys are unique in SortedList, so a repeated key in the filter data throws
                    // ArgumentException.
                    apiFilterData.Add(Convert.ToInt32(dataReader["Key"], CultureInfo.InvariantCulture),
                        Convert.ToDouble(dataReader["Value"], CultureInfo.InvariantCulture));
                }

            }
            catch
            {
                throw;
            }
            finally
            {
                // If the filter data query itself throws, dataReader is still null here.
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }

            // Note that if the initial AcousticPlumbingItem code does not have ADRS support,
            // we can't switch to an API that does have ADRS support.
            if (apiFilterData.Count != 83 && apiFilterData.Count != 80 && apiFilterData.Count != 100)
            {
                throw new EngineeringException("Filter data has " +
                    apiFilterData.Count.ToString(CultureInfo.InvariantCulture) +
                    " points, not the expected 80, 83, or 100.");
            }

            // The item ID is stored only after all filter data has been read.
            m_iAcousticPlumbingItemID = acousticPlumbingItemId;

            // This will cause a ModelChanged event for DigitalDamperFilterData if DigitalDamper data exists.
            SetValueSet(ModelDataComponent.DigitalDamperFilterData, apiFilterData);

            var aPInfo = modelFactoryData.GetAcousticPlumbingItem(acousticPlumbingItemId, m_fwconfigString);

            // This will cause a ModelChanged event for all the other model data (receiver, transducer, etc)
            OnAcousticPlumbingItemChanged(aPInfo, loadAPIParamsRequired);
            // Use that the two datafrom sets have been properly loaded to determine if the digital damper option is being used.
            m_bHasAdrs = aPInfo.HasAdrsData;
        }

        /// <summary>
        /// Called after model change.  Sets the API to the MFG Default if the EngineeringInstrument supports it.
        /// </summary>
        public void SetAcousticPlumbingItemToManufacturingDefaultIfEquipped()
        {
            SetAcousticPlumbingItemToManufacturingDefaultIfEquipped(false);
        }

        /// <summary>
        /// Called after model change.  Sets the API to the MFG Default if the EngineeringInstrument supports it.
        /// param name="bLoadApiParameters">True if instrument should set the API ( writes to EEPROM )</param>
        /// </summary>
        public void SetAcousticPlumbingItemToManufacturingDefaultIfEquipped(bool bLoadApiParameters)
        {
            // Runs only when both an instrument and a current plumbing item are already set.
            if (m_iEngineeringInstrumentID > 0 && m_iAcousticPlumbingItemID > 0)
            {
                var apiSet = GetAvailableAcousticPlumbingItems();
                if (apiSet.Length > 0)
                {
                    int defaultId = -1;
                    for (int apiIdx = 0; apiIdx < apiSet.Length; apiIdx++)
                    {
                        if (apiSet[apiIdx].IsMfgDefault)
                        {
                            defaultId = apiSet[apiIdx].Id;
                            break;
                        }
                    }

                    // If no item is flagged as manufacturing default, the current item is kept.
                    if (defaultId != -1)
                    {
                        SetAcousticPlumbingItem(defaultId, bLoadApiParameters);
                    }
                }
            }
        }

        /// <summary>
        /// Called after model change.  Sets the API to the API matching the index passed in if the EngineeringInstrument supports the API.
        /// </summary>
        /// <param name="mdaIndex">Index of API to set in Acoustic Plumbing Item MDA</param>
        public void SetAcousticPlumbingItemByMdaIndex(int mdaIndex)
        {
            var apiSet = GetAvailableAcousticPlumbingItems();
            if (apiSet.Length > 0)
            {
                for (int apiIdx = 0; apiIdx < apiSet.Length; apiIdx++)
                {
                    // If no item matches the index, nothing changes and no error is raised.
                    if ( (long)apiSet[apiIdx].MdaIndex == mdaIndex)
                    {
                        SetAcousticPlumbingItem(apiSet[apiIdx].Id);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a sorted set of values associated with a ModelData Component
        /// </summary>
        /// <param name="modelDataComponent"></param>
        /// <returns></returns>
        public SortedList<int, double> GetValueSet(ModelDataComponent modelDataComponent)
        {
            SortedList<int, double> returnSet = (SortedList<int, double>)m_internalData[modelDataComponent];
            return returnSet;
        }

        /// <summary>
        /// Return the single value of a particular key for a key set model data items
        /// </summary>
        /// <param name="modelDataComponent"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public double GetValue(ModelDataComponent modelDataComponent, int key)
        {
            SortedList<int, double> list = (SortedList<int, double>)m_internalData[modelDataComponent];

            // Keys of zero or below are looked up as they are, with no interpolation.
            if (key > 0)
            {
                list = AddMissingPointIfNecessary(list, key);
            }
            
            return (m_internalData[modelDataComponent] as SortedList<int, double>)[key];
        }

        /// <summary>
        /// Will interpolate and add a missing key if necessary
        /// </summary>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private SortedList<int, double> AddMissingPointIfNecessary(SortedList<int, double> data, int key)
        {
            if (!data.ContainsKey(key))
            {
                // Integer division rounds down to the enclosing 100 Hz step: key 1250 uses 1200
                // and 1300. Both must exist or a KeyNotFoundException follows.
                int firstFrequency = key / 100 * 100;
                int secondFrequency = firstFrequency + 100;
                double newHighFrequencyData = InterpolateAt3rdPoint(firstFrequency, data[firstFrequency], secondFrequency, data[secondFrequency], key);
                // The interpolated point is added to the stored list itself, so it stays in the
                // model data after this call.
                data.Add(key, newHighFrequencyData);
            }

            return data;
        }

        /// <summary>
        /// Gets a single value associated with a ModelData Component
        /// </summary>
        /// <param name="modelDataComponent"></param>
        /// <returns></returns>
        public double GetValue(ModelDataComponent modelDataComponent)
        {
            return (double)m_internalData[modelDataComponent];
        }

        /// <summary>
        /// Sets a sorted set of values by ModelData Component
        /// </summary>
        /// <param name="modelDataComponent"></param>
        /// <param name="modelDataSet"></param>
        public void SetValueSet(ModelDataComponent modelDataComponent, SortedList<int, double> modelDataSet)
        {
            // Replacing an entry raises the change event each time, even when the value is
            // unchanged.
            if (m_internalData.ContainsKey(modelDataComponent))
            {
                m_internalData.Remove(modelDataComponent);
            }

            m_internalData.Add(modelDataComponent, modelDataSet);

            OnModelDataChanged(modelDataComponent);
        }

        /// <summary>
        /// Sets a value
        /// </summary>
        /// <param name="modelDataComponent"></param>
        /// <param name="Value"></param>
        public void SetValue(ModelDataComponent modelDataComponent, double Value)
        {
            if (m_internalData.ContainsKey(modelDataComponent))
            {
                m_internalData.Remove(modelDataComponent);
            }

            m_internalData.Add(modelDataComponent, Value);

            OnModelDataChanged(modelDataComponent);
        }

        private double InterpolateAt3rdPoint(int firstFrequency, double firstLevel, int secondFrequency, double secondLevel, int thirdFrequency)
        {
            double slope = (secondLevel - firstLevel) / ((double)secondFrequency - (double)firstFrequency);
            // Straight-line interpolation: levels 10 at 1200 and 20 at 1300 give 15 at 1250.
            return firstLevel + slope * ((double)thirdFrequency - (double)firstFrequency);
        }

        /// <summary>
        /// OnModelDataChanged(ModelDataComponent)
        /// </summary>
        /// <param name="DataChanged"></param>
        protected void OnModelDataChanged(ModelDataComponent DataChanged)
        {
            if (null != ModelChanged)
            {
                ModelChanged(this, new ModelDataChangedEventArgs(DataChanged));
            }
        }

        /// <summary>
        /// OnAcousticPlumbingItemChanged(AcousticPlumbingItem)
        /// </summary>
        /// <param name="item">AcousticPlumbingItem</param>
        protected void OnAcousticPlumbingItemChanged(AcousticPlumbingItem item, bool loadParameters)
        {
            if (AcousticPlumbingItemChanged != null)
            {
                AcousticPlumbingItemChanged(this, new AcousticPlumbingItemChangedEventArgs(item, loadParameters));
            }
        }

        /// <summary>
        /// To String - for recognizing what's in a set.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string returnValue = String.Empty;
            // One line per component, listed in sort order of the component keys.
            foreach(ModelDataComponent item in m_internalData.Keys)
            {
                string thisItem;
                Object curItem = m_internalData[item];
                if (curItem is SortedList<int, double>)
                {
                    thisItem = item.ToString() + "(set)(count=" + ((SortedList<int, double>)curItem).Count.ToString(CultureInfo.InvariantCulture) + ")";
                }
                else
                {
                    thisItem = item.ToString() + "(scalar)";
                }
                returnValue += thisItem + "\n";
            }
            return returnValue;
        }
    }
}
