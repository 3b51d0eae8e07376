using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    /// <summary>
    /// Defines the IN and OUT types for all models
    /// </summary>
    public sealed class SealedModelBlockCollection<TIn, TParams, TOut> : ModelBlockCollection
    {
        /// <summary>
        /// The blocks are copied in the order given, and Execute runs them in that order, so the
        /// output type of each block must match the input of the next.
        /// </summary>
        internal SealedModelBlockCollection(IEnumerable<ModelBlock> modelBlocks)
        {
            foreach (var m in modelBlocks)
            {
                _modelBlocks.Add(m);
            }
        }


        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <param name="data">The data.</param>
        public TOut Execute(TIn data, TParams parameters)
        {
            // Data is passed as object because each block may change its type; only the final cast
            // checks that the chain ends in TOut, and it throws InvalidCastException if it does
            // not.
            object next = data;
            foreach (var block in _modelBlocks)
            {
                next = block.Execute(next, parameters);
            }
            // With no blocks the input itself is returned, so this cast only succeeds when TIn
            // converts to TOut.
            return (TOut)next;
        }

        /// <summary>
        /// Execute only part of the ModelBlock collection.
        /// </summary>
        /// <typeparam name="TIn2">Type of the input data</typeparam>
        /// <typeparam name="TOut2">Type of the output</typeparam>
        /// <param name="data">Dataspace</param>
        /// <param name="parameters">Parameters</param>
        /// <param name="startBlock">Name of the block to start</param>
        /// <param name="endBlock">Name of the block to end</param>
        /// <returns>Value</returns>
        public TOut2 ExecutePart<TIn2, TOut2>(TIn2 data, TParams parameters, string startBlock, string endBlock)
        {
            // Blocks before startBlock are skipped; once it is found, every following block runs
            // until endBlock has executed.
            object next = data;
            bool start = false;
            foreach (var block in _modelBlocks)
            {
                // Once start is set it stays true, so a later block sharing the start name does
                // not restart anything.
                bool isStart = start || block.Name == startBlock;
                start = isStart;
                if (isStart)
                {
                    next = block.Execute(next, parameters);
                    // endBlock is only checked after the start is reached: an endBlock placed
                    // before startBlock is ignored and execution runs to the last block. If
                    // startBlock is never found no block runs and the input is cast straight to
                    // TOut2.
                    if (block.Name == endBlock)
                    {
                        break;
                    }
                }
            }
            return (TOut2)next;
        }

        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();
            // Produces, for example, "{3} [A -> B -> C]"; with no blocks only "{0} [" is written,
            // without a closing bracket.
            builder.Append(string.Format(CultureInfo.InvariantCulture, "{{{0}}} [", _modelBlocks.Count));
            for (int i = 0; i < _modelBlocks.Count; i++)
            {
                builder.Append(i < _modelBlocks.Count - 1 ? _modelBlocks[i] + " -> " : _modelBlocks[i] + "]");
            }
            return builder.ToString();
        }

    }

	/// <summary>
	/// Abstract class for Model parameters
	/// </summary>
	public abstract class ModelParametersBase
	{
		#region Member Fields
		/// <summary>
		/// The default memory
		/// </summary>
		public const MemoryTypeID DefaultMemory = MemoryTypeID.CurrProgFullMap;

		/// <summary>
		/// The list of memory which are ordered by increasing precedence
		/// </summary>
		private static IList<MemoryTypeID> _memoryTypes;
		#endregion



        /// <summary>
        /// Updates the model parameter setting when a setting changing event arises
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SettingChanging_EventArgs"/> instance containing the event data.</param>
        protected virtual void param_SettingChangingEvent(object sender, SettingChanging_EventArgs e)
        {
			// The boxed NewValue is unboxed straight to float, so it must already be a boxed
			// float; a boxed double or int throws InvalidCastException.
			var newV = (float)e.NewValue;
	        // Both lookups throw KeyNotFoundException unless the parameter and memory were
	        // registered through CreateParameterSetting or RegisterForSettingChanges.
	        if (_paramTransforms[e.ParamIdentifier][e.MemoryTypeID] != null)
	        {
				newV = _paramTransforms[e.ParamIdentifier][e.MemoryTypeID](newV);
	        }
			// The stored value is the transformed one, so the dictionaries always hold values
			// after any transform, as the initial load does too.
			_paramValues[e.ParamIdentifier][e.MemoryTypeID][e.ChannelIndex] = newV;
        }

        /// <summary>
        /// Updates the model parameter setting when a setting change event arises
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SettingChanged_EventArgs"/> instance containing the event data.</param>
        protected virtual void param_settingChangedEvent(object sender, SettingChanged_EventArgs e)
        {
	        
			// The same unboxing and lookup rules apply here as for the changing event.
			var newV = (float)e.NewValue;
	        if (_paramTransforms[e.ParamIdentifier][e.MemoryTypeID] != null)
	        {
				newV = _paramTransforms[e.ParamIdentifier][e.MemoryTypeID](newV);
	        }
			_paramValues[e.ParamIdentifier][e.MemoryTypeID][e.ChannelIndex] = newV;
        }

		#region Member Properties
		/// <summary>
		/// The current memory
		/// </summary>
		protected MemoryTypeID _currentMemory = DefaultMemory;

		/// <summary>
		/// Gets or sets the current memory.
		/// </summary>
		/// <value>The memory.</value>
		public int CurrentMemory
		{
			// Returns -1 when the current memory is not in the ordered list.
			get { return MemoryTypes.IndexOf(_currentMemory); }
			// An index outside 0 to 5 throws ArgumentOutOfRangeException from the list.
			set { _currentMemory = GetMemory(value); }
		}

		/// <summary>
		/// Gets or sets the requested frequencies.
		/// </summary>
		/// <value>The frequencies.</value>
		public int[] RequestedFrequencies { get; set; }

		/// <summary>
		/// The all the param values
		/// </summary>
		protected readonly Dictionary<
			ParamIdentifier,
			Dictionary<MemoryTypeID, IStimulus>
			> _paramValues = new Dictionary<ParamIdentifier, Dictionary<MemoryTypeID, IStimulus>>();

		/// <summary>
		/// The transforms of all the param values
		/// </summary>
		protected readonly Dictionary<
			ParamIdentifier,
			Dictionary<MemoryTypeID, Func<float, float>>
			> _paramTransforms = new Dictionary<ParamIdentifier, Dictionary<MemoryTypeID, Func<float, float>>>();

		/// <summary>
		///   Get the memory for the passed in memory index.
		/// </summary>
		/// <param name="memoryIndex"> Memory Index from Action Behavior. </param>
		/// <returns> </returns>
		protected static MemoryTypeID GetMemory(int memoryIndex)
		{
			return MemoryTypes[memoryIndex];
		}

		/// <summary>
		/// Access the Memory Types.
		/// </summary>
		/// <value>The memory types.</value>
		private static IList<MemoryTypeID> MemoryTypes
		{
			get
			{
				// The list is built lazily without locking; two threads may each build one, but
				// the contents are equal so either result is usable.
				if (_memoryTypes == null)
				{
					_memoryTypes = CreateMemoryList();
				}

				return _memoryTypes;
			}
		}
		#endregion

		#region Create Functions
		/// <summary>
		/// Creates list of memories for that parameter in ordered by increasing precendece
		/// </summary>
		/// <returns> The list of memory</returns>
		private static IList<MemoryTypeID> CreateMemoryList()
	    {
		    // The order is the precedence order, lowest first, and CurrentMemory exposes positions
		    // in this list, so reordering it changes what every stored memory index means.
		    var memories = new List<MemoryTypeID>
		    {
			    MemoryTypeID.CurrProgFullMap,
			    MemoryTypeID.CurrProgUserMap1,
			    MemoryTypeID.CurrProgUserMap2,
			    MemoryTypeID.CurrProgUserMap3,
			    MemoryTypeID.CurrUserFullMap,
			    MemoryTypeID.CurrUserUserMap,
		    };
			return memories;
	    }



		protected void CreateParameterSetting<T>(IParameterValues paramValues, ParamIdentifier paramIdentifier, MemoryTypeIDSet memories, float[] defaultValues = null, Func<float, float> transform = null, bool shouldExist = true) where T : IStimulus, new()
        {
            // With shouldExist set, every element of every memory is checked before anything is
            // stored, so a missing parameter leaves the dictionaries unchanged.
            if (shouldExist)
            {
                var t = new T();
                foreach (var memory in memories)
                {
                    for (int i = 0; i < t.Length; i++)
                    {
                        if (!paramValues.FirmwareData.ParamExists(memory, paramIdentifier, i))
                        {
                            throw new EngineeringException(string.Format(CultureInfo.InvariantCulture, "Parameter {0}:{1} not found in memory block {2}", paramIdentifier.ToString(), i, memory));
                        }
                    }
                }
            }
            
            Dictionary<MemoryTypeID, IStimulus> pvs;
            // A parameter already registered is left entirely as it was: later calls with other
            // memories, defaults or transforms have no effect.
            if (!_paramValues.TryGetValue(paramIdentifier, out pvs))
            {
                pvs = new Dictionary<MemoryTypeID, IStimulus>();
                _paramValues.Add(paramIdentifier, pvs);
				var paramTransforms = new Dictionary<MemoryTypeID, Func<float, float>>();
				_paramTransforms.Add(paramIdentifier, paramTransforms);

				foreach (var memory in memories)
                {
                    IStimulus ab;
                    if (!pvs.TryGetValue(memory, out ab))
                    {
                        ab = new T();
                        pvs.Add(memory, ab);
						paramTransforms.Add(memory, transform);
                    }

                    for (int i = 0; i < ab.Length; i++)
                    {
		                // Defaults win over firmware values; without defaults a missing firmware
		                // parameter reads as 0. The transform is applied to these initial
		                // values as to later updates, and defaultValues must hold at least
		                // Length entries.
		                var value = defaultValues == null
							? paramValues.FirmwareData.ParamExists(memory, paramIdentifier, i) 
								? (float)paramValues.GetParamValue(memory, paramIdentifier, i)
								: 0.0f
							: defaultValues[i];
		                _paramValues[paramIdentifier][memory][i] = transform != null ? transform(value) : value;
                    }
                }
            }
        }


        /// <summary>
        /// Same as CreateParameterSetting, but also subscribes each existing firmware element so
        /// later changes are copied in through param_settingChangedEvent.
        /// </summary>
        protected void RegisterForSettingChanges<T>(IParameterValues paramValues, ParamIdentifier paramIdentifier, MemoryTypeIDSet memories, float[] defaultValues = null, Func<float, float> transform = null, bool shouldExist = true) where T : IStimulus, new()
        {
            if (shouldExist)
            {
                var t = new T();
                foreach (var memory in memories)
                {
                    for (int i = 0; i < t.Length; i++)
                    {
                        if (!paramValues.FirmwareData.ParamExists(memory, paramIdentifier, i))
                        {
                            throw new EngineeringException(string.Format(CultureInfo.InvariantCulture, "Parameter {0}:{1} not found in memory block {2}", paramIdentifier.ToString(), i, memory));
                        }
                    }
                }
            }

            Dictionary<MemoryTypeID, IStimulus> pvs;
            // Subscriptions are made only on the first registration of a parameter, so a repeated
            // call never subscribes twice.
            if (!_paramValues.TryGetValue(paramIdentifier, out pvs))
            {
                pvs = new Dictionary<MemoryTypeID, IStimulus>();
                _paramValues.Add(paramIdentifier, pvs);
				var paramTransforms = new Dictionary<MemoryTypeID, Func<float, float>>();
				_paramTransforms.Add(paramIdentifier, paramTransforms);

                foreach (var memory in memories)
                {
                    IStimulus ab;
                    if (!pvs.TryGetValue(memory, out ab))
                    {
                        ab = new T();
                        pvs.Add(memory, ab);
						paramTransforms.Add(memory, transform);
                    }

                    for (int i = 0; i < ab.Length; i++)
                    {
                        var exists = paramValues.FirmwareData.ParamExists(memory, paramIdentifier, i);
                        // This check repeats the one above, which has already thrown for any
                        // missing element when shouldExist is set.
                        if (shouldExist && exists != true)
                        {
                            throw new EngineeringException(string.Format(CultureInfo.InvariantCulture, "Parameter {0}:{1} not found in memory block {2}", paramIdentifier.ToString(), i, memory));
                        }
                        var value = defaultValues == null
                            ? paramValues.FirmwareData.ParamExists(memory, paramIdentifier, i)
                                ? (float)paramValues.GetParamValue(memory, paramIdentifier, i)
                                : 0.0f
                            : defaultValues[i];
                        _paramValues[paramIdentifier][memory][i] = transform != null ? transform(value) : value;

                        // Elements absent from firmware keep their default or 0 and never receive
                        // updates.
                        if (exists)
                        {
                            paramValues.SubscribeToValueChanged(memory, paramIdentifier, i, param_settingChangedEvent);
                        }
                    }
                }
            }
        }
		#endregion

		protected T Get<T>(ParamIdentifier paramIdentifier, MemoryTypeID memoryTypeId) where T : IStimulus
		{
			// Throws KeyNotFoundException for an unregistered parameter or memory, and
			// InvalidCastException if T is not the stored stimulus type.
			return (T)_paramValues[paramIdentifier][memoryTypeId];
		}

		protected void Set<T>(ParamIdentifier paramIdentifier, MemoryTypeID memoryTypeId, T value) where T : IStimulus
		{
			// The stimulus object is replaced; the change events then write into the new object's
			// elements.
			_paramValues[paramIdentifier][memoryTypeId] = value;
		}
	}
}
