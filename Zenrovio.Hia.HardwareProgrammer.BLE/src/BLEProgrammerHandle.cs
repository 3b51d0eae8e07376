using Zenrovio.Hia.HardwareProgrammer;
using System;
using System.Reflection;
using BLEInterfaces;

namespace Zenrovio.Hia.HardwareProgrammer.BLEProgrammer
{
	#region Overview
		/// <summary>
		/// BLEProgrammerHandle.
		/// </summary>
		/// <remarks>
		///
		///		Provide the interface between the DLL and the BLE Programmer.
		///			- Generalize the name for User Interface presentation.
		///			- Generalize the serial number for User Interface presentation.
		///
		///
		/// </remarks>
	#endregion
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class BLEProgrammerHandle : ProgrammerHandle
	{
		/// <summary>
		/// This is null when the parameterless constructor is used. The TransceiverInfo getter then
		/// builds it lazily from the stored properties.
		/// </summary>
		private BLETransceiverInfo _transceiverInfo;

		public BLEProgrammerHandle()
			:base(ProgrammerType.BLEProgrammer)
		{
			
		}

		public BLEProgrammerHandle(BLETransceiverInfo transceiverInfo)
			:base(ProgrammerType.BLEProgrammer)
		{
			_transceiverInfo = transceiverInfo;

			// Each setter below reads _transceiverInfo.BLETransceiverType, so the field must be
			// assigned before any property is set.
			ComPort = _transceiverInfo.Port;
			Name = _transceiverInfo.Name;
			SerialNumber = _transceiverInfo.SerialNumber;
			// The bool is stored as its string form, "True" or "False", because every property
			// lives in the string property bag.
			Valid = _transceiverInfo.Valid.ToString();
			ReasonForNotValidStringKey = transceiverInfo.ReasonForNotValidStringKey;
		}

		#region Properties

		public BLETransceiverInfo TransceiverInfo
		{
			get
			{
				// This is built once from the current property values. Later property changes do
				// not update the cached instance.
				if (_transceiverInfo == null)
				{
					_transceiverInfo = new BLETransceiverInfo(ComPort, Name, SerialNumber, BLETransceiverType)
					{
						SessionId = SessionId,
						SessionType = SessionType
					};
				}

				return _transceiverInfo;
			}
		}

		public string ComPort
		{
			get { return GetPropertyString(SComPort); }
			set { SetPropertyString(SComPort, value); }
		}

		public string Valid
		{
			get { return GetPropertyString(SValid); }
			set { SetPropertyString(SValid, value); }
		}

		public string ReasonForNotValidStringKey
		{
			get { return GetPropertyString(SReasonForNotValidStringKey); }
			set { SetPropertyString(SReasonForNotValidStringKey, value); }
		}

		public string Name
		{
			get { return GetPropertyString(SName); }
			set { SetPropertyString(SName, value); }
		}

		public string FirmwareVersion
		{
			get { return GetPropertyString(SFirmwareVersion); }
			set { SetPropertyString(SFirmwareVersion, value); }
		}

		public string SerialNumber
		{
			get { return GetPropertyString(SSerialNumber); }
			set { SetPropertyString(SSerialNumber, value); }
		}

		public string SessionId
		{
			get { return GetPropertyString(SSessionId); }
		}

		public BLETransceiverSessionType SessionType
		{
			get
			{
				BLETransceiverSessionType sessionType = BLETransceiverSessionType.Local;
				string parsedString = GetPropertyString(SSessionType);
				if (parsedString != null)
				{
					// Enum.Parse throws on a name that is not defined and accepts numeric strings.
					// IsDefined then rejects numbers that do not match a member, which leaves the
					// Standard default in place.
					var parsedValue = Enum.Parse(typeof(BLETransceiverSessionType), parsedString);
					if (Enum.IsDefined(typeof(BLETransceiverSessionType), parsedValue))
					{
						sessionType = (BLETransceiverSessionType)parsedValue;
					}
				}

				return sessionType;
			}
		}

		public BLETransceiverType BLETransceiverType
		{
			get
			{
				// NL2W is the fallback when no type has been stored or the stored number is not a
				// defined member.
				var transceiverType = BLETransceiverType.NoahLinkWireless2;
				var parsedString = GetPropertyString(SBLETransceiverType);
				if (parsedString != null)
				{
					var parsedValue = Enum.Parse(typeof(BLETransceiverType), parsedString);
					if (Enum.IsDefined(typeof(BLETransceiverType), parsedValue))
					{
						transceiverType = (BLETransceiverType)parsedValue;
					}
				}

				return transceiverType;
			}

			set { SetPropertyString(SBLETransceiverType, value.ToString());  }
		}

		#endregion

		#region Overrides
		/// <summary>
		/// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
		/// </summary>
		/// <param name="programmerHandle">The <see cref="System.Object" /> to compare with this instance.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object programmerHandle)
		{
			if (programmerHandle is BLEProgrammerHandle)
			{
				BLEProgrammerHandle bleProgrammerHandle =
					(BLEProgrammerHandle)programmerHandle;

				// This compares port, name and transceiver type only, so two handles with
				// different serial numbers or firmware versions count as equal. The info is read
				// through TransceiverInfo, which builds it from the stored properties when needed.
				return ((TransceiverInfo.Port == bleProgrammerHandle.TransceiverInfo.Port) &&
						(TransceiverInfo.Name == bleProgrammerHandle.TransceiverInfo.Name) &&
						(TransceiverInfo.BLETransceiverType == bleProgrammerHandle.BLETransceiverType));
			}

			return base.Equals(programmerHandle);
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures such as a hash table.
		/// </returns>
		public override int GetHashCode()
		{
			// The hash comes from the info object rather than from the fields that Equals
			// compares. Handles that are equal by Equals can therefore hash differently unless
			// BLETransceiverInfo hashes on the same fields.
			return _transceiverInfo.GetHashCode();
		}
		#endregion

		#region Private utility methods

		/// <summary>
		/// SetPropertyString.
		/// </summary>
		/// <param name="S"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		/// <remarks>
		/// If we are running as a BLE STICK (single point USB device) we don't want you to be able to change
		/// the Port, Valid, firmware or device choices in the user interfaces.
		/// Child hearing aids (multi-ship) can't be changed by the user - no sense in updating them.
		/// </remarks>
		private void SetPropertyString(string S, string value)
		{
			// For BLESTICK the fixed fields come from the device, and writes to them are silently
			// dropped. This check needs _transceiverInfo to be non-null.
			if (_transceiverInfo.BLETransceiverType.ToString() == "BLESTICK") // no BLESTICK member in this BLETransceiverType
			{
				if (S == SComPort ||
					S == SValid ||
					S == SReasonForNotValidStringKey ||
					S == SFirmwareVersion ||
					S == SSerialNumber)
				{ return; }
			}

			if (_transceiverInfo.BLETransceiverType.ToString() == "OnboardChild") // no OnboardChild member in this BLETransceiverType
			{
				if (S == SSerialNumber)
				{ return; }
			}

			// Writes are an upsert, so setting the same key twice replaces the value instead of
			// throwing.
			if (m_Properties.ContainsKey(S))
			{
				m_Properties[S] = value;
			}
			else
			{
				m_Properties.Add(S, value);
			}
		}

		/// <summary>
		/// GetPropertyString
		/// </summary>
		/// <param name="S"></param>
		/// <returns></returns>
		private string GetPropertyString(string S)
		{
			// This indexes the base property bag directly, so a key that was never set depends on
			// how m_Properties handles a missing key.
			return (string)m_Properties[S];
		}

		#endregion Private utility methods

		private const string SComPort = "ComPort";
		private const string SName = "Name";
		private const string SValid = "Valid";
		private const string SReasonForNotValidStringKey = "ReasonForNotValidStringKey";
		private const string SFirmwareVersion = "FirmwareVersion";
		private const string SSerialNumber = "SerialNumber";
		private const string SBLETransceiverType = "BLETransceiverType";
		private const string SSessionId = "SessionId";
		private const string SSessionType = "SessionType";

	}
}
