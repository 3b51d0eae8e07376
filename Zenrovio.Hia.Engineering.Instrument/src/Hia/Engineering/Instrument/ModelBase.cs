namespace Zenrovio.Hia.Engineering.Instrument
{
    using System;
    using System.Collections.Generic;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Firmware.Interfaces;

    /// <summary>
    /// This class is the a base class for Dynamic Model used to create and store all revisions
    /// </summary>
    public abstract class ModelBase : Zenrovio.Hia.Engineering.Instrument.IModelInitialization,
                                      Zenrovio.Hia.Engineering.Instrument.IModel,
                                      Zenrovio.Hia.Engineering.Instrument.IModelCalculation
    {
        /// <summary>
        /// Model Change event
        /// </summary>
        public event Zenrovio.Hia.Engineering.Instrument.ModelChangedEventHandler ModelChanged;

        /// <summary>
        /// Creates a ModelBase object.
        /// </summary>
        public ModelBase()
        {
            // The cache is created once and is readonly, so callers may hold the reference across
            // model data changes.
            m_ModelCurveCache = new ModelCurveCache();
        }

        /// <summary>
        /// Updates the model when model data has been changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eArgs"></param>
        private void ModelData_ModelChanged(object sender, Zenrovio.Hia.Engineering.Instrument.ModelDataChangedEventArgs eArgs)
        {
            // The model data event does not say which memory changed, so a change is raised for
            // each of memory indexes 0 through 3.
            for (int i = 0; i < 4; ++i)
            {
                // though in the C++ hothouse we pass an enum telling which EEPROM changed
                // here we make the (necessary only until we refactor further?)
                // assumption that using the value of the MemoryTypeID enum will give the correct region.
                // What could the region have been used for anyway?
                OnModelChanged(i);
            }
        }

        /// <summary>
        /// Called after a parameter value change
        /// </summary>
        /// <param name="memoryTypeID">The id of the memory that the parameter resides in</param>
        /// <param name="paramId">The parameter id</param>
        public abstract void ParameterHasChanged(MemoryTypeID memoryTypeID, ParamIdentifier paramId);

        /// <summary>
        /// Called after parameters changed - in batch operations
        /// </summary>
        /// <param name="memoryTypeID">The id of the memory that the parameters reside in</param>
        /// <param name="paramStates">A collection of parameters</param>
        public abstract void ParametersHaveChanged(MemoryTypeID memoryTypeID, ParameterStates paramStates);

        /// <summary>
        /// Fires the Model Changed event
        /// </summary>
        /// <param name="memoryIndexAffected">Index of the memory that was affected by a change to its values.</param>
        protected void OnModelChanged(int memoryIndexAffected)
        {
            // Raising the event with no subscribers is a no-op instead of a
            // NullReferenceException.
            if (null != ModelChanged)
            {
                ModelChanged(this, new Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs(memoryIndexAffected));
            }
        }

        /// <summary>
        /// Returns the perceptual output using the perceptual input
        /// </summary>
        /// <param name="calculationType">Calculation type</param>
        /// <param name="memoryIndex">The index number of the firmware memory that holds the model revision to use (also the model region).</param>
        /// <param name="key">This is the frequency, or '-1' for the PSPL Overall or '-99' for the PSPL Reference level</param>
        /// <param name="input">Input level.
        /// For ModelCalculationType.InputDomainToPSPLOverall, the is full linear input signal level, in dB.
        /// For ModelCalculationType.PreLvlProcessedRealEarLOG, this is the pre-level processed level in dB SPL
        /// For ModelCalculationType.PostLvlProcessedRealEarLOG, this is the post-level processed level in dB SPL
        /// For the other calculation types, this is the 20 mV level, in dB SPL.</param>
        /// <returns></returns>
        public abstract double GetResultValue(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int key, double input);

        /// <summary>
        /// Returns the perceptual output using the perceptual input with frequency specified.
        /// </summary>
        /// <param name="calculationType">Calculation type</param>
        /// <param name="memoryIndex">The index number of the eeprom that holds the model revision to use (also the model region).</param>
        /// <param name="key">This is the frequency, or '-1' for the PSPL Overall or '-99' for the PSPL Reference level.</param>
        /// <param name="frequency">The frequency - used only shen key == -1, to pass the input domain frequency</param>
        /// <param name="input">Input level.
        /// For ModelCalculationType.InputDomainToPSPLOverall, the is full linear input signal level, in dB.
        /// For ModelCalculationType.PreLvlProcessedRealEarLOG, this is the pre-level processed level in dB SPL
        /// For ModelCalculationType.PostLvlProcessedRealEarLOG, this is the post-level processed level in dB SPL
        /// For the other calculation types, this is the 20 mV level, in dB SPL.</param>
        /// <returns></returns>
        public abstract double GetResultValue(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int key, int frequency, double input);

        /// <summary>
        /// Gets a ResultSetResultSet.
        /// </summary>
        /// <param name="calculationType">Calculation type</param>
        /// <param name="memoryIndex">The index number of the eeprom that holds the model revision to use (also the model region).</param>
        /// <param name="frequency">The frequency</param>
        /// <param name="inputLevel">The 20 mV input level in dB SPL</param>
        /// <param name="elements">Returned elements</param>
        public abstract void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int frequency, double inputLevel, ref ModelElement[] elements);

        /// <summary>
        /// Refreshes the results
        /// </summary>
        /// <param name="calculationType">Calculation type</param>
        /// <param name="memoryIndex">The index number of the eeprom that holds the model revision to use (also the model region).</param>
        /// <param name="elements">Refreshed elements</param>
        public abstract void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, ref ModelElements[] elements);

        /// <summary>
        /// Refreshes the results
        /// </summary>
        /// <param name="calculationType">Calculation type</param>
        /// <param name="memoryIndex">The index number of the eeprom that holds the model revision to use (also the model region).</param>
        /// <param name="elements">Refreshed elements</param>
        /// <param name="fakeVCOffset">An offset that is used to adjust for certain fake VC</param>
        public abstract void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, ref ModelElements[] elements, double fakeVCOffset);

        /// <summary>
        /// Calculate the response for one curve.
        /// </summary>
        /// <param name="calculationType">Calculation type</param>
        /// <param name="stimulusMode">Stimulus mode</param>
        /// <param name="memoryIndex">Memory index</param>
        /// <param name="points">Points</param>
        /// <returns>Response</returns>
        public abstract ModelElement[] CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, ModelElement[] points);

        /// <summary>
        /// Calculate the response.
        /// </summary>
        /// <param name="calculationType">Calculation type</param>
        /// <param name="stimulusMode">Stimulus mode</param>
        /// <param name="memoryIndex">Memory index</param>
        /// <param name="points">Points</param>
        /// <returns>Response</returns>
        public abstract ModelElement[][] CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, ModelElement[][] points);

        /// <summary>
        /// Do a single point calculation
        /// </summary>
        /// <param name="calculationType">Calculation type</param>
        /// <param name="memoryIndex">Memory index</param>
        /// <param name="point">Point</param>
        /// <returns></returns>
        public abstract ModelElement CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, ModelElement point);

        /// <summary>
        /// Do a single point calculation
        /// </summary>
        /// <param name="calculationType">Calculation type</param>
        /// <param name="memoryIndex">Memory index</param>
        /// <param name="channelIndex">Channel index.</param>
        public abstract ModelElement CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, int channelIndex);

        /// <summary>
        /// CalculateResponses.  Does a batch calculation the response.
        /// </summary>
        /// <param name="calculationType">Calculation type</param>
        /// <param name="stimulusMode">Stimulus mode</param>
        /// <param name="memoryIndex">Memory index</param>
        /// <param name="inputCurves">Input curves</param>
        /// <returns>Output curves</returns>
        public abstract System.Collections.Generic.SortedList<int, double>[] CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, System.Collections.Generic.SortedList<int, double>[] inputCurves);

        /// <summary>
        /// Calculate the response for one curve.
        /// </summary>
        /// <param name="calculationType">Calculation type</param>
        /// <param name="stimulusMode">Stimulus mode</param>
        /// <param name="memoryIndex">Memory index</param>
        /// <param name="inputCurve">Input curve</param>
        /// <returns>Output curves</returns>
        public abstract System.Collections.Generic.SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, System.Collections.Generic.SortedList<int, double> inputCurve);

        /// <summary>
        /// Calculate the response for one curve.
        /// This function includes an overallInputLevel paramater.  This is used to calculate the response of the
        /// RED-IOT output curve where we need to take into consideration that the generalRdB25dBNRLcorrectionForIOT10dB
        /// parameters is overall input level dependant.  This behavior is peculiar to MTS Sidewinder and Popsicle
        /// hearing instrument.
        /// </summary>
        /// <param name="calculationType">Calculation type</param>
        /// <param name="stimulusMode">Stimulus mode</param>
        /// <param name="memoryIndex">Memory index</param>
        /// <param name="inputCurve">Input curve</param>
        /// <param name="overallInputLevel">Overall input level</param>
        /// <param name="cacheResult">Determines whether the set of curves is cache</param>
        /// <returns>Output curves</returns>
        public abstract System.Collections.Generic.SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, System.Collections.Generic.SortedList<int, double> inputCurve, int overallInputLevel, bool cacheResult = true);

        /// <summary>
        /// Multichannel CalculateResponses with 2 possible data outputs
        /// </summary>
        /// <param name="calculationType">Calculation type</param>
        /// <param name="stimulusMode">Stimulus mode</param>
        /// <param name="memoryIndex">Memory index</param>
        /// <param name="inputCurves1">Input curves 1</param>
        /// <param name="inputCurves2">Input curves 2</param>
        /// <param name="outputCurves1">Output curves 1</param>
        /// <param name="outputCurves2">Output curves 2</param>
        public abstract void CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, double[] inputCurves1, double[] inputCurves2, out ModelElement[] outputCurves1, out ModelElement[] outputCurves2);

        /// <summary>
        /// Sets the model data.
        /// </summary>
        /// <param name="modelData">Model data</param>
        public virtual void SetModelData(Zenrovio.Hia.Engineering.Instrument.ModelData modelData)
        {
            // The handler is detached from the old model data first, so the replaced instance no
            // longer raises events on this model.
            if (null != m_ModelData)
            {
                m_ModelData.ModelChanged -= new ModelDataChangedEventHandler(ModelData_ModelChanged);
            }

            m_ModelData = modelData;

            // A null modelData throws here, after the old subscription has already been removed
            // and the field set to null.
            m_ModelData.ModelChanged += new ModelDataChangedEventHandler(ModelData_ModelChanged);
        }

        /// <summary>
        /// Sets the firmware data.
        /// </summary>
        /// <param name="firmwareDefinition">Firmware definition</param>
        public virtual void SetFirmwareData(Zenrovio.Hia.Engineering.Firmware.Interfaces.IFirmwareData firmwareDefinition)
        {
            m_FirmwareDefinition = firmwareDefinition;
        }

        /// <summary>
        /// Sets the engineering instrument.
        /// </summary>
        /// <param name="engineeringInstrument">Engineering instrument</param>
        public virtual void SetEngineeringInstrument(EngineeringInstrument engineeringInstrument)
        {
            m_engineeringInstrument = engineeringInstrument;
        }

        /// <summary>
        /// Gets the engineering instrument
        /// </summary>
        public EngineeringInstrument GetEngineeringInstrument()
        {
            return m_engineeringInstrument;
        }

        /// <summary>
        /// Dumps the model state object, which is a set of
        /// property values exposed on the model derivatives.
        /// </summary>
        /// <returns>ModelState object, or null if not supported</returns>
        public virtual Zenrovio.Hia.Engineering.Instrument.ModelState[] DumpModelState(params int[] memories)
        {
            // Null means the derived model does not support state dumps; callers must check for
            // it.
            return null;
        }

        /// <summary>
        /// Gets the invocation list.
        ///  </summary>
        public Delegate[] GetInvocationList()
        {
            // An empty array is returned when no handlers are subscribed, so callers never receive
            // null.
            return ModelChanged == null ?
                new Delegate[] { } :
                ModelChanged.GetInvocationList();
        }

        /// <summary>
        /// Gets the Model Curve Cache.
        /// </summary>
        public ModelCurveCache ModelCurveCache
        {
            get
            {
                return m_ModelCurveCache;
            }
        }

        /// <summary>
        /// Gets the model data.
        /// </summary>
        public ModelData ModelData
        {
            get
            {
                return m_ModelData;
            }
        }

        /// <summary>
        /// Gets the firmware definition.
        /// </summary>
        public FirmwareDefinition FirmwareDefinition
        {
            get
            {
                // Only the concrete FirmwareDefinition type is returned; other IFirmwareData
                // implementations throw, and FirmwareData must be used for them.
                if (m_FirmwareDefinition is FirmwareDefinition)
                {
                    return ((FirmwareDefinition)(m_FirmwareDefinition));
                }
                else
                {
                    throw new EngineeringException("ModelBase.FirmwareDefinition: This property used with old objects.");
                }
            }
        }

        /// <summary>
        /// Gets the firmware definition.
        /// </summary>
        public IFirmwareData FirmwareData
        {
            get
            {
                return m_FirmwareDefinition;
            }
        }

        /// <summary>
        /// Fields are protected so derived models can work with the cache, data and firmware
        /// directly.
        /// </summary>
        protected readonly Zenrovio.Hia.Engineering.Instrument.ModelCurveCache m_ModelCurveCache;
        protected Zenrovio.Hia.Engineering.Instrument.ModelData m_ModelData;

        protected Zenrovio.Hia.Engineering.Firmware.Interfaces.IFirmwareData m_FirmwareDefinition;
        protected EngineeringInstrument m_engineeringInstrument;
    }
}
