/*
 * Holds one firmware configuration together with the file names and definition strings tied to it,
 * as plain get/set strings that start null. It inherits the identifying numbers, ordering,
 * equality, hashing and XML and binary serialization from FirmwareConfig, and none of those look
 * at the string fields. Two entries with the same numbers and database version are therefore equal
 * even when their files differ.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware
{
	public class FirmwareConfigFileEntry : FirmwareConfig, IFirmwareConfigFileEntry
	{
		/// <summary>
		/// Neither serialization format writes these strings, and FirmwareConfig.Deserialize builds
		/// a plain FirmwareConfig, so a round trip gives back an object without them.
		/// </summary>
		private string m_Description;
		private string m_ParameterDefinitionFile;
		private string m_ParameterPrivateDefinitionFile;
		private string m_WirelessParameterDefinitionFile;
		private string m_FirmwareFilename;
		private string m_FirmwareExtensionDefinition;
		private string m_RamTestFilename;
		private string m_REMFirmwareFilename;
		private string m_REMStimulusFilename;
		private string m_REMFirmwareDefinition;
		private string m_VerifyFirmware;
        private string m_AdvancedREMFirmwareFilename; 
        private string m_AdvancedREMStimulusFilename; 
        private string m_AdvancedREMFirmwareDefinition;
		private string m_SubjectiveSpaceFirmwareDefinition;
		private string m_MonitorDefinitions;  // list of monitor/FW override files
		
		public FirmwareConfigFileEntry()
		{
			// Points the inherited FirmwareConfigFileEntry property at this instance, so code
			// holding only a FirmwareConfig can reach these file fields through it; a plain
			// FirmwareConfig leaves that property null.
			this.FirmwareConfigFileEntry = this;
		}



		public string Description
		{
			get { return m_Description; }
			set { m_Description=value; }
			
		}

		public string ParameterDefinitionFile
		{
			get { return m_ParameterDefinitionFile;}
			set {m_ParameterDefinitionFile=value;}
		}

        public string ParameterPrivateDefinitionFile
		{
			get { return m_ParameterPrivateDefinitionFile;}
			set {m_ParameterPrivateDefinitionFile=value;}
		}

        public string WirelessParameterDefinitionFile
		{
			get { return m_WirelessParameterDefinitionFile;}
			set {m_WirelessParameterDefinitionFile=value;}
		}

		/// <summary>
		/// Returns the base format with no file field in it, for example "10.1.7.2.0 -
		/// FirmwareDatabaseVersion=3" for PlatformID 10, PlatformVersion 1, FirmwareID 7, breaking
		/// version 2, compatible version 0 and database version 3.
		/// </summary>
		public override string ToString()
		{
			return base.ToString ();
		}

		public string FirmwareFilename
		{
			get {return m_FirmwareFilename;}
			set { m_FirmwareFilename = value;}
		}

		public string RamTestFilename
		{
			get {return m_RamTestFilename;}
			set { m_RamTestFilename = value;}
		}



		public string FirmwareDefinitionExtension
		{
			get { return m_FirmwareExtensionDefinition; }
			set { m_FirmwareExtensionDefinition = value;}
		}

		public string REMFirmware
		{
			get { return m_REMFirmwareFilename; }
			set { m_REMFirmwareFilename = value; }
		}

		public string REMStimulus
		{
			get { return m_REMStimulusFilename; }
			set { m_REMStimulusFilename = value; }
		}
		public string REMFirmwareDefinition
		{
			get { return m_REMFirmwareDefinition; }
			set { m_REMFirmwareDefinition = value; }
		}
		public string VerifyFirmware
		{
			get { return m_VerifyFirmware; }
			set { m_VerifyFirmware = value; }
		}

        public string AdvancedREMFirmware 
        { 
           get { return m_AdvancedREMFirmwareFilename; } 
           set { m_AdvancedREMFirmwareFilename = value; } 
           } 
 
        public string AdvancedREMStimulus 
        { 
           get { return m_AdvancedREMStimulusFilename; } 
           set { m_AdvancedREMStimulusFilename = value; } 
           } 
        public string AdvancedREMFirmwareDefinition 
        { 
           get { return m_AdvancedREMFirmwareDefinition; }      
           set { m_AdvancedREMFirmwareDefinition = value; } 
           } 
 
		public string SubjectiveSpaceFirmwareDefinition
		{
			get { return m_SubjectiveSpaceFirmwareDefinition; }      
			set { m_SubjectiveSpaceFirmwareDefinition = value; }
		}

		public string MonitorDefinitions
		{
			get { return m_MonitorDefinitions; }
			set { m_MonitorDefinitions = value; }
		}
	}
}
