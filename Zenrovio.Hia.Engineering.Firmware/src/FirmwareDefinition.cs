using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Text;
using log4net;
using log4net.Config;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using MemoryBlockMap = Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockMap;
using MemoryTypeID = Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID;
using MemoryTypeIDStrings = Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeIDStrings;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Contains all of the parameters, memory, quantization and translation equations 
    /// that are used and performed in order to create, use and then modify 
    /// an EngineeringFirmware DSP image.
    /// </summary>
    public partial class FirmwareDefinition : IParameterSpecifications, IParameterValues, IFirmwareData, IFirmwareSpecification
    {
        /// <summary>
        /// Returned by DefinitionType so callers can tell this kind of definition apart from other
        /// implementations of the same interfaces.
        /// </summary>
        private const string _type = "FirmwareDefinition";

        /// <summary>
        /// Engineering Firmware logger object.
        /// </summary>
        protected static readonly ILog m_log = LogManager.GetLogger(typeof(FirmwareDefinition));

        #region Member Functions
        
        #region Public Members
        
        /// <summary>
        /// Clears the definition modified flags for this FirmwareDefinition object which are on 
        /// the Definition object itself, the MemoryBlockCollection and all the definitions in the
        /// MemoryBlockCollection, the ParamSetCollection and all the definitions in the 
        /// ParamSetCollection, and the PlatformMap and all the elements in the PlatformMap.
        /// </summary>
        public void ClearDefinitionModifiedFlags()
        {                        
            // Clearing the local flag alone is not enough, because DefinitionModified also reads
            // the flags of the three child collections. Each child must be cleared as well, or the
            // property would still report true.
            DefinitionModified = false;

            // Each collection may still be unassigned before loading finishes, so each one is
            // checked for null on its own.
            if (MemoryBlocks != null) MemoryBlocks.ClearDefinitionModifiedFlags();
            if (ParamSets != null) ParamSets.ClearDefinitionModifiedFlags();
            if (PlatformMap != null) PlatformMap.ClearDefinitionModifiedFlags();
        }

        /// <summary>
        /// The list of the MemoryTypeIDs that are identified by name to have their CheckSum values 
        /// calculated.
        /// </summary>
        /// <returns>An integer array of critical memory block identifier enumerations.</returns>
        public int[] GetCriticalMemoryBlockIds()
        {
            // When no critical blocks are configured, the result is null rather than an empty
            // array, so callers must check for null.
            int[] criticalIds = null;
            if (m_CriticalMemoryBlocks.Count > 0)
            {
                criticalIds = new int[m_CriticalMemoryBlocks.Count];

                for (int i = 0; i < m_CriticalMemoryBlocks.Count; i++)
                {
                    string name = ((System.Collections.Generic.List<string>)m_CriticalMemoryBlocks)[i];
                    // Each stored name must be a key in MemoryTypeIDStrings. The lookup result is
                    // cast straight to int, so an unknown name fails here instead of being
                    // skipped.
                    criticalIds[i] = (int)MemoryTypeIDStrings.Instance.StringToEnumMap[name];
                }
            }

            return criticalIds;
        }

        /// <summary>
        /// The list of the MemoryTypeIDs that are identified by name to have their CheckSum values 
        /// calculated.
        /// </summary>
        /// <returns>An array of enumerated values for the critical memory blocks defined in the Firmware Definition.</returns>
        public MemoryTypeID[] GetCriticalMemoryBlocks()
        {
            // This also returns null rather than an empty array when there are no critical blocks.
            MemoryTypeID[] criticalMemTypes = null;

            if (m_CriticalMemoryBlocks.Count > 0)
            {
                criticalMemTypes = new MemoryTypeID[m_CriticalMemoryBlocks.Count];
                m_CriticalMemoryBlocks.CopyTo(criticalMemTypes, 0);
            }
            
            return criticalMemTypes;
        }

        /// <summary>
        /// The list of the MemoryTypeIDs that are identified by name to have their CheckSum values calculated
        /// </summary>
        /// <returns></returns>
        public string[] GetCriticalMemoryBlockNames()
        {
            // The array is built on the first call and the same instance is returned from then on.
            // Later changes to m_CriticalMemoryBlocks do not show up in it.
            if (m_criticalMemoryBlockNames == null)
            {
                m_criticalMemoryBlockNames = new string[m_CriticalMemoryBlocks.Count];
                m_CriticalMemoryBlocks.CopyTo( m_criticalMemoryBlockNames, 0 );
            }

            return m_criticalMemoryBlockNames;
        }

        /// <summary>
        /// Returns the value residing in the specified parameter's Default field 
        /// within the FirmwareDefintion.
        /// </summary>
        /// <param name="paramSetType">One of the defined ParamSetTypes</param>
        /// <param name="paramId">One of the defined ParamIdentifiers</param>
        /// <param name="channel">The desired channel.  Some parameters only have one 
        /// channel, in which case there is only one valid channelArray index, which is 0</param>
        /// <returns>The Default value for the Parameter in the specified channel.</returns>     
        public double GetDefaultValue( ParamSetType paramSetType, ParamIdentifier paramId, Int32 channel )
        {
            // The enum-based overloads only turn their arguments into names. All lookups and
            // checks happen in the string overloads.
            string paramSetTypeStr = (string) ParamSetTypeStrings.Instance.EnumToStringMap[ paramSetType ];
            string paramIdStr = ParamDefinition.GetParameterTypeName( paramId );

            return GetDefaultValue( paramSetTypeStr, paramIdStr, channel );
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <param name="paramSetType">Type of the param set.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        public double GetDefaultValue( string paramSetType, string paramId, Int32 channel )
        {
            double defaultValue = 0;

            // Throws NullReferenceException when any core collection or the translator is
            // unassigned, so every lookup below may assume they exist.
            ValidateMembers();

            ParameterCollection paramCollection = ParamSets.Find( paramSetType );
            if ( paramCollection == null )
            {
                // The throw helpers always throw, so the code after them only runs when the lookup
                // succeeded.
                ThrowParameterCollectionNullException( "GetDefaultValue", paramSetType.ToString() );
            }

            // Any missing parameter or channel is left to ParameterCollection.GetDefault to
            // handle. Unlike the Min and Max lookups, there is no explicit null check here.
            paramCollection.GetDefault( paramId, channel, out defaultValue );

            return defaultValue;
        }

        /// <summary>
        /// Returns the value residing in the specified parameter's Min field 
        /// within the FirmwareDefintion.
        /// </summary>
        /// <param name="paramSetType">One of the defined ParamSetTypeIDs</param>
        /// <param name="paramId">One of the defined ParamIdentifiers</param>
        /// <param name="channel">The desired channel.  Some parameters only have one 
        /// channel, in which case there is only one valid channelArray index, which is 0</param>
        /// <returns>The Min value for the Parameter in the specified channel.</returns>
        public double GetMinValue( ParamSetType paramSetType, ParamIdentifier paramId, Int32 channel )
        {
            string paramSetTypeStr = (string) ParamSetTypeStrings.Instance.EnumToStringMap[ paramSetType ];
            string paramIdStr = ParamDefinition.GetParameterTypeName( paramId );

            return GetParameterMinValue( paramSetTypeStr, paramIdStr, channel );
        }

        /// <summary>
        /// Gets the min value.
        /// </summary>
        /// <param name="paramSetType">Type of the param set.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        public double GetParameterMinValue( string paramSetType, string paramId, Int32 channel )
        {
            double minValue = 0;

            ValidateMembers();

            ParameterCollection paramCollection = ParamSets.Find( paramSetType );
            if ( paramCollection == null )
            {
                ThrowParameterCollectionNullException( "GetMinValue", paramSetType.ToString() );
            }

            // Channel is an index into the parameter's channels. Single-channel parameters only
            // accept 0.
            ParamDefinition paramDef = paramCollection.Find( paramId, channel );
            if ( paramDef == null )
            {
                ThrowParamDefinitionNullException( "GetMinValue", paramId.ToString(), channel );
            }

            minValue = paramDef.MinValue;

            return minValue;
        }

        /// <summary>
        /// Returns the value residing in the specified parameter's Min field 
        /// within the FirmwareDefintion.
        /// </summary>
        /// <param name="memType">One of the defined memoryType IDs</param>
        /// <param name="paramId">One of the defined ParamIdentifiers</param>
        /// <param name="channel">The desired channel.  Some parameters only have one 
        /// channel, in which case there is only one valid channelArray index, which is 0</param>
        /// <returns>The Min value for the Parameter in the specified channel.</returns>
        public double GetMinValue( MemoryTypeID memType, ParamIdentifier paramId, Int32 channel )
        {
            string memTypeStr = MemoryBlockDefinition.GetMemoryTypeName( memType );
            string paramIdStr = ParamDefinition.GetParameterTypeName( paramId );

            return GetMinValue( memTypeStr, paramIdStr, channel );
        }

        /// <summary>
        /// Gets the min value.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        public double GetMinValue( string memType, string paramId, Int32 channel )
        {
            // Unlike GetParameterMinValue, a missing parameter or channel here returns 0 instead
            // of throwing. Only a missing map throws.
            double minValue = 0;

            ValidateMembers();

            // This resolves through the PlatformMap by memory name rather than by parameter set
            // name, so the result depends on which parameter set the map points at.
            ParamMap paramMap = PlatformMap.Find( memType );
            if ( paramMap != null )
            {
                ParamDefinition paramDef = paramMap.ParameterSet.Find( paramId, channel );
                if ( paramDef != null )
                {
                    minValue = paramDef.MinValue;
                }
            }
            else
            {
                throw new EngineeringException( "FirmwareDefinition.GetMinValue: No Map associated with specified memory block." );
            }

            return minValue;
        }

        /// <summary>
        /// Returns the value residing in the specified parameter's Max field 
        /// within the FirmwareDefintion.
        /// </summary>
        /// <param name="paramSetType">One of the defined memoryType IDs</param>
        /// <param name="paramId">One of the defined ParamIdentifiers</param>
        /// <param name="channel">The desired channel.  Some parameters only have one 
        /// channel, in which case there is only one valid channelArray index, which is 0</param>
        /// <returns>The Max value for the Parameter in the specified channel.</returns>
        public double GetMaxValue( ParamSetType paramSetType, ParamIdentifier paramId, Int32 channel )
        {
            string paramSetTypeStr = (string) ParamSetTypeStrings.Instance.EnumToStringMap[ paramSetType ];
            string paramIdStr = ParamDefinition.GetParameterTypeName( paramId );

            return GetParameterMaxValue( paramSetTypeStr, paramIdStr, channel );
        }

        /// <summary>
        /// Gets the max value.
        /// </summary>
        /// <param name="paramSetType">Type of the param set.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        public double GetParameterMaxValue( string paramSetType, string paramId, Int32 channel )
        {
            double maxValue = 0;

            ValidateMembers();

            ParameterCollection paramCollection = ParamSets.Find( paramSetType );
            if ( paramCollection == null )
            {
                ThrowParameterCollectionNullException( "GetMaxValue", paramSetType.ToString() );
            }

            ParamDefinition paramDef = paramCollection.Find( paramId, channel );
            if ( paramDef == null )
            {
                ThrowParamDefinitionNullException( "GetMaxValue", paramId.ToString(), channel );
            }

            maxValue = paramDef.MaxValue;

            return maxValue;
        }
        
        /// <summary>
        /// Returns the value residing in the specified parameter's Max field 
        /// within the FirmwareDefintion.
        /// </summary>
        /// <param name="memType">One of the defined MemoryTypeID values</param>
        /// <param name="paramId">One of the defined ParamIdentifiers</param>
        /// <param name="channel">The desired channel.  Some parameters only have one 
        /// channel, in which case there is only one valid channelArray index, which is 0</param>
        /// <returns>The Max value for the Parameter in the specified channel.</returns>
        public double GetMaxValue( MemoryTypeID memType, ParamIdentifier paramId, Int32 channel )
        {
            string memTypeStr = MemoryBlockDefinition.GetMemoryTypeName( memType );
            string paramIdStr = ParamDefinition.GetParameterTypeName( paramId );

            return GetMaxValue( memTypeStr, paramIdStr, channel );
        }

        /// <summary>
        /// Gets the max value.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        public double GetMaxValue( string memType, string paramId, Int32 channel )
        {
            double maxValue = 0;

            ValidateMembers();

            ParamMap paramMap = PlatformMap.Find( memType );
            if ( paramMap != null )
            {
                // This delegates to the parameter-set lookup through the map's ParamSetName, so a
                // missing parameter throws here. That differs from GetMinValue(string, string,
                // int), which returns 0.
                maxValue = GetParameterMaxValue( paramMap.ParamSetName, paramId, channel );
            }
            else
            {
                ThrowParamMapNullException( "GetMaxValue", memType );
            }
            return maxValue;
        }


        /// <summary>
        /// Gets the memory data.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="memAddress">The mem address.</param>
        /// <returns></returns>
        public ulong GetMemData( MemoryTypeID memType, uint memAddress )
        {
            string memTypeStr = MemoryBlockDefinition.GetMemoryTypeName( memType );

            return GetMemData( memTypeStr, memAddress );
        }

        /// <summary>
        /// Gets the memory data.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="memAddress">The mem address.</param>
        /// <returns></returns>
        public ulong GetMemData( string memType, uint memAddress )
        {
            ValidateMembers();

            MemoryBlockDefinition memDef = MemoryBlocks.Find( memType );
            if ( memDef == null )
            {
                ThrowMemoryBlockDefinitionNullException( "GetMemData", memType.ToString() );
            }

            // The address is passed to the block unchanged, and any range check on it belongs to
            // MemoryBlockDefinition.Data.
            return memDef.Data( memAddress );
        }

        /// <summary>
        /// Returns an array of MemoryBlockDefinition names that correspond to 
        /// parameter memory in the instrument.  This does not include SignalProccessing, 
        /// Emulation or NVM parameterization memory blocks.
        /// </summary>
        /// <returns>An array of MemoryBlockDefinition names that correspond to 
        /// parameter memory in the instrument.</returns>
        public MemoryTypeID[] GetParameterMemoryBlocks()
        {
            List<MemoryTypeID> blockTypes = new List<MemoryTypeID>();
            foreach ( ParamMap paramMap in PlatformMap )
            {
                // Only maps whose memory type has a numeric value above 300 are returned. Changing
                // the MemoryTypeID numbering changes what this method includes.
                if ( ( (int) paramMap.MemoryType ) > 300 )
                {
                    blockTypes.Add( paramMap.MemoryType );
                }
            }

            MemoryTypeID[] memoryTypes = new MemoryTypeID[ blockTypes.Count ];
            blockTypes.CopyTo( memoryTypes, 0 );

            return memoryTypes;
        }

        /// <summary>
        /// Gets the parameter memory block ids.
        /// </summary>
        /// <returns></returns>
        public int[] GetParameterMemoryBlockIds()
        {
            List<int> blockIds = new List<int>();
            foreach ( ParamMap paramMap in PlatformMap )
            {
                // This uses the same numeric cut-off as GetParameterMemoryBlocks. The two methods
                // must stay in step so that the ids and the enum list describe the same blocks.
                if ( ( (int) paramMap.MemoryType ) > 300 )
                {
                    blockIds.Add( (int) paramMap.MemoryType );
                }
            }

            int[] memoryBlockIds = new int[ blockIds.Count ];
            blockIds.CopyTo( memoryBlockIds, 0 );

            return memoryBlockIds;
        }

        /// <summary>
        /// Retrieves a ParamDefinition, given a memtype, param id, and channel.
        /// </summary>
        /// <param name="memType">The memory type.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        public IParamDefinition GetParamDefinition(MemoryTypeID memType, ParamIdentifier paramId, Int32 channel)
        {
            return GetParameterDefinition(memType, paramId, channel);
        }

        /// <summary>
        /// Retrieves a ParamDefinition, given a memtype, param id, and channel.
        /// </summary>
        /// <param name="paramSetType">The param set type.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        public IParamDefinition GetParamDefinition(ParamSetType paramSetType, ParamIdentifier paramId, Int32 channel)
        {
            // There is no null check here. An unknown parameter set type makes the chained Find
            // throw NullReferenceException instead of returning null.
            return this.ParamSets.Find(paramSetType).Find(paramId, channel);
        }
        
        /// <summary>
        /// Retrieves a ParamDefinition, given a memtype, param id, and channel.
        /// </summary>
        /// <param name="memType">The memory type.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        public ParamDefinition GetParameterDefinition( MemoryTypeID memType, ParamIdentifier paramId, Int32 channel )
        {
            string memTypeStr = MemoryBlockDefinition.GetMemoryTypeName( memType );
            string paramIdStr = ParamDefinition.GetParameterTypeName( paramId );

            return GetParameterDefinition( memTypeStr, paramIdStr, channel );
        }

        /// <summary>
        /// Gets the parameter definition.
        /// </summary>
        /// <param name="memoryName">Name of the memory.</param>
        /// <param name="paramName">Name of the param.</param>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        public ParamDefinition GetParameterDefinition( string memoryName, string paramName, int channel )
        {
            // This returns null when the memory name has no map or its parameter set is missing,
            // so callers must handle null.
            ParameterCollection paramCollection = this.GetParameterDefinitionCollection( memoryName );
            if(paramCollection == null)
            {
                return null; 
            }
            return paramCollection.Find( paramName, channel );
        }

        /// <summary>
        /// Retrieves a collection of ParamDef's.
        /// </summary>
        /// <param name="memType">The memory type.</param>
        /// <returns></returns>
        public virtual ParameterCollection GetParameterDefinitionCollection(MemoryTypeID memType)
        {
            string memTypeStr = MemoryBlockDefinition.GetMemoryTypeName(memType);
            
            return GetParameterDefinitionCollection(memTypeStr);
        }
        
        /// <summary>
        /// Gets the parameter definition collection.
        /// </summary>
        /// <param name="memoryName">Name of the memory.</param>
        /// <returns></returns>
        public virtual ParameterCollection GetParameterDefinitionCollection( string memoryName )
        {
            ParameterCollection parameterCollection = null;

            // The route is memory name, then ParamMap, then the ParamSetType of that map, then the
            // ParameterCollection. A block without a map has no parameters.
            ParamMap paramMap = PlatformMap.Find( memoryName );
            if ( paramMap != null )
            {
                parameterCollection = ParamSets.Find( paramMap.ParamSetType );
            }

            return parameterCollection;
        }


        /// <summary>
        /// Gets the parameter collection.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <returns></returns>
        public IParameterCollection GetParameterCollection( MemoryTypeID memType )
        {
            return GetParameterDefinitionCollection( memType );
        }

        /// <summary>
        /// Gets the parameter collection.
        /// </summary>
        /// <param name="paramSetType">Type of the param set.</param>
        /// <returns></returns>
        public IParameterCollection GetParameterCollection( ParamSetType paramSetType )
        {
            return ParamSets.Find( paramSetType ); 
        }


        /// <summary>
        /// Gets the param specifications.
        /// </summary>
        /// <value>The param specifications.</value>
        public IParameterSpecifications ParamSpecifications { get { return this; } }

        /// <summary>
        /// Gets the firmware specification.
        /// </summary>
        /// <value>The firmware specification.</value>
        public IFirmwareSpecification FirmwareSpecification { get { return this; } set {} }

        /// <summary>
        /// Gets the memory specifications.
        /// </summary>
        /// <value>The memory specifications.</value>
        public IMemoryBlockSpecifications MemorySpecifications { get { return MemoryBlocks; } }


        /// <summary>
        /// Returns a List of the Memory Types in the FirmwareDefinition.
        /// </summary>
        /// <returns></returns>
        public List<MemoryTypeID> GetMemoryTypes()
        {
            return MemoryBlocks.MemoryTypes;
        }
        
        /// <summary>
        /// Get's the specified memory block, represented as a ParameterStates collection object
        /// </summary>
        /// <param name="memType">The memType.</param>
        /// <returns>A ParameterStates collection object with all the parameters specified in the
        /// given memory block</returns>
        public ParameterStates GetParameterStates( MemoryTypeID memType )
        {
            ParameterStates paramStates = null;
            ParameterCollection parameterCollection = GetParameterDefinitionCollection( memType );

            if ( parameterCollection != null )
            {
                // Each call builds a new ParameterStates from the definition collection, so
                // changes to it do not write back to the settings.
                paramStates = new ParameterStates( parameterCollection );
            }

            return paramStates;
        }

        /// <summary>
        /// Determines whether the param exists with the following specified limitations.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <returns>
        ///     <c>true</c> if the specified mem type is exists; otherwise, <c>false</c>.
        /// </returns>
        public bool ParamExists(MemoryTypeID memType, ParamIdentifier paramId, Int32 channel)
        {
            string memTypeStr = MemoryBlockDefinition.GetMemoryTypeName(memType);
            string paramIdStr = ParamDefinition.GetParameterTypeName(paramId);

            return ParamExists(memTypeStr, paramIdStr, channel);
        }


        /// <summary>
        /// Determines whether the specified mem type is exists.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <returns>
        ///     <c>true</c> if the specified mem type is exists; otherwise, <c>false</c>.
        /// </returns>
        public bool ParamExists(string memType, string paramId, Int32 channel)
        {
            ValidateMembers();

            // All four links are checked in order: map, memory block, parameter set, then
            // parameter. A break anywhere returns false instead of throwing.
            ParamMap paramMap = PlatformMap.Find(memType);
            if (paramMap == null)
                return false;

            MemoryBlockDefinition memDef = MemoryBlocks.Find(memType);
            if (memDef == null)
                return false;

            ParameterCollection paramCollection = ParamSets.Find(paramMap.ParamSetType);
            if (paramCollection == null)
                return false; 
            
            ParamDefinition paramDef = paramCollection.Find(paramId, channel);
            if (paramDef == null)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the parameter step size.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        public double GetParameterStepSize( MemoryTypeID memType, ParamIdentifier paramId, Int32 channel )
        {
            double stepSize = 0;

            // The step size depends on the memory block as well as the parameter, because
            // quantization is done by the translator against the block's layout.
            MemoryBlockDefinition memDef = this.MemoryBlocks.Find( memType );
            if ( memDef == null )
            {
                ThrowMemoryBlockDefinitionNullException( "GetParameterStepSize: Memoryblock not found.", memType.ToString() );
            }

            ParamDefinition paramDef = GetParameterDefinition( memType, paramId, channel );
            if ( paramDef == null )
            {
                ThrowParamDefinitionNullException( "GetParameterStepSize: ParamDef not found.", paramId.ToString(), channel );
            }

            stepSize = ParamTranslator.QuantizeForStepSize( paramDef, memDef );

            return stepSize;
        }

        /// <summary>
        /// Gets the param value.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        public double GetParamValue( MemoryTypeID memType, ParamIdentifier paramId, Int32 channel )
        {
            // Settings are built lazily and cached per memory name. The first call for a block
            // creates its FirmwareSetting objects.
            IParameterSettings settings = GetSettingCollection( memType );

            if ( settings == null )
            {
                ThrowMemoryBlockDefinitionNullException( "GetParamValue", memType.ToString() );
            }

            IParameterSetting setting = settings.Get( paramId, channel );
            if ( setting == null )
            {
                ThrowParamDefinitionNullException( "GetParamValue", paramId.ToString(), channel );
            }

            return setting.Value;
        }

        /// <summary>
        /// Gets the param value.
        /// </summary>
        /// <param name="memoryName">The memoryType Name.</param>
        /// <param name="paramName">The paramID Name.</param>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        public double GetParamValue( string memoryName, string paramName, Int32 channel )
        {
            ValidateMembers();

            // This can return null when the memory name lacks a map, a parameter set or a memory
            // block.
            IParameterSettings settings = GetSettingCollection( memoryName );

            if ( settings == null )
            {
                ThrowMemoryBlockDefinitionNullException( "GetParamValue", memoryName );
            }

            IParameterSetting setting = settings.Get( paramName, channel );
            if ( setting == null )
            {
                ThrowParamDefinitionNullException( "GetParamValue", paramName, channel );
            }

            return setting.Value;
        }

        /// <summary>
        /// Gets the REM data manager.
        /// </summary>
        /// <returns></returns>
        public IREMDataManager GetREMDataManager()
        {
            return this.m_REMDataManager;
        }

        /// <summary>
        /// Gets the REM data manager.
        /// </summary>
        /// <value>The REM data manager.</value>
        public IREMDataManager REMDataManager { get { return this.m_REMDataManager; } }

        /// <summary>
        /// Sets the REM data manager.
        /// </summary>
        /// <param name="mgr">The mgr.</param>
        public void SetREMDataManager(IREMDataManager mgr)
        {
            this.m_REMDataManager = mgr;
        }


        /// <summary>
        /// Gets the advanced REM data manager.
        /// </summary>
        /// <returns></returns>
        public IAdvancedREMDataManager GetAdvancedREMDataManager()
        {
            return this.m_AdvancedREMDataManager;
        }


        /// <summary>
        /// Gets the advanced REM data manager.
        /// </summary>
        /// <value>The advanced REM data manager.</value>
        public IAdvancedREMDataManager AdvancedREMDataManager { get { return this.m_AdvancedREMDataManager; } }

        /// <summary>
        /// Sets the advanced REM data manager.
        /// </summary>
        /// <param name="mgr">The mgr.</param>
        public void SetAdvancedREMDataManager(IAdvancedREMDataManager mgr)
        {
            this.m_AdvancedREMDataManager = mgr;
        }
        

        /// <summary>
        /// Gets the setting collection.
        /// </summary>
        /// <param name="memoryType">Type of the memory.</param>
        /// <returns></returns>
        public FirmwareSettingCollection GetSettingCollection(MemoryTypeID memoryType)
        {
            FirmwareSettingCollection settings = null;

            string memoryTypeStr = MemoryBlockDefinition.GetMemoryTypeName(memoryType);
            
            // An empty memory type name means no settings, and nothing is cached for it.
            if (!string.IsNullOrEmpty(memoryTypeStr))
            {
                settings = GetSettingCollection(memoryTypeStr);
            }

            return settings;
        }

        /// <summary>
        /// Gets the setting collection.
        /// </summary>
        /// <param name="memoryType">Type of the memory.</param>
        /// <returns></returns>
        public FirmwareSettingCollection GetSettingCollection(string memoryType)
        {
            FirmwareSettingCollection settingCol = null; 
            
            // The cache is created on first use. Its initial capacity of 64 is only a sizing hint.
            if ( m_ParameterSettingsCollections == null ) 
            {
                m_ParameterSettingsCollections = new Dictionary<string, FirmwareSettingCollection>( 64 );
            }
            
            // A collection is added to the cache only when the map, the parameter set and the
            // memory block all exist. A failed lookup therefore caches nothing and is retried on
            // the next call.
            if ( !m_ParameterSettingsCollections.ContainsKey( memoryType ) )
            {
                ParamMap paramMap = PlatformMap.Find(memoryType);
                if (paramMap != null)
                {
                    ParameterCollection collection = ParamSets.Find(paramMap.ParamSetType);
                    if (collection != null)
                    {
                        MemoryBlockDefinition memBlock = MemoryBlocks.Find(memoryType);
                        if (memBlock != null)
                        {
                            settingCol = new FirmwareSettingCollection();

                            // Each parameter definition in the collection gets exactly one
                            // FirmwareSetting, bound to this definition and to the block it lives
                            // in.
                            foreach (ParamDefinition paramDef in collection)
                            {
                                FirmwareSetting setting = new FirmwareSetting(this, memBlock, paramDef);
                                settingCol.Add(setting);
                            }

                            m_ParameterSettingsCollections.Add(memoryType, settingCol);

                            // The block is assigned after the collection is added to the cache.
                            // ResumeMemoryBlockDataChangedEvent reads this property to decide
                            // which settings to mark stale.
                            settingCol.MemoryBlockDefinition = memBlock;
                        }
                    }
                }
            }
            else
            {
                settingCol = m_ParameterSettingsCollections[ memoryType ];
            }
       
            return settingCol;
        }


        /// <summary>
        /// Remove Definitions from the FirmwareDefinition that came from a NVM Extension file
        /// </summary>
        /// <param name="sourceFile">Source file name the definition came from</param>
        public void RemoveExtensionDefinition(string sourceFile)
        {
            // Matches are gathered first and removed afterwards, because removing items while
            // enumerating MemoryBlocks or ParamSets would invalidate the enumerators.
            List<MemoryBlockDefinition> memDefsToRemove = new List<MemoryBlockDefinition>();
            foreach (MemoryBlockDefinition memDef in MemoryBlocks)
            {
                if (memDef.SourceFile == sourceFile)
                {
                    memDefsToRemove.Add(memDef);
                }
            }

            List<ParameterCollection> paramCollectionsToRemove = new List<ParameterCollection>();
            foreach (ParameterCollection collection in ParamSets)
            {
                if (collection.SourceFile == sourceFile)
                {
                    paramCollectionsToRemove.Add(collection);
                }
            }

            // For each removed block, every structure keyed by its name is cleaned up: the
            // RAM/EEPROM map, the critical list, the platform map and the settings cache. This
            // stops later lookups from resolving to a block that is gone.
            foreach (MemoryBlockDefinition memDef in memDefsToRemove)
            {
                if (m_RamEepromMap.ContainsKey(memDef.MemoryName))
                {
                    m_RamEepromMap.Remove(memDef.MemoryName);
                }
                if (m_CriticalMemoryBlocks.Contains(memDef.MemoryName))
                {
                    m_CriticalMemoryBlocks.Remove(memDef.MemoryName);
                }

                ParamMap paramMapDef = m_PlatformMap.Find(memDef.MemoryName);
                if (paramMapDef != null)
                {
                    m_PlatformMap.Remove(paramMapDef);
                }

                if (m_ParameterSettingsCollections != null && m_ParameterSettingsCollections.ContainsKey(memDef.MemoryName))
                {
                    FirmwareSettingCollection settingCollection = m_ParameterSettingsCollections[ memDef.MemoryName ];
                    // The cache entry is removed before the collection is cleared, so no lookup
                    // can return the emptied collection.
                    if (settingCollection != null)
                    {
                        m_ParameterSettingsCollections.Remove(memDef.MemoryName);
                        settingCollection.Clear();
                    }
                }

                MemoryBlocks.Remove(memDef);
            }

            foreach (ParameterCollection collection in paramCollectionsToRemove)
            {
                // The collection is only cleared when it is still in m_ParamSets, which keeps a
                // collection already removed some other way from being cleared twice.
                if( m_ParamSets.Contains( collection ) )
                {
                    m_ParamSets.Remove(collection);
                    collection.Clear();
                }
            }

            //Remove the meta-data about this file from the list of the def files
            FirmwareDefinitionFile fileToRemove = null;
            // Only the first file entry with a matching name is removed. Duplicates after it stay
            // in the list.
            foreach (FirmwareDefinitionFile fileRef in m_firmwareDefinitionFileList)
            {
                if (fileRef.FileName == sourceFile)
                {
                    fileToRemove = fileRef;
                    break;
                }
            }
            if (fileToRemove != null)
                m_firmwareDefinitionFileList.Remove(fileToRemove);
        }

        /// <summary>
        /// Sets the memory specification.
        /// </summary>
        /// <param name="memType">Type of the memory.</param>
        /// <param name="memAddress">The memory address.</param>
        /// <param name="memData">The memory data.</param>
        /// <returns></returns>
        public bool SetMemData( MemoryTypeID memType, uint memAddress, ulong memData )
        {
            string memoryName = MemoryBlockDefinition.GetMemoryTypeName( memType );

            return SetMemData( memoryName, memAddress, memData );
        }

        /// <summary>
        /// Sets the memory specification.
        /// </summary>
        /// <param name="memType">Type of the memory.</param>
        /// <param name="memAddress">The memory address.</param>
        /// <param name="memData">The memory data.</param>
        /// <returns></returns>
        public bool SetMemData( string memType, uint memAddress, ulong memData )
        {
            ValidateMembers();

            MemoryBlockDefinition memDef = MemoryBlocks.Find( memType );
            if ( memDef == null )
            {
                ThrowMemoryBlockDefinitionNullException( "SetMemData", memType );
            }

            // This always returns true. Failures show up only as exceptions from the lookup or
            // from MemoryBlockDefinition.Data.
            memDef.Data( memAddress, memData );

            return true;
        }

        /// <summary>
        /// Takes in a ParameterStates collection and sets the associated ParamDefs and channels to the associated Values.
        /// </summary>
        /// <param name="memType">The memory type no defining the params to set.</param>
        /// <param name="paramStates">The parameter states.</param>
        public void SetParamGroup( MemoryTypeID memType, ParameterStates paramStates )
        {
            string memoryName = MemoryBlockDefinition.GetMemoryTypeName( memType );    
            SetParamGroup( memoryName, paramStates );
        }

        /// <summary>
        /// Sets the group of parameters - by name.
        /// </summary>
        /// <param name="memoryName">The memory type name defining the params to set.</param>
        /// <param name="paramStates">The parameter states.</param>
        public void SetParamGroup( string memoryName, ParameterStates paramStates )
        {
            //Make sure the parameters are within min/max range - if setting to min or max is okay.
            if (ConfigurationManager.AppSettings["LimitParameterValues"] == "true")
            {
                LimitParamValuesToMinOrMax(memoryName, ref paramStates);
            }

            // The requested states are copied, and the copy is then filled with the current
            // values. If the group fails part way, this snapshot is what gets written back.
            ParameterStates restoreStates = paramStates.Copy();
            StringBuilder exeptionMessage = null;

            try
            {
                // The throw helpers raise NullReferenceException, so an unknown memory name or a
                // missing parameter set shows up here and is wrapped as an EngineeringException.
                GetCurrentState( memoryName, restoreStates );
            }
            catch ( System.NullReferenceException nullReference )
            {

                exeptionMessage = new StringBuilder();
                exeptionMessage.AppendFormat( CultureInfo.InvariantCulture,
                                              "FimrwareDefinition.SetParamGroup:  Invalid Parameter Specified for MemoryTypeID of '{0}'. {1}{1}{2}",
                                              memoryName, Environment.NewLine, nullReference.Message );

                m_log.Error( exeptionMessage.ToString() );

                throw new EngineeringException( exeptionMessage.ToString() );
            }

            // Don't let an exception while setting parameters prevent 
            // preceeding exceptions containing param state from propogating.
            try
            {
                // An EngineeringException at this point is only logged. Failures are reported
                // through the per-parameter states checked below, so the detailed list of invalid
                // and failed states is still built and thrown.
                SetStateFromList( memoryName, paramStates );
            }
            catch( EngineeringException )
            {
                BasicLogManager.GetLogger( GetType() ).SwallowedExceptionDebug( 1 );
            }

            #region Check For Invalids After the Group is Set

            // Invalid states come from EngineeringException during setting. The whole group is
            // rolled back to the snapshot before throwing, so a partial group is never left
            // applied.
            if ( paramStates.CountOfInvalids > 0 )
            {
                exeptionMessage = new StringBuilder();
                exeptionMessage.AppendFormat( CultureInfo.InvariantCulture,
                                              "There were {0} invalid values setting the parameter group to '{1}.{2}",
                                              paramStates.CountOfInvalids, memoryName, Environment.NewLine );
                foreach ( ParameterState paramState in paramStates )
                {
                    if ( paramState.State == ParamState.Invalid )
                    {
                        exeptionMessage.AppendFormat( CultureInfo.InvariantCulture, "\t{0} {1} {2}{3}",
                                                      paramState.ParamIdentifier, paramState.ChannelIndex, paramState.Value,
                                                      Environment.NewLine );
                    }
                }

                m_log.Error( exeptionMessage.ToString() );

                // The rollback goes through the same multi-pass setter, so dependent parameters
                // are restored in a workable order too.
                SetStateFromList( memoryName, restoreStates );

                exeptionMessage.Insert( 0,
                                        string.Format( CultureInfo.InvariantCulture,
                                                       "FirmwareDefinition.SetParamGroup: Invalid Parameter(s) Specified for MemoryTypeID of '{0}'.{1}",
                                                       memoryName, Environment.NewLine ) );

                throw new EngineeringException( exeptionMessage.ToString() );
            }

            #endregion

            #region Check For Failed After the Group is Set
            // Failed states are parameters that stayed pending through a full pass with no
            // progress. They also trigger a full rollback before the throw.
            if ( paramStates.CountOfFailures > 0 )
            {
                exeptionMessage = new StringBuilder();
                exeptionMessage.AppendFormat( CultureInfo.InvariantCulture,
                                              "There were {0} failures setting the parameter group to {1}.{2}",
                                              paramStates.CountOfFailures, memoryName, Environment.NewLine );
                foreach ( ParameterState paramState in paramStates )
                {
                    if ( paramState.State == ParamState.Failed )
                    {
                        exeptionMessage.AppendFormat( CultureInfo.InvariantCulture, "\t{0} {1} {2}{3}",
                                                      paramState.ParamIdentifier, paramState.ChannelIndex, paramState.Value,
                                                      Environment.NewLine );
                    }
                }

                m_log.Error( exeptionMessage.ToString() );

                SetStateFromList( memoryName, restoreStates );

                exeptionMessage.Insert( 0,
                                        string.Format( CultureInfo.InvariantCulture,
                                                       "FirmwareDefinition.SetParamGroup: Invalid Parameter(s) Value Specified for MemoryTypeID of '{0}'.{1}",
                                                       memoryName, Environment.NewLine ) );

                throw new EngineeringException( exeptionMessage.ToString() );
            }
            #endregion
        }


        /// <summary>
        /// Sets the param values so that they appear in the associated FirmwareSetting's Value field.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public double SetParamValue( MemoryTypeID memType, ParamIdentifier paramId, Int32 channel, double value )
        {
            IParameterSettings settings = GetSettingCollection( memType );

            if ( settings == null )
            {
                ThrowParameterCollectionNullException( "SetParamValue: Setting Collection is Null: ", memType.ToString() );
            }

            IParameterSetting setting = settings.Get( paramId, channel );
            if ( setting == null )
            {
                ThrowParameterCollectionNullException( "SetParamValue: Setting is Null", paramId.ToString() );
            }
            else
            {
                // The value is read back after assignment because the setting may quantize it. The
                // caller and the adaptive translator get the value that was actually stored, not
                // the requested one.
                setting.Value = value;
                value = setting.Value;

                // The stored value becomes the nominal value for adaptive parameters, so
                // adaptation starts from what is really in the block.
                AdaptiveParameterTranslator.SetNominalValue(memType, paramId, channel, value);
            }

            return value;
        }

        /// <summary>
        /// Sets the param values so that they appear in the associated FirmwareSetting's Value field.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public double SetParamValueClipIfOutOfBounds(MemoryTypeID memType, ParamIdentifier paramId, Int32 channel, double value)
        {
            IParameterSettings settings = GetSettingCollection( memType );

            if ( settings == null )
            {
                ThrowParameterCollectionNullException( "SetParamValue: Setting Collection is Null: ", memType.ToString() );
            }

            IParameterSetting setting = settings.Get( paramId, channel );
            if ( setting == null )
            {
                ThrowParameterCollectionNullException( "SetParamValue: Setting is Null", paramId.ToString() );
            }
            else
            {
                // Out-of-range input is clamped by the setting instead of throwing. The clamped
                // value is what is recorded as nominal and returned.
                setting.SetValueWithLimiting(value);

                AdaptiveParameterTranslator.SetNominalValue(memType, paramId, channel, setting.Value);
            }

            // When no setting is found, the helper above always throws, so this dereference is
            // only reached with a non-null setting.
            return setting.Value;
        }

        /// <summary>
        /// Sets the param values so that they appear in the associated FirmwareSetting's Value field.
        /// This will ignore the ReadOnly flag if necessary.  It if overrides the Rad write, it will restore
        /// the ReadOnly flag as it was.  
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public double SetParamValueOverrideReadOnly( MemoryTypeID memType, ParamIdentifier paramId, Int32 channel, double value )
        {
            // The read-only flag is cleared only for the length of the write and then set back to
            // true. If SetParamValue throws in between, the flag stays false.
            IParamDefinition pd = GetParamDefinition( memType, paramId, channel );

            if ( pd.ReadOnly)
            {
                ((ParamDefinition)pd).ReadOnly = false; 
                double assignedValue = SetParamValue( memType, paramId, channel, value );
                ((ParamDefinition)pd).ReadOnly = true; 
                return assignedValue; 
            }
            else
            {
                return SetParamValue( memType, paramId, channel, value );
            }
        }

        /// <summary>
        /// Sets the param values so that they appear in the associated FirmwareSetting's Value field.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public double SetParamValue( string memType, string paramId, Int32 channel, double value )
        {
            ValidateMembers();

            IParameterSettings settings = GetSettingCollection( memType );

            if ( settings == null )
            {
                ThrowParameterCollectionNullException( "SetParamValue: Setting Collection is Null: ", memType );
            }

            IParameterSetting setting = settings.Get( paramId, channel );
            if ( setting == null )
            {
                ThrowParameterCollectionNullException( "SetParamValue: Setting is Null", paramId );
            }
            else
            {
                setting.Value = value;
                value = setting.Value;

                // The memory type and parameter identifier are taken from the setting, because
                // this overload only receives names and the adaptive translator is keyed by enum
                // values.
                AdaptiveParameterTranslator.SetNominalValue(setting.MemoryType,
                                                            setting.ParamIdentifier,
                                                            channel,
                                                            setting.Value);
            }
            

            return value;
        }

        /// <summary>
        /// Sets the parameters to default.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        public void SetParametersToDefault( MemoryTypeID memType )
        {
            SetToDefault( memType );
        }

        /// <summary>
        /// Sets all parameters to their default values.
        /// </summary>
        /// <param name="memType">Type of memory.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool SetToDefault( MemoryTypeID memType )
        {
            string memTypeStr = MemoryBlockDefinition.GetMemoryTypeName( memType );

            return SetToDefault( memTypeStr ); 
        }

        /// <summary>
        /// Sets all parameters to their default values.
        /// </summary>
        /// <param name="memType">Type of memory.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool SetToDefault( string memType )
        {
            // This always returns true. Every failure path throws instead.
            bool success = true; 

            ValidateMembers();

            MemoryBlockDefinition memDef = MemoryBlocks.Find( memType );
            if ( memDef == null )
            {
                ThrowMemoryBlockDefinitionNullException( "SetToDefault", memType.ToString() );
            }

            ParamMap paramMap = PlatformMap.Find( memType );
            if ( paramMap == null )
            {
                ThrowParamMapNullException( "SetToDefault", memType.ToString() );
            }

            ParameterCollection paramCollection = ParamSets.Find( paramMap.ParamSetType );
            if ( paramCollection == null )
            {
                ThrowParameterCollectionNullException( "SetToDefault", paramMap.ParamSetType.ToString() );
            }

            // Read-only parameters keep their current values. Every other parameter is written
            // with its Default, and the reverse translation is skipped.
            foreach ( ParamDefinition paramDef in paramCollection )
            {
                if ( !paramDef.ReadOnly )
                {
                    try
                    {
                        AssignValue( paramDef, memDef, paramDef.Default, false );
                    }
                    catch ( TranslationErrorException tee )
                    {
                        // A TranslationErrorException is rethrown only when it names the parameter
                        // being defaulted. Errors raised for other parameters, such as from a
                        // dependent, are swallowed so the remaining defaults still get applied.
                        if ( tee.ParameterIdentifier == paramDef.ParameterName )
                        {
                            throw;
                        }
                    }
                }
            }

            return success; 
        }

        /// <summary>
        /// Sets all parameters in a ParamMap to their default values.
        /// </summary>
        /// <param name="paramMap"></param>
        /// <returns></returns>
        internal bool SetToDefault( ParamMap paramMap )
        {
            bool success = true; 

            // The internal overload trusts the ParamMap to carry its block and its parameter set.
            // Nothing is validated here.
            MemoryBlockDefinition memDef = paramMap.MemoryBlock;
            ParameterCollection paramCollection = paramMap.ParameterSet;

            foreach ( ParamDefinition paramDef in paramCollection )
            {
                if ( !paramDef.ReadOnly )
                {
                    try
                    {
                        AssignValue( paramDef, memDef, paramDef.Default, false );
                    }
                    catch ( TranslationErrorException tee )
                    {
                        if ( tee.ParameterIdentifier == paramDef.ParameterName )
                        {
                            throw;
                        }
                    }
                }
            }

            return success; 
        }
        
        /// <summary>
        /// Suspends the memory block data changed event.
        /// </summary>
        public void SuspendMemoryBlockDataChangedEvent()
        {
            // When SyncWithMemory is false, data-changed events are neither suspended nor resumed
            // here, so callers can make the pair a no-op.
            if ( !_syncWithMemory ) return;
            if ( MemoryBlocks != null )
            {
                MemoryBlocks.SuspendMemoryBlockDataChangedEvent();
            }
        }

        /// <summary>
        /// Resumes the memory block data changed event.
        /// </summary>
        public void ResumeMemoryBlockDataChangedEvent()
        {
            if ( !_syncWithMemory ) return;
            // Before events resume, every setting whose block still has data-changed events
            // disabled is marked stale. Writes made while events were suspended never updated
            // those settings, so they must re-read memory.
            if ( m_ParameterSettingsCollections != null )
            {
                foreach ( FirmwareSettingCollection coll in m_ParameterSettingsCollections.Values )
                {
                    MemoryBlockDefinition memDef = coll.MemoryBlockDefinition;
                    if ( memDef != null && memDef.DataChangedEventEnable == false )
                    {
                        foreach ( FirmwareSetting setting in coll )
                        {
                            setting.SetStaleValueFlag();
                        }
                    }
                }
            }

            // Stale flags must be set before the blocks resume, because resuming enables the
            // events those settings would otherwise rely on.
            if ( MemoryBlocks != null )
            {
                MemoryBlocks.ResumeMemoryBlockDataChangedEvent();
            }
        }

        /// <summary>
        /// Captures the write transaction.
        /// </summary>
        /// <param name="ramBlocksToCapture">The ram status mask.</param>
        /// <param name="transactionTarget">The transaction target.</param>
        /// <param name="forceWrite">Doesn't matter</param>
        /// <returns>IMemoryWriteTransaction</returns>
        public IMemoryWriteTransaction CaptureWriteTransaction(MemoryTypeID[] ramBlocksToCapture, WriteTransactionTarget transactionTarget, bool forceWrite)
        {
            // Convert a MemoryTypeID array to string array.
            string[] memTypesStr = new string[ramBlocksToCapture.Length];

            for (int i = 0; i < ramBlocksToCapture.Length; i++)
            {
                memTypesStr[i] = MemoryBlockDefinition.GetMemoryTypeName(ramBlocksToCapture[i]);
            }

            return CaptureWriteTransaction(memTypesStr, transactionTarget, forceWrite);
        }

        /// <summary>
        /// Captures the write transaction.
        /// </summary>
        /// <param name="ramBlocksToCapture">The ram status mask.</param>
        /// <param name="transactionTarget">The transaction target.</param>
        /// <param name="forceWrite">Doesn't matter</param>
        /// <returns>IMemoryWriteTransaction</returns>
        public IMemoryWriteTransaction CaptureWriteTransaction(string[] ramBlocksToCapture, WriteTransactionTarget transactionTarget, bool forceWrite)
        {
            // For extended EEPROM writes, the EEPROM buffers are first made into copies of their
            // RAM blocks, so the transaction is captured from the current RAM contents.
            if (transactionTarget == WriteTransactionTarget.WriteExtendedEeprom)
            {
                UpdateEEPROMBuffers(ramBlocksToCapture);
            }

            bool doAdaptiveParameters = ContainsAdaptedParameterData(ramBlocksToCapture);

            // Adaptation must have run before capture so that the instrument values placed into
            // the transaction are current.
            if (doAdaptiveParameters)
                AdaptiveParameterTranslator.EnsureAdaptationHasRun();

            IMemoryWriteTransaction writeTransaction = MemoryBlocks.CaptureWriteTransaction(ramBlocksToCapture, RamEepromMap, transactionTarget, forceWrite);

            // Adaptive values are written over the captured block data with their instrument
            // values, replacing the nominal values that the in-memory blocks hold.
            if (doAdaptiveParameters)
                PutAdaptiveParametersIntoTransaction(writeTransaction, true);

            return writeTransaction;
        }

        /// <summary>
        /// Restores the instrument state.
        /// </summary>
        public void RestoreInstrumentStateGivenFailedTransaction( IMemoryWriteTransaction failedTransaction )
        {
            // The nominal adaptive values are written back into the failed transaction first, so
            // restoring from it puts nominal, not adapted, values back into memory.
            PutAdaptiveParametersIntoTransaction(failedTransaction, false);

            MemoryBlocks.RestoreInstrumentStateGivenFailedTransaction( failedTransaction );
        }

        /// <summary>
        /// Creates the read transaction based on a set of blocks, for both RAM and EEPROM.
        /// For any given RAM block, will read corresponding Eeprom block as well.
        /// </summary>
        /// <param name="blocksToRead">The EEPROM MASK</param>
        /// <param name="updateEEPROMState">if set to <c>true</c> [update EEPROM state].</param>
        /// <returns>IMemoryReadTransaction</returns>
        public IMemoryReadTransaction CreateReadTransaction(MemoryTypeID[] blocksToRead, bool updateEEPROMState)
        {
            int arraySize = blocksToRead.Length;
            string[] blocksToReadStr = new string[arraySize];
            for (int i = 0; i < arraySize; i++)
            {
                blocksToReadStr[i] = MemoryBlockDefinition.GetMemoryTypeName(blocksToRead[i]);
            }

            return CreateReadTransaction(blocksToReadStr, updateEEPROMState);
        }

        /// <summary>
        /// Creates the read transaction.
        /// </summary>
        /// <param name="blocksToRead">The EEPROM MASK</param>
        /// <param name="updateEEPROMState">if set to <c>true</c> [update EEPROM state].</param>
        /// <returns>IMemoryReadTransaction</returns>
        public IMemoryReadTransaction CreateReadTransaction( string[] blocksToRead, bool updateEEPROMState )
        {
            // The read works on a clone, so the live blocks stay unchanged until
            // ApplyReadTransaction is called.
            MemoryBlockCollection transactionData = MemoryBlocks.CreateTransactionClone();

            MemoryBlockReadTransaction readTransaction = new MemoryBlockReadTransaction( blocksToRead, transactionData, RamEepromMap, updateEEPROMState );

            return readTransaction;
        }
        
        /// <summary>
        /// Updates the _memory state with the read data from the associate firmware.
        /// </summary>
        /// <param name="readTransaction">A memory read transaction object that contains the memory state to integrate.</param>
        public void ApplyReadTransaction( IMemoryReadTransaction readTransaction )
        {
            // A null transaction is ignored without error.
            if ( readTransaction != null )
            {
                // Adaptive parameters are initialised from the read data before the blocks are
                // updated, while the live blocks still hold their earlier contents.
                InitializeAdaptiveParametersFromRead(readTransaction);

                MemoryBlocks.ApplyReadTransaction( readTransaction );
            }
        }

        #endregion

        #region Private\Protected Members

        /// <summary>
        /// Gets the firmware definition list.
        /// </summary>
        /// <returns>Formatted string of the FirmwareDefinition</returns>
        private string GetFwDefFileList()
        {
            StringBuilder rval = new StringBuilder();

            foreach (FirmwareDefinitionFile fwDefFile in m_firmwareDefinitionFileList)
            {
                rval.AppendLine(fwDefFile.ToString());
            }

            return rval.ToString();
        }

        /// <summary>
        /// Gets the current parameter list.
        /// </summary>
        /// <param name="paramStates">The parameter states.</param>
        private void GetCurrentState( string memoryName, ParameterStates paramStates )
        {
            // This throws NullReferenceException when the memory name has no map. SetParamGroup
            // turns that into an EngineeringException.
            string paramSetType = PlatformMap.Find( memoryName ).ParamSetName;
            foreach ( ParameterState paramState in paramStates )
            {
                try
                {
                    if ( ParamExists( memoryName, paramState.ParameterName, paramState.ChannelIndex ) )
                    {
                        // Each state is filled with the parameter's current value, so the copy can
                        // serve as a rollback snapshot.
                        paramState.Value = GetParamValue( memoryName, paramState.ParameterName, paramState.ChannelIndex );
                    }
                    else
                    {
                        BasicLogManager.GetLogger(GetType()).Warn(string.Format(CultureInfo.InvariantCulture,"Parameter {0}, Index{1} does not exist",paramState.ParamIdentifier,paramState.ChannelIndex));
                        // A parameter that does not exist is marked ReadOnly and skipped. The
                        // Pending assignment below is bypassed, so the rollback never tries to
                        // write it.
                        paramState.State = ParamState.ReadOnly;
                        continue;
                    }
                }
                catch(EngineeringException)
                {
                    BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
                    string paramName = ParamDefinition.GetParameterTypeName(paramState.ParamIdentifier);
                    // If reading the current value fails, the default is used as the restore value
                    // instead.
                    paramState.Value = GetDefaultValue( paramSetType, paramName, paramState.ChannelIndex );
                }
    
                paramState.State = ParamState.Pending;
            }
        }

        /// <summary>
        /// Sets the state from list.
        /// </summary>
        /// <param name="memType">Memory Type Name</param>
        /// <param name="paramStates">The param states.</param>
        /// <exception cref="Zenrovio.Hia.Engineering.OutOfBoundsException">On Parameter out of bounds</exception>
        /// <exception cref="Zenrovio.Hia.Engineering.Firmware.WriteToReadOnlyException">On Attempt to write to ReadOnly Param</exception>
        /// <exception cref="System.NullReferenceException">On Null Reference</exception>
        /// <exception cref="System.NullReferenceException">On Engineering Exception</exception>
        private void SetStateFromList( string memType, ParameterStates paramStates )
        {
            // The working list is a clone so it can be cleared and refilled each pass. The states
            // it holds are still updated through to paramStates, which the refill reads.
            ParameterStates localStates = paramStates.Clone();

            // Keep track of how many parameters are still pending.
            int lastPendingParameters = localStates.Count;

            // Attempt to set all the parameters until they succeed or a pass fails to set parameters.
            while ( localStates.Count > 0 )
            {
                // First copy the current list ( since there may be dependent params and we do not want to try setting a parameter more than once ).
                foreach ( ParameterState localState in localStates )
                {
                    // One pass tries every pending parameter once. A parameter may fail only
                    // because a parameter it depends on has not been set yet, so it is retried on
                    // a later pass.
                    try
                    {
                        SetParamValue( memType, localState.ParameterName, localState.ChannelIndex, localState.Value  );
                        localState.State = ParamState.Committed;
                    }
                    catch ( WriteToReadOnlyException )
                    {
                        BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
                        localState.State = ParamState.ReadOnly;
                    }
                    catch ( OutOfBoundsException )
                    {
                        BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
                        // state is already pending
                    }
                    catch ( NullReferenceException )
                    {
                        BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
                        localState.State = ParamState.Committed;
                    }
                    catch(EngineeringException )
                    {
                        BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
                        localState.State = ParamState.Invalid;
                    }
                }

                // Now clear the local list, add all the params that are still pending.
                localStates.Clear();
                // The next pass is rebuilt from paramStates, so only states still Pending after
                // this pass are retried.
                foreach ( ParameterState paramState in paramStates )
                {
                    if ( paramState.State == ParamState.Pending )
                    {
                        localStates.Add( paramState );
                    }
                }

                // If the succeeded count is the same as the pended count, something is hosed.
                if ( localStates.Count == lastPendingParameters )
                {
                    foreach ( ParameterState ps in localStates )
                    {
                        ps.State = ParamState.Failed;
                    }

                    localStates.Clear();
                }
                else
                {
                    lastPendingParameters = localStates.Count;
                }
            }
        }


        /// <summary>
        /// Limits the parameter values to min or max.
        /// sometimes due to unit conversion, or other rouding errors, parameters are not set properly, however we want 
        /// to be able to get these parameter to their min or max state.  
        /// This function checks the parameter being set to make sure that it is within valid bounds, if it is not, the 
        /// parameter is corrected to min or max.
        /// </summary>
        /// <param name="memoryTypeID">memory type name</param>
        /// <param name="parameterList">parameter name</param>
        private void LimitParamValuesToMinOrMax(string memoryTypeID, ref ParameterStates parameterList)
        {
            IBasicLog logger = BasicLogManager.GetLogger(GetType());
            foreach (ParameterState paramState in parameterList)
            {
                try
                {
                    ParamDefinition def = GetParameterDefinition(memoryTypeID, paramState.ParameterName, paramState.ChannelIndex);
                    // Only values that IsValidValue rejects are changed. The replacement comes
                    // from the out overload of IsValidValue.
                    if (def != null && !def.IsValidValue(paramState.Value))
                    {
                        double correctedValue = double.NaN;
                        def.IsValidValue(paramState.Value, out correctedValue);

                        logger.Info("FirmwareDefinition::LimitParamValuesToMinOrMax Parameter Corrected: " + memoryTypeID + "   " + paramState.ParameterName + "   Channel Index -> " + paramState.ChannelIndex.ToString(CultureInfo.InvariantCulture) + "   Invalid Value -> " + paramState.Value.ToString(CultureInfo.InvariantCulture));
                        paramState.Value = correctedValue;

                    }
                }
                catch (EngineeringException exc)
                {
                    logger.Info("FirmwareDefinition::LimitParamValuesToMinOrMax Exception: " + memoryTypeID + "   " + paramState.ParameterName + "   " + paramState.ChannelIndex.ToString(CultureInfo.InvariantCulture),exc);
                }
            }

        }

        private void PutAdaptiveParametersIntoTransaction(IMemoryWriteTransaction writeTransaction, bool writeInstrumentValues)
        {
            // Adapted values are grouped by memory type so that each block is looked up only once.
            var allAdaptedValues = AdaptiveParameterTranslator.GetCurrentValues();
            var adaptedValuesGroupedByMemory = allAdaptedValues.GroupBy(pv => pv.MemoryType);
            
            foreach (var memoryTypeValueGroup in adaptedValuesGroupedByMemory)
            {
                var memoryBlock = writeTransaction.MemoryBlocks.Find(memoryTypeValueGroup.Key);
                
                // Blocks that are not in the transaction are skipped. Only the captured blocks get
                // adaptive values.
                if (memoryBlock == null)
                    continue;

                foreach (var parameterGroup in memoryTypeValueGroup)
                {
                    var paramDef = GetParameterDefinition(parameterGroup.MemoryType, parameterGroup.ParamIdentifier, parameterGroup.Channel);

                    // Instrument values are written for outgoing writes, and nominal values when
                    // restoring after a failure.
                    ParamTranslator.ParamToDSP(paramDef, memoryBlock, writeInstrumentValues ? parameterGroup.InstrumentValue : parameterGroup.NominalValue);
                }
            }
        }

        /// <summary>
        /// Raised by the adaptive translator whenever its values change. It writes the nominal
        /// values back into the live blocks.
        /// </summary>
        private void ParameterTranslatorOnValuesChanged(object sender, EventArgs eventArgs)
        {
            SetNominalParameterValues();
        }

        private void SetNominalParameterValues()
        {
            var allAdaptedValues = AdaptiveParameterTranslator.GetCurrentValues();
            var adaptedValuesGroupedByMemory = allAdaptedValues.GroupBy(pv => pv.MemoryType);

            foreach (var memoryTypeValueGroup in adaptedValuesGroupedByMemory)
            {
                // No null check is made here. Every memory type that has adapted values must exist
                // in MemoryBlocks.
                var memoryBlock = MemoryBlocks.Find(memoryTypeValueGroup.Key);

                // Events are suspended while the nominal values are written and resumed in the
                // finally block, so a translation error cannot leave the block's events disabled.
                memoryBlock.SuspendMemoryBlockDataChangedEvent();

                try
                {
                    foreach (var parameterGroup in memoryTypeValueGroup)
                    {
                        var paramDef = GetParameterDefinition(parameterGroup.MemoryType, parameterGroup.ParamIdentifier,
                            parameterGroup.Channel);

                        ParamTranslator.ParamToDSP(paramDef, memoryBlock, parameterGroup.NominalValue);

                    }
                }
                finally
                {
                    memoryBlock.ResumeMemoryBlockDataChangedEvent();
                }
            }
        }

        /// <summary>
        /// The throw helpers raise NullReferenceException rather than EngineeringException, and
        /// callers such as SetStateFromList and GetCurrentState catch that type on purpose. The
        /// message lists the loaded definition files to help identify which definition was missing
        /// the item.
        /// </summary>
        private void ThrowParameterCollectionNullException(string methodName, string paramSetType)
        {
            string FwDefInfo = GetFwDefFileList();
            string exceptionMsg = string.Format(CultureInfo.InvariantCulture,
                                                "FirmwareDefinition.{0}: ParameterCollection not found for {1} in the currently loaded firmware definition. Files loaded: {2}.",
                                                methodName, paramSetType, FwDefInfo);
            throw new System.NullReferenceException( exceptionMsg );
        }

        private void ThrowMemoryBlockDefinitionNullException( string methodName, string memType )
        {
            string FwDefInfo = GetFwDefFileList();
            string exceptionMsg = string.Format(CultureInfo.InvariantCulture,
                                                "FirmwareDefinition.{0}: MemoryBlockDefinition {1} was not found in the" +
                                                " currently loaded firmware definition: Files loaded: {2}.", methodName,
                                                memType, FwDefInfo);
            throw new System.NullReferenceException( exceptionMsg );
        }

        private void ThrowParamDefinitionNullException(string methodName, string param, int channel)
        {
            string FwDefInfo = GetFwDefFileList();
            string exceptionMsg = string.Format(CultureInfo.InvariantCulture,
                                                "FirmwareDefinition.{0}: ParameterID {1}, Index {2} not found in the" +
                                                " currently loaded firmware definition. Files loaded: {3}.", methodName,
                                                param, channel, FwDefInfo);
            throw new System.NullReferenceException( exceptionMsg );
        }

        private void ThrowParamMapNullException(string methodName, string memType)
        {
            string FwDefInfo = GetFwDefFileList();
            string exceptionMsg = string.Format(CultureInfo.InvariantCulture,
                                                "FirmwareDefinition.{0}: ParamMap not found for MemoryType of {1} in" +
                                                " the currently loaded firmware definition. Files loaded: {2}.",
                                                methodName, memType.ToString(), FwDefInfo);
            throw new System.NullReferenceException( exceptionMsg );
        }


        /// <summary>
        /// Adds the file metadata.
        /// </summary>
        /// <param name="fileMetadata">The file metadata.</param>
        internal void AddFileMetadata(FirmwareDefinitionFile fileMetadata)
        {
            m_firmwareDefinitionFileList.Add(fileMetadata);
        }


        /// <summary>
        /// Updates the last written EEPROM buffers to hold exactly what is in their RAM counterparts.
        /// </summary>
        /// <param name="ramMemoryTypes">The ram memory types.</param>
        internal void UpdateEEPROMBuffers(string[] ramMemoryTypes)
        {
            foreach (string ramMemoryType in ramMemoryTypes)
            {
                if (RamEepromMap.ContainsKey(ramMemoryType))
                {
                    // This copies RAM into the mapped EEPROM block. RAM blocks without an EEPROM
                    // partner are skipped.
                    MemoryBlocks.Copy(ramMemoryType, RamEepromMap[ramMemoryType]);
                }
            }
        }


        /// <summary>
        /// Subscribes to value changed.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="eventHandler">The event handler.</param>
        public void SubscribeToValueChanged(MemoryTypeID memType, ParamIdentifier paramId, Int32 channel, SettingChanged_EventHandler eventHandler)
        {
            // There is no null check. An unknown memory type or parameter throws
            // NullReferenceException.
            GetSettingCollection(memType).Get(paramId, channel).SettingChangedEvent += eventHandler;
        }

        /// <summary>
        /// Gets the param value_ only if previously set.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public bool GetParamValue_OnlyIfPreviouslySet( MemoryTypeID memType, ParamIdentifier paramId, Int32 channel, out double value )
        {
            bool isSet = false;

            // A null setting gives false with value 0, but an unknown memory type makes
            // GetSettingCollection return null and the Get call throw.
            var setting = GetSettingCollection( memType ).Get( paramId, channel );

            if ( setting != null )
            {
                value = setting.Value;
                isSet = true; 
            }
            else
            {
                value = 0; 
            }

            return isSet; 
        }

        #endregion
        
        #endregion

        #region Member Variables
        
        /// <summary>
        /// Current data block, collection of parameter state and I/O definitions for a specific version of an EngineeringFirmware DSP
        /// image.
        /// </summary>
        private FirmwareConfig m_FirmwareConfig;

        /// <summary>
        /// The firmware configuration file entry
        /// </summary>
        private FirmwareConfigFileEntry m_FirmwareConfigFileEntry;

        /// <summary>
        /// The Description of the definition file.
        /// </summary>
        private string m_Description;

        /// <summary>
        /// A flag that tells whether or not something in the EngineeringDatabase has changed and whether or not it even needs to be checked later.
        /// </summary>
        private bool m_DefinitionModified = false;

        /// <summary>
        /// A table of parameters (along with their attributes) organized by parameter identifier.
        /// </summary>
        private ParamSets m_ParamSets;

        /// <summary>
        /// A table of the memory blocks (along with their attributes) organized by memory type.
        /// </summary>
        private MemoryBlockCollection m_MemoryBlocks;

        /// <summary>
        /// This object handles the translation between engineering value and instrument hardware 
        /// value in both directions.  It also handles the up and down quantizations
        /// </summary>
        private IParameterTranslator m_ParamTranslator;

        /// <summary>
        /// Points towards the EngineeringDatabase's parameter maps.
        /// </summary>
        private PlatformMap m_PlatformMap;

        /// <summary>
        /// The list of MemoryBlockDefinitions that require checking via the CheckSum mechanism.
        /// </summary>
        private CriticalBlockCollection m_CriticalMemoryBlocks;
        /// <summary>
        /// Cache for GetCriticalMemoryBlockNames, filled on the first call.
        /// </summary>
        private string[] m_criticalMemoryBlockNames; 

        /// <summary>
        /// The Map of memory blocks that are mapped to respective eeprom block.
        /// </summary>
        private MemoryBlockMap m_RamEepromMap;

        /// <summary>
        /// Dictionary of Memory behaviors - one per Memory block containing current values of the knobs, etc.
        /// </summary>
        /// <remarks>
        /// We have to create these 'on demand' because the [Memory] and [ParameterDefinitions] are processed earlier
        /// and do not 'know' about the associated [Settings].
        /// </remarks> 
        private Dictionary<string, FirmwareSettingCollection> m_ParameterSettingsCollections;


        /// <summary>
        /// opcode for calculating max stable gain
        /// </summary>
        private IMaxStableGainCalculations m_maxStableGainCalculations;

        /// <summary>
        /// Contains the filename of the FirmwareDefinition.  This is so that when a Vitals Log file is uploaded it will be compared 
        /// to see if they're from the same instrument.
        /// </summary>
        private string m_FirmwareFilename;

        /// <summary>
        /// holds the matching extensions to the current firmware definition
        /// </summary>
        private string m_FirmwareDefinitionExtension;

        /// <summary>
        /// The STR Data Manager
        /// </summary>
        private MSGDataManager m_MSGData;
                                
        /// <summary>
        /// REM Data manager.  
        /// </summary>
        private IREMDataManager m_REMDataManager; 

        private IAdvancedREMDataManager m_AdvancedREMDataManager; 

        private bool m_privateParamsLoaded;

        /// <summary>
        /// List of the firmware definition files used to assemble this firmware definition.  
        /// Firmware seems to be pieced together.  This should remove the dependence on the Firmware
        /// definition file name for some of the reporting that needs this filename.
        /// </summary>
        private List<FirmwareDefinitionFile> m_firmwareDefinitionFileList;

        /// <summary>
        /// holds the matching extensions to the current firmware definition
        /// </summary>
        private string m_SubjectiveSpaceFirmwareDefinitionExtension;

        /// <summary>
        /// Synchronize object settings to memory
        /// </summary>
        private bool _syncWithMemory;

        /// <summary>
        /// When this is null, the AdaptiveParameterTranslator property falls back to the
        /// pass-through instance.
        /// </summary>
        private IAdaptiveParameterTranslator _parameterTranslator;

        #endregion

        #region Constructors

        /// <summary>
        /// A Communication parameter constructor.
        /// </summary>
        public FirmwareDefinition()
        {
            m_ParamSets = null;
            m_MemoryBlocks = null;
            m_ParamTranslator = null;
            m_PlatformMap = null;
            m_DefinitionModified = false;
            m_Description = null;
            m_FirmwareConfig = null;
            // The critical list, the RAM/EEPROM map, the message data and the file list start
            // empty rather than null, so their users need no null checks. The core collections
            // stay null until they are assigned, and ValidateMembers guards for that.
            m_CriticalMemoryBlocks = new CriticalBlockCollection();
            m_RamEepromMap = new MemoryBlockMap();
            m_MSGData = new MSGDataManager();
            m_firmwareDefinitionFileList = new List<FirmwareDefinitionFile>();
            // Data-changed events are suspended and resumed by default.
            _syncWithMemory = true;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// List of fw definition file metadata that make up this firmware definition.  
        /// </summary>
        public List<FirmwareDefinitionFile> FirmwareDefinitionFile
        {
            get
            {
                return m_firmwareDefinitionFileList;
            }
        }

        /// <summary>
        /// Gets or sets the critical memory blocks.  This is a list of the names Memory Blocks that require a CheckSum to be calculated.  This is so that
        /// we can check to make sure that a hardware device is communicating properly when it comes a time to fit it on a patient.
        /// </summary>
        /// <value>The critical memory blocks.</value>
        public CriticalBlockCollection CriticalMemoryBlocks
        {
            get
            {
                return m_CriticalMemoryBlocks;
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                m_Description = value;
            }
        }

        /// <summary>
        /// Gets or sets the firmware config.
        /// </summary>
        /// <value>The firmware config.</value>
        public FirmwareConfig FirmwareConfig
        {
            get
            {
                return m_FirmwareConfig;
            }
            set
            {
                m_FirmwareConfig = value;
            }
        }

        /// <summary>
        /// Gets or sets the firmware config XML entry.
        /// </summary>
        /// <value>The firmware config XML entry.</value>
        public FirmwareConfigFileEntry ConfigFileEntry
        {
            get
            {
                return m_FirmwareConfigFileEntry;
            }
            set
            {
                m_FirmwareConfigFileEntry = value;
            }
        }

        /// <summary>
        /// A flag that tells whether or not something in the EngineeringDatabase has changed.
        /// </summary>
        public bool DefinitionModified
        {
            get
            {
                // Reports true when this object or any child collection is flagged. Setting the
                // property to false clears only the local flag, while ClearDefinitionModifiedFlags
                // clears all of them.
                if (m_DefinitionModified || 
                    ( ParamSets != null && ParamSets.DefinitionModified ) ||
                    ( MemoryBlocks!= null && MemoryBlocks.DefinitionModified ) ||
                    ( PlatformMap != null && PlatformMap.DefinitionModified ) )
                {
                    return true;
                }
                return false;
            }
            set
            {
                m_DefinitionModified = value;
            }
        }

        /// <summary>
        /// Gets or sets the memory blocks.
        /// </summary>
        /// <value>The memory blocks.</value>
        public MemoryBlockCollection MemoryBlocks
        {
            get
            {
                return m_MemoryBlocks;
            }
            set
            {
                // Reference comparison: assigning the same instance again does not mark the
                // definition modified.
                if ( ( m_MemoryBlocks != value ) )
                {
                    DefinitionModified = true;
                    m_MemoryBlocks = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the param sets.
        /// </summary>
        /// <value>The param sets.</value>
        public ParamSets ParamSets
        {
            get
            {
                return m_ParamSets;
            }
            set
            {
                if ( ( m_ParamSets != value ) )
                {
                    m_ParamSets = value;
                    DefinitionModified = true;
                    // The new parameter sets are given this definition as their parent. A null
                    // assignment throws here after the field has already been replaced.
                    m_ParamSets.ParentCircuit = this;
                }
            }
        }

        /// <summary>
        /// Gets or sets the param translator.
        /// </summary>
        /// <value>The param translator.</value>
        public IParameterTranslator ParamTranslator
        {
            get
            {
                return m_ParamTranslator;
            }
            set
            {

                if ( ( m_ParamTranslator != value ) )
                {
                    DefinitionModified = true;
                    m_ParamTranslator = value;
                }
            }
        }

        /// <summary>
        /// This always returns null. ParamTranslatorFactory throws instead.
        /// </summary>
        public IParamTranslatorFactory ParameterTranslator
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the platform map.
        /// </summary>
        /// <value>The platform map.</value>
        public PlatformMap PlatformMap
        {
            get
            {
                return m_PlatformMap;
            }
            set
            {
                if ( ( m_PlatformMap != value ) )
                {
                    DefinitionModified = true;
                    m_PlatformMap = value;
                }
            }
        }

        /// <summary>
        /// Gets the memory parameter map.
        /// </summary>
        /// <returns></returns>
        public List<IParamMap> GetMemoryParamMap()
        {
            // The returned list is a new copy, so adding to it or removing from it leaves the
            // platform map unchanged.
            return (from ParamMap pm in m_PlatformMap select (IParamMap)pm).ToList();
        }

        /// <summary>
        /// A map linking a memory block that has a master copy (RAM) vs its slave copy (EEPROM).  This
        /// is used for writing transactions to memory devices where a copy of the data is kept in RAM, vs being saved for
        /// a permanent basis into EEPROM where we're saving a delta required to change from the current RAM
        /// configuration to match the saved off EEPROM configuration.
        /// </summary>
        /// <value>The RAM eeprom map.</value>
        public MemoryBlockMap RamEepromMap
        {
            get
            {
                return m_RamEepromMap;
            }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        public int Version
        {
            get
            {
                return m_Version;
            }
            set
            {
                if (m_Version != value)
                {
                    DefinitionModified = true;
                    m_Version = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the max stable gain calculation opcode.
        /// </summary>
        /// <value>The max stable gain calculations.</value>
        public IMaxStableGainCalculations MaxStableGainCalculations
        {
            get
            {
                return m_maxStableGainCalculations;
            }
            set
            {
                m_maxStableGainCalculations = value;
            }
        }

        /// <summary>
        /// Gets or sets the firmware filename.
        /// </summary>
        /// <value>The firmware filename.</value>
        public string FirmwareFilename
        {
            get
            {
                return m_FirmwareFilename;
            }
            set
            {
                m_FirmwareFilename = value;
            }
        }

        /// <summary>
        /// Gets or sets the firmware definition extension.
        /// </summary>
        /// <value>The firmware def. extension.</value>
        public string FirmwareDefinitionExtension
        {
            get
            {
                return m_FirmwareDefinitionExtension;
            }
            set
            {
                m_FirmwareDefinitionExtension = value;
            }
        }

        /// <summary>
        /// Gets the STR manager object.
        /// </summary>
        /// <value>The subjective space REM.</value>
        public MSGDataManager MSGData
        {
            get
            {
                return m_MSGData;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [private params loaded].
        /// </summary>
        /// <value><c>true</c> if [private params loaded]; otherwise, <c>false</c>.</value>
        public bool PrivateParamsLoaded
        {
            get
            {
                return m_privateParamsLoaded; 
            }
            set 
            {
                m_privateParamsLoaded = value;
            }
        }

        /// <summary>
        /// gets the monitor params loaded state
        /// </summary>
        /// <value><c>true</c> if [monitor params loaded]; otherwise, <c>false</c>.</value>
        public bool MonitorParamsLoaded
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the type name of this definition.
        /// </summary>
        /// <value>The definition type.</value>
        public string DefinitionType
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Gets or sets the firmware definition extension.
        /// </summary>
        /// <value>The STR enabled firmware def. extension.</value>
        public string SubjectiveSpaceFirmwareDefinitionExtension
        {
            get
            {
                return m_SubjectiveSpaceFirmwareDefinitionExtension;
            }
            set
            {
                m_SubjectiveSpaceFirmwareDefinitionExtension = value;
            }
        }

        #endregion

        #region Private\Protected Functions

        /// <summary>
        /// Takes a param and sets the engineering unit value into the associated DSP image.
        /// </summary>
        /// <param name="paramDef">Parameter definition.</param>
        /// <param name="memDef">Memory definition.</param>
        internal double AssignValue(ParamDefinition paramDef, MemoryBlockDefinition memDef, double value)
        {
            // Public callers get the reverse-translated value, so the engineering value matches
            // the stored bits.
            return AssignValue(paramDef, memDef, value, true);
        }

        /// <summary>
        /// Takes a param and sets the engineering unit value into the associated DSP image.
        /// If the translation fails, then the entire transaction is aborted.
        /// Use nested transactions to set (failure protected) params.
        /// </summary>
        /// <param name="paramDef">Parameter definition.</param>
        /// <param name="memDef">Memory definition.</param>
        /// <param name="value">Parameter value.</param>
        /// <param name="needsReturnValue">Should we reverse translate or just recurse?
        /// Used by SetToDefault logic - which doesn't reverse translate because multiple defaults
        /// can resolve to the same DSP value, resulting in the initial reverse translated value being possibly
        /// different than the value originally passed in. 
        /// This means we have to reverse translate in the SetParamValue logic in the outer loop!
        /// </param>
        protected double AssignValue(ParamDefinition paramDef, MemoryBlockDefinition memDef, double value, bool needsReturnValue)
        {
            ParamIdentifier paramId = (ParamIdentifier)paramDef.ParameterId;

            double parentReverseTranslatedValue = 0;

            // First translate the selected value into something that is usefull to the DSP - in bits
            // At this point the engineering value has been translated from the form GUI wants into a 
            // translated meaningful instrument usefull value - which is still not bits yet. For missing
            // Translations the Eng Value stays the same.
            // When we clip, we clip to this Downsample!
            bool translationSucceeded = ParamTranslator.ParamToDSP(paramDef, memDef, value);

            // Now we take what is in bits and push it back to the engineering 
            // Variable so that the engineering value matches what is in the DSP
            // Bits.  If we don't do this, we have cases where our engineering
            // values don't match what is in the DSP.  Remember that the UI gets
            // the engineering value, so if we take any shortcurts later on, we have
            // to be sure that we fix this.
            if ( needsReturnValue && translationSucceeded )
            {
                // The reverse translation only runs after a successful forward translation. Its
                // own failure also raises the TranslationErrorException below.
                translationSucceeded = ParamTranslator.DSPToParam(paramDef, memDef, out parentReverseTranslatedValue);
            }


            if (!translationSucceeded)
            {
                throw new TranslationErrorException(
                    string.Format(CultureInfo.InvariantCulture,
                                  "Parameter Translation failed with translator {0}.", paramDef.TranslatorName),
                    paramDef.ParameterIdentifier, paramDef.TranslatorIdentifier);
            }




            // Apply that translated value to this param's dependents - if any.
            // This is a speed up where we can avoid re-running the translation a second time since
            // we know the DSP translation equation for a specific translator works for
            // all of these parameters - like Overall gain and the individual Overall gains.
            if (paramDef.Dependents != null)
            {
                // The dependent lookup cache is rebuilt whenever its size differs from
                // DependentCount, for example when it is empty on first use. Dependents are found
                // on the same channel as the parent.
                if (paramDef.DependentDefinitions.Count != paramDef.DependentCount)
                {
                    paramDef.DependentDefinitions.Clear();
                    for (int pos = 0; pos < paramDef.DependentCount; pos++)
                    {
                        ParamDefinition paramDef2 = paramDef.ParentCollection.Find((ParamIdentifier)paramDef.Dependents[pos], (int)paramDef.Channel);
                        ParamSpecification depSpec = new ParamSpecification((ParamIdentifier)paramDef.Dependents[pos], paramDef.Channel);

                        paramDef.DependentDefinitions.Add(depSpec, paramDef2);
                    }
                }
                for (int pos = 0; pos < paramDef.DependentCount; pos++)
                {
                    ParamSpecification indexer = new ParamSpecification((ParamIdentifier)paramDef.Dependents[pos], paramDef.Channel);
                    ParamDefinition paramDef2;
                    if (paramDef.DependentDefinitions.TryGetValue(indexer, out paramDef2))
                    {
                        // Dependents receive the parent's original engineering value, not the
                        // reverse-translated one, and they are not reverse translated themselves.
                        AssignValue(paramDef2, memDef, value, false);
                    }
                    else
                    {
                        // A dependent without a definition aborts the assignment. Earlier
                        // dependents and the parent stay written.
                        ParamIdentifier depEPIdentifier = (ParamIdentifier)paramDef.Dependents[pos];
                        EngineeringException eex = new EngineeringException("FirmwareDefinition.SetParamValue: Dependent ParamDefinition not found.");
                        throw (eex);
                    }
                }
            }

            return parentReverseTranslatedValue;
        }


        /// <summary>
        /// Ensures that the everything is all right within the definition.
        /// </summary>
        /// <exception cref="NullReferenceException">If any of the member variables are null.</exception>
        protected void ValidateMembers()
        {
            // Checked in a fixed order, so the first missing member is the one named in the
            // exception.
            if ( PlatformMap == null )
            {
                throw new System.NullReferenceException( "FirmwareDefinition's PlatformMap is undefined." );
            }
            if ( MemoryBlocks == null )
            {
                throw new System.NullReferenceException( "FirmwareDefinition's MemoryBlocks is undefined." );
            }
            if ( ParamSets == null )
            {
                throw new System.NullReferenceException( "FirmwareDefinition's ParamSets is undefined." );
            }
            if ( ParamTranslator == null )
            {
                throw new System.NullReferenceException( "FirmwareDefinition's ParamTranslator is undefined." );
            }
        }

        #endregion
        
        #region Firmware definition version

        /// <summary>
        /// -1 means no version has been set. The setter flags a change only when the value actually
        /// differs.
        /// </summary>
        private int m_Version = -1;

        #endregion

        #region IParameterSpecifications members
        
        
        /// <summary>
        /// Retrieves a ParamDefinition, given a memtype, param id, and channel - but without applying the mask.
        /// </summary>
        /// <param name="memType">The memory type.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        public IParamDefinition GetParamDefinitionNOMASK( MemoryTypeID memType, ParamIdentifier paramId, Int32 channel )
        {
            return GetParameterDefinition( memType, paramId, channel );
        }

        /// <summary>
        /// Retrieves a ParamDefinition, given a memtype, param id, and channel - but without applying the mask.
        /// </summary>
        /// <param name="paramSetType">The param set type.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        public IParamDefinition GetParamDefinitionNOMASK(ParamSetType paramSetType, ParamIdentifier paramId, Int32 channel)
        {
            // Same as GetParamDefinition: an unknown parameter set type throws
            // NullReferenceException.
            return this.ParamSets.Find(paramSetType).Find(paramId, channel);
        }

        /// <summary>
        /// Members the block exists.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <returns></returns>
        public bool MemoryBlockExists( MemoryTypeID memType )
        {
            return ( FindMemoryBlock( memType ) != null );
        }

        /// <summary>
        /// Finds the memory block - but without applying the mask.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <returns></returns>
        public IMemoryBlockSpecification FindMemoryBlock( MemoryTypeID memType )
        {
            return MemoryBlocks.Find( memType );
        }

        /// <summary>
        /// Finds the memory block - but without the applying the mask.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <returns></returns>
        public IMemoryBlockSpecification FindMemoryBlockNOMASK( MemoryTypeID memType )
        {
            return MemoryBlocks.Find(memType);
        }

        /// <summary>
        /// Gets the parameter collection.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="mask">The mask.</param>
        /// <returns></returns>
        public IParameterCollection GetParameterCollection( MemoryTypeID memType, List<string> mask )
        {
            throw new System.NotImplementedException("This property is only used with new firmware objects!");
        }

        /// <summary>
        /// Retrieves a ParamDefinition, given a memtype, param id, and channel.
        /// </summary>
        /// <param name="memType">The memory type.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="mask">The mask.</param>
        /// <returns></returns>
        public IParamDefinition GetParamDefinition( MemoryTypeID memType, ParamIdentifier paramId, Int32 channel, List<string> mask )
        {
            throw new NotImplementedException("This property is only used with new firmware objects!");
        }

        /// <summary>
        /// Retrieves a ParamDefinition, given a memtype, param id, and channel.
        /// </summary>
        /// <param name="paramSetType">The param set type.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="mask">The mask.</param>
        /// <returns></returns>
        public IParamDefinition GetParamDefinition( ParamSetType paramSetType, ParamIdentifier paramId, Int32 channel, List<string> mask )
        {
            throw new NotImplementedException("This property is only used with new firmware objects!");
        }

        /// <summary>
        /// Returns a List of the Memory Types in the FirmwareDefinition.
        /// </summary>
        /// <param name="mask"></param>
        /// <returns></returns>
        public List<MemoryTypeID> GetMemoryTypes( List<string> mask )
        {
            throw new NotImplementedException("This property is only used with new firmware objects!");
        }

        /// <summary>
        /// Gets the memory parameter map.
        /// </summary>
        /// <param name="mask"></param>
        /// <returns></returns>
        public List<IParamMap> GetMemoryParamMap( List<string> mask )
        {
            throw new NotImplementedException("This property is only used with new firmware objects!");
        }

        /// <summary>
        /// Members the block exists.
        /// </summary>
        /// <param name="memType">Type of the mem.</param>
        /// <param name="mask"></param>
        /// <returns></returns>
        public IMemoryBlockSpecification FindMemoryBlock( MemoryTypeID memType, List<string> mask )
        {
            throw new NotImplementedException("This property is only used with new firmware objects!");
        }

        /// <summary>
        /// Gets the memory parameter map.
        /// </summary>
        /// <returns></returns>
        public List<IParamMap> MemoryParamMap
        {
            get
            {
                return (from ParamMap pm in m_PlatformMap select (IParamMap)pm).ToList();
            }
        }

        /// <summary>
        /// Sets or gets the parameter values.
        /// </summary>
        /// <value>The param values.</value>
        public IParameterValues ParameterValues
        {
            get
            {
                return this;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Sets or gets a copy of the memory block collection.
        /// </summary>
        /// <value>The MBCollection.</value>
        public IMemoryBlockDataCollection MemoryBlockCollection
        {
            get
            {
                return MemoryBlocks;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }
        #endregion

        #region IFirmwareData members
        /// <summary>
        /// Gets the firmware data.
        /// </summary>
        /// <value>The firmware data.</value>
        public IFirmwareData FirmwareData
        {
            get
            {
                return this;
            }
        }
        #endregion

        public IParameterSpecifications ParameterSpecifications
        {
            get { return this; }
        }

        public IFirmwareConfigFileEntry FirmwareConfigFileEntry
        {
            get { return this.ConfigFileEntry;  }
        }

        public IMemoryBlockMap RamEepromSpecification
        {
            get { return RamEepromMap; }
        }

        public IParamTranslatorFactory ParamTranslatorFactory
        {
            get { throw new NotImplementedException("This property is only used with new firmware objects!"); }
        }

        public IAdaptiveParameterTranslator AdaptiveParameterTranslator
        {
            // The getter never returns null. Without an assigned translator, callers get the
            // pass-through instance.
            get { return _parameterTranslator ?? PassthroughAdaptiveParameterTranslator.Instance; }
            set
            {
                // The handler is removed from the old translator before the replacement, so a
                // swapped-out translator no longer writes into memory.
                if (_parameterTranslator != null)
                {
                    _parameterTranslator.ValuesChanged -= ParameterTranslatorOnValuesChanged;
                }

                _parameterTranslator = value;

                if (_parameterTranslator != null)
                {
                    _parameterTranslator.ValuesChanged += ParameterTranslatorOnValuesChanged;
                    // Nominal values are pushed into memory right away on assignment, so the
                    // blocks reflect the new translator before it raises any event.
                    SetNominalParameterValues();
                }
            }
        }

        public bool SyncWithMemory
        {
            get
            {
                return _syncWithMemory;
            }
            set
            {
                // Only affects SuspendMemoryBlockDataChangedEvent and
                // ResumeMemoryBlockDataChangedEvent on this class.
                _syncWithMemory = value;
            }
        }
    }
}
