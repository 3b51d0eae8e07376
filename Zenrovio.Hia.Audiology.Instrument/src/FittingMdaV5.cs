/*
 * Gives typed read and write access to fitting settings stored as bit-mask fields in the byte
 * buffer held by FittingMdaBase. Each getter reads its BitMaskField directly, as an unsigned
 * number, a flag or an ASCII string. Each setter goes through the base helpers SetUInt, SetBool or
 * SetAsciiString. Nothing in this class assigns the fields, so a derived class must bind them to a
 * layout before any property is used. The five music adaptation levels share one index-to-field
 * lookup, used by both the getter and the setter.
 */
using System;
using System.Reflection;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
	/// <summary>
	/// Fitting MDA fields added by versions 2 to 5: patient name, display pair, wireless remote,
	/// push button and auto acclimatization settings, the music adaptation level of memories 0 to
	/// 4 and the ear-to-ear enables. The layout that binds them is the later version's.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	internal abstract class FittingMdaV5 : FittingMdaBase, IFittingMdaV5
	{
		#region Fields

		/// <summary>
		/// Protected so a derived class can bind each field to its place in the buffer layout; this
		/// class only reads and writes through them.
		/// </summary>
		protected BitMaskField _patientName;
		protected BitMaskField _displayPair;
		protected BitMaskField _pushButtonMixed;
		protected BitMaskField _functionsLikeDRVC;
		protected BitMaskField _wirelessRemoteType;
		protected BitMaskField _wirelessRemoteStyle;
		protected BitMaskField _autoAcclimatizationStartLevel;
		protected BitMaskField _firstTargetMatchAppliedToMem6;
		protected BitMaskField _remoteMicEnabled;
		protected BitMaskField _mandarinParameters;
		protected BitMaskField _miniMobileEnabled;

		/// <summary>
		/// One field per memory, reached only by index through MusicAdaptationLevelField.
		/// </summary>
		protected BitMaskField _musicAdaptationLevelMemory0;
		protected BitMaskField _musicAdaptationLevelMemory1;
		protected BitMaskField _musicAdaptationLevelMemory2;
		protected BitMaskField _musicAdaptationLevelMemory3;
		protected BitMaskField _musicAdaptationLevelMemory4;

		protected BitMaskField _e2eMemoryEnabled;
		protected BitMaskField _e2eVolumeControlEnabled;
		protected BitMaskField _e2eMuteEnabled;
		protected BitMaskField _e2eTinnitusEnabled;

		#endregion

		#region Constructors

		protected FittingMdaV5()
		{
		}

		protected FittingMdaV5(IByteBuffer byteBuffer)
			: base(byteBuffer)
		{
		}

		#endregion

		#region Version 2 properties

		public string PatientName
		{
			get { return GetAsciiString(_patientName); }
			set { SetAsciiString(_patientName, value); }
		}

		public int DisplayPair
		{
			// In an unchecked context, a stored value above int.MaxValue comes back negative, and
			// the setter turns -1 into 4294967295 before SetUInt sees it.
			get { return (int)_displayPair.ValueAsUInt; }
			set { SetUInt(_displayPair, (uint)value); }
		}

		public int PushButtonMixed
		{
			get { return (int)_pushButtonMixed.ValueAsUInt; }
			set { SetUInt(_pushButtonMixed, (uint)value); }
		}

		public bool FunctionsLikeDigitalRotaryVC
		{
			get { return _functionsLikeDRVC.ValueAsBool; }
			set { SetBool(_functionsLikeDRVC, value); }
		}

		public WirelessRemoteType WirelessRemoteType
		{
			// The stored number is cast to the enum with no range check, so a value with no named
			// member is returned as it is.
			get { return (WirelessRemoteType)(int)_wirelessRemoteType.ValueAsUInt; }
			set { SetUInt(_wirelessRemoteType, (uint)value); }
		}

		public WirelessRemoteStyle WirelessRemoteStyle
		{
			get { return (WirelessRemoteStyle)(int)_wirelessRemoteStyle.ValueAsUInt; }
			set { SetUInt(_wirelessRemoteStyle, (uint)value); }
		}

		public AutoAcclimatizationStartLevel AutoAcclimatizationStartLevel
		{
			get { return (AutoAcclimatizationStartLevel)(int)_autoAcclimatizationStartLevel.ValueAsUInt; }
			set { SetUInt(_autoAcclimatizationStartLevel, (uint)value); }
		}

		public bool FirstTargetMatchAppliedToMem6
		{
			get { return _firstTargetMatchAppliedToMem6.ValueAsBool; }
			set { SetBool(_firstTargetMatchAppliedToMem6, value); }
		}

		public bool RemoteMicEnabled
		{
			get { return _remoteMicEnabled.ValueAsBool; }
			set { SetBool(_remoteMicEnabled, value); }
		}

		public bool MandarinParameters
		{
			get { return _mandarinParameters.ValueAsBool; }
			set { SetBool(_mandarinParameters, value); }
		}

		public bool MiniMobileEnabled
		{
			get { return _miniMobileEnabled.ValueAsBool; }
			set { SetBool(_miniMobileEnabled, value); }
		}

		#endregion

		#region Version 5 properties

		/// <summary>
		/// The index is resolved by MusicAdaptationLevelField before any read, so an index outside
		/// 0 to 4 throws instead of reading a field.
		/// </summary>
		public virtual int GetMusicAdaptationLevel(int memoryIndex)
		{
			return (int)MusicAdaptationLevelField(memoryIndex).ValueAsUInt;
		}

		/// <summary>
		/// Resolves the index the same way as the getter, so a bad index throws before anything is
		/// written.
		/// </summary>
		public virtual void SetMusicAdaptationLevel(int memoryIndex, int value)
		{
			SetUInt(MusicAdaptationLevelField(memoryIndex), (uint)value);
		}

		/// <summary>
		/// Maps a memory index to its field; for example, 3 gives _musicAdaptationLevelMemory3. Any
		/// other index, such as 5 or -1, falls out of the switch and reaches the ArgumentException.
		/// </summary>
		private BitMaskField MusicAdaptationLevelField(int memoryIndex)
		{
			switch (memoryIndex)
			{
				case 0: return _musicAdaptationLevelMemory0;
				case 1: return _musicAdaptationLevelMemory1;
				case 2: return _musicAdaptationLevelMemory2;
				case 3: return _musicAdaptationLevelMemory3;
				case 4: return _musicAdaptationLevelMemory4;
			}

			throw new ArgumentException("Only support memory index up to 4 for music adaptation level. Sent in " + memoryIndex);
		}

		/// <summary>
		/// Each ear-to-ear enable is a single flag, read through ValueAsBool and written through
		/// SetBool.
		/// </summary>
		public bool E2EMemoryEnabled
		{
			get { return _e2eMemoryEnabled.ValueAsBool; }
			set { SetBool(_e2eMemoryEnabled, value); }
		}

		public bool E2EVolumeControlEnabled
		{
			get { return _e2eVolumeControlEnabled.ValueAsBool; }
			set { SetBool(_e2eVolumeControlEnabled, value); }
		}

		public bool E2EMuteEnabled
		{
			get { return _e2eMuteEnabled.ValueAsBool; }
			set { SetBool(_e2eMuteEnabled, value); }
		}

		public bool E2ETinnitusEnabled
		{
			get { return _e2eTinnitusEnabled.ValueAsBool; }
			set { SetBool(_e2eTinnitusEnabled, value); }
		}

		#endregion
	}
}
