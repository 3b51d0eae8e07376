/*
 * Presents a hearing instrument's fitting record as typed properties over bit fields of a byte
 * buffer. The static factories pass the base factory this namespace's "FittingMdaV" name with a
 * release version, read from the buffer or taken from XML, and a version subclass binds the
 * protected BitMaskField members and lists. Getters read the buffer; most setters write through
 * SetBool, SetUInt or WriteLevel, which raise OnChanged only when the stored value really differs.
 * Some per-memory values and session flags are held only in dictionaries and plain members, not in
 * the buffer. Audiogram and acoustic plumbing notifications can be suspended and are then
 * delivered once on resume.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using Zenrovio.Framework;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
	/// <summary>
	/// Base of the fitting MDA versions: the fitting data that a hearing care specialist's session
	/// leaves in the instrument (audiogram, side, formula, memory environments, test modes, real
	/// ear levels, lock code...). Each field is a BitMaskField bound to the byte buffer by the
	/// version class, which also writes and reads the XML form. The concrete class is chosen by
	/// appending the release version to "FittingMdaV".
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public abstract class FittingMdaBase : ManufacturerDataAreaBase, IFittingMdaV1
	{
		#region Constants and fields

		/// <summary>
		/// Prefix of the version class names; GetFullyQualifiedBaseTypeName puts this namespace in
		/// front of it.
		/// </summary>
		private static readonly string _classBaseName = "FittingMdaV";

		/// <summary>
		/// Threshold level written for a band that holds no audiogram point. The 6-bit threshold
		/// fields hold levels in 5 dB steps, raw 1 being -10 dB HL and raw 29 being 130 dB HL, so
		/// raw 0 (an empty buffer) is one step below the audiogram range.
		/// </summary>
		protected const int MDA_NULL_AUDIOGRAM_LEVEL = Audiogram.MIN_AUDIOGRAM_LEVEL_VALUE - AudiogramLevelStep;

		/// <summary>
		/// Width of one raw step of the threshold and UCL fields: raw r reads as
		/// MDA_NULL_AUDIOGRAM_LEVEL + 5 * r, so raw 1 is Audiogram.MIN_AUDIOGRAM_LEVEL_VALUE.
		/// </summary>
		private const int AudiogramLevelStep = 5;
		/// <summary>
		/// The soft and average real ear input levels are each stored as a raw step count above
		/// their own base, so the same raw 0 means 50 for soft and 65 for average.
		/// </summary>
		private const int SoftAREInputLevelBase = 50;
		private const int AverageAREInputLevelBase = 65;
		private const int AREInputLevelStep = 5;
		private const int LoudAREInputLevelValue = 90;
		/// <summary>
		/// Highest raw step of the soft and average input level fields, which hold two bits each;
		/// ToAREInputLevelRaw clamps to 0..3.
		/// </summary>
		private const int AREInputLevelMaxRaw = 3;
		/// <summary>
		/// Reference point of FitTime and DataLogClearedTimeInUTC, which store whole seconds since
		/// the Unix epoch.
		/// </summary>
		private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Bound by the version class; until BindFields has run these are null, so ReleaseVersion
		/// and DevelopmentVersion cannot be read.
		/// </summary>
		protected BitMaskField _releaseVersionField;
		protected BitMaskField _developmentVersionField;

		protected BitMaskField _autoFitHasRun;
		protected BitMaskField _side;
		protected BitMaskField _fittingFormula;
		protected BitMaskField _allowedToBeReadByAnyZenrovioInspire;
		protected BitMaskField _HAFirmwareUpgradeStatus;
		protected BitMaskField _audiogramUCLSource;
		protected BitMaskField _audiogramBCLSource;
		protected BitMaskField _audiogramThresholdSource;

		/// <summary>
		/// The capacity is only a hint: each list is empty until the version class adds one field
		/// per band. Band index i pairs with Audiogram.FREQUENCIES[i], and the loops below stop at
		/// the shorter of the two.
		/// </summary>
		protected List<BitMaskField> _acAudiogramPointTypes = new List<BitMaskField>(11);
		protected List<BitMaskField> _acThresholds = new List<BitMaskField>(11);
		protected List<BitMaskField> _bcAudiogramPointTypes = new List<BitMaskField>(11);
		protected List<BitMaskField> _bcThresholds = new List<BitMaskField>(11);
		protected List<BitMaskField> _ucls = new List<BitMaskField>(11);

		/// <summary>
		/// One field per memory for indices 0 to 5; MemoryEnvironmentField maps an index to its
		/// field.
		/// </summary>
		protected BitMaskField _memoryEnvironment0;
		protected BitMaskField _memoryEnvironment1;
		protected BitMaskField _memoryEnvironment2;
		protected BitMaskField _memoryEnvironment3;
		protected BitMaskField _memoryEnvironment4;
		protected BitMaskField _memoryEnvironment5;

		protected BitMaskField _receiverChangePromptOccurred;
		protected BitMaskField _receiverChangeInProgress;
		protected BitMaskField _userTestMode;
		protected BitMaskField _aidInTestMode;
		protected BitMaskField _checkForFittingFormulaConflict;
		protected BitMaskField _adaptiveExpansionApplied;
		protected BitMaskField _AFIStateIsValid;
		protected BitMaskField _processedAutoPathCondition;
		protected BitMaskField _touchMemoryAndVolumeControlConfigurationPromptOccurred;
		protected BitMaskField _fittedAsBinaural;
		protected BitMaskField _subscriptionEnabled;
		protected BitMaskField _ventSetByInspire;
		protected BitMaskField _changedByBestFitPro;
		protected BitMaskField _acousticPlumbingItemId;
		protected BitMaskField _BestFitParameterSetVersion;
		protected BitMaskField _tatraTelephoneBeepTonesLevelOffsetFrom60dB;
		protected BitMaskField _tatraTelephoneBackCompatHasBeenRun;
		protected BitMaskField _tatraTelephoneBeepTonesEnabled;
		protected BitMaskField _ricReceiverType;
		protected BitMaskField _useMeasuredRECD;
		protected BitMaskField _isRealEarCapable;
		protected BitMaskField _isTestREMToneLevelSetToPediatric;
		protected BitMaskField _useAdvancedRealEarModelError;
		protected BitMaskField _averageAREInputLevel;
		protected BitMaskField _softAREInputLevel;
		protected BitMaskField _pediatricGroup;
		protected BitMaskField _experienceManagerLevel;
		protected BitMaskField _ventID;
		protected BitMaskField _haLockCode;
		protected BitMaskField _fitTime;
		protected BitMaskField _dataLogClearedTimeInUTC;

		/// <summary>
		/// While true, WriteXml leaves out what an undo must not restore (audiogram, side, firmware
		/// state, test modes, times); while m_deserializeWithUndo is true, ReadXml skips the same.
		/// </summary>
		protected bool m_serializeWithUndo;
		protected bool m_deserializeWithUndo;

		// Values the bound layouts have no room for are kept with the instance for the session.
		private readonly Dictionary<long, int> m_memoryCrossovers = new Dictionary<long, int>();
		/// <summary>
		/// Keyed by memory index; a memory with no entry reads as 0 (false for the tie flags), and
		/// setting that default on an absent key stores nothing.
		/// </summary>
		private readonly Dictionary<int, int> m_memoryExpansionModes = new Dictionary<int, int>();
		private readonly Dictionary<int, int> m_memoryThresholdSpectrumTypes = new Dictionary<int, int>();
		private readonly Dictionary<int, bool> m_tieGSoftAndGAverageTogether = new Dictionary<int, bool>();
		/// <summary>
		/// Held only in this instance; their setters still raise OnChanged.
		/// </summary>
		private int m_reminderDateInterval;
		private int m_uiReserveGainControlSetting;

		/// <summary>
		/// Each suspended flag makes its notifier set the matching pending flag instead of raising
		/// the event; the resume method then raises it once.
		/// </summary>
		private bool m_audiogramChangedSuspended;
		private bool m_audiogramChangedPending;
		private bool m_acousticPlumbingItemChangedSuspended;
		private bool m_acousticPlumbingItemChangedPending;

		#endregion

		#region Construction

		/// <summary>
		/// Leaves every field unbound; CreateNewV6 attaches a buffer and binds the fields
		/// afterwards.
		/// </summary>
		protected FittingMdaBase()
		{
		}

		/// <summary>
		/// Binds the fields to the given buffer, using the development version the buffer holds.
		/// </summary>
		protected FittingMdaBase(IByteBuffer byteBuffer)
		{
			if (byteBuffer == null)
			{
				throw new ArgumentNullException("byteBuffer");
			}

			InitializeClass(byteBuffer);
		}

		public static IFittingMda CreateFromXml(XmlReader reader)
		{
			// Passes a null buffer to the base factory.
			return CreateFromXml(reader, null);
		}

		public static IFittingMda CreateFromXml(XmlReader reader, IByteBuffer byteBuffer)
		{
			// The whole reader is loaded into a document first, so the base factory works on the
			// root element.
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(reader);
			XmlElement rootXMLElement = xmlDoc.DocumentElement;
			return (IFittingMda)ManufacturerDataAreaBase.CreateFromXml(Assembly.GetExecutingAssembly(), GetFullyQualifiedBaseTypeName(), rootXMLElement, byteBuffer);
		}

		/// <summary>
		/// Binds the record the buffer holds to the class of its release version ("FittingMdaV" +
		/// release version), as CreateFromXml does.
		/// </summary>
		public static IFittingMda CreateFromBuffer(IByteBuffer byteBuffer)
		{
			if (byteBuffer == null)
			{
				throw new ArgumentNullException("byteBuffer");
			}

			// The release version field sits at byte 0, bits 7..2, as in every bound layout.
			uint releaseVersion = new BitMaskField(MdaDefinitionsFittingV6.ReleaseVersion, byteBuffer).ValueAsUInt;
			// The base factory picks the version class from this release version, so a buffer that
			// holds an unknown version gets no class built for it here.
			return (IFittingMda)ManufacturerDataAreaBase.CreateFromBuffer(Assembly.GetExecutingAssembly(), GetFullyQualifiedBaseTypeName(), byteBuffer, releaseVersion);
		}

		/// <summary>
		/// A fresh, cleared version 6 record on its own buffer.
		/// </summary>
		public static IFittingMda CreateNewV6()
		{
			// Order matters: the fields need a buffer to bind to, and the version fields must be
			// bound before they can be written.
			FittingMdaBase mda = new FittingMdaV6();
			// Every non-zero development version binds the same layout.
			const uint developmentVersion = 1;
			mda.AttachToInternalBuffer(developmentVersion);
			mda.BindFields(developmentVersion);
			// Written directly, so building a new record raises no OnChanged.
			mda.SetReleaseVersion(mda.CurrentBreakingVersion);
			mda.SetDevelopmentVersion(developmentVersion);
			return mda;
		}

		protected static string GetFullyQualifiedBaseTypeName()
		{
			return typeof(FittingMdaBase).Namespace + "." + _classBaseName;
		}

		#endregion

		#region Version handling

		public override uint DevelopmentVersion
		{
			get { return _developmentVersionField.ValueAsUInt; }
		}

		public override uint ReleaseVersion
		{
			get { return _releaseVersionField.ValueAsUInt; }
		}

		public override uint MdaByteLength
		{
			// The size follows the development version stored in the record, through the version
			// class's GetMdaSize.
			get { return (uint)GetMdaSize(DevelopmentVersion); }
		}

		/// <summary>
		/// The byte size of this layout for the given development version.
		/// </summary>
		public abstract int GetMdaSize(uint nonBreakingVersion);

		/// <summary>
		/// The release version a fresh record of this class carries.
		/// </summary>
		protected abstract uint CurrentBreakingVersion { get; }

		protected override int GetMdaSizeInstance(uint developmentVersion)
		{
			return GetMdaSize(developmentVersion);
		}

		protected override int Checksum
		{
			// This record reports a checksum of 0.
			get { return 0; }
		}

		protected override void SetDevelopmentVersion(uint developmentVersion)
		{
			_developmentVersionField.ValueAsUInt = developmentVersion;
		}

		protected override void SetReleaseVersion(uint releaseVersion)
		{
			_releaseVersionField.ValueAsUInt = releaseVersion;
		}

		public void SetReleaseVersionFittingMDA(int releaseVersion)
		{
			// The int is cast to uint, and the record is rewritten and OnChanged raised only when
			// the value differs.
			if (ReleaseVersion != (uint)releaseVersion)
			{
				SetReleaseVersion((uint)releaseVersion);
				OnChanged();
			}
		}

		/// <summary>
		/// Clears every field; the record keeps its versions.
		/// </summary>
		public void SetToFactorySettings()
		{
			// Both versions are captured first because LoadDefaultValues clears the version fields
			// with everything else.
			uint releaseVersion = ReleaseVersion;
			uint developmentVersion = DevelopmentVersion;
			LoadDefaultValues();
			// A buffer that held release version 0 is given the class's current breaking version,
			// so a reset record can still be bound by CreateFromBuffer.
			SetReleaseVersion(releaseVersion == 0 ? CurrentBreakingVersion : releaseVersion);
			SetDevelopmentVersion(developmentVersion);
			// Listeners are told about the now empty air conduction curve, unless audiogram
			// notifications are suspended.
			OnAudiogramChanged();
			OnChanged();
		}

		#endregion

		#region XML

		/// <summary>
		/// Writes the fields of this layout; returns true when reading a threshold reported a
		/// stored value that had to be treated as empty.
		/// </summary>
		protected abstract bool WriteXmlElements(XmlWriter writer);

		public override void WriteXml(XmlWriter writer)
		{
			if (writer == null)
			{
				// A null writer raises ArgumentException, not ArgumentNullException.
				throw new ArgumentException("argument 'writer' cannot be null.", "writer");
			}

			// Any failure while writing, including one raised by the version class, is rethrown as
			// MdaFormatException with the original as inner exception; elements already written
			// stay in the writer.
			try
			{
				writer.WriteStartElement("FittingMDA");
				WriteXmlElements(writer);
				writer.WriteEndElement();
			}
			catch (Exception e)
			{
				throw new MdaFormatException("Unable to write the Fitting MDA to XML.", e);
			}
		}

		public void WriteXmlForUndo(XmlWriter writer)
		{
			// The flag is cleared in finally, so a failed undo write leaves later WriteXml calls
			// writing every element.
			m_serializeWithUndo = true;
			try
			{
				WriteXml(writer);
			}
			finally
			{
				m_serializeWithUndo = false;
			}
		}

		public event EventHandler FittingMDADeserializedForUndo;

		public void DeserializeIntoForUndo(XmlReader reader)
		{
			// The document is loaded before the flag is set, so a malformed input throws with the
			// flag untouched.
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(reader);
			m_deserializeWithUndo = true;
			try
			{
				ReadXml(xmlDoc.DocumentElement);
			}
			finally
			{
				m_deserializeWithUndo = false;
			}

			// Raised only after the flag is cleared, so handlers that write XML get the full form.
			OnFittingMDADeserializedForUndo();
		}

		public void DeserializeIntoForUndo(byte[] byteBuffer)
		{
			if (byteBuffer == null)
			{
				throw new ArgumentNullException("byteBuffer");
			}

			// The bytes go to the bound buffer at offset 0, and the bound fields read from that
			// buffer, so no field is set one by one.
			ByteBuffer.Write(byteBuffer, 0);
			// Thresholds may have changed with the bytes, so the curve is announced again.
			OnAudiogramChanged();
			OnFittingMDADeserializedForUndo();
		}

		private void OnFittingMDADeserializedForUndo()
		{
			// The undo event goes to its listeners before the general change notification.
			FittingMDADeserializedForUndo?.Invoke(this, EventArgs.Empty);
			OnChanged();
		}

		#endregion

		#region Memory specific fields

		/// <summary>
		/// The memory specific values of a memory, in the order the version class defines, for
		/// copying a memory to another one.
		/// </summary>
		public IList<int> GetFittingMDAMemorySpecificFields(int sourceMemoryIndex)
		{
			return OnGetFittingMDAMemorySpecificFields(sourceMemoryIndex);
		}

		public void SetFittingMDAMemorySpecificFields(int destMemoryIndex, IList<int> state)
		{
			OnSetFittingMDAMemorySpecificFields(destMemoryIndex, state);
		}

		protected abstract IList<int> OnGetFittingMDAMemorySpecificFields(int sourceMemoryIndex);

		protected abstract void OnSetFittingMDAMemorySpecificFields(int destMemoryIndex, IList<int> state);

		public virtual MemoryEnvironment GetMemoryEnvironment(int memoryIndex)
		{
			// Any raw value is cast to the enum, so a value with no named member comes back as-is.
			return (MemoryEnvironment)(int)MemoryEnvironmentField(memoryIndex).ValueAsUInt;
		}

		public virtual void SetMemoryEnvironment(int memoryIndex, MemoryEnvironment value)
		{
			MemoryEnvironmentField(memoryIndex).ValueAsUInt = (uint)value;
			OnChanged();
		}

		private BitMaskField MemoryEnvironmentField(int memoryIndex)
		{
			switch (memoryIndex)
			{
				case 0: return _memoryEnvironment0;
				case 1: return _memoryEnvironment1;
				case 2: return _memoryEnvironment2;
				case 3: return _memoryEnvironment3;
				case 4: return _memoryEnvironment4;
				case 5: return _memoryEnvironment5;
			}

			// Indices outside 0..5, negative ones included, have no field and throw.
			throw new ArgumentException("Only support memory index up to 5 for Memory Environment. Sent in " + memoryIndex);
		}

		public int GetMemoryCrossover(int memoryIndex, int crossoverIndex)
		{
			int value;
			// An absent pair reads as 0.
			return m_memoryCrossovers.TryGetValue(CrossoverKey(memoryIndex, crossoverIndex), out value) ? value : 0;
		}

		public void SetMemoryCrossover(int memoryIndex, int crossoverIndex, int memoryCrossoverValue)
		{
			// Comparing with the getter means storing 0 for an absent pair changes nothing and
			// raises no OnChanged.
			if (GetMemoryCrossover(memoryIndex, crossoverIndex) != memoryCrossoverValue)
			{
				m_memoryCrossovers[CrossoverKey(memoryIndex, crossoverIndex)] = memoryCrossoverValue;
				OnChanged();
			}
		}

		private static long CrossoverKey(int memoryIndex, int crossoverIndex)
		{
			// The memory index fills the high 32 bits and the crossover index the low 32; casting
			// to uint keeps a negative crossover index from filling the high bits. Memory 2,
			// crossover 3 gives 0x0000000200000003.
			return ((long)memoryIndex << 32) | (uint)crossoverIndex;
		}

		public int GetMemoryExpansionMode(int memoryIndex)
		{
			return GetMemoryValue(m_memoryExpansionModes, memoryIndex);
		}

		public void SetMemoryExpansionMode(int memoryIndex, int value)
		{
			SetMemoryValue(m_memoryExpansionModes, memoryIndex, value);
		}

		public int GetMemoryThresholdSpectrumType(int memoryIndex)
		{
			return GetMemoryValue(m_memoryThresholdSpectrumTypes, memoryIndex);
		}

		public void SetMemoryThresholdSpectrumType(int memoryIndex, int value)
		{
			SetMemoryValue(m_memoryThresholdSpectrumTypes, memoryIndex, value);
		}

		public bool GetTieGSoftAndGAvergeTogether(int memoryIndex)
		{
			bool value;
			// An absent memory reads as false.
			return m_tieGSoftAndGAverageTogether.TryGetValue(memoryIndex, out value) && value;
		}

		public void SetTieGSoftAndGAvergeTogether(int memoryIndex, bool value)
		{
			if (GetTieGSoftAndGAvergeTogether(memoryIndex) != value)
			{
				m_tieGSoftAndGAverageTogether[memoryIndex] = value;
				OnChanged();
			}
		}

		private static int GetMemoryValue(Dictionary<int, int> values, int memoryIndex)
		{
			int value;
			return values.TryGetValue(memoryIndex, out value) ? value : 0;
		}

		private void SetMemoryValue(Dictionary<int, int> values, int memoryIndex, int value)
		{
			// Same rule as the crossovers: unchanged values, including the default on an absent
			// key, raise no OnChanged.
			if (GetMemoryValue(values, memoryIndex) != value)
			{
				values[memoryIndex] = value;
				OnChanged();
			}
		}

		#endregion

		#region Change notification

		public void SuspendFittingMDAChangedEvent()
		{
			// Uses the base class's listening switch for the general change notification;
			// audiogram and acoustic plumbing events have their own suspension below.
			UnlistenToOnChanged();
		}

		public void ResumeFittingMDAChangedEvent()
		{
			ListenToOnChanged();
		}

		public event EventHandler UseMeasuredRECDChanged;
		public event EventHandler UseAdvancedRealEarModelErrorChanged;
		public event EventHandler AcousticPlumbingItemChanged;
		public event EventHandler TwoStateOutputModeUpdateNeeded;
		public event EventHandler<ACAudiogramChangedEventArgs> AudiogramChanged;

		public void SuspendAcousticPlumbingItemChanged()
		{
			m_acousticPlumbingItemChangedSuspended = true;
		}

		/// <summary>
		/// A change held back while suspended is reported once on resume.
		/// </summary>
		public void ResumeAcousticPlumbingItemChanged()
		{
			// Suspension is a flag, not a count: one resume ends it however many suspends came
			// before.
			m_acousticPlumbingItemChangedSuspended = false;
			if (m_acousticPlumbingItemChangedPending)
			{
				OnAcousticPlumbingItemChanged();
			}
		}

		public void SuspendAudiogramChangedEvent()
		{
			m_audiogramChangedSuspended = true;
		}

		public void ResumeAudiogramChangedEvent()
		{
			// As with the acoustic plumbing event, a single resume ends any number of suspends and
			// fires at most one event.
			m_audiogramChangedSuspended = false;
			if (m_audiogramChangedPending)
			{
				OnAudiogramChanged();
			}
		}

		/// <summary>
		/// Tells listeners the air conduction curve now held.
		/// </summary>
		protected void OnAudiogramChanged()
		{
			// While suspended, several changes collapse into one pending event.
			if (m_audiogramChangedSuspended)
			{
				m_audiogramChangedPending = true;
				return;
			}

			// Pending is cleared even when nobody listens, so a later resume does not fire a stale
			// event.
			m_audiogramChangedPending = false;
			var handler = AudiogramChanged;
			// No event is raised before the version class has bound the threshold fields.
			if (handler != null && _acThresholds.Count > 0)
			{
				// The curve is rebuilt from the buffer on each call, so handlers get what the
				// record holds now.
				handler(this, new ACAudiogramChangedEventArgs(BuildCurve(_acThresholds, _acAudiogramPointTypes)));
			}
		}

		private void OnAcousticPlumbingItemChanged()
		{
			if (m_acousticPlumbingItemChangedSuspended)
			{
				m_acousticPlumbingItemChangedPending = true;
				return;
			}

			m_acousticPlumbingItemChangedPending = false;
			AcousticPlumbingItemChanged?.Invoke(this, EventArgs.Empty);
		}

		protected void OnTwoStateOutputModeUpdateNeeded()
		{
			TwoStateOutputModeUpdateNeeded?.Invoke(this, EventArgs.Empty);
		}

		#endregion

		#region Audiogram

		/// <summary>
		/// The air conduction threshold of a band in dB HL, MDA_NULL_AUDIOGRAM_LEVEL when the band
		/// holds no point. isAudiogramChanged is true when the stored value lies outside the
		/// audiogram range and is reported as empty.
		/// </summary>
		protected int GetAudiogramThreshold(int bandIndex, out bool isAudiogramChanged)
		{
			return ReadLevel(_acThresholds[bandIndex], out isAudiogramChanged);
		}

		protected int GetBoneConductionThreshold(int bandIndex, out bool isAudiogramChanged)
		{
			return ReadLevel(_bcThresholds[bandIndex], out isAudiogramChanged);
		}

		protected int GetUCL(int bandIndex, out bool isAudiogramChanged)
		{
			return ReadLevel(_ucls[bandIndex], out isAudiogramChanged);
		}

		/// <summary>
		/// Stores a level in dB HL (rounded to the 5 dB step and limited to the audiogram range);
		/// isNullLevel stores the band as empty.
		/// </summary>
		protected void SetAudiogramThreshold(int bandIndex, int level, bool isNullLevel)
		{
			WriteLevel(_acThresholds[bandIndex], level, isNullLevel);
		}

		protected void SetBoneConductionThreshold(int bandIndex, int level, bool isNullLevel)
		{
			WriteLevel(_bcThresholds[bandIndex], level, isNullLevel);
		}

		protected void SetUCL(int bandIndex, int level, bool isNullLevel)
		{
			WriteLevel(_ucls[bandIndex], level, isNullLevel);
		}

		/// <summary>
		/// A band whose no-response bit is set is a no response point; an empty band or a band
		/// without the bit is a normal point.
		/// </summary>
		protected AudiogramPointType GetACAudiogramPointType(int bandIndex, int threshold)
		{
			return GetPointType(_acAudiogramPointTypes[bandIndex], threshold);
		}

		protected AudiogramPointType GetBCAudiogramPointType(int bandIndex, int threshold)
		{
			return GetPointType(_bcAudiogramPointTypes[bandIndex], threshold);
		}

		protected void DeserializeAudiogramPointTypeForACLCurves(XmlElement mdaElement)
		{
			DeserializePointTypes(mdaElement, "ACAudiogramPointType", _acAudiogramPointTypes);
		}

		protected void DeserializeAudiogramPointTypeForBCLCurves(XmlElement mdaElement)
		{
			DeserializePointTypes(mdaElement, "BCAudiogramPointType", _bcAudiogramPointTypes);
		}

		private static void DeserializePointTypes(XmlElement mdaElement, string elementBaseName, List<BitMaskField> pointTypes)
		{
			for (int bandIndex = 0; bandIndex < pointTypes.Count; bandIndex++)
			{
				// Child names are the base name plus the band index, such as
				// "ACAudiogramPointType0"; Normal is passed as the fallback value.
				var pointType = (AudiogramPointType)mdaElement.ConvertChildText(elementBaseName + bandIndex.ToString(CultureInfo.InvariantCulture), XmlConvert.ToInt32, (int)AudiogramPointType.Normal);
				// Only NoResponse sets the bit; every other point type clears it.
				pointTypes[bandIndex].ValueAsBool = pointType == AudiogramPointType.NoResponse;
			}
		}

		private static AudiogramPointType GetPointType(BitMaskField pointTypeField, int threshold)
		{
			// An empty band reads as Normal whatever its bit holds.
			if (threshold == MDA_NULL_AUDIOGRAM_LEVEL)
			{
				return AudiogramPointType.Normal;
			}

			return pointTypeField.ValueAsBool ? AudiogramPointType.NoResponse : AudiogramPointType.Normal;
		}

		private static int ReadLevel(BitMaskField levelField, out bool isAudiogramChanged)
		{
			// Raw 0 gives MDA_NULL_AUDIOGRAM_LEVEL, and raw 3 gives that plus 15, two steps above
			// the minimum audiogram level.
			int level = (int)levelField.ValueAsUInt * AudiogramLevelStep + MDA_NULL_AUDIOGRAM_LEVEL;
			isAudiogramChanged = level > Audiogram.MAX_AUDIOGRAM_LEVEL_VALUE;
			// A raw value above the audiogram maximum is flagged and read as empty, never returned
			// as a level.
			return isAudiogramChanged ? MDA_NULL_AUDIOGRAM_LEVEL : level;
		}

		private void WriteLevel(BitMaskField levelField, int level, bool isNullLevel)
		{
			uint raw = 0;
			// Both the isNullLevel flag and the null level value itself store raw 0.
			if (!isNullLevel && level != MDA_NULL_AUDIOGRAM_LEVEL)
			{
				// Levels are clamped first, so any level below the minimum is stored as raw 1 and
				// any level above the maximum as the top step.
				int limited = Math.Max(Audiogram.MIN_AUDIOGRAM_LEVEL_VALUE, Math.Min(Audiogram.MAX_AUDIOGRAM_LEVEL_VALUE, level));
				// For a level 7 above the minimum: (7 + 5) / 5 = 2.4 rounds to raw 2, read back as
				// minimum + 5; a level 8 above gives 2.6, raw 3, read back as minimum + 10.
				raw = (uint)((int)Math.Round((limited - MDA_NULL_AUDIOGRAM_LEVEL) / (double)AudiogramLevelStep, MidpointRounding.AwayFromZero));
			}

			// Writing only on a difference keeps a repeated put from raising OnChanged.
			if (levelField.ValueAsUInt != raw)
			{
				levelField.ValueAsUInt = raw;
				OnChanged();
			}
		}

		private static AudiogramCurve BuildCurve(List<BitMaskField> levels, List<BitMaskField> pointTypes)
		{
			var curve = new AudiogramCurve();
			for (int bandIndex = 0; bandIndex < levels.Count && bandIndex < Audiogram.FREQUENCIES.Length; bandIndex++)
			{
				bool isCorrupt;
				// The corrupt flag is not needed here: ReadLevel has already turned such a value
				// into the empty level, which the next check skips.
				int level = ReadLevel(levels[bandIndex], out isCorrupt);
				// Empty bands leave their frequency out of the curve rather than adding a point.
				if (level == MDA_NULL_AUDIOGRAM_LEVEL)
				{
					continue;
				}

				// UCL curves have no point type fields and always get Normal points.
				AudiogramPointType pointType = pointTypes == null ? AudiogramPointType.Normal : GetPointType(pointTypes[bandIndex], level);
				curve[Audiogram.FREQUENCIES[bandIndex]] = new AudiogramPoint(level, pointType);
			}

			return curve;
		}

		private void PutCurve(AudiogramCurve curve, List<BitMaskField> levels, List<BitMaskField> pointTypes)
		{
			for (int bandIndex = 0; bandIndex < levels.Count && bandIndex < Audiogram.FREQUENCIES.Length; bandIndex++)
			{
				AudiogramPoint point;
				// A band is empty when the curve is null, lacks the frequency, or holds a null
				// point or AudiogramCurve.INVALIDVALUE.
				if (curve != null && curve.TryGetValue(Audiogram.FREQUENCIES[bandIndex], out point) && point != null && point.Value != AudiogramCurve.INVALIDVALUE)
				{
					// The level is rounded from the curve's double value, then rounded again to
					// the 5 dB step in WriteLevel.
					WriteLevel(levels[bandIndex], (int)Math.Round(point.Value, MidpointRounding.AwayFromZero), false);
					if (pointTypes != null)
					{
						// The point type bit is written directly, so a change to the bit alone
						// raises no OnChanged here; PutAudiogramIntoMDA raises it afterwards.
						pointTypes[bandIndex].ValueAsBool = point.AudiogramPointType == AudiogramPointType.NoResponse;
					}
				}
				else
				{
					WriteLevel(levels[bandIndex], MDA_NULL_AUDIOGRAM_LEVEL, true);
					if (pointTypes != null)
					{
						// An empty band also clears its no-response bit, so a later point at that
						// band starts as Normal.
						pointTypes[bandIndex].ValueAsBool = false;
					}
				}
			}
		}

		/// <summary>
		/// The audiogram held for this record's side: air and bone conduction thresholds and
		/// uncomfortable levels. The record holds its points already limited to the audiogram
		/// range, so there is nothing further to process either way.
		/// </summary>
		public Audiogram GetAudiogramCopy(bool performProcessing = true)
		{
			var audiogram = new Audiogram();
			Side side = Side;
			// All three curves are put on this record's own side of the new audiogram; the other
			// side is left untouched.
			audiogram.SetATLCurve(side, BuildCurve(_acThresholds, _acAudiogramPointTypes));
			audiogram.SetBoneThresholdCurve(side, BuildCurve(_bcThresholds, _bcAudiogramPointTypes));
			// No point type list is passed, so UCL points are Normal.
			audiogram.SetUCLCurve(side, BuildCurve(_ucls, null));
			return audiogram;
		}

		/// <summary>
		/// Stores the curves of one side of the audiogram; a frequency without a point is stored
		/// as empty.
		/// </summary>
		public void PutAudiogramIntoMDA(Audiogram sourceAudiogram, Side sourceSide)
		{
			if (sourceAudiogram == null)
			{
				throw new ArgumentNullException("sourceAudiogram");
			}

			// Frequencies missing from a source curve clear their band here, so the stored record
			// mirrors the source side exactly.
			PutCurve(sourceAudiogram.GetATLCurve(sourceSide), _acThresholds, _acAudiogramPointTypes);
			PutCurve(sourceAudiogram.GetBoneThresholdCurve(sourceSide), _bcThresholds, _bcAudiogramPointTypes);
			PutCurve(sourceAudiogram.GetUCLCurve(sourceSide), _ucls, null);
			// Raised after all three curves are written, so listeners never see a half-copied
			// audiogram.
			OnAudiogramChanged();
			OnChanged();
		}

		public void CopyAudiogramFrom(IFittingMdaV1 sourceMda)
		{
			if (sourceMda == null)
			{
				throw new ArgumentNullException("sourceMda");
			}

			// The source tags are copied first; each setter raises OnChanged only if its value
			// differs.
			AudiogramThresholdSource = sourceMda.AudiogramThresholdSource;
			AudiogramUCLSource = sourceMda.AudiogramUCLSource;
			AudiogramBCLSource = sourceMda.AudiogramBCLSource;
			// The copy is taken from the source's own side and stored under this record's side,
			// since PutAudiogramIntoMDA only reads the curves of the side it is given.
			PutAudiogramIntoMDA(sourceMda.GetAudiogramCopy(false), sourceMda.Side);
		}

		public AudiogramSource AudiogramThresholdSource
		{
			get { return (AudiogramSource)(int)_audiogramThresholdSource.ValueAsUInt; }
			set { SetUInt(_audiogramThresholdSource, (uint)value); }
		}

		public AudiogramSource AudiogramUCLSource
		{
			get { return (AudiogramSource)(int)_audiogramUCLSource.ValueAsUInt; }
			set { SetUInt(_audiogramUCLSource, (uint)value); }
		}

		public AudiogramSource AudiogramBCLSource
		{
			get { return (AudiogramSource)(int)_audiogramBCLSource.ValueAsUInt; }
			set { SetUInt(_audiogramBCLSource, (uint)value); }
		}

		#endregion

		#region Fitting properties

		public FittingFormula FittingFormula
		{
			get { return (FittingFormula)(int)_fittingFormula.ValueAsUInt; }
			set { SetUInt(_fittingFormula, (uint)value); }
		}

		/// <summary>
		/// The one-bit side field: 0 is the right ear, 1 the left ear.
		/// </summary>
		public Side Side
		{
			// A clear bit reads as Right, so a zeroed buffer is a right-ear record.
			get { return _side.ValueAsBool ? Side.Left : Side.Right; }
			// Any value other than Left stores the right ear.
			set { SetBool(_side, value == Side.Left); }
		}

		/// <summary>
		/// Stored as seconds since 1970-01-01 UTC.
		/// </summary>
		public DateTime FitTime
		{
			get { return GetTime(_fitTime); }
			set { SetTime(_fitTime, value); }
		}

		public DateTime DataLogClearedTimeInUTC
		{
			get { return GetTime(_dataLogClearedTimeInUTC); }
			set { SetTime(_dataLogClearedTimeInUTC, value); }
		}

		public bool FitTimeHasBeenSetThisSession { get; set; }

		public bool ShouldShowExperienceManagerDialog { get; set; }

		public int SessionID { get; set; }

		public bool FittedAsBinaural
		{
			get { return _fittedAsBinaural.ValueAsBool; }
			set { SetBool(_fittedAsBinaural, value); }
		}

		public int UIReserveGainControlSetting
		{
			get { return m_uiReserveGainControlSetting; }
			set
			{
				if (m_uiReserveGainControlSetting != value)
				{
					m_uiReserveGainControlSetting = value;
					OnChanged();
				}
			}
		}

		public int ReminderDateInterval
		{
			get { return m_reminderDateInterval; }
			set
			{
				if (m_reminderDateInterval != value)
				{
					m_reminderDateInterval = value;
					OnChanged();
				}
			}
		}

		public bool AidInTestMode
		{
			get { return _aidInTestMode.ValueAsBool; }
			set { SetBool(_aidInTestMode, value); }
		}

		public bool UserTestMode
		{
			get { return _userTestMode.ValueAsBool; }
			set { SetBool(_userTestMode, value); }
		}

		public bool HAFirmwareUpgradeInProgress
		{
			// Every state other than FirmwareAndParametersValid counts as an upgrade in progress.
			get { return HAFirmwareUpgradeStatus != HAFirmwareUpgradeState.FirmwareAndParametersValid; }
		}

		public HAFirmwareUpgradeState HAFirmwareUpgradeStatus
		{
			get { return (HAFirmwareUpgradeState)(int)_HAFirmwareUpgradeStatus.ValueAsUInt; }
			set { SetUInt(_HAFirmwareUpgradeStatus, (uint)value); }
		}

		public uint AcousticPlumbingItemId
		{
			get { return _acousticPlumbingItemId.ValueAsUInt; }
			set
			{
				if (_acousticPlumbingItemId.ValueAsUInt != value)
				{
					_acousticPlumbingItemId.ValueAsUInt = value;
					// The item event, possibly held back while suspended, goes out before the
					// general change notification.
					OnAcousticPlumbingItemChanged();
					OnChanged();
				}
			}
		}

		public bool AFIStateIsValid
		{
			get { return _AFIStateIsValid.ValueAsBool; }
			set { SetBool(_AFIStateIsValid, value); }
		}

		public int BestFitParameterSetVersion
		{
			get { return (int)_BestFitParameterSetVersion.ValueAsUInt; }
			set { SetUInt(_BestFitParameterSetVersion, (uint)value); }
		}

		public bool UseMeasuredRECD
		{
			get { return _useMeasuredRECD.ValueAsBool; }
			set
			{
				if (_useMeasuredRECD.ValueAsBool != value)
				{
					_useMeasuredRECD.ValueAsBool = value;
					// Raised only on a real change and before OnChanged.
					UseMeasuredRECDChanged?.Invoke(this, EventArgs.Empty);
					OnChanged();
				}
			}
		}

		public bool UseAdvancedRealEarModelError
		{
			get { return _useAdvancedRealEarModelError.ValueAsBool; }
			set
			{
				if (_useAdvancedRealEarModelError.ValueAsBool != value)
				{
					_useAdvancedRealEarModelError.ValueAsBool = value;
					UseAdvancedRealEarModelErrorChanged?.Invoke(this, EventArgs.Empty);
					OnChanged();
				}
			}
		}

		public bool AutoFitHasRun
		{
			get { return _autoFitHasRun.ValueAsBool; }
			set { SetBool(_autoFitHasRun, value); }
		}

		public bool ProcessedAutoPathCondition
		{
			get { return _processedAutoPathCondition.ValueAsBool; }
			set { SetBool(_processedAutoPathCondition, value); }
		}

		public bool ReceiverChangePromptOccurred
		{
			get { return _receiverChangePromptOccurred.ValueAsBool; }
			set { SetBool(_receiverChangePromptOccurred, value); }
		}

		public bool ReceiverChangeInProgress
		{
			get { return _receiverChangeInProgress.ValueAsBool; }
			set { SetBool(_receiverChangeInProgress, value); }
		}

		public bool IsRealEarCapable
		{
			get { return _isRealEarCapable.ValueAsBool; }
			set { SetBool(_isRealEarCapable, value); }
		}

		public bool IsTestREMToneLevelSetToPediatric
		{
			get { return _isTestREMToneLevelSetToPediatric.ValueAsBool; }
			set { SetBool(_isTestREMToneLevelSetToPediatric, value); }
		}

		public uint ExperienceManagerLevel
		{
			get { return _experienceManagerLevel.ValueAsUInt; }
			set { SetUInt(_experienceManagerLevel, value); }
		}

		/// <summary>
		/// Two bits in 5 dB steps from 50 dB SPL (50 to 65).
		/// </summary>
		public int SoftAREInputLevel
		{
			get { return SoftAREInputLevelBase + (int)_softAREInputLevel.ValueAsUInt * AREInputLevelStep; }
			set { SetUInt(_softAREInputLevel, ToAREInputLevelRaw(value, SoftAREInputLevelBase)); }
		}

		/// <summary>
		/// Two bits in 5 dB steps from 65 dB SPL (65 to 80).
		/// </summary>
		public int AverageAREInputLevel
		{
			get { return AverageAREInputLevelBase + (int)_averageAREInputLevel.ValueAsUInt * AREInputLevelStep; }
			set { SetUInt(_averageAREInputLevel, ToAREInputLevelRaw(value, AverageAREInputLevelBase)); }
		}

		/// <summary>
		/// The loud level is not stored: it is always 90 dB SPL.
		/// </summary>
		public int LoudAREInputLevel
		{
			get { return LoudAREInputLevelValue; }
		}

		public int GetAREInputLevelFromEnum(InputLevel inputLevel)
		{
			switch (inputLevel)
			{
				case InputLevel.Soft:
					return SoftAREInputLevel;
				case InputLevel.Average:
					return AverageAREInputLevel;
				case InputLevel.Loud:
					return LoudAREInputLevel;
			}

			// Input levels other than soft, average and loud throw.
			throw new ArgumentOutOfRangeException("inputLevel", inputLevel, "Real ear input levels exist for soft, average and loud only.");
		}

		private static uint ToAREInputLevelRaw(int level, int baseLevel)
		{
			// Rounds to the nearest 5 dB step, then clamps. Soft 62: 12 / 5 = 2.4, raw 2, read as
			// 60; soft 72: 4.4, raw 4, clamped to 3, read as 65; soft 40 gives raw 0, read as 50.
			int raw = (int)Math.Round((level - baseLevel) / (double)AREInputLevelStep, MidpointRounding.AwayFromZero);
			return (uint)Math.Max(0, Math.Min(AREInputLevelMaxRaw, raw));
		}

		public int TatraTelephoneBeepTonesEnabledPosition
		{
			get { return (int)_tatraTelephoneBeepTonesEnabled.ValueAsUInt; }
			set { SetUInt(_tatraTelephoneBeepTonesEnabled, (uint)value); }
		}

		/// <summary>
		/// Signed offset of the telephone beep tone level from 60 dB.
		/// </summary>
		public int TatraTelephoneBeepTonesLevelOffsetFrom60dB
		{
			// Read as a signed value, so offsets below 60 dB come back negative.
			get { return _tatraTelephoneBeepTonesLevelOffsetFrom60dB.ValueAsInt; }
			set
			{
				if (_tatraTelephoneBeepTonesLevelOffsetFrom60dB.ValueAsInt != value)
				{
					_tatraTelephoneBeepTonesLevelOffsetFrom60dB.ValueAsInt = value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Before the level was synced up, the same bits held the level position itself.
		/// </summary>
		public int PreEvanstonTatraTelephoneBeepTonesLevelPosition
		{
			// The same bits read as unsigned, for records written before the level was synced up.
			get { return (int)_tatraTelephoneBeepTonesLevelOffsetFrom60dB.ValueAsUInt; }
		}

		public bool IsTelephoneBeepToneLevelSyncedUp
		{
			get { return _tatraTelephoneBackCompatHasBeenRun.ValueAsBool; }
			// Protected set; outside callers can only turn the flag on through
			// TelephoneBeepToneLevelSyncedUp.
			protected set { SetBool(_tatraTelephoneBackCompatHasBeenRun, value); }
		}

		public void TelephoneBeepToneLevelSyncedUp()
		{
			// Goes through SetBool, so OnChanged fires only the first time.
			IsTelephoneBeepToneLevelSyncedUp = true;
		}

		/// <summary>
		/// Set by a version whose layout check finds the music genre memory (index 7) out of step.
		/// </summary>
		public bool IsMusicGenreMemoryEnvOutOfSynch { get; protected set; }

		public void MusicGenreMemoryEnvSynchedUp()
		{
			// This flag is not in the buffer; clearing it raises no OnChanged.
			IsMusicGenreMemoryEnvOutOfSynch = false;
		}

		public bool TouchMemoryAndVolumeControlConfigurationPromptOccurred
		{
			get { return _touchMemoryAndVolumeControlConfigurationPromptOccurred.ValueAsBool; }
			set { SetBool(_touchMemoryAndVolumeControlConfigurationPromptOccurred, value); }
		}

		public bool ChangedByBestFitPro
		{
			get { return _changedByBestFitPro.ValueAsBool; }
			set { SetBool(_changedByBestFitPro, value); }
		}

		public PediatricGroup PediatricGroup
		{
			get { return (PediatricGroup)(int)_pediatricGroup.ValueAsUInt; }
			set { SetUInt(_pediatricGroup, (uint)value); }
		}

		public bool SubscriptionEnabled
		{
			get { return _subscriptionEnabled.ValueAsBool; }
			set { SetBool(_subscriptionEnabled, value); }
		}

		public int VentID
		{
			get { return (int)_ventID.ValueAsUInt; }
			set { SetUInt(_ventID, (uint)value); }
		}

		public bool VentSetByInspire
		{
			get { return _ventSetByInspire.ValueAsBool; }
			set { SetBool(_ventSetByInspire, value); }
		}

		public int HaLockCode
		{
			get { return (int)_haLockCode.ValueAsUInt; }
			set { SetUInt(_haLockCode, (uint)value); }
		}

		public RICReceiverTypeEnum RICReceiverType
		{
			get { return (RICReceiverTypeEnum)(int)_ricReceiverType.ValueAsUInt; }
			set { SetUInt(_ricReceiverType, (uint)value); }
		}

		public bool AllowedToBeReadByAnyZenrovioInspire
		{
			get { return _allowedToBeReadByAnyZenrovioInspire.ValueAsBool; }
			set { SetBool(_allowedToBeReadByAnyZenrovioInspire, value); }
		}

		public bool AdaptiveExpansionApplied
		{
			get { return _adaptiveExpansionApplied.ValueAsBool; }
			set { SetBool(_adaptiveExpansionApplied, value); }
		}

		public bool CheckForFittingFormulaConflict
		{
			get { return _checkForFittingFormulaConflict.ValueAsBool; }
			set { SetBool(_checkForFittingFormulaConflict, value); }
		}

		#endregion

		#region Field helpers

		protected void SetBool(BitMaskField field, bool value)
		{
			// Every flag setter built on this raises OnChanged only on a real change, so repeated
			// writes of the same value stay silent.
			if (field.ValueAsBool != value)
			{
				field.ValueAsBool = value;
				OnChanged();
			}
		}

		protected void SetUInt(BitMaskField field, uint value)
		{
			// Same rule for unsigned fields; the value is written as given, with no range check
			// here.
			if (field.ValueAsUInt != value)
			{
				field.ValueAsUInt = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Text fields hold ASCII padded with zero bytes.
		/// </summary>
		protected static string GetAsciiString(BitMaskField field)
		{
			// Only trailing zero bytes are trimmed; a zero byte inside the text stays in the
			// string.
			return Encoding.ASCII.GetString(field.ValueAsByteArray).TrimEnd('\0');
		}

		protected void SetAsciiString(BitMaskField field, string value)
		{
			// The array spans the whole field, so unused bytes stay zero and pad the text.
			byte[] bytes = new byte[field.BitLength / 8];
			string text = value ?? string.Empty;
			// Text longer than the field is cut to the field's byte count; Encoding.ASCII turns
			// characters outside ASCII into '?'. A field of 4 bytes given "ABCDEF" stores "ABCD".
			Encoding.ASCII.GetBytes(text, 0, Math.Min(text.Length, bytes.Length), bytes, 0);
			// The comparison uses trimmed text, so a value that differs only in trailing zero
			// bytes is not rewritten.
			if (GetAsciiString(field) != Encoding.ASCII.GetString(bytes).TrimEnd('\0'))
			{
				field.ValueAsByteArray = bytes;
				OnChanged();
			}
		}

		private static DateTime GetTime(BitMaskField field)
		{
			// Raw 0, as in a cleared record, reads as the epoch itself.
			return UnixEpoch.AddSeconds(field.ValueAsUInt);
		}

		private void SetTime(BitMaskField field, DateTime value)
		{
			// A local time is converted to UTC; an unspecified kind is taken as UTC already.
			DateTime utc = value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : value;
			double seconds = (utc - UnixEpoch).TotalSeconds;
			// Times before the epoch store 0 and times past the uint range store uint.MaxValue;
			// the cast drops fractions, so 90.7 seconds stores 90.
			uint stored = seconds <= 0 ? 0u : seconds >= uint.MaxValue ? uint.MaxValue : (uint)seconds;
			SetUInt(field, stored);
		}

		#endregion
	}
}
