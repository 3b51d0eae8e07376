using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Reflection;

using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Framework.Serialization;
using System.Data;

namespace Zenrovio.Hia.Engineering.Firmware
{
	/// <summary>
	/// The firmware configuration object.
	/// </summary>
	[Serializable]
	public class FirmwareConfig : IComparable<FirmwareConfig>, IMinMax<FirmwareConfig>, ISerializerProvider
	{
		/// <summary>
		/// These element names are the XML tag names written by Serialize and matched by
		/// Deserialize, so renaming one breaks reading of previously written data. Parse also uses
		/// three of them as regex group names, so they must stay equal to the group names in the
		/// shorthand regex.
		/// </summary>
		private const string FIRMWARE_CONFIGURATION	= "FirmwareConfiguration";
		private const string FIRMWARE_ID			= "FirmwareID";
		private	const string FITTING_BREAKING_VERSION	= "FittingBreakingVersion";
		private const string FITTING_COMPATIBLE_VERSION = "FittingCompatibleVersion";
		private const string PLATFORM_ID			= "PlatformID";
		private const string PLATFORM_VERSION		= "PlatformVersion";
		private const string FIRMWARE_DATABASE_ID	= "FirmwareDatabaseID";

		/// <summary>
		/// Every field starts at -1, so a default instance is recognisable as unpopulated.
		/// CompareFWDefVersion rejects negative values in the first four compared fields.
		/// </summary>
		private int _firmwareID					= -1;
		private int _fittingBreakingVersion		= -1;
		private int _fittingCompatibleVersion	= -1;
		private int _platformID					= -1;
		private int _platformVersion			= -1;
		private int _firmwareDatabaseID			= -1;

		/// <summary>
		/// Parameterless constructor for firmware configuration
		/// </summary>
		public FirmwareConfig()
		{
		}

		/// <summary>
		/// Overloaded constructor for fureware configuration
		/// </summary>
		/// <param name="firmwareID">firmwareID for this instance</param>
		/// <param name="fittingBreakingVersion">fittingBreaking version for this instance</param>
		/// <param name="platformID">The platform ID for this instance</param>
		/// <param name="platformVersion">The platform version for this instance</param>
		public FirmwareConfig(int firmwareID, int fittingBreakingVersion, int platformID, int platformVersion)
		{
			// FittingCompatibleVersion is set to 0 here rather than left at -1, so instances built
			// with this constructor pass the negative-value check in CompareFWDefVersion.
			// FirmwareDatabaseVersion stays -1.
			FirmwareID				= firmwareID;
			FittingBreakingVersion	= fittingBreakingVersion;
			FittingCompatibleVersion	= 0;
			PlatformID				= platformID;
			PlatformVersion			= platformVersion;
		}

		/// <summary>
		/// Unique HashCode for FirmwareConfig
		/// </summary>
		/// <returns>A unique number representing the instance of FirmwareConfig</returns>
		public override int GetHashCode()
		{
			// Each field is scaled into its own band: PlatformVersion by 1, PlatformID by 8,
			// FirmwareID by 2048, FittingCompatibleVersion by 65536 and FittingBreakingVersion by
			// 1048576. Values larger than their band overlap the next field, and large values wrap
			// silently in unchecked int arithmetic. Example: platform 1, platform version 2,
			// firmware 3, breaking 4, compatible 5 gives 4194304 + 327680 + 6144 + 8 + 2 =
			// 4528138. FirmwareDatabaseVersion is left out, which keeps equal instances hashing
			// equally, since Equals compares a superset of these fields.
			int hashCode;
			hashCode  = FittingBreakingVersion		* 16 * 32 * 256 * 8;
			hashCode += FittingCompatibleVersion	* 32 * 256 * 8;
			hashCode += FirmwareID					* 256 * 8;
			hashCode += PlatformID					* 8;
			hashCode += PlatformVersion;
			return hashCode;
		}

		/// <summary>
		/// Equal operator 
		/// </summary>
		/// <param name="obj1">FirmwareConfig obj 1</param>
		/// <param name="obj2">FirmwareConfig obj 2</param>
		/// <returns></returns>
		public static bool operator == (FirmwareConfig obj1, FirmwareConfig obj2)
		{
			// object.Equals handles the null cases first: two nulls are equal, and one null is
			// unequal. Otherwise it calls the Equals override below, so this operator never
			// recurses into itself.
			return object.Equals(obj1, obj2);
		}

		/// <summary>
		/// Not equal operator
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool operator != (FirmwareConfig obj1, FirmwareConfig obj2)
		{
			return !(obj1 == obj2);
		}
		#region Object Overrides

	    /// <summary>
	    /// Compares this instance to another by PlatformID, PlatformVersion, FirmwareID, FittingBreakingVersion, FittingCompatibleVersion
		/// in that order, and by FirmwareDatabaseVersion.
	    /// </summary>
	    /// <param name="obj">The object that we are comparing to.</param>
	    /// <returns>True if this instance's PlatformID, PlatformVersion, FirmwareID, FittingBreakingVersion, FittingCompatibleVersion and FirmwareDatabaseVersion are equal to objects.
	    /// Otherwise, false.</returns>
		/// <remarks>A null argument is considered to be not equal to this instance.</remarks>
		public override bool Equals(Object firmwareConfig)
		{
			if (firmwareConfig == null)
				return false;
			FirmwareConfig fwConfig = firmwareConfig as FirmwareConfig;
			if (fwConfig == null)
				return false;
			// Equality needs both the five ordering fields and FirmwareDatabaseVersion to match.
			// Two instances can therefore have CompareTo == 0 and still be unequal when only the
			// database version differs.
			return CompareTo(fwConfig) == 0 && FirmwareDatabaseVersion == fwConfig.FirmwareDatabaseVersion;
		}

		/// <summary>
		/// Checks if FirmwareConfig1 is greater than FirmwareConfig2
		/// </summary>
		/// <param name="config1"></param>
		/// <param name="config2"></param>
		/// <returns></returns>
		public static bool operator > (FirmwareConfig config1, FirmwareConfig config2)
		{
			// The relational operators dereference the left operand, so a null on the left throws
			// instead of ordering.
			return config1.CompareTo(config2) > 0;
		}

		/// <summary>
		/// Checks if Firmware config 1 is lesser than Firmwared config 2
		/// </summary>
		/// <param name="config1"></param>
		/// <param name="config2"></param>
		/// <returns></returns>
		public static bool operator < (FirmwareConfig config1, FirmwareConfig config2)
		{
			return config1.CompareTo(config2) < 0;
		}

		/// <summary>
		/// Checks if firmware config 1 is less than or equalto firmware config 2
		/// </summary>
		/// <param name="config1"></param>
		/// <param name="config2"></param>
		/// <returns></returns>
		public static bool operator <= (FirmwareConfig config1, FirmwareConfig config2)
		{
			return config1.CompareTo(config2) <= 0;
		}

		/// <summary>
		/// Checks if the firmware config 1 is greater than or equalto firmware config 2
		/// </summary>
		/// <param name="config1"></param>
		/// <param name="config2"></param>
		/// <returns></returns>
		public static bool operator >= (FirmwareConfig config1, FirmwareConfig config2)
		{
			return config1.CompareTo(config2) >= 0;
		}

		/// <summary>
		/// Checks whether the given firmware configuration is equal to this instance
		/// </summary>
		/// <param name="fwCfg"></param>
		/// <returns></returns>
		public bool CompareIds(FirmwareConfig fwCfg)
		{
			return Equals(fwCfg);
		}
		#endregion
		/// <summary>
		/// Gets the firmware ID.
		/// </summary>
		public int FirmwareID
		{
			get { return _firmwareID; }
			set {_firmwareID = value;}

		}

		/// <summary>
		/// Property for fittingBreakingVersion
		/// </summary>
		public int FittingBreakingVersion
		{
			get { return _fittingBreakingVersion; }
			set { _fittingBreakingVersion = value;}
		}

		/// <summary>
		/// Property for FittingCompatibleVersion
		/// </summary>
		public int FittingCompatibleVersion
		{
			get { return _fittingCompatibleVersion; }
			set { _fittingCompatibleVersion = value;}
		}

		/// <summary>
		/// Firmware database version
		/// </summary>
		public int FirmwareDatabaseVersion
		{
			get { return _firmwareDatabaseID; }
			set { _firmwareDatabaseID = value; }
		}
		/// <summary>
		/// Property for platformID
		/// </summary>
		public int PlatformID
		{
			get { return _platformID; }
			set { _platformID = value; }
		}

		/// <summary>
		/// Property for platform version.
		/// </summary>
		public int PlatformVersion
		{
			get {return _platformVersion;}
			set {_platformVersion = value;}
		}

		/// <summary>
		/// Property to check if Processor is SaSSI
		/// </summary>
		public bool IsSaSSI
		{
			get
			{
				// These are fixed (PlatformID, FirmwareID) pairs. PlatformVersion and the fitting
				// versions do not affect the result.
				if ((PlatformID == 12 && FirmwareID == 5)
					|| (PlatformID == 5 && (FirmwareID == 5 || FirmwareID == 30))
					|| (PlatformID == 6 && FirmwareID == 31)
					|| (PlatformID == 7 && FirmwareID == 0)
					|| (PlatformID == 8 && (FirmwareID == 0 || FirmwareID == 3))
					|| (PlatformID == 9 && FirmwareID == 1)
					|| (PlatformID == 10 && FirmwareID == 2)
					|| (PlatformID == 11 && FirmwareID == 1))
					return true;
				return false;
			}
		}

		/// <summary>
		/// Property to check if Processor is RSL platform
		/// </summary>
		public bool IsRSL
		{
		get
		{
			if (IsFaradayFWconfig())
				return true;
			return false;
		}
		}

		/// <summary>
		/// Property to check is CompleteDefinition is external fw config file entry
		/// </summary>
		public IFirmwareConfigFileEntry FirmwareConfigFileEntry { get; set; }

		/// <summary>
		/// To compare the platform ID and platform version
		/// </summary>
		/// <param name="firmwareConfig"></param>
		/// <returns></returns>
		public bool PlatformEqual(FirmwareConfig firmwareConfig)
		{
			return (this.PlatformID == firmwareConfig.PlatformID && this.PlatformVersion == firmwareConfig.PlatformVersion);
		}

		/// <summary>
		/// The string representation of this instance of FirmwareConfig.
		/// </summary>
		/// <returns>Firmware Config string.</returns>
		public override string ToString()
		{
			return String.Format(CultureInfo.InvariantCulture,
				"{3}.{4}.{0}.{1}.{2} - FirmwareDatabaseVersion={5}",
				FirmwareID, FittingBreakingVersion, FittingCompatibleVersion, PlatformID, PlatformVersion,
				FirmwareDatabaseVersion);
		}

		/// <summary>
		/// Return ShortHand String
		/// </summary>
		/// <returns></returns>
		public string ToShortString()
		{
			var shorthandString = String.Format(CultureInfo.InvariantCulture,
				"{0}.{1}.{2}.{3}.{4}",
				PlatformID, PlatformVersion, FirmwareID, FittingBreakingVersion, FittingCompatibleVersion);
			return shorthandString;
		}

		/// <summary>
		/// Check if Eagle, Viola, Gold, Flute and Molecule use Roxo1
		/// </summary>
		/// <returns></returns>
		public bool IsRoxo1FWconfig()
		{
			// The range checks below pack PlatformID into the millions and FirmwareID into the
			// ten-thousands, giving PPFF0000. The low four digits are always zero here, so each
			// range selects whole firmware IDs. Example: platform 12, firmware 1 gives 12010000,
			// which falls in the Roxo1 range. This packing only separates fields while FirmwareID
			// is below 100.
			int p2fw = PlatformID * 100 * 100 * 100;
			p2fw += (FirmwareID) * 100 * 100;
			// The range 12010000..12019999 accepts only PlatformID 12 with FirmwareID 1.
			if (p2fw >= (12010000) && p2fw <= (12019999))
				return true;
			return false;
		}

		/// <summary>
		/// Check if only Studio F1 and F2 add use Roxo2
		/// </summary>
		/// <returns></returns>
		public bool IsRoxo2FWconfig()
		{
			int p2fw = PlatformID * 100 * 100 * 100;
			p2fw += (FirmwareID) * 100 * 100;
			// The range 12020000..12029999 accepts only PlatformID 12 with FirmwareID 2.
			if (p2fw >= (12020000) && p2fw <= (12029999))
				return true;
			return false;
		}

		/// <summary>
		/// Check if Roxo, Roxo2 exists
		/// </summary>
		/// <returns></returns>
		public bool IsRoxoFWconfig()
		{
			return IsRoxo1FWconfig() || IsRoxo2FWconfig();
		}

		/// <summary>
		/// Check if Tang, Sol, Studio 1, Studio 2 are TatraI
		/// </summary>
		/// <returns></returns>
		public bool IsTatra1FWconfig()
		{
			int p2fw = PlatformID * 100 * 100 * 100;
			p2fw += (FirmwareID) * 100 * 100;
			// The range 5010000..5039999 accepts PlatformID 5 with FirmwareID 1, 2 or 3.
			if (p2fw >= (5010000) && p2fw <= (5039999))
				return true;
			return false;
		}

		/// <summary>
		/// Check if Floreance and Monet are Mersenne
		/// </summary>
		/// <returns></returns>
		public bool IsMersenneFWconfig()
		{
			int p2fw = PlatformID * 100 * 100 * 100;
			p2fw += (FirmwareID) * 100 * 100;
			// The range 5060000..5079999 accepts PlatformID 5 with FirmwareID 6 or 7.
			if (p2fw >= (5060000) && p2fw <= (5079999))
				return true;
			return false;
		}

		/// <summary>
		/// Check if Florence is Mersenne
		/// </summary>
		/// <returns></returns>
		public bool IsMersenneFlorenceFWconfig()
		{
			int p2fw = PlatformID * 100 * 100 * 100;
			p2fw += (FirmwareID) * 100 * 100;
			// The range 5090000..5099999 accepts only PlatformID 5 with FirmwareID 9.
			if (p2fw >= (5090000) && p2fw <= (5099999))
				return true;
			return false;
		}

		/// <summary>
		/// Check if Geneva is Mersenne
		/// </summary>
		/// <returns></returns>
		public bool IsMersenneGenevaFWconfig()
		{
			int p2fw = PlatformID * 100 * 100 * 100;
			p2fw += (FirmwareID) * 100 * 100;
			// The range 5110000..5119999 accepts only PlatformID 5 with FirmwareID 11.
			if (p2fw >= (5110000) && p2fw <= (5119999))
				return true;
			return false;
		}

		/// <summary>
		/// Check if Q is TatraII
		/// </summary>
		/// <returns></returns>
		public bool IsTatra2FWconfig()
		{
			int p2fw = PlatformID * 100 * 100 * 100;
			p2fw += (FirmwareID) * 100 * 100;
			// The range 6040000..6049999 accepts only PlatformID 6 with FirmwareID 4.
			if (p2fw >= (6040000) && p2fw <= (6049999))
				return true;
			return false;
		}

		/// <summary>
		/// TatraIII from "La Ferrari" starts.
		/// </summary>
		/// <returns></returns>
		public bool IsTatra3FWconfig()
		{
			int p2fw = PlatformID * 100 * 100 * 100;
			p2fw += (FirmwareID) * 100 * 100;
			// The range 7010000..7999999 accepts PlatformID 7 with any FirmwareID from 1 to 99.
			// FirmwareID 0 is excluded.
			if (p2fw >= (7010000) && p2fw <= (7999999))
				return true;
			return false;
		}

		/// <summary>
		/// Check if processor type is Tesla
		/// </summary>
		/// <returns></returns>
		public bool IsTeslaFWconfig()
		{
			int p2fw = PlatformID * 100 * 100 * 100;
			p2fw += (FirmwareID) * 100 * 100;
			// The range 8010000..8999999 accepts PlatformID 8 with FirmwareID 1 to 99. FirmwareID
			// 0 is excluded.
			if (p2fw >= (8010000) && p2fw <= (8999999))
				return true;
			return false;
		}

		/// <summary>
		/// Check if processor type is Turing
		/// </summary>
		/// <returns></returns>
		public bool IsTuringFWconfig()
		{
			int p2fw = PlatformID * 100 * 100 * 100;
			p2fw += (FirmwareID) * 100 * 100;
			// The range starts at 9000000, so PlatformID 9 with FirmwareID 0 is included, unlike
			// the neighbouring families.
			if (p2fw >= (9000000) && p2fw <= (9999999))
				return true;
			return false;
		}

		/// <summary>
		/// Check if proecessor type is Faraday
		/// </summary>
		/// <returns></returns>
		public bool IsFaradayFWconfig()
		{
			int p2fw = PlatformID * 100 * 100 * 100;
			p2fw += (FirmwareID) * 100 * 100;
			// The range 10010000..10999999 accepts PlatformID 10 with FirmwareID 1 to 99. IsRSL
			// depends on this result.
			if (p2fw >= (10010000) && p2fw <= (10999999))
				return true;
			return false;
		}
		/// <summary>
		/// check if procesor type is Faraday Rome / Berlin
		/// </summary>
		/// <returns></returns>
		public bool IsRomeFaradayFWconfig()
		{
			if (PlatformID == 10 && 
				FirmwareID == 7)
					return true;
			return false;
		}
		/// <summary>
		/// check if procesor type is Hopper
		/// </summary>
		/// <returns></returns>
		public bool IsHopperFWconfig()
		{
			// Any FirmwareID counts as Hopper here. This check does not use the packed-range form.
			if (PlatformID == 11)
				return true;
			return false;
		}
		/// <summary>
		/// check if procesor type is Rome Hopper
		/// </summary>
		/// <returns></returns>
		public bool IsRomeHopperFWconfig()
		{
			if (PlatformID == 11 && 
				FirmwareID == 2)
					return true;
			return false;
		}
		/// <summary>
		/// check if procesor type is Faraday Sydney or higher
		/// </summary>
		/// <returns></returns>
		public bool IsSydneyOrNewerFaradayFWconfig()
		{
			if (PlatformID == 10 && 
				FirmwareID >= 10)
					return true;
			return false;
		}
		/// <summary>
		/// check if procesor type is Hopper Sydney or higher
		/// </summary>
		/// <returns></returns>
		public bool IsSydneyOrNewerHopperFWconfig()
		{
			if (PlatformID == 11 && 
				FirmwareID >= 4)
					return true;
			return false;
		}
		/// <summary>
		/// Check if proecessor type is Marconi
		/// </summary>
		/// <returns></returns>
		public bool IsMarconiFWconfig()
		{
		int p2fw = PlatformID * 100 * 100 * 100;
		p2fw += (FirmwareID) * 100 * 100;
		// The range 6050000..6079999 accepts PlatformID 6 with FirmwareID 5, 6 or 7.
		if (p2fw >= (6050000) && p2fw <= (6079999))
				return true;
			return false;
		}

		/// <summary>
		/// Check if proecessor type is Marconi Florence
		/// </summary>
		/// <returns></returns>
		public bool IsMarconiFlorenceFWconfig()
		{
			int p2fw = PlatformID * 100 * 100 * 100;
			p2fw += (FirmwareID) * 100 * 100;
			// The range 6100000..6119999 accepts PlatformID 6 with FirmwareID 10 or 11.
			if (p2fw >= (6100000) && p2fw <= (6119999))
				return true;
			return false;
		}

		/// <summary>
		/// Check if proecessor type is Marconi Geneva
		/// </summary>
		/// <returns></returns>
		public bool IsMarconiGenevaFWconfig()
		{
			int p2fw = PlatformID * 100 * 100 * 100;
			p2fw += (FirmwareID) * 100 * 100;
			// The range 6120000..6129999 accepts only PlatformID 6 with FirmwareID 12.
			if (p2fw >= (6120000) && p2fw <= (6129999))
				return true;
			return false;
		}

		/// <summary>
		/// Compares this instance of FirmwareConfig to the give firmware version
		/// </summary>
		/// <param name="requestedVersion">the requested firmware version version</param>
		/// <returns></returns>
		public int CompareFWDefVersion(FWDefVersion requestedVersion)
		{
			int? comparison = null;
			// Negative fields would borrow from the neighbouring digit pairs in the packed number
			// below, so they are rejected before packing.
			if (PlatformID < 0 || FirmwareID < 0 || FittingBreakingVersion < 0 || FittingCompatibleVersion < 0)
			{
				throw new EngineeringException(
					String.Format(CultureInfo.InvariantCulture,
						"Invalid Engineering Instrument Config Data. PlatformID: '{3}' FirmwareID: '{0}' FittingBreakingVersion: '{1}' FittingCompatibleVersion: '{2}'",
						FirmwareID, FittingBreakingVersion, FittingCompatibleVersion, PlatformID));
			}

			// The packed form is PPFFBBCC, with two decimal digits each for firmware, breaking and
			// compatible version. PlatformVersion is not included. Example: platform 12, firmware
			// 1, breaking 3, compatible 4 gives 12010304. Ordering by this number is only faithful
			// while each of the lower three fields stays below 100.
			int p2fw =  PlatformID * 100 * 100 * 100;
			p2fw +=		FirmwareID * 100 * 100;
			p2fw +=		FittingBreakingVersion * 100;
			p2fw +=		FittingCompatibleVersion;

			// Integer division by one million leaves the platform part of the requested version.
			// Example: 5020105 / 1000000 = 5.
			int fwRequestVersion = (int)requestedVersion / 1000000;
			// An exact packed match counts as equal regardless of platform.
			if (p2fw == (int)requestedVersion)
				comparison = 0;
			else
				switch (PlatformID)
				{
					// For platforms 5 to 11, a platform-5 request is compared numerically. Any
					// platform-12 request returns 1, meaning this config ranks above it.
					case 5:
					case 6:
					case 7:
					case 8:
					case 9:
					case 10:
					case 11:
						switch (fwRequestVersion)
						{
							case 5:
								if (p2fw > (int)requestedVersion)
									comparison = 1;
								else
									comparison = -1;
								break;

							case 12:
								comparison = 1;
								break;
						}
						break;

					// For platform 12, any platform-5 request ranks above this config, and a
					// platform-12 request is compared numerically.
					case 12:
						switch (fwRequestVersion)
						{
							case 5:
								comparison = -1;
								break;

							case 12:
								if (p2fw > (int)requestedVersion)
									comparison = 1;
								else
									comparison = -1;
								break;
						}
						break;
				}

			// Any platform or requested-platform combination not listed above leaves comparison null
			// and falls through to the exception.
			if (comparison != null)
				return (int)comparison;

			throw new EngineeringException(
				String.Format(CultureInfo.InvariantCulture,
					"Invalid Engineering Instrument Config Data. PlatformID: '{3}' FirmwareID: '{0}' FittingBreakingVersion: '{1}' FittingCompatibleVersion: '{2}'",
					FirmwareID, FittingBreakingVersion, FittingCompatibleVersion, PlatformID));
		}
		/// <summary>
		/// The serialized data.
		/// </summary>
		/// <returns>Serialized version of this instance of FirmwareConfig.</returns>
		public string Serialize()
		{
			return Serialize(true);
		}

		/// <summary>
		/// Creates an XML representation of this instance of FirmwareConfig.
		/// </summary>
		/// <param name="includeStartAndEndDocument">True to include start and end document.</param>
		/// <returns>XML representation of this instance of FirmwareConfig.</returns>
		public string Serialize(bool includeStartAndEndDocument)
		{
			// The StringWriter must outlive the XmlTextWriter. The result is read only after the
			// writer is closed in the finally block, so all buffered output is included.
			XmlTextWriter xmlTextWriter = null;
			StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
			try
			{
				xmlTextWriter = new XmlTextWriter(stringWriter);
				// Passing false omits the XML declaration, so the fragment can be embedded inside
				// another document.
				if (includeStartAndEndDocument)
					xmlTextWriter.WriteStartDocument();

				// Main tag.
				xmlTextWriter.WriteStartElement(FIRMWARE_CONFIGURATION);

				xmlTextWriter.WriteStartElement(FIRMWARE_ID);
				xmlTextWriter.WriteString(_firmwareID.ToString(CultureInfo.InvariantCulture));
				xmlTextWriter.WriteEndElement();

				xmlTextWriter.WriteStartElement(FITTING_BREAKING_VERSION);
				xmlTextWriter.WriteString(_fittingBreakingVersion.ToString(CultureInfo.InvariantCulture));
				xmlTextWriter.WriteEndElement();

				xmlTextWriter.WriteStartElement(FITTING_COMPATIBLE_VERSION);
				xmlTextWriter.WriteString(_fittingCompatibleVersion.ToString(CultureInfo.InvariantCulture));
				xmlTextWriter.WriteEndElement();

				xmlTextWriter.WriteStartElement(PLATFORM_ID);
				xmlTextWriter.WriteString(_platformID.ToString(CultureInfo.InvariantCulture));
				xmlTextWriter.WriteEndElement();

				xmlTextWriter.WriteStartElement(PLATFORM_VERSION);
				xmlTextWriter.WriteString(_platformVersion.ToString(CultureInfo.InvariantCulture));
				xmlTextWriter.WriteEndElement();

				// FirmwareDatabaseVersion is written under the FirmwareDatabaseID tag, and
				// Deserialize reads that same tag back into it.
				xmlTextWriter.WriteStartElement(FIRMWARE_DATABASE_ID);
				xmlTextWriter.WriteString(_firmwareDatabaseID.ToString(CultureInfo.InvariantCulture));
				xmlTextWriter.WriteEndElement();

				// End of the main tag.
				xmlTextWriter.WriteEndElement();

				if (includeStartAndEndDocument)
					xmlTextWriter.WriteEndDocument();
				xmlTextWriter.Flush();
			}
			finally
			{
				if (xmlTextWriter != null)
					xmlTextWriter.Close();
			}
			string data = stringWriter.ToString();
			stringWriter.Close();
			return data;
		}

		/// <summary>
		/// Deserialize data from a partial firmware definition file
		/// </summary>
		/// <param name="serializedData"></param>
		/// <returns></returns>
		public static FirmwareConfig DeserializeFromPartialFirmwareDefinition(string serializedData)
		{
			XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(serializedData));
			// Clearing the resolver stops external DTDs and entities from being fetched while
			// loading the string.
			xmlTextReader.XmlResolver = null;
			XmlDocument doc = new XmlDocument();
			doc.Load(xmlTextReader);

			// Get the firmware configuration
			XmlNode fwConfigNode = doc.SelectSingleNode("PartialFirmwareDefinition/FirmwareConfiguration");
			string serializedFirmwareConfiguration = fwConfigNode.OuterXml;

			return Deserialize(serializedFirmwareConfiguration);
		}

		/// <summary>
		/// Instatiates an instance of FirmwareConfig with the given serialized data.
		/// </summary>
		/// <param name="serializedData">Serialized Data</param>
		/// <returns>An instance of Firmware Config deserialized from the given serializedData.</returns>
		public static FirmwareConfig Deserialize(string serializedData)
		{
			StringReader stringReader = null;
			XmlTextReader xmlTextReader = null;

			FirmwareConfig firmwareConfig = new FirmwareConfig();

			try
			{
				// Every recognised element increments this counter, including repeats. The count
				// of 6 checks the number of hits, not six distinct fields, so a duplicated tag can
				// mask a missing one.
				int fieldInitializationCount = 0;
				stringReader = new StringReader(serializedData);
				xmlTextReader = new XmlTextReader(stringReader);
				// Clearing the resolver stops external DTDs and entities from being fetched while
				// reading.
				xmlTextReader.XmlResolver = null;
				while (!xmlTextReader.EOF)
				{
					xmlTextReader.Read();
					// The wrapper element and its end tag are skipped. Any other unknown element
					// is simply passed over.
					if (xmlTextReader.Name == FIRMWARE_CONFIGURATION)
						continue;
					if (xmlTextReader.Name == FIRMWARE_ID)
					{
						++fieldInitializationCount;
						// ReadString consumes the text content, and Convert.ToInt32 throws
						// FormatException or OverflowException on text that is not a valid int.
						// Empty content converts to 0 only if Convert accepts it, so malformed
						// values surface as exceptions rather than defaults.
						firmwareConfig.FirmwareID = Convert.ToInt32(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
					}
					if (xmlTextReader.Name == FITTING_BREAKING_VERSION)
					{
						++fieldInitializationCount;
						firmwareConfig.FittingBreakingVersion = Convert.ToInt32(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
					}
					if (xmlTextReader.Name == FITTING_COMPATIBLE_VERSION)
					{
						++fieldInitializationCount;
						firmwareConfig.FittingCompatibleVersion = Convert.ToInt32(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
					}
					if (xmlTextReader.Name == PLATFORM_ID)
					{
						++fieldInitializationCount;
						firmwareConfig.PlatformID = Convert.ToInt32(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
					}
					if (xmlTextReader.Name == PLATFORM_VERSION)
					{
						++fieldInitializationCount;
						firmwareConfig.PlatformVersion = Convert.ToInt32(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
					}
					if (xmlTextReader.Name == FIRMWARE_DATABASE_ID)
					{
						++fieldInitializationCount;
						firmwareConfig.FirmwareDatabaseVersion = Convert.ToInt32(xmlTextReader.ReadString(), CultureInfo.InvariantCulture);
					}
				}
				// A partially populated result is never returned. The caller gets an exception
				// instead.
				if (fieldInitializationCount != 6)
					throw new Exception("FirmwareConfig.Deserialize was not supplied an XML string which completely populated a FirmwareConfig object.");
			}
			finally
			{
				if (xmlTextReader != null)
					xmlTextReader.Close();
				if (stringReader != null)
					stringReader.Close();
			}

			return firmwareConfig;
		}

        /// <summary>
        /// Gets a serializer instance for the current type.
        /// </summary>
        public ISerializer Serializer
        {
            // A new serializer wrapping this instance is created on every access. Deserializing
            // through it writes straight into this object's fields.
            get { return new InternalSerializer(this); }
        }

		#region IComparable<FirmwareConfig> Members

		/// <summary>
		/// Member to compare the firmware configuration
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public int CompareTo(FirmwareConfig other)
		{	
			// The comparison order is platform, platform version, firmware, breaking version, then
			// compatible version. FirmwareDatabaseVersion is not compared, and a null argument
			// throws.
			int compareRet = PlatformID.CompareTo(other.PlatformID);
			if (compareRet != 0)
				return compareRet;
			compareRet = PlatformVersion.CompareTo(other.PlatformVersion);
			if (compareRet != 0)
				return compareRet;
			compareRet = FirmwareID.CompareTo(other.FirmwareID);
			if (compareRet != 0)
				return compareRet;
			compareRet = FittingBreakingVersion.CompareTo(other.FittingBreakingVersion);
			if (compareRet != 0)
				return compareRet;
			compareRet = FittingCompatibleVersion.CompareTo(other.FittingCompatibleVersion);
			if (compareRet != 0)
				return compareRet;
			return 0;
		}


		#endregion

		#region IMinMax<FirmwareConfig> Members

		/// <summary>
		/// These are explicit interface implementations that expose the shared static bounds below.
		/// </summary>
		FirmwareConfig IMinMax<FirmwareConfig>.MinValue	{ get { return MinValue;} }
		FirmwareConfig IMinMax<FirmwareConfig>.MaxValue	{ get { return MaxValue;} }

		/// <summary>
		/// A regular expression that parses a firmware config shorthand string.
		/// Used by <see cref="FirmwareConfig.Parse"/>
		/// </summary>
		static readonly Regex _firmwareConfigShorthandParser = new Regex(@"(?<PlatformId>(\d)+)\.(?<PlatformVersion>(\d)+)\.(?<FirmwareId>(\d)+)\.(?<FittingBreakingVersion>(\d)+)\.(?<FittingCompatibleVersion>(\d)+)",
			RegexOptions.Compiled | RegexOptions.CultureInvariant);
		/// <summary>
		/// A minimum values instance of <see cref="FirmwareConfig"/>
		/// </summary>
		public static readonly FirmwareConfig MinValue	= new FirmwareConfig
															{
																PlatformID				= int.MinValue,
																PlatformVersion			= int.MinValue,
																FirmwareID				= int.MinValue,
																FittingBreakingVersion	= int.MinValue,
																FittingCompatibleVersion= int.MinValue,
															};
		/// <summary>
		/// A maximum values instance of <see cref="FirmwareConfig"/>
		/// </summary>
		public static readonly FirmwareConfig MaxValue	= new FirmwareConfig
															{
																PlatformID				= int.MaxValue,
																PlatformVersion			= int.MaxValue,
																FirmwareID				= int.MaxValue,
																FittingBreakingVersion	= int.MaxValue,
																FittingCompatibleVersion= int.MaxValue,
															};

        /// <summary>
        /// Concrete parser that interprets formated string to <see cref="FirmwareConfig"/> object.
        /// </summary>
        /// <remarks>Extracted this method to allow caller other then <see cref="FirmwareConfigSpecification"/> to
        /// use this method as everyone seem to parse the firmware config string.</remarks>
        public static FirmwareConfig Parse(string firmwareConfig)
        {
            // The method returns null on no match rather than throwing. A digit run too large for
            // int makes int.Parse throw OverflowException.
            Match match = _firmwareConfigShorthandParser.Match(firmwareConfig);
            if (match.Success == false)
                return null;

            // The group name strings must equal the regex group names exactly. PLATFORM_VERSION,
            // FITTING_BREAKING_VERSION and FITTING_COMPATIBLE_VERSION are reused here for that
            // reason.
            return new FirmwareConfig
            {
                PlatformID = int.Parse(match.Groups["PlatformId"].Value, CultureInfo.InvariantCulture),
                PlatformVersion = int.Parse(match.Groups[PLATFORM_VERSION].Value, CultureInfo.InvariantCulture),
                FirmwareID = int.Parse(match.Groups["FirmwareId"].Value, CultureInfo.InvariantCulture),
                FittingBreakingVersion =
                    int.Parse(match.Groups[FITTING_BREAKING_VERSION].Value, CultureInfo.InvariantCulture),
                FittingCompatibleVersion =
                    int.Parse(match.Groups[FITTING_COMPATIBLE_VERSION].Value, CultureInfo.InvariantCulture)
            };
        }
		#endregion

		#region InternalSerializer

		/// <summary>
		/// Internal serialization logic for FirmwareConfig.
		/// </summary>
		private class InternalSerializer : ISerializer, IGpbSerializable
		{
			private FirmwareConfig _fwConfig;		// the FirmwareConfig being serialized/deserialized
            private const int LocalVersion = 1;     // the version of the serialized data

            #region FieldId

		    /// <summary>
		    /// Only the version value carries a field tag. The six data fields follow untagged in a
		    /// fixed order.
		    /// </summary>
		    private const int VersionField = 1;

		    #endregion

			/// <summary>
			/// Creates a new InternalSerializer for the given instance of FirmwareConfig.
			/// </summary>
			/// <param name="fwConfig">the instance of FirmwareConfig to serialize/deserialize</param>
			public InternalSerializer(FirmwareConfig fwConfig)
			{
				_fwConfig = fwConfig;
			}

		    #region IGpbSerializable Members

		    /// <summary>
		    /// Calculates the size of the serialized data
		    /// </summary>
		    /// <returns>The number of bytes required to serialize this FirmwareConfig</returns>
		    public int ComputeSize()
		    {
		        // This total must match exactly what Serialize writes: the tagged version plus six
		        // untagged ints. Changing one side without the other corrupts the size prefix.
		        int sSize = 0;
		        // Include versionID
		        sSize += CodedOutputStream.ComputeInt32Size(VersionField, LocalVersion);

		        // Include all fields
		        sSize += CodedOutputStream.ComputeInt32SizeWithoutTag(_fwConfig._firmwareID); // Assume that _fwConfig.FirmwareID could be negative
		        sSize += CodedOutputStream.ComputeInt32SizeWithoutTag(_fwConfig._fittingBreakingVersion); 
		        sSize += CodedOutputStream.ComputeInt32SizeWithoutTag(_fwConfig._fittingCompatibleVersion); 
		        sSize += CodedOutputStream.ComputeInt32SizeWithoutTag(_fwConfig._platformID); 
		        sSize += CodedOutputStream.ComputeInt32SizeWithoutTag(_fwConfig._platformVersion);
		        sSize += CodedOutputStream.ComputeInt32SizeWithoutTag(_fwConfig._firmwareDatabaseID);

		        return sSize;
		    }

		    /// <summary>
		    /// Serializes the data into the given stream.
		    /// </summary>
		    /// <param name="stream">Stream to write the data to.</param>
		    public void Serialize(CodedOutputStream stream)
		    {
		        // This write order is the wire format. DeserializeField reads in the same order,
		        // and any reordering silently swaps fields.
		        stream.WriteInt32(VersionField, LocalVersion);
		        stream.WriteInt32WithoutTag(_fwConfig._firmwareID);
		        stream.WriteInt32WithoutTag(_fwConfig._fittingBreakingVersion);
		        stream.WriteInt32WithoutTag(_fwConfig._fittingCompatibleVersion);
		        stream.WriteInt32WithoutTag(_fwConfig._platformID);
		        stream.WriteInt32WithoutTag(_fwConfig._platformVersion);
		        stream.WriteInt32WithoutTag(_fwConfig._firmwareDatabaseID);
		    }

			/// <summary>
			/// Starts the deserialization of the object.
			/// </summary>
			/// <param name="stream">Stream to read the data from.</param>
			public void BeginDeserialize(CodedInputStream stream)
			{
				stream.BeginDeserialize(DeserializeField);
			}

			/// <summary>
			/// Deserializes a single serialized field.
			/// </summary>
			/// <param name="fieldNumber">The number of the field to deserialize.</param>
			/// <param name="stream">The stream to deserialize the field from.</param>
			public void DeserializeField(int fieldNumber, CodedInputStream stream)
			{
				// The version is read first. Data written with any other LocalVersion is rejected
				// before any field is touched.
				int versionID = stream.ReadInt32();
				if (versionID != LocalVersion)
				{
					Debug.WriteLine("FirmwareConfig::DeserializeField: Version Mismatch");
					throw new VersionNotFoundException("FirmwareConfig.DeserializeField: Version Mismatch");
				}
				// The order must mirror Serialize: firmware, breaking, compatible, platform,
				// platform version, database ID.
				_fwConfig._firmwareID				= stream.ReadInt32();
				_fwConfig._fittingBreakingVersion	= stream.ReadInt32();
				_fwConfig._fittingCompatibleVersion = stream.ReadInt32();
				_fwConfig._platformID				= stream.ReadInt32();
				_fwConfig._platformVersion			= stream.ReadInt32();
				_fwConfig._firmwareDatabaseID = stream.ReadInt32();
			}

			/// <summary>
			/// Completes the deserialization of the object.
			/// </summary>
			public void EndDeserialize()
			{
			}

		    #endregion

            [ActivatorFactory(true)]
            private class ActivatorFactory : IActivatorFactory
            {
                public Type TargetType
                {
                    get { return typeof (FirmwareConfig); }
                }

                public object CreateInstance(params object[] args)
                {
                    // Only parameterless creation is supported. Any arguments throw
                    // TargetParameterCountException.
                    if (args == null || args.Length == 0)
                    {
                        return new FirmwareConfig();
                    }

                    throw new TargetParameterCountException();
                }
            }
		}
		#endregion
	}
}
