/*
 * Builds a feature flag set from the circuit definition and uses it to apply per-memory gain
 * offsets and memory environments for manufacturing. It also writes and reads the
 * algorithm-version block as a small XML string, and rebuilds instrument state from an ASCII undo
 * buffer split at bracketed section markers. Further members report which features are supported
 * and count memories. The min/max range methods move a set of adjustments to their extremes to
 * compute output or gain curves. They then put back every writable parameter value they recorded
 * beforehand.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using log4net;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.SynonymResolution;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Translation;

#endregion

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
	using ProductFamily = Definition.ProductFamily;

    /// <summary>
    /// Base class for all 96K HIAs with firmware
    /// </summary>
    public abstract partial class HIAInstrument : AudiologyInstrumentBase
    {
        #region properties

		/// <summary>
		/// Combines the circuit features into one flag set; the telecoil checks come last and use
		/// ^=, which toggles a flag rather than clearing it. Example: MultimemoriesMultimemories4
		/// plus LessThanInductionAutomaticTelephone plus InductionAutomatic gives
		/// MultiMemory4|AutomaticTelephoneResponse, then adds AutomaticTelecoil and toggles
		/// AutomaticTelephoneResponse off, leaving MultiMemory4|AutomaticTelecoil.
		/// </summary>
		protected static FeatureOfAI FeatureFor(CircuitDefinition definition)
		{
			FeatureOfAI foai = FeatureOfAI.None;
			if (definition.SupportsCircuitFeature(CircuitFeatures.MultimemoriesMultimemories2))
				foai |= FeatureOfAI.MultiMemory2;
			if (definition.SupportsCircuitFeature(CircuitFeatures.MultimemoriesMultimemories4))
				foai |= FeatureOfAI.MultiMemory4;
			if (definition.SupportsCircuitFeature(CircuitFeatures.SingleMemory))
				foai |= FeatureOfAI.SingleMemory;
			if (definition.SupportsCircuitFeature(CircuitFeatures.Directional))
				foai |= FeatureOfAI.Directional;
			if (definition.SupportsCircuitFeature(CircuitFeatures.LessThanInductionAutomaticTelephone))
				foai |= FeatureOfAI.AutomaticTelephoneResponse;
			if (definition.SupportsCircuitFeature(CircuitFeatures.LessThanInductionProgrammableTelecoil))
				foai |= FeatureOfAI.ProgrammableTelecoil;
			if (definition.SupportsCircuitFeature(CircuitFeatures.InductionAutomatic))
			{
				foai |= FeatureOfAI.AutomaticTelecoil;
				foai ^= FeatureOfAI.AutomaticTelephoneResponse;
			}
			if (definition.SupportsCircuitFeature(CircuitFeatures.InductionTransducer))
			{
				foai |= FeatureOfAI.InductionCoil;
				foai ^= FeatureOfAI.AutomaticTelecoil;
				foai ^= FeatureOfAI.ProgrammableTelecoil;
			}
			return foai;
		}

        #endregion properties


        #region methods


		/// <summary>
		/// Applies the offset in place: the source and destination memory are the same one.
		/// </summary>
		public void SetdBGainInMemory( int MemoryIndex, double dBRelativeToFOG )
		{
			SetdBGainInMemory( MemoryIndex, MemoryIndex, dBRelativeToFOG );
		}

		/// <summary>
		/// Sets the processing gain value for the destination memory
		/// </summary>
		/// <param name="srcMemoryIndex">Ex: 1</param>
		/// <param name="destMemoryIndex">Ex: 3</param>
		/// <param name="dBRelativeToFOG">gain to lower the place that the DAL constants are set to prior to looking them up</param>
		public virtual void SetdBGainInMemory( int srcMemoryIndex, int destMemoryIndex, double dBRelativeToFOG )
		{
			// Memory indices are zero-based and the enum names are one-based, so index 0 becomes
			// "RAM_Memory1"; Enum.Parse throws if no MemoryTypeID member has that name.
			string srcMemoryString = string.Format( CultureInfo.InvariantCulture, "RAM_Memory{0}", srcMemoryIndex + 1 );
			string destMemoryString = string.Format( CultureInfo.InvariantCulture, "RAM_Memory{0}", destMemoryIndex + 1 );
			MemoryTypeID srcMemoryType = (MemoryTypeID) Enum.Parse( typeof( MemoryTypeID ), srcMemoryString );
			MemoryTypeID destMemoryTypeEnum = (MemoryTypeID) Enum.Parse( typeof( MemoryTypeID ), destMemoryString );

			// Bands where the source memory has no USERGAIN definition are skipped, so only bands
			// that exist in the source scheme are changed in the destination.
			for ( int band = 0; band < Model.FrequencySetProvider.MaxProductDSPBands; band++ )
			{
				if ( GetParamDefinition( srcMemoryType, ParamIdentifier.kParamChannel_Gain_USERGAIN_Static, band ) != null
					/* this determines if it's a valid scheme for reading the constant */)
				{
					//read
					double firstStageConstant = GetParamValue( srcMemoryType, ParamIdentifier.kParamChannel_Gain_USERGAIN_Static, band );
					// Both values are read from the source before anything is written. Example:
					// top 10 and USERGAIN 4 with an offset of -8 write 2 and -4 to the destination
					// band.
					double top = GetParamValue( srcMemoryType, ParamIdentifier.kParamChannel_Output_OUT_Expander_Kth, band );
					//write
					double topGainAdjusted = top + dBRelativeToFOG;
					SetParamValue( destMemoryTypeEnum, ParamIdentifier.kParamChannel_Output_OUT_Expander_Kth, band, topGainAdjusted, false );
					// Each parameter gets its own value plus the same offset. The source is read before
					// either write, so source and destination may be the same memory.
					SetParamValue( destMemoryTypeEnum, ParamIdentifier.kParamChannel_Gain_USERGAIN_Static, band, firstStageConstant + dBRelativeToFOG, false );
				}
			}
		}

		/// <summary>
		/// Resets all the memories to match the user view.  This function may need to be changed to support
		/// products that don't use 4 memories in a way that requires an environment rule for each memory.
		/// </summary>
		protected virtual void SetEnvironmentRulesAndGainsForManufacturing()
		{
			// Every memory is first reset to GeneralWithFOG. The switch then matches the whole
			// flag set exactly, so a combination not listed here only gets that reset. Indices are
			// zero-based, so memory 0 never gets an offset in this method. For example,
			// MultiMemory4 gives memories 1, 2 and 3 offsets of -8, -16 and -8.
			FeatureOfAI foai = FeatureFor( Definition.CircuitDefinition );
			foreach ( IMemory memory in Memories )
			{
				SetHIAMemoryEnvironment( memory.MemoryIndex, MemoryEnvironment.GeneralWithFOG );
			}

			switch ( foai )
			{
				case FeatureOfAI.MultiMemory4:
					SetdBGainInMemory( 1, -8 );
					SetdBGainInMemory( 2, -16 );
					SetdBGainInMemory( 3, -8 );
					break;
				case FeatureOfAI.MultiMemory4WithInductionCoil:
					SetdBGainInMemory( 2, -8 );
					break;
				case FeatureOfAI.MultiMemory4WithATR:
					SetdBGainInMemory( 1, -8 );
					SetdBGainInMemory( 2, -16 );
					SetdBGainInMemory( 3, -8 );
					break;
				case FeatureOfAI.PDIMultiMemory4:
					SetdBGainInMemory( 2, -8 );
					SetdBGainInMemory( 3, -16 );
					break;
				case FeatureOfAI.PDIMultiMemory4WithATR:
					SetdBGainInMemory( 2, -8 );
					SetdBGainInMemory( 3, -8 );
					break;
				case FeatureOfAI.MultiMemory2WithATR:
					SetdBGainInMemory( 1, -8 );
					break;
				case FeatureOfAI.PDIMultiMemory2WithATR:
					SetdBGainInMemory( 2, -8 );
					break;
				case FeatureOfAI.MultiMemory4WithInductionCoilNoGMR:
				{
					SetdBGainInMemory( 2, -8 );
					SetdBGainInMemory( 3, -16 );
					break;
				}
				case FeatureOfAI.PDIMultiMemory4WithInductionCoilNoGMR:
					SetdBGainInMemory( 3, -8 );
					break;
				case FeatureOfAI.SingleMemory:
				case FeatureOfAI.PDIMultiMemory4WithInductionCoil:
				case FeatureOfAI.MultiMemory2WithAUC:
				case FeatureOfAI.PDIMultiMemory2WithAUC:
					break;
				// Any other flag combination returns here, before the adjustment sync and the
				// environment overrides.
				default:
					return;
			}

			// Runs after all gain offsets are written and before any environment override below.
			SyncAdjustmentsWithUntrustedParameters();

			// Only combinations with a special environment appear here. SingleMemory, MultiMemory4
			// and PDIMultiMemory4 fall to default and return, so the final environment sync is not
			// called for them.
			switch ( foai )
			{
				case FeatureOfAI.MultiMemory4WithInductionCoil:
					SetHIAMemoryEnvironment( 1, MemoryEnvironment.FirmwareTelecoil );
					SetHIAMemoryEnvironment( 3, MemoryEnvironment.FirmwareInductionCoil );
					break;
				case FeatureOfAI.MultiMemory4WithATR:
				case FeatureOfAI.PDIMultiMemory4WithATR:
					SetHIAMemoryEnvironment( 3, MemoryEnvironment.FirmwareAutomaticPhone );
					break;
				case FeatureOfAI.PDIMultiMemory4WithInductionCoil:
					SetHIAMemoryEnvironment( 2, MemoryEnvironment.FirmwareTelecoil );
					SetHIAMemoryEnvironment( 3, MemoryEnvironment.FirmwareInductionCoil );
					break;
				case FeatureOfAI.MultiMemory2WithATR:
					SetHIAMemoryEnvironment( 1, MemoryEnvironment.FirmwareAutomaticPhone );
					break;
				case FeatureOfAI.MultiMemory2WithAUC:
					SetHIAMemoryEnvironment( 1, MemoryEnvironment.FirmwareInductionCoil );
					break;
				case FeatureOfAI.PDIMultiMemory2WithAUC:
					SetHIAMemoryEnvironment( 2, MemoryEnvironment.FirmwareTelecoil );
					break;
				case FeatureOfAI.MultiMemory4WithInductionCoilNoGMR:
					SetHIAMemoryEnvironment( 1, MemoryEnvironment.FirmwareTelecoil );
					break;
				case FeatureOfAI.PDIMultiMemory4WithInductionCoilNoGMR:
					SetHIAMemoryEnvironment( 2, MemoryEnvironment.FirmwareTelecoil );
					break;
				default:
					return;
			}
			// After all environments are set, the sync is done once, through the first memory;
			// Memories[0] must be an HIAMemory or the cast throws.
			HIAMemory firstMemory = ((HIAMemory) Memories[ 0 ]);
			firstMemory.SyncAllMemoryEnvironmentsAtOnce();
		}

        /// <summary>
        /// FittingMDA must implement IFittingMdaV1; the direct cast throws InvalidCastException
        /// otherwise.
        /// </summary>
        protected void SetHIAMemoryEnvironment( int MemoryIndex, MemoryEnvironment env )
        {
            IFittingMdaV1 Fitting = (IFittingMdaV1)FittingMDA;
            Fitting.SetMemoryEnvironment( MemoryIndex, env );
        }
        #region IAudiologyInstrument Interface

		public virtual void MatchTinnitusStimulusLevels( IAudiologyInstrument aiSource, int sourceMemoryIndex, int destinationMemoryIndex )
		{
			// Base class does nothing.  Derived classes can override this to do certain things.
		}

		/// <summary>
		/// Empty hook in this class; derived classes may override it.
		/// </summary>
		public virtual void ResetAutoAcclimatization()
		{
		}

		public virtual void ClearAutoAcclimatizationData()
		{

		}


		#endregion
		#endregion // methods
		/// <summary>
		/// Reads the XML that SerializeAlgorithmVersion writes. A null or empty fragment leaves the
		/// document empty, so nothing is changed. The root must be the first child and be named
		/// after MemoryTypeID.AlgorithmVersioning, so a leading XML declaration makes the method do
		/// nothing. Each child's element name is parsed as a ParamIdentifier, its Channel attribute
		/// as an int, and its text as a double, all with the invariant culture. The value is
		/// written even to read-only parameters.
		/// </summary>
		public static void DeserializeAlgorithmVersionInto( EngineeringInstrument engineeringInstrument, string fittingSoftwareParamsXMLFragment )
		{
			XmlDocument fittingSoftwareParamsXMLDoc = new XmlDocument();
			if ( string.IsNullOrEmpty( fittingSoftwareParamsXMLFragment ) == false )
			{
				fittingSoftwareParamsXMLDoc.LoadXml( fittingSoftwareParamsXMLFragment );
			}
			if ( fittingSoftwareParamsXMLDoc.HasChildNodes )
			{
				XmlNode algorithmVersionParentNode = fittingSoftwareParamsXMLDoc.FirstChild;
				string expectedNodeName = MemoryTypeID.AlgorithmVersioning.ToString();
				if ( algorithmVersionParentNode.Name == expectedNodeName )
				{
					foreach ( XmlNode algorithmVersion in algorithmVersionParentNode.ChildNodes )
					{
						// Enum.Parse throws for an element name that is not a ParamIdentifier
						// member, which stops the rest of the loading.
						ParamIdentifier paramIdentifiert = (ParamIdentifier) Enum.Parse( typeof( ParamIdentifier ), algorithmVersion.Name );
						if ( algorithmVersion.Attributes != null )
						{
							int channel = Convert.ToInt32( algorithmVersion.Attributes[ "Channel" ].Value, CultureInfo.InvariantCulture );
							double constVal = Convert.ToDouble( algorithmVersion.InnerText, CultureInfo.InvariantCulture );
							IFirmwareData fwData = engineeringInstrument.FirmwareData;
							IParamDefinition paramDef = fwData.GetParamDefinition( MemoryTypeID.AlgorithmVersioning, paramIdentifiert, channel );
							engineeringInstrument.ParamValues.SetParamValueOverrideReadOnly( MemoryTypeID.AlgorithmVersioning, paramIdentifiert, channel, constVal );
						}
					}
				}
			}
		}

		/// <summary>
		/// Always writes both channels 0 and 1, with 0 for a channel whose parameter does not
		/// exist, and adds no XML declaration. Example: value 3 on channel 0 and none on channel 1
		/// gives &lt;AlgorithmVersioning&gt;&lt;kParamAlgorithmVersioning_Low_Channel
		/// Channel="0"&gt;3&lt;/kParamAlgorithmVersioning_Low_Channel&gt;&lt;kParamAlgorithmVersioning_Low_Channel
		/// Channel="1"&gt;0&lt;/kParamAlgorithmVersioning_Low_Channel&gt;&lt;/AlgorithmVersioning&gt;.
		/// </summary>
		protected static string SerializeAlgorithmVersion( EngineeringInstrument engineeringInstr )
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( string.Format( CultureInfo.InvariantCulture, "<{0}>", MemoryTypeID.AlgorithmVersioning ) );
			for ( int channel = 0; channel <= 1; ++channel )
			{
				builder.Append(
					string.Format( CultureInfo.InvariantCulture, "<{0} Channel=\"{1}\">", ParamIdentifier.kParamAlgorithmVersioning_Low_Channel, channel ));
				double algVer = 0.0;
				if ( engineeringInstr.FirmwareData.ParamExists( MemoryTypeID.AlgorithmVersioning, ParamIdentifier.kParamAlgorithmVersioning_Low_Channel, channel ) )
				{
					algVer = engineeringInstr.GetParamValue( MemoryTypeID.AlgorithmVersioning, ParamIdentifier.kParamAlgorithmVersioning_Low_Channel, channel );
				}

				builder.Append( algVer.ToString( CultureInfo.InvariantCulture ) );
				builder.Append( string.Format( CultureInfo.InvariantCulture, "</{0}>", ParamIdentifier.kParamAlgorithmVersioning_Low_Channel ) );
			}
			builder.Append( string.Format( CultureInfo.InvariantCulture, "</{0}>", MemoryTypeID.AlgorithmVersioning ) );
			string serializedAlgVers = builder.ToString();
			return serializedAlgVers;
		}

		#region AudiologyInstrumentBase Concrete members

		/// <summary>
		/// Writes 1 for TwoState or 0 for Continuous, but only if OutMemory defines the parameter
		/// on channel 0; otherwise the call does nothing.
		/// </summary>
		private void SetTwoStateOutputMode(bool value)
		{
			// Continuous = 0, TwoState = 1
			double continuousTwoStateValue = value ? 1 : 0;
			IParamDefinition definition = GetParamDefinition(MemoryTypeID.OutMemory,
				ParamIdentifier.kParamOutput_Two_State_Controls_EA_State_Control, 0);
			if (definition != null)
			{
				SetParamValue(MemoryTypeID.OutMemory,
					ParamIdentifier.kParamOutput_Two_State_Controls_EA_State_Control,
					continuousTwoStateValue);
			}
		}

		/// <summary>
		/// The copy is built by serializing and deserializing. Full FirmwareDefinition data is
		/// rebuilt with the Default definition type, and any other firmware data uses Reduced.
		/// </summary>
		public override Object Clone()
		{
			if ( m_engineeringInstrument.FirmwareData is FirmwareDefinition )
			{
				return AudiologyInstrumentBuilder.Deserialize( Serialize(), FirmwareDefinitionType.Default );
			}
			return AudiologyInstrumentBuilder.Deserialize( Serialize(), FirmwareDefinitionType.Reduced );
		}


		/// <summary>
		/// Encoding.ASCII replaces any non-ASCII character with '?', so the undo text must stay
		/// within ASCII to round-trip.
		/// </summary>
		public override byte[] SerializeForUndo()
		{
			string serializedString = this.Serialize( SerializationType.Undo );
			return Encoding.ASCII.GetBytes( serializedString );
		}


		/// <summary>
		/// Decodes the bytes, passes the text through Reserialize, and encodes the result again as
		/// ASCII.
		/// </summary>
		public override byte[] ReserializeForUndo( byte[] serializedData )
		{
			string serializedString = Reserialize( Encoding.ASCII.GetString( serializedData ) );
			return Encoding.ASCII.GetBytes( serializedString );
		}


		/// <summary>
		/// Sealed, so every plain Serialize call uses the Normal serialization type.
		/// </summary>
		public sealed override string Serialize()
		{
			return Serialize( SerializationType.Normal );
		}
		#endregion

		#region obsolete

		/// <summary>
		/// Always throws, whatever frequency is passed.
		/// </summary>
		public override int GetDSPChannelFromFrequency( int freq )
		{
			throw new InvalidOperationException( "GetDSPChannelFromFrequency" );
		}
		#endregion

		# region template methods
		/// <summary>
		/// Splits the undo text at four markers. The text before [SerializeFittingData] holds the
		/// memory data, [LinkedMemories] runs up to [DataLog], and [SerializeIdentityMda] runs to
		/// the end. [LinkedMemories] must come before [DataLog], and [SerializeFittingData] before
		/// [SerializeIdentityMda]. A missing marker gives IndexOf -1, and Substring then throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		protected override void OnDeserializeInto( Byte[] serializedData, bool skipAidIsKingData )
        {
            var ascii = Encoding.ASCII.GetString(serializedData);

            var linkedMemoryStartEndIndex = ascii.IndexOf("[LinkedMemories]", StringComparison.InvariantCulture);
            var dataLogStartEndIndex = ascii.IndexOf("[DataLog]", StringComparison.InvariantCulture);
            var fittingDataIndex = ascii.IndexOf("[SerializeFittingData]", StringComparison.InvariantCulture);
            var identityMdaIndex = ascii.IndexOf("[SerializeIdentityMda]", StringComparison.InvariantCulture);

            var memories = ascii.Substring(0, fittingDataIndex);
            DeserializeDataWithNoMDAsInto(memories, skipAidIsKingData);

            // Skips past the 16-character marker. Example: [LinkedMemories] at 100 and [DataLog]
            // at 130 gives start 116 and length 14.
            var linkedMemoryString = ascii.Substring(linkedMemoryStartEndIndex + "[LinkedMemories]".Length, dataLogStartEndIndex - (linkedMemoryStartEndIndex + "[LinkedMemories]".Length));

            // The fitting section starts past the 22-character marker and stops at the identity
            // marker. Its XML is loaded into the fitting MDA before the identity MDA is restored.
            var memoryString1 = ascii.Substring(fittingDataIndex + "[SerializeFittingData]".Length, identityMdaIndex - (fittingDataIndex + "[SerializeFittingData]".Length));
            var xmlDoc1 = new XmlDocument();
            xmlDoc1.LoadXml(memoryString1);
            var ms1 = new XmlNodeReader(xmlDoc1.DocumentElement);
            FittingMDA.DeserializeIntoForUndo(ms1);

            var memoryString3 = ascii.Substring(identityMdaIndex + "[SerializeIdentityMda]".Length);
            var xmlDoc3 = new XmlDocument();
            xmlDoc3.LoadXml(memoryString3);
            var ms3 = new XmlNodeReader(xmlDoc3.DocumentElement);
            // The "as" cast passes null to SetIdentityMDA if the created object does not implement
            // IAudiologyIdentityMdaV1.
            var identityMda = AudiologyIdentityMdaBase.CreateFromXml(ms3);
            SetIdentityMDA(identityMda as IAudiologyIdentityMdaV1);

			// Adjustments are updated only after all memory and MDA data is restored. The
			// linked-memory state is set next. Finally a model-changed event fires for each
			// memory, so listeners see the fully restored state.
			HIAInstrumentBuilder.ReflectInstrumentAndMemoryAdjustments( this, true, false );
            Memories.LinkedMemories.SetState(linkedMemoryString);
            foreach (IMemory mem in Memories)
            {
                ((HIAModelAdapter)Model.ModelAdapter).ManuallyFireModelChangedEvent(mem.MemoryIndex);
            }
        }

        /// <summary>
        /// Does nothing when the instrument lacks the Tinnitus feature. Otherwise it writes 1 or 0
        /// to the enable parameter of the memory's firmware memory, then raises the event with the
        /// same bit.
        /// </summary>
        public void SetTinnitusStimulusForMemory( int memoryIndex, bool enable )
        {
            if (!this.Has( AudiologyFeature.Tinnitus ))
            {
                return;
            }

            int bit = enable ? 1 : 0;
            MemoryTypeID offMemory = CommonAdjustmentFunctions.GetFirmwareMemory( memoryIndex );
            SetParamValue( offMemory, ParamIdentifier.kParamTinnitus_Enable, bit );
            OnTinnitusEnableParameterChanged( this, new TinnitusEnableParameterChangedEventArgs( bit ) );
        }


        #endregion

		#region IAudiologyInstrument members

		/// <summary>
		/// The lookup is built from Definition on the first call and kept in the field; later calls
		/// reuse it.
		/// </summary>
		public sealed override String GetTranslatedSynonym( Synonyms synonym )
		{
		    if ( synonymLookup == null )
		    {
		        synonymLookup = SynonymLookup.ForDefinition( Definition );
            }
			return synonymLookup.GetTextFor( synonym );
		}
		#endregion

		#region features

		/// <summary>
		/// Tapir family products always return true. Other products need the FullSpeedRealTime
		/// feature and must not combine a BTE_90 or MinBTE_p90 style with firmware ID 1 on the Hi2
		/// platform. Example: with the feature, style BTE_90 and firmware 1 on Hi2 give false, but
		/// the same style on another platform gives true.
		/// </summary>
		protected override bool SupportsFullSpeedRealTime()
        {
            if ( Definition.AudiologyInstrumentConfig.ProductFamily.IsTapirProductFamily() )
            {
                return true;
            }

            var nonSupportedStyle = ( Definition.AudiologyInstrumentConfig.StyleID == (int)Style.BTE_90 ||
                                      Definition.AudiologyInstrumentConfig.StyleID == (int)Style.MinBTE_p90 );
            var nonSupportedInstrument = ((HiaFirmwareConfiguration)FirmwareConfig).FirmwareConfig.FirmwareID == 1 &&
                                        ((HiaFirmwareConfiguration)FirmwareConfig).FirmwareConfig.PlatformID == (int)Platform.Hi2;
            return ( Definition.SupportsAudiologyFeature( AudiologyFeature.FullSpeedRealTime ) && !( nonSupportedStyle && nonSupportedInstrument ));
        }

        protected override bool SupportsWidebandOCLPLus()
        {
            return false;
        }

        /// <summary>
        /// Returns null rather than true or false.
        /// </summary>
        protected override bool? SupportsWidebandOCL()
        {
            return null;
        }

        /// <summary>
        /// Returns null rather than true or false.
        /// </summary>
        protected override bool? SupportsDynamicReserveGain()
        {
            return null ;
        }

        /// <summary>
        /// The formula falls back to -1 cast to FittingFormula when FittingMDA is null or not
        /// IFittingMdaV1. The result is cached on the first call and can later only change from
        /// false to true. Example: first call with another formula caches false; a later call with
        /// BiLogic3 sets true; if the formula changes again, it stays true.
        /// </summary>
        protected override bool SupportsSpatialHearing()
        {
            FittingFormula ff = (FittingMDA as IFittingMdaV1)?.FittingFormula ?? (FittingFormula)(-1);

            if ( !_supportsSpatialHearing.HasValue )
            {
                _supportsSpatialHearing = ff == FittingFormula.BiLogic3;
            }

            if ( ! ( _supportsSpatialHearing.Value ) && ff == FittingFormula.BiLogic3 )
            {
                _supportsSpatialHearing = true;
            }

            return _supportsSpatialHearing.Value;
        }

        #endregion features

		#region Hia specific functions

        [Obsolete("This method is being removed. Used <instrument>.Definition.SupportsCircuitFeature instead.")]
		public bool IsFeatureDefined( CircuitFeatures circuitFeature )
		{
            return Definition.SupportsCircuitFeature(circuitFeature);
		}

        /// <summary>
        /// gets the number of memories available to the user.  If auto feature in that inst, then it will return the count for including it.
        /// you can set this behavior using the argument
        /// </summary>
        internal int NumberOfMemories(bool includeManufacturingMemories)
        {
            // Checks the memory-count features from largest to smallest, so 4 wins over 3, 2 and
            // 1, and throws if none is set. With includeManufacturingMemories, a Directional
            // circuit with fewer than 4 memories gets one more. Example: a directional 2-memory
            // circuit gives 3, and a directional 4-memory circuit stays at 4.
            int ret = int.MinValue;
            if (Definition.SupportsCircuitFeature(CircuitFeatures.MultimemoriesMultimemories4))
            {
                ret = 4;
            }
            else if (Definition.SupportsCircuitFeature(CircuitFeatures.MultimemoriesMultimemories3))
            {
                ret = 3;
            }
            else if (Definition.SupportsCircuitFeature(CircuitFeatures.MultimemoriesMultimemories2))
            {
                ret = 2;
            }
            else if (Definition.SupportsCircuitFeature(CircuitFeatures.SingleMemory))
            {
                ret = 1;
            }
            if ( ret == int.MinValue )
            {
                throw new AudiologyException( "NumberOfMemories failed due to invalid CircuitFeatures." );
            }
            if ( includeManufacturingMemories && ret < 4
				&& Definition.SupportsCircuitFeature( CircuitFeatures.Directional ) )
            {
                ++ret; //this is an assumption you have 4 memories and a user and an auto
            }
            return ret;
        }

        /// <summary>
        /// True if any one of the seven volume-related circuit features is supported.
        /// </summary>
        public bool HasPhysicalVC()
        {
            bool hasPhysicalVC = Definition.SupportsCircuitFeature( CircuitFeatures.VolumeControl );
            hasPhysicalVC |= Definition.SupportsCircuitFeature( CircuitFeatures.ProductFeatureProgrammableVolumeControl );
            hasPhysicalVC |= Definition.SupportsCircuitFeature( CircuitFeatures.CoReOneClickQuickAdjust );
            hasPhysicalVC |= Definition.SupportsCircuitFeature( CircuitFeatures.CoReTrueCurrentVolumeLessVC );
            hasPhysicalVC |= Definition.SupportsCircuitFeature( CircuitFeatures.CoReMasterGainPot );
            hasPhysicalVC |= Definition.SupportsCircuitFeature( CircuitFeatures.CoReTrueCurrentReverseControl );
            hasPhysicalVC |= Definition.SupportsCircuitFeature( CircuitFeatures.ProductFeatureProgrammableRampVCTimeConstant );
            return hasPhysicalVC;
        }

		public override void SetDigitalVC2GToneIndex( bool vcIncreaseAndDecreaseEnable )
		{
			CommonAdjustmentFunctions.SetDigitalVC2GToneIndex(this, vcIncreaseAndDecreaseEnable);
		}

        #endregion // Hia specific functions

		/// <summary>
		/// Null permission arrays let every adjustment move both up and down; output rather than
		/// gain is measured.
		/// </summary>
		public override void GetAdjustmentMinMaxRangeOutput(int memoryIndex, IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, double level, Curve maxCurve, Curve minCurve)
		{
			this.GetAdjustmentMinMaxRangeOutputOrGain(memoryIndex, adjustmentsUsedToMeasure, null, null, level, maxCurve, minCurve, true);
		}

		public override void GetAdjustmentMinMaxRangeOutput(int memoryIndex, IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, bool[] allowPositionUpPerAdjustment,
			bool[] allowPositionDownPerAdjustment, double level, Curve maxCurve, Curve minCurve)
		{
			this.GetAdjustmentMinMaxRangeOutputOrGain(memoryIndex, adjustmentsUsedToMeasure, allowPositionUpPerAdjustment, allowPositionDownPerAdjustment, level, maxCurve, minCurve, true);
		}

		/// <summary>
		/// Null permission arrays become all-true arrays with one entry per adjustment. Model and
		/// position events for the memory stay suppressed until the outer finally, even when an
		/// exception is thrown. Adjustments that may move down are set to max, and the curve goes
		/// into maxCurve. Then adjustments that may move up are set to min, and the curve goes into
		/// minCurve. An adjustment allowed only down stays at max during the second pass. If no
		/// adjustment is allowed in a direction, that curve is left unchanged.
		/// </summary>
		private void GetAdjustmentMinMaxRangeOutputOrGain(int memoryIndex, IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure,
			bool[] allowPositionUpPerAdjustment, bool[] allowPositionDownPerAdjustment, double level, Curve maxCurve, Curve minCurve, bool useOutput)
		{
			if (allowPositionUpPerAdjustment == null)
			{
				allowPositionUpPerAdjustment = new bool[adjustmentsUsedToMeasure.Length];
				for (int i = 0; i < allowPositionUpPerAdjustment.Length; i++)
				{
					allowPositionUpPerAdjustment[i] = true;
				}
			}
			if (allowPositionDownPerAdjustment == null)
			{
				allowPositionDownPerAdjustment = new bool[adjustmentsUsedToMeasure.Length];
				for (int i = 0; i < allowPositionDownPerAdjustment.Length; i++)
				{
					allowPositionDownPerAdjustment[i] = true;
				}
			}
			this.BeginModelChangedAndAdjPosChangedEventSuppression(memoryIndex);
			try
			{
				EngineeringInstrument ei = this.EngineeringInstrument;
				MemoryTypeID memoryType = this.GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex));
				IParameterCollection paramCollection = ei.FirmwareData.GetParameterCollection(memoryType);
				// Records the current value of every non-read-only parameter in the memory's
				// firmware memory type that ParameterWrapper.Create can wrap. The inner finally
				// writes these values back, undoing whatever the SetToMax and SetToMin calls
				// changed.
				Dictionary<ParameterWrapper, double> paramsThatWeMightMuck = paramCollection.ParameterDefinitionList.Where(paramDef => paramDef.ReadOnly == false).Select(
					paramDef => ParameterWrapper.Create(ei.ParamValues, memoryType, paramDef.ParameterIdentifier, (int)paramDef.Channel)).Where(
					param => param != null).Select(param => new { param, value = param.Value }).ToDictionary(arg => arg.param, arg => arg.value);
				foreach (IMinMaxMeasurableAdjustment adjustment in adjustmentsUsedToMeasure)
				{
					(adjustment).BeginMinMaxMeasurement();
				}
				IMemory iMemory = this.GetMemory(memoryIndex);
				// When a MusicAdaptation adjustment exists, it is also put into measurement mode
				// and ended in the inner finally.
				IAdjustment musicAdjustment = iMemory.Adjustments["MusicAdaptation"];
				if (musicAdjustment != null)
				{
					((IMinMaxMeasurableAdjustment)musicAdjustment).BeginMinMaxMeasurement();
				}
				try
				{
					bool setAimBack = false;
					// At a level of 200.0 or more with RealSpeech input, the DAL stimulus is used
					// for the curves. RealSpeech is set back afterwards, again without events.
					if (level >= 200.0 && this.Model.InputStimulus == InputStimulus.RealSpeech)
					{
						this.Model.SetInputStimulusWithOutEvents(InputStimulus.DAL);
						setAimBack = true;
					}
					bool calculateMinLevel = false;
					for (int i = 0; i < adjustmentsUsedToMeasure.Length; i++)
					{
						if (allowPositionDownPerAdjustment[i])
						{
							calculateMinLevel = true;
							adjustmentsUsedToMeasure[i].SetToMax();
						}
					}
					if (calculateMinLevel)
					{
						if (useOutput)
						{
							this.Model.GetAcousticOutput(memoryIndex, ModelConsumerType.Adjustments, level, maxCurve);
						}
						else
						{
							this.Model.GetAcousticGain(memoryIndex, ModelConsumerType.Adjustments, level, maxCurve);
						}
					}
					bool calculateMaxLevel = false;
					for (int i = 0; i < adjustmentsUsedToMeasure.Length; i++)
					{
						if (allowPositionUpPerAdjustment[i])
						{
							calculateMaxLevel = true;
							adjustmentsUsedToMeasure[i].SetToMin();
						}
					}
					if (calculateMaxLevel)
					{
						if (useOutput)
						{
							this.Model.GetAcousticOutput(memoryIndex, ModelConsumerType.Adjustments, level, minCurve);
						}
						else
						{
							this.Model.GetAcousticGain(memoryIndex, ModelConsumerType.Adjustments, level, minCurve);
						}
					}
					if (setAimBack)
					{
						this.Model.SetInputStimulusWithOutEvents(InputStimulus.RealSpeech);
					}
				}
				finally
				{
					foreach (KeyValuePair<ParameterWrapper, double> muckedupParam in paramsThatWeMightMuck)
					{
						muckedupParam.Key.Value = muckedupParam.Value;
					}
					// After the parameter values are restored, channel and band adjustments are
					// refreshed from them. The measurement mode is then ended on each adjustment.
					HIAInstrumentBuilder.ReflectChannelAdjustments(this.GetMemory(memoryIndex), true);
					HIAInstrumentBuilder.ReflectBandAdjustments(this.GetMemory(memoryIndex), true);
					foreach (IMinMaxMeasurableAdjustment adjustment in adjustmentsUsedToMeasure)
					{
						adjustment.EndMinMaxMeasurement();
					}
					if (musicAdjustment != null)
					{
						((IMinMaxMeasurableAdjustment)musicAdjustment).EndMinMaxMeasurement();
					}
				}
			}
			finally
			{
				this.EndModelChangedAndAdjPosChangedEventSuppression(memoryIndex);
			}
		}

		/// <summary>
		/// Same as the output variant, but GetAcousticGain fills the curves; every adjustment may
		/// move both ways.
		/// </summary>
		public override void GetAdjustmentMinMaxRangeGain(int memoryIndex, IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure, double level, Curve maxCurve, Curve minCurve)
		{
			this.GetAdjustmentMinMaxRangeOutputOrGain(memoryIndex, adjustmentsUsedToMeasure, null, null, level, maxCurve, minCurve, false);
		}

		/// <summary>
		/// Gain variant that honours the given up and down permissions for each adjustment.
		/// </summary>
		public override void GetAdjustmentMinMaxRangeGain(int memoryIndex, IMinMaxMeasurableAdjustment[] adjustmentsUsedToMeasure,
			bool[] allowPositionUpPerAdjustment, bool[] allowPositionDownPerAdjustment, double level, Curve maxCurve, Curve minCurve)
		{
			this.GetAdjustmentMinMaxRangeOutputOrGain(memoryIndex, adjustmentsUsedToMeasure, allowPositionUpPerAdjustment, allowPositionDownPerAdjustment, level, maxCurve, minCurve, false);
		}
	}
}
