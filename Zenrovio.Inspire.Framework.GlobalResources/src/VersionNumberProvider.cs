using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using Zenrovio.Framework.Logging;
using Microsoft.Win32;
using System.Data;

using Zenrovio.nFusionUpdater.ApplicationHelper;

using InspireStringEnums;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
	/// <summary>   Version number provider. </summary>
	public class VersionNumberProvider
	{
		private string _AudiologyVerFile = null;
		private string _ProductCatalogCache_AudiologyVerFile = null;
		private string _EngineeringVerFile = null;
		private string _ProductCatalogCache_EngineeringVerFile = null;
		private string _GraphingVerFile = null;
		private string _PFSVerFile = null;
		private string _teamBuildVerFile = null;
		private string _inspireMarketingVerFile = null;
		private string _UpdaterComponent = null;
		private string _inspireAssemblyVersion = null;
		private string _PFSVersionDisplay = null;
		private string _ProHearComponent = null;
		private string _DirectXVersion = null;
		private string _ManagedDirectXComponent = null;
		private string _WindowsMediaPlayerVersion = null;
		private string _MDACComponent = null;
		private string _Noah3Component = null;
		private string _PFSNETInstallDirectory = null;
		private string _manufacturer = "Unknown";
		private string _launchMode = "Unknown";

		protected string ManufacturersDirectory;
		/// <summary>
		/// Name of the office system.
		/// </summary>
		protected static string _OfficeSystemName = null;
		private string _InternetExplorerVersion = null;
		private string _DSLv5Version = null;
		private Hashtable InternetExplorerProductNameHashTable = null;
		private string _InternetExplorerProductName = null;

		/// <summary>   String to return if version info is not available. </summary>
		public static readonly string UnknownVersion = "Unknown";

		/// <summary>   Constructor. </summary>
		///
		/// <param name="runningManufacturer">  The running manufacturer. </param>
		public VersionNumberProvider(string runningManufacturer, string launchMode)
		{
			// This reads PFSNETInstallDirectory, so the install directory is resolved and cached
			// as soon as the object is built.
			ManufacturersDirectory = Path.Combine(PFSNETInstallDirectory, "Manufacturers");

			// Only an empty string keeps the "Unknown" default. Any other value, null included,
			// replaces it.
			if(runningManufacturer != string.Empty)
				_manufacturer = runningManufacturer;

			if(launchMode != string.Empty)
				_launchMode = launchMode;
		}

		/// <summary>
		/// Both values are empty, so manufacturer and launch mode stay "Unknown".
		/// </summary>
		public VersionNumberProvider() : this(string.Empty, string.Empty)
        { }

		/// <summary>   Creates a major component version information data set. </summary>
		///
		/// <param name="TableName">    Name of the table. </param>
		///
		/// <returns>   . </returns>
		public DataSet CreateMajorComponentVersionInfoDataSet(string TableName)
		{
			DataSet dsDataTable = new DataSet(TableName);
			DataColumn dc;
			DataRow dr;

			DataTable dt = new DataTable(TableName);
			dc = dt.Columns.Add("Mode", typeof(bool));
			// Attribute mapping makes WriteXml emit each column as an attribute of the row element
			// rather than as a child element.
			dc.ColumnMapping = MappingType.Attribute;
			dc = dt.Columns.Add("Description", typeof(string));
			dc.ColumnMapping = MappingType.Attribute;
			dc = dt.Columns.Add("Version", typeof(string));
			dc.ColumnMapping = MappingType.Attribute;
			dc = dt.Columns.Add("Path", typeof(string));
			dc.ColumnMapping = MappingType.Attribute;
			dc = dt.Columns.Add("CreationDate", typeof(string));
			dc.ColumnMapping = MappingType.Attribute;
			dc = dt.Columns.Add("ModifiedDate", typeof(string));
			dc.ColumnMapping = MappingType.Attribute;

			dsDataTable.Tables.Add(dt);
			// AllowNew is turned off so a grid bound to the default view cannot add blank rows to
			// the report.
			dsDataTable.Tables[0].DefaultView.AllowNew = false;

			// Add data to table.
			// Get the folder. 
			Dictionary<string,string> dict = GetCurrentDataUnitVersions();
			string majorMinorBuildRevision = "";

			var doc = new XmlDocument();
			foreach (KeyValuePair<string, string> kv in dict)
			{
				using (StreamReader reader = new StreamReader(string.Format(CultureInfo.InvariantCulture, @"{0}\Current\{1}", kv.Key, kv.Value)))
				{
					// One XmlDocument is reused, and Load replaces its whole content on each pass.
					doc.Load(reader);

					// Each of Major, Minor, Build and Revision must exist somewhere in the file.
					// If one is missing, SelectSingleNode returns null and InnerText throws, which
					// aborts the whole data set.
					majorMinorBuildRevision =
					string.Format(CultureInfo.InvariantCulture,
					              "{0}.{1}.{2}.{3}",
					              doc.SelectSingleNode("//Major").InnerText,
					              doc.SelectSingleNode("//Minor").InnerText,
					              doc.SelectSingleNode("//Build").InnerText,
					              doc.SelectSingleNode("//Revision").InnerText);

					dr = dt.NewRow();
					// The file name is cut at its first dot, so "Hearing.ver" gives
					// "DataUnits-Hearing". The name always contains a dot because only "*.ver"
					// files were collected.
					dr["Description"] = string.Format(CultureInfo.InvariantCulture, "DataUnits-{0}", kv.Value.Substring(0, kv.Value.IndexOf(".")));
					dr["Version"] = majorMinorBuildRevision;
					dr["Path"] = "";
					dr["CreationDate"] = "";
					dr["ModifiedDate"] = "";
					dsDataTable.Tables[0].Rows.Add(dr);
				}
			}

			// Ver-file rows leave Version and the dates empty when the file is missing or
			// unreadable, so each row is always added.
			dr = CreateDataRowFromVerFile(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_AUDIOLOGY_DATA_AVAILABLE), AudiologyVerFile);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromVerFile(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_ENGINEERING_DATA_AVAILABLE), EngineeringVerFile);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromVerFile(dt, "ProductCatalogCache_Audiology", ProductCatalogCache_AudiologyVerFile);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromVerFile(dt, "ProductCatalogCache_Engineering", ProductCatalogCache_EngineeringVerFile);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromVerFile(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_GRAPHING_CONTROL), GraphingVerFile);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromVersionInformation(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_NOAH3_COMPONENT), Noah3Version);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromComponentInformation(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_NOAHLINK_DRIVER), NoahLinkComponent);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromComponentInformation(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_COMPACTFLASH_DRIVER), CompactFlashComponent);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromVersionInformation(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_DIRECTX), DirectXVersion);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromComponentInformation(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_MANAGED_DIRECTX), ManagedDirectXComponent);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromVersionInformation(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_WINDOWS_MEDIA_PLAYER), WindowsMediaPlayerVersion);
			dsDataTable.Tables[0].Rows.Add(dr);

			// The label is looked up from the same registry version that fills the Version column.
			dr = CreateDataRowFromVersionInformation(dt, InternetExplorerProductName, InternetExplorerVersion);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromVersionInformation(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_MDAC), MDACComponent);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromVersionInformation(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_PROHEAR), ProHearVersion);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRow(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_LAUNCH_MODE), LaunchMode, Manufacturer);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromComponentInformation(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_PROHEAR32xx_DRIVER), ProHear32Component);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromVerFile(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_INSPIRE_VERSION), PFSVerFile);
			dsDataTable.Tables[0].Rows.Add(dr);

			// This row is added to the table first and then its Version is overwritten below.
			// DataRow is a reference, so the change shows in the table.
			dr = CreateDataRowFromComponentInformation(dt, Updater.GetApplicationName(), UpdaterVersionComponent);
			dsDataTable.Tables[0].Rows.Add(dr);

			// When the updater is not running or cannot be queried, UpdaterVersion is null and the
			// column is set to empty rather than left with the component's value.
			string version = UpdaterVersion;
			if(version != null)
				dr["Version"] = version;
			else
				dr["Version"] = string.Empty;

			dr = CreateDataRow(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_TARGET_AUDIENCE), TargetAudience, "");
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRow(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_LOCALE), Locale, "");
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRow(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_PFS_NET_INSTALL_DIRECTORY), PFSNETInstallDirectory, "");
			dsDataTable.Tables[0].Rows.Add(dr);

			// InstalledManufacturers never returns null. At worst it holds a single placeholder
			// entry, so this loop always adds at least one row.
			foreach(string manMan in this.InstalledManufacturers)
			{
				string newManMan = manMan;

				// Registry subkey names can hold characters that Path rejects. In that case the
				// raw name is kept.
				try{newManMan = Path.GetFileNameWithoutExtension(newManMan);}
				catch{}

				// The cleaned name is put in both Version and Path.
				dr = CreateDataRow(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_MANUFACTURERS_INSTALLED), newManMan, newManMan);
				dsDataTable.Tables[0].Rows.Add(dr);
			}

			string dllName;
			string version1;
			string version2;

			// The version is taken from the file name itself, not from the file.
			dllName = "HIP32225.DLL";
			// "HIP32225.DLL" has 12 characters, so Substring(5, 3) gives "225" and Insert makes it
			// "2.25". The name must be at least 7 characters long.
			version1 =  dllName.Substring(dllName.Length - 7, 3);
			version1 = version1.Insert(1, ".");
			dr = CreateDataRow(dt, dllName, version1, PFSNETInstallDirectory);
			dsDataTable.Tables[0].Rows.Add(dr);

			// Same rule: "HIPRO225.DLL" gives "2.25".
			dllName = "HIPRO225.DLL";
			version2 =  dllName.Substring(dllName.Length - 7, 3);
			version2 = version2.Insert(1, ".");
			dr = CreateDataRow(dt, dllName, version2, PFSNETInstallDirectory);
			dsDataTable.Tables[0].Rows.Add(dr);

			return dsDataTable;
		}

        /// <summary>   Gets the current data unit versions. </summary>
        ///
        /// <returns>   The current data unit versions. </returns>
        private Dictionary<string, string> GetCurrentDataUnitVersions()
        {
            // Everything lives under the common application data folder, which is shared by all
            // users on the machine.
            var commonApplicationDataPath = string.Format(
                        CultureInfo.InvariantCulture,
                        @"{0}\Zenrovio Laboratories",
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));

            var dataUnitPath = string.Format(
            CultureInfo.InvariantCulture,
            @"{0}\DataUnits",
            commonApplicationDataPath);

            var downloadDirectoryPath= string.Format(
            CultureInfo.InvariantCulture,
			@"{0}\Downloads",
			dataUnitPath);

            var mapping = new Dictionary<string, string>();

            // A missing DataUnits folder gives an empty dictionary, and then no DataUnits rows are
            // added.
            if (Directory.Exists(dataUnitPath))
            {
                var directories = Directory.EnumerateDirectories(dataUnitPath);
                foreach (var dir in directories)
                {
                    // EnumerateDirectories returns paths built from dataUnitPath, so this exact
                    // string compare matches the Downloads folder and skips it.
                    if (dir == downloadDirectoryPath)
                    {
                        continue;
                    }

                    // Reading version info has the side effect of creating a missing Current
                    // folder. This lets the EnumerateFiles call below run without throwing
                    // DirectoryNotFoundException.
                    if (!Directory.Exists(string.Format(
                        CultureInfo.InvariantCulture,
                        @"{0}\Current",
                        dir)))
                    {
                        var info = Directory.CreateDirectory(string.Format(
                        CultureInfo.InvariantCulture,
                        @"{0}\Current",
                        dir));
                    }

                    var verFiles = Directory.EnumerateFiles(string.Format(
                                                        CultureInfo.InvariantCulture,
                                                        @"{0}\Current",
                                                        dir),
                                                             "*.ver");

                    // Only the first match is kept when several .ver files exist. Enumeration
                    // order is up to the file system.
                    if (verFiles.Count() > 0)
                    {
                        // Directory paths are unique, so Add cannot hit a duplicate key.
                        mapping.Add(dir, Path.GetFileName(verFiles.FirstOrDefault()));
                    }
                }
            }

            return mapping;
            
        }
		/// <summary>   Gets the updater version. </summary>
		///
		/// <returns>   The updater version. </returns>
		public string UpdaterVersion
		{
			// This is not cached, so every read queries the updater again.
			get
			{
				string version = null;

				try
				{
					// No version is read unless the updater process is running. In that case the
					// property returns null.
					if (Updater.IsUpdaterRunning())
                    {
                        version = Updater.Version.ToString();
                    }
				}
				catch(Exception e)
				{
					// A failure is logged at Info level and reported as null, so callers only ever
					// need to handle null.
					BasicLogManager.GetLogger(GetType()).Info("Unable to instantiate Updater", e);
				}

				return version;
			}
		}

		/// <summary>   Creates a data row from version information. </summary>
		///
		/// <param name="dt">           The dt. </param>
		/// <param name="strLabel">     The string label. </param>
		/// <param name="strVersion">   The string version. </param>
		///
		/// <returns>   . </returns>
		private DataRow CreateDataRowFromVersionInformation(DataTable dt, string strLabel, string strVersion)
		{
			// Create new DataRow objects and add to table.
			DataRow dr = dt.NewRow();

			dr["Description"] = strLabel;
			dr["Version"] = strVersion;
			dr["Path"] = "";
			dr["CreationDate"] = "";
			dr["ModifiedDate"] = "";

			return dr;
		}

		/// <summary>   Creates a data row from version information. </summary>
		///
		/// <param name="dt">               The dt. </param>
		/// <param name="strDescription">   The string label. </param>
		/// <param name="strVersion">       The string version. </param>
		/// <param name="strPath">          The string path. </param>
		///
		/// <returns>   . </returns>
		private DataRow CreateDataRow(DataTable dt, string strDescription, string strVersion, string strPath)
		{
			// Create new DataRow objects and add to table.
			DataRow dr = dt.NewRow();

			if(strDescription == null)
				strDescription = "";

			if(strVersion == null)
				strVersion = "";

			if(strPath == null)
				strPath = "";

			dr["Description"] = strDescription;
			dr["Version"] = strVersion;
			dr["Path"] = strPath;
			dr["CreationDate"] = "";
			dr["ModifiedDate"] = "";

			return dr;
		}

		/// <summary>   Creates a file list information data set. </summary>
		///
		/// <param name="TableName">    Name of the table. </param>
		///
		/// <returns>   . </returns>
		public DataSet CreateFileListInfoDataSet(string TableName)
		{
			DataSet dsDataTable = new DataSet(TableName);
			DataColumn dc;
			DataRow dr;

			DataTable dt = new DataTable(TableName);
			dc = dt.Columns.Add("Description", typeof(string));
			dc.ColumnMapping = MappingType.Attribute;
			dc = dt.Columns.Add("Version", typeof(string));
			dc.ColumnMapping = MappingType.Attribute;
			dc = dt.Columns.Add("Path", typeof(string));
			dc.ColumnMapping = MappingType.Attribute;
			dc = dt.Columns.Add("CreationDate", typeof(string));
			dc.ColumnMapping = MappingType.Attribute;
			dc = dt.Columns.Add("ModifiedDate", typeof(string));
			dc.ColumnMapping = MappingType.Attribute;
			
			dsDataTable.Tables.Add(dt);
			dsDataTable.Tables[0].DefaultView.AllowNew = false;

			// Add data to table.
			// Get the folder. 
			if(Directory.Exists(PFSNETInstallDirectory))
			{
				string description = null;
				string dirPath = null;

				string[] files = Directory.GetFiles(PFSNETInstallDirectory);
			
				// Use a foreach to parse through the directory, and 
				// create entries for each file found.
				foreach(string file in files)
				{
					description = Path.GetFileName(file);
					dirPath = Path.GetFullPath(file);
					// Each file goes through the assembly-then-product version lookup. Files with
					// neither give an empty Version.
					dr = CreateDataRowFromComponentInformation(dt, description, dirPath);
					dsDataTable.Tables[0].Rows.Add(dr);
				}
			}

			return dsDataTable;
		}

		/// <summary>   Generates a small version number report. </summary>
		///
		/// <returns>   . </returns>
		public string GenerateSmallVersionNumberReport()
		{
			string TableName = "PFSVersionInfo";
			DataSet dsDataTable = new DataSet(TableName);
			DataColumn dc;
			DataRow dr;

			DataTable dt = new DataTable(TableName);
			dc = dt.Columns.Add("Mode", typeof(bool));
			dc.ColumnMapping = MappingType.Attribute;
			dc = dt.Columns.Add("Description", typeof(string));
			dc.ColumnMapping = MappingType.Attribute;
			dc = dt.Columns.Add("Version", typeof(string));
			dc.ColumnMapping = MappingType.Attribute;
			dc = dt.Columns.Add("Path", typeof(string));
			dc.ColumnMapping = MappingType.Attribute;
			dc = dt.Columns.Add("CreationDate", typeof(string));
			dc.ColumnMapping = MappingType.Attribute;
			dc = dt.Columns.Add("ModifiedDate", typeof(string));
			dc.ColumnMapping = MappingType.Attribute;
			
			dsDataTable.Tables.Add(dt);
			dsDataTable.Tables[0].DefaultView.AllowNew = false;

			// Add data to table.
			dr = CreateDataRowFromVerFile(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_INSPIRE_VERSION), PFSVerFile);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromVerFile(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_AUDIOLOGY_DATA_AVAILABLE), AudiologyVerFile);
			dsDataTable.Tables[0].Rows.Add(dr);

			dr = CreateDataRowFromVerFile(dt, UITranslator.GetString(InspireStringKeys.RESID_VERSION_ENGINEERING_DATA_AVAILABLE), EngineeringVerFile);
			dsDataTable.Tables[0].Rows.Add(dr);

			// 2000 is only the initial capacity, and the stream grows if the XML is longer.
			MemoryStream stream = new MemoryStream( 2000 );
			XmlTextWriter writer = new XmlTextWriter( stream, System.Text.Encoding.UTF8 );
			// IgnoreSchema writes only the rows, one element per row with attributes from the
			// columns.
			dsDataTable.WriteXml( writer , XmlWriteMode.IgnoreSchema );

			// The buffer is decoded with the same UTF-8 encoding the writer used.
			return new string(System.Text.Encoding.UTF8.GetChars(stream.ToArray()));
		}

		/// <summary>   Creates a data row from version file. </summary>
		///
		/// <param name="dt">               The dt. </param>
		/// <param name="strLabel">         The string label. </param>
		/// <param name="verFileName">      Name of the version file. </param>
		///
		/// <returns>   . </returns>
		private DataRow CreateDataRowFromVerFile(DataTable dt, string strLabel, string verFileName)
		{
			FileInfo fileInfo = null;
			string fileCreationTime = "";
			string fileLastAccessTime = "";
			string versionNumber = "";

			// Create new DataRow objects and add to table.
			DataRow dr = dt.NewRow();

			// A null or missing file skips all I/O, so Version and both dates stay empty.
			if((verFileName != null) && File.Exists(verFileName))
			{
				try
				{
					VerFileXMLDataProvider verProvider;
					verProvider = new VerFileXMLDataProvider(verFileName);

					fileInfo = GetFileInfo(verFileName);

					fileCreationTime = fileInfo.CreationTime.ToString(CultureInfo.CurrentCulture);
					fileLastAccessTime = fileInfo.LastAccessTime.ToString(CultureInfo.CurrentCulture);
					versionNumber = verProvider.FullVersion;
				}
				catch
				{
					BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1,"");
				}
			}

			if(strLabel == null)
				strLabel = "";

			dr["Description"] = strLabel;
			dr["Version"] = versionNumber;
			dr["Path"] = "";
			dr["CreationDate"] = fileCreationTime;
			dr["ModifiedDate"] = fileLastAccessTime;

			return dr;
		}

		/// <summary>   Creates a data row from component information. </summary>
		///
		/// <param name="dt">               The dt. </param>
		/// <param name="strLabel">         The string label. </param>
		/// <param name="strComponent">     The string component. </param>
		///
		/// <returns>   . </returns>
		private DataRow CreateDataRowFromComponentInformation(DataTable dt, string strLabel, string strComponent)
		{
			FileInfo fileInfo = null;
			string fileCreationTime = "";
			string fileLastAccessTime = "";
			string versionNumber = "";

			// Create new DataRow objects and add to table.
			DataRow dr = dt.NewRow();

			if(strComponent != null)
			{
				try
				{
					fileInfo = GetFileInfo(strComponent);

					fileCreationTime = fileInfo.CreationTime.ToString(CultureInfo.CurrentCulture);
					fileLastAccessTime = fileInfo.LastAccessTime.ToString(CultureInfo.CurrentCulture);
					
					versionNumber = GetAssemblyVersion(strComponent);
					// GetAssemblyVersion returns null for files that are not .NET assemblies,
					// which sends native DLLs and executables to the product version instead.
					if (versionNumber == null || versionNumber == String.Empty)
					{
						versionNumber = GetProductVersion(strComponent);
					}
				}
				catch
				{
					BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1,"");
				}
			}

			if(strLabel == null)
				strLabel = "";

			// Null is turned into empty after the lookup, so a null component gives a row with
			// every value empty.
			if(strComponent == null)
				strComponent = "";

			dr["Description"] = strLabel;
			dr["Version"] = versionNumber;
			dr["Path"] = strComponent;
			dr["CreationDate"] = fileCreationTime;
			dr["ModifiedDate"] = fileLastAccessTime;

			return dr;
		}

		/// <summary>   Gets the file information. </summary>
		///
		/// <param name="strFilePath">  Full pathname of the string file. </param>
		///
		/// <returns>   The file information. </returns>
		private FileInfo GetFileInfo(string strFilePath)
		{
			FileInfo fileInfo;
			fileInfo = new FileInfo(strFilePath);
			return fileInfo;
		}

		/// <summary>   Gets the assembly version. </summary>
		///
		/// <param name="strFilePath">  Full pathname of the string file. </param>
		///
		/// <returns>   The assembly version. </returns>
		private string GetAssemblyVersion(string strFilePath)
		{
			string fileVersion = null;
			try
			{
				AssemblyName assemblyName = AssemblyName.GetAssemblyName(strFilePath);
				fileVersion = assemblyName.FullName + ":" + assemblyName.Version.ToString();
			}
			catch
			{
			}

			return fileVersion;
		}

		/// <summary>   Filename of the audiology version file. </summary>
		private string AudiologyVerFile
		{
			get
			{
				if(_AudiologyVerFile == null)
					_AudiologyVerFile = Path.Combine(PFSNETInstallDirectory, "Audiology.ver");

				return _AudiologyVerFile;
			}
		}

		/// <summary>   Filename of the audiology version file. </summary>
		private string ProductCatalogCache_AudiologyVerFile
		{
			get
			{
				if (_ProductCatalogCache_AudiologyVerFile == null)
					_ProductCatalogCache_AudiologyVerFile = Path.Combine(PFSNETInstallDirectory, "ProductCatalogCache_Audiology.ver");

				return _ProductCatalogCache_AudiologyVerFile;
			}
		}

		/// <summary>   Filename of the engineering version file. </summary>
		private string EngineeringVerFile
		{
			get
			{
				if(_EngineeringVerFile == null)
					_EngineeringVerFile = Path.Combine(PFSNETInstallDirectory, "Engineering.ver");

				return _EngineeringVerFile;
			}
		}

		/// <summary>   Filename of the engineering version file. </summary>
		private string ProductCatalogCache_EngineeringVerFile
		{
			get
			{
				if (_ProductCatalogCache_EngineeringVerFile == null)
					_ProductCatalogCache_EngineeringVerFile = Path.Combine(PFSNETInstallDirectory, "ProductCatalogCache_Engineering.ver");

				return _ProductCatalogCache_EngineeringVerFile;
			} 
		}

		/// <summary>   Filename of the graphing version file. </summary>
		private string GraphingVerFile
		{
			get
			{
				if(_GraphingVerFile == null)
					_GraphingVerFile = Path.Combine(PFSNETInstallDirectory, "Graphing.ver");

				return _GraphingVerFile;
			}
		}

		/// <summary>   Filename of the PFS version file. </summary>
		private string PFSVerFile
		{
			get
			{
				if(_PFSVerFile == null)
					_PFSVerFile = Path.Combine(PFSNETInstallDirectory, "InspireOS.ver");

				return _PFSVerFile;
			}
		}

		/// <summary>   Filename of the Internal Team's build version file... teamBuild. </summary>
		private string TeamBuildVerFile
		{
			get
			{ 
				if(_teamBuildVerFile == null)
					_teamBuildVerFile = Path.Combine(PFSNETInstallDirectory, "TeamBuild.ver");

				return _teamBuildVerFile;
			}
		}

		/// <summary>   Filename of the Marketing's official version file. This represents which version is being distributed vs. what the internal team is working on. </summary>
		private string InspireMarketingVerFile
		{
			get
			{
				if(_inspireMarketingVerFile == null)
					_inspireMarketingVerFile = Path.Combine(PFSNETInstallDirectory, "InspireMarketing.ver");
				return _inspireMarketingVerFile;
			}
		}

		/// <summary>   Gets the name of the updater component. </summary>
		private string UpdaterVersionComponent
		{
			get
			{
				return _UpdaterComponent;
			}
		}
		/// <summary>   Version of inspire obtained by TeamBuild, has a validation check to determine if the system version is applicable. </summary>
		/// Returns "UNKNOWN" if neither inspireMarketingVerFile or TeamBuildVerFile is not applicable
		/// <returns>   _inspireAssemblyVersion will return "Unknown" if could not find a matching version to distribute OR valid version.</returns>
		public string InspireAssemblyVersion
		{
			get
			{
				if(_inspireAssemblyVersion == null)
				{
					//pfsver is being depcreated as the deliever source of the same info
					bool isInspireOSVerExist = File.Exists(PFSVerFile);
					//variable to hold the teamBuild Ver File for quicker comparison time.
					bool isTeamBuildVerFileExist = File.Exists(TeamBuildVerFile);

					// InspireOS.ver takes priority over TeamBuild.ver when both exist.
					if(isInspireOSVerExist || isTeamBuildVerFileExist)
					{

						VerFileXMLDataProvider xmlVerProvider;
						//Checking for pfsVer Before getting team build should ensure backwards capability, until we are ready to remove it.
						if (isInspireOSVerExist){
							xmlVerProvider = new VerFileXMLDataProvider(PFSVerFile);
						}
						else
						{
							// Team Build version represents the current development build.   TeamBuild is the latest, fetched from our build server post version validation
							xmlVerProvider = new VerFileXMLDataProvider(TeamBuildVerFile);
						}


						string major = Convert.ToString(xmlVerProvider.Major, CultureInfo.CurrentCulture);
						string minor = Convert.ToString(xmlVerProvider.Minor, CultureInfo.CurrentCulture);
						string build = Convert.ToString(xmlVerProvider.Build, CultureInfo.CurrentCulture);
						string revision = Convert.ToString(xmlVerProvider.Revision, CultureInfo.CurrentCulture);

						_inspireAssemblyVersion = string.Format(
							CultureInfo.CurrentCulture, 
							"{0}.{1}.{2}.{3}",
							major, 
							minor, build, 
							revision);
					}
					else
					{
						_inspireAssemblyVersion = null;
						return UnknownVersion;
					}
				}
				
				return _inspireAssemblyVersion;
			}
		}

		/// <summary>   Versioning displayed will comprise of the marketing Inspire Distribution version with the teamBuild minor and revision changed. </summary>
		/// Returns "UNKNOWN" if neither inspireMarketingVerFile or TeamBuildVerFile is not applicable
		/// <returns>   _PFSVersionDisplay will "Unknown" if could not find a matching version to distribute.
		/// If version is known teambuild version will overtake minor, revision in MarketingVersions</returns>
		public string PFSVersionDisplay
		{
			get
			{
				if(_PFSVersionDisplay == null)
				{
					//pfsver is being depcreated
					bool pfsVerExist = File.Exists(PFSVerFile);
					bool teamBuildExist = File.Exists(TeamBuildVerFile);
					bool inspireMarketingVerExists = File.Exists(InspireMarketingVerFile);

					if((pfsVerExist || teamBuildExist) && inspireMarketingVerExists)
					{
						VerFileXMLDataProvider xmlMarketingVerProvider;
						VerFileXMLDataProvider xmlTeamBuildVerProvider;
					
						xmlMarketingVerProvider = new VerFileXMLDataProvider(InspireMarketingVerFile);
						if (pfsVerExist){
							xmlTeamBuildVerProvider = new VerFileXMLDataProvider(PFSVerFile);
						}
						else
						{
						 xmlTeamBuildVerProvider = new VerFileXMLDataProvider(TeamBuildVerFile);
						}
						//we don't want to cut off the revision as it will be intrinsic in the build number

						string marketingMajor = Convert.ToString(xmlMarketingVerProvider.Major, CultureInfo.CurrentCulture);
						string marketingMinor = Convert.ToString(xmlMarketingVerProvider.Minor, CultureInfo.CurrentCulture);
						string teamBuildBuild = Convert.ToString(xmlTeamBuildVerProvider.Build, CultureInfo.CurrentCulture);
						string teamBuildRevision = Convert.ToString(xmlTeamBuildVerProvider.Revision, CultureInfo.CurrentCulture);

						// Major and minor come from the marketing file, and build and revision
						// come from the build file. Marketing 5.2 combined with a build of
						// 3.9.1200.8 gives "5.2.1200.8".
						_PFSVersionDisplay = string.Format(
							CultureInfo.CurrentCulture,
							"{0}.{1}.{2}.{3}",
							marketingMajor,
							marketingMinor,
							teamBuildBuild,
							teamBuildRevision);
					}else
					{
						_PFSVersionDisplay = null;
						return UnknownVersion;
					}
				}
				return _PFSVersionDisplay;
			}
		}
		public string PFSVersionDisplayShort
		{
            get 
            {
                // This check also guarantees that the Split below sees a dotted four-part value.
                if (PFSVersionDisplay == UnknownVersion)
                {
                    return UnknownVersion;
                }

                // Keeps the first two parts, so "5.2.1200.8" gives "5.2".
                return string.Join(".", PFSVersionDisplay.Split('.'), 0, 2);
			}
		}

		/// <summary>   Gets the Prohear 32 component. </summary>
		private string ProHear32Component
		{
			get
			{
				if(_ProHearComponent == null)
				{
					try
					{
						// If either key is missing, OpenSubKey returns null and GetValue throws.
						// The catch logs it and the field stays null, so the lookup is retried on
						// the next read.
						RegistryKey rk = Registry.ClassesRoot.OpenSubKey("prohear.StarDataServer\\CLSID");
						string classId = Convert.ToString(rk.GetValue(""), CultureInfo.InvariantCulture);
						string subKeyName = string.Format(CultureInfo.InvariantCulture, @"CLSID\{0}\LocalServer32", classId);
						rk = Registry.ClassesRoot.OpenSubKey(subKeyName);
						_ProHearComponent = Convert.ToString(rk.GetValue(""), CultureInfo.InvariantCulture);

						// the API is returning a string that ends with -Embedding - remove it!
						int offset = _ProHearComponent.IndexOf(" /");
						if(offset > -1)
							_ProHearComponent = _ProHearComponent.Substring(0,offset);
					}
					catch
					{
						BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1,"");
					}
				}

				return _ProHearComponent;
			}
		}

		/// <summary>   Gets the noah component. </summary>
		private string NoahLinkComponent
		{
			// Null makes the component row come out with every value empty.
			get
			{
				// Not currently supported.
				return null;
			}
		}

		/// <summary>   Gets the CompactFlash component. </summary>
		private string CompactFlashComponent
		{
			get
			{
				// Not currently supported.
				return null;
			}
		}

		/// <summary>   Gets the direct x component. </summary>
		public string DirectXVersion
		{
			get
			{
				// The lazy registry properties cache only success. A failed read leaves the field
				// null and is attempted again on the next access.
				if(_DirectXVersion == null)
				{
					try
					{
						RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\DirectX");
						_DirectXVersion = Convert.ToString(rk.GetValue("version"), CultureInfo.InvariantCulture);
					}
					catch
					{
						BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1,"");
					}
				}

				return _DirectXVersion;
			}
		}

		/// <summary>   Gets the managed direct x component. </summary>
		private string ManagedDirectXComponent
		{
			get
			{
				if(_ManagedDirectXComponent == null)
				{
					try
					{
						RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework\AssemblyFolders\Current Managed DirectX 9.2");
						string directXFolder = Convert.ToString(rk.GetValue(""), CultureInfo.InvariantCulture);
						_ManagedDirectXComponent = Path.Combine(directXFolder, "Microsoft.DirectX.dll");
					}
					catch
					{
						BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1,"");
					}
				}

				return _ManagedDirectXComponent;
			}
		}

		/// <summary>   Gets the windows media player component. </summary>
		public string WindowsMediaPlayerVersion
		{
			get
			{
				if(_WindowsMediaPlayerVersion == null)
				{
					try
					{
						RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Active Setup\\Installed Components\\{6BF52A52-394A-11d3-B153-00C04F79FAA6}");
						_WindowsMediaPlayerVersion = Convert.ToString(rk.GetValue("Version"), CultureInfo.InvariantCulture);

						// There are commas used instead of dots.
						if(!string.IsNullOrEmpty(_WindowsMediaPlayerVersion))
						{
							// For example "12,0,7601,17514" becomes "12.0.7601.17514".
							_WindowsMediaPlayerVersion = _WindowsMediaPlayerVersion.Replace(",", ".");
						}
					}
					catch
					{
						BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1,"");
					}
				}

				return _WindowsMediaPlayerVersion;
			}
		}

		/// <summary>   Gets the MDAC component. </summary>
		private string MDACComponent
		{
			get
			{
				if(_MDACComponent == null)
				{
					try
					{
						RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\DataAccess");
						_MDACComponent = Convert.ToString(rk.GetValue("version"), CultureInfo.InvariantCulture);
					}
					catch
					{
						BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1,"");
					}
				}

				return _MDACComponent;
			}
		}

		/// <summary>   Gets the manufacturer. </summary>
		private string Manufacturer
		{
			get
			{
				return _manufacturer;
			}
		}
		
		/// <summary>   Gets the target audience. </summary>
		public string TargetAudience
		{
			get
			{
				return Zenrovio.Translation.TranslationManager.TargetAudience;
			}
		}

		/// <summary>   Gets the locale. </summary>
		public string Locale
		{
			get
			{
				return Zenrovio.Translation.TranslationManager.Locale;
			}
		}

		/// <summary>   Gets the noah 3 component. </summary>
		public string Noah3Component
		{
			get
			{
				if(_Noah3Component == null)
				{
					try
					{
						// The class ID is read from the ProgID, and the registered in-process DLL
						// path is then read from that CLSID.
						RegistryKey rk = Registry.ClassesRoot.OpenSubKey("NoahModuleServer.ModuleServerCtrl\\CLSID");
						string classId = Convert.ToString(rk.GetValue(""), CultureInfo.InvariantCulture);
						string subKeyName = string.Format(CultureInfo.InvariantCulture, @"CLSID\{0}\InprocServer32", classId);
						rk = Registry.ClassesRoot.OpenSubKey(subKeyName);
						_Noah3Component = Convert.ToString(rk.GetValue(""), CultureInfo.InvariantCulture);
					}
					catch
					{
						BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1,"");
					}
				}

				return _Noah3Component;
			}
		}

		/// <summary>   Gets the noah 3 component version. </summary>
		public string Noah3Version
		{
			get
			{
				string noahCompoent = Noah3Component;

				// No registered component gives an empty version rather than an exception.
				if(noahCompoent == null || noahCompoent == string.Empty)
				{
					return string.Empty;
				}

				string version = GetProductVersion(noahCompoent);

				if(string.Compare(version, "3.0.0.0", StringComparison.InvariantCultureIgnoreCase) == 0)
				{ 
					// Fetch File Version instead.
					version = GetFileVersion(noahCompoent);
				}

				return version;
				
			}
		}
		/// <summary>   Gets the proHear version. </summary>
		public string ProHearVersion
		{
			get
			{
				// This is not cached and reads the registry on every access. The cast expects a
				// string value.
				RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Zenrovio Laboratories\ProHear.NET");
				if(rk == null)	return string.Empty;

				// get the version value
				object version = rk.GetValue("Version");

				if(version == null)	return string.Empty;

				return (string)version;
			}
		}

		/// <summary>   Gets the launch mode. </summary>
		private string LaunchMode
		{
			get
			{
				return _launchMode;
			}
		}

		/// <summary>   Gets the pfs net install path. </summary>
		public string PFSNETInstallDirectory
		{
			get
			{
				// The install directory is computed once and cached. Every .ver path and the
				// manufacturers folder are derived from it, so the first read fixes them for the
				// life of this instance.
				if(_PFSNETInstallDirectory == null)
				{
					// Get the DLL which contains this code.  Go one level up and that is the install directory
					string s1 = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
					// Remove the file: part at the beginning of the code base
					s1 = s1.Substring(8);
					// Get the directory where the executeable is.
					_PFSNETInstallDirectory = Path.GetDirectoryName(s1);
				}

				return _PFSNETInstallDirectory;
			}
		}

		/// <summary>   Add noah only manufacturer installed. </summary>
		///
		/// <param name="noahSubKey">           The noah sub key. </param>
		/// <param name="manufacturers">        The manufacturers. </param>
		/// <param name="manufacturerNameOverride"> Used to get around conflicting Name values in Noah</param>
		/// <returns>   . </returns>
		public string[] AddNoahOnlyManufacturerInstalled(string noahSubKey, string[] manufacturers, string manufacturerNameOverride)
		{
			try
			{
				// The key is opened read-only. A missing key leaves the array unchanged, and any
				// error is swallowed and returns the input as it came in.
				RegistryKey rk = Registry.LocalMachine.OpenSubKey(noahSubKey, false);
				if(rk != null)
				{
					string manufacturer = (string)rk.GetValue("Name");
					// The override applies only when the key's Name value is not empty.
					if(manufacturerNameOverride != string.Empty && manufacturer != string.Empty)//This is overriding the "Name" value with something different.
						manufacturer = manufacturerNameOverride;

					// A null array becomes a one-element array. Otherwise a new array one element
					// longer is built, so the caller's array is never changed.
					if(manufacturers == null)
						manufacturers = new string[]{manufacturer};
					else
					{
						string[] newManufacturers = new string[manufacturers.Length + 1];
						manufacturers.CopyTo(newManufacturers, 0);
						newManufacturers[manufacturers.Length] = manufacturer;
						manufacturers = newManufacturers;
					}
				}
			}
			catch
			{
			}

			return manufacturers;
		}

		/// <summary>   Add noah only manufacturer installed. </summary>
		///
		/// <param name="noahSubKey">           The noah sub key. </param>
		/// <param name="manufacturers">        The manufacturers. </param>
		///
		/// <returns>   . </returns>
		public string[] AddNoahOnlyManufacturerInstalled(string noahSubKey, string[] manufacturers)
		{
			return AddNoahOnlyManufacturerInstalled(noahSubKey, manufacturers, string.Empty);
		}

		/// <summary>   Gets the office system name. </summary>
		public static string OfficeSystemName
		{
			get
			{
				// Null reads back as empty, which is why callers can call ToLowerInvariant on the
				// result without a null check.
				if(_OfficeSystemName == null)
					return "";

				return _OfficeSystemName;
			}
			// This is static, so the value is shared by every instance.
			set
			{
				_OfficeSystemName = value;
			}
		}

		/// <summary>   Gets the installed manufacturers. </summary>
		public string[] InstalledManufacturers
		{
			get
			{
				string[] installedManufacturers = null;

				try
				{
					RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Zenrovio Laboratories\\PFS.NET\\Manufacturers", false);
					if(regKey != null)
					{
						installedManufacturers = regKey.GetSubKeyNames();
					}
				}
				catch(Exception)
				{
					// For some reason was getting an exception thrown when system was booting
					// so I am going to return a string array with a fixed length of 0.  
					// Seems I am getting is when a process uses a key that is being deleted.
					// I thinking it is possible that the common settings are being deleted while
					// the install process is cleaning unwanted manufacturers.
					installedManufacturers = null;
				}

				// The extra module keys are checked only when the office system name contains
				// "noah", in any case.
				if(OfficeSystemName.ToLowerInvariant().Contains("noah"))
				{
					// Issue 16314 - Add supports for the TaldaVan module, sometimes called Magnify
					installedManufacturers = 
						AddNoahOnlyManufacturerInstalled("SOFTWARE\\HIMSA\\NOAH\\Version 3.0\\Modules\\TaldaVan\\Module 50",
						installedManufacturers);

					// Noah support for Zenrovio
					installedManufacturers = 
						AddNoahOnlyManufacturerInstalled("SOFTWARE\\HIMSA\\NOAH\\Version 3.0\\Modules\\Zenrovio\\Module 16",
						installedManufacturers);

					// Noah support for LanraVel General
					installedManufacturers = 
						AddNoahOnlyManufacturerInstalled("SOFTWARE\\HIMSA\\NOAH\\Version 3.0\\Modules\\LanraVel\\Module 1",
						                                 installedManufacturers, "LanraVel General");

					// Noah support for Prinovan Group
					installedManufacturers = 
						AddNoahOnlyManufacturerInstalled("SOFTWARE\\HIMSA\\NOAH\\Version 3.0\\Modules\\LanraVel\\Module 4",
						                                 installedManufacturers, "Prinovan Group");
				}

				// The placeholder is applied after the additions, so a registry failure still
				// shows any module-based entries.
				if (installedManufacturers == null)
				{
					installedManufacturers = new string[] { "Unable to get manufacturer listing" };
				}

				// Remove duplicate entries (this can occur with LanraVel module)
				installedManufacturers = installedManufacturers.Distinct(new ManufacturerComparer()).ToArray();

				//we want to break out this case which is showing what could be interpreted as a match for malformed Synergy manufacturer with space or things of the like
				for(int i = 0; i < installedManufacturers.Count(); i++)
				{
					// Any entry that contains "PrinovanGroup" is collapsed to exactly that name.
					if(installedManufacturers[i].Contains("PrinovanGroup"))
					{
						installedManufacturers[i] = "PrinovanGroup";
					}
				}
				return installedManufacturers;
			}
		}

		/// <summary>   Gets the internet explorer version. </summary>
		private string InternetExplorerVersion
		{
			get
			{
				if(_InternetExplorerVersion == null)
				{
					try
					{
						RegistryKey rk = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Internet Explorer");
						_InternetExplorerVersion = Convert.ToString(rk.GetValue("Version"), CultureInfo.CurrentCulture);

						// Pad the minor version number to two digits
						string[] splits = _InternetExplorerVersion.Split('.');
						// Only four-part versions are reformatted, and the minor part is padded to
						// two digits. "6.0.2800.1106" becomes "6.00.2800.1106", which is the form
						// the name table keys use. Other shapes are kept as read.
						if (splits.Length == 4)
						{
							string minor = string.Format(CultureInfo.CurrentCulture, "{0:d2}", Convert.ToInt32(splits[1], CultureInfo.CurrentCulture));
							_InternetExplorerVersion = string.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}.{3}", splits[0], minor, splits[2], splits[3]);
					}
				}
					catch
					{
						BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
					}
				}

				return _InternetExplorerVersion;
			}
		}

		/// <summary>   Gets the DSLv5 version. </summary>
		public string DSLv5Version
		{
			get
			{
				if(_DSLv5Version == null)
				{
                    // The display form is major.minor, and two specific builds get a letter
                    // suffix. 5.0.21 gives "5.0a", 5.0.31 gives "5.0b", and 5.0.40 gives "5.0".
                    string dslPath = Path.Combine(PFSNETInstallDirectory, "DSLmio.dll");
					if (File.Exists(dslPath))
					{
						System.Diagnostics.FileVersionInfo ver = System.Diagnostics.FileVersionInfo.GetVersionInfo(dslPath);
						if(ver.FileMajorPart == 5 && ver.FileMinorPart == 0 && ver.FileBuildPart == 21)
						{
							_DSLv5Version = string.Format(CultureInfo.CurrentCulture, "{0}.{1}a", ver.FileMajorPart, ver.FileMinorPart);
						}
                        else if (ver.FileMajorPart == 5 && ver.FileMinorPart == 0 && ver.FileBuildPart == 31)
                        {
                            _DSLv5Version = string.Format(CultureInfo.CurrentCulture, "{0}.{1}b", ver.FileMajorPart, ver.FileMinorPart);
                        }
						else
						{
							_DSLv5Version = string.Format(CultureInfo.CurrentCulture, "{0}.{1}", ver.FileMajorPart, ver.FileMinorPart);
						}
					}
					else
					{
						// A missing DLL leaves the field null, so the property returns null and
						// checks again on the next read.
						dslPath = string.Empty;
					}
				}

				return _DSLv5Version;
			}
		}

		/// <summary>   Gets the name of the internet explorer product. </summary>
		private string InternetExplorerProductName
		{
			get
			{
				if(_InternetExplorerProductName == null)
				{
					if(InternetExplorerProductNameHashTable == null)
						InternetExplorerProductNameHashTable = CreateInternetExplorerProductNameHashTable();

					// A version that is not in the table indexes to null, which Convert.ToString
					// turns into "". The check below then falls back to the generic name.
					_InternetExplorerProductName = 
						Convert.ToString(InternetExplorerProductNameHashTable[InternetExplorerVersion], CultureInfo.CurrentCulture);
					if(_InternetExplorerProductName.Length <= 0)
						_InternetExplorerProductName = "Internet Explorer";
				}

				return _InternetExplorerProductName;
			}
		}

		/// <summary>   Creates internet explorer product name hash table. </summary>
		///
		/// <returns>   . </returns>
		private Hashtable CreateInternetExplorerProductNameHashTable()
		{
			// Keys are matched as exact strings, and three-part keys can only match values that
			// were not reformatted above.
			Hashtable ht = new Hashtable();

			ht.Add("4.40.308", "Internet Explorer 1.0");
			ht.Add("4.40.520", "Internet Explorer 2.0");
			ht.Add("4.70.1155", "Internet Explorer 3.0");
			ht.Add("4.70.1158", "Internet Explorer 3.0 OEM Service Release 2");
			ht.Add("4.70.1215", "Internet Explorer 3.01");
			ht.Add("4.70.1300", "Internet Explorer 3.02 and 3.02a");
			ht.Add("4.71.1008.3", "Internet Explorer 4.0");
			ht.Add("4.71.1712.5", "Internet Explorer 4.0");
			ht.Add("4.71.1712.6", "Internet Explorer 4.0");
			ht.Add("4.71.544", "Internet Explorer 4.0");
			ht.Add("4.72.3711.2900", "Internet Explorer 4.x with Update for Server-side Page Reference Redirect Issue installed.");
			ht.Add("4.72.3110.3", "Internet Explorer 4.01 Service Pack 1");
			ht.Add("4.72.3110.8", "Internet Explorer 4.01 Service Pack 1");
			ht.Add("4.72.3612.1707", "Internet Explorer 4.01 Service Pack 2");
			ht.Add("4.72.3612.1713", "Internet Explorer 4.01 Service Pack 2");
			ht.Add("4.72.2106.7", "Internet Explorer 4.01");
			ht.Add("4.72.2106.8", "Internet Explorer 4.01");
			ht.Add("5.00.0518.10", "Internet Explorer 5 Developer Preview Beta 1");
			ht.Add("5.00.0518.5", "Internet Explorer 5.0 Developer Preview Beta 1");
			ht.Add("5.00.0910.1308", "Internet Explorer 5.0 Beta 2");
			ht.Add("5.00.0910.1309", "Internet Explorer 5 Beta Beta 2");
			ht.Add("5.00.2014.0216", "Internet Explorer 5");
			ht.Add("5.00.2014.213", "Internet Explorer 5.0");
			ht.Add("5.00.2314.1000", "Internet Explorer 5.0 for Office 2000");
			ht.Add("5.00.2314.1003", "Internet Explorer 5 Office 2000");
			ht.Add("5.00.2614.3500", "Internet Explorer 5.0 for Windows 98 Second Edition");
			ht.Add("5.00.2717.2000", "Internet Explorer 5.0 with Update for Malformed Favorites Icon Security Issue installed");
			ht.Add("5.00.2721.1400", "Internet Explorer 5.0 with Update for ImportExport Favorites Security Issue installed");
			ht.Add("5.00.2723.2900", "Internet Explorer 5.0 with Update for Server-side Page Reference Redirect Issue installed.");
			ht.Add("5.00.2516.1900", "Internet Explorer 5.01 for Windows 2000 Beta 3 Build 5.00.2031");
			ht.Add("5.00.2919.3800", "Internet Explorer 5.01 for Windows 2000 RC2 Build 5.00.2128");
			ht.Add("5.00.2919.6307", "Internet Explorer 5.01 Also included withOffice 2000 SR-1 but not installed by default");
			ht.Add("5.00.2919.6400", "Internet Explorer 5.01 with Update for Server-side Page Reference Redirect Issue installed.");
			ht.Add("5.00.2919.800", "Internet Explorer 5.01 for Windows 2000 RC1 Build 5.00.2072");
			ht.Add("5.00.2920.0000", "Internet Explorer 5.01 for Windows 2000 Build 5.00.2195");
			ht.Add("5.00.3103.1000", "Internet Explorer 5.01 SP1 (Windows 2000)");
			ht.Add("5.00.3105.0106", "Internet Explorer 5.01 Service Pack 1 for Windows 95/98 and Windows NT 4.0");
			ht.Add("5.00.3314.2100", "Internet Explorer 5.01 Service Pack 2 for Windows 95/98 and Windows NT 4.0");
			ht.Add("5.00.3314.2101", "Internet Explorer 5.01 SP2 Windows 95/98 and Windows NT 4.0");
			ht.Add("5.00.3315.1000", "Internet Explorer 5.01 SP2 Windows 2000");
			ht.Add("5.00.3315.2879", "Internet Explorer 5.01 Service Pack 2 for Windows 2000");
			ht.Add("5.00.3504.2500", "Internet Explorer 5.01 Service Pack 2 with May 2002 Cumulative Patch for Internet Explorer installed");
			ht.Add("5.00.3502.1000", "Internet Explorer 5.01 SP3 (Windows 2000 SP3 only)");
			ht.Add("5.00.3502.5400", "Internet Explorer 5.01 Service Pack 3 Windows 2000 SP3 only");
			ht.Add("5.00.3700.1000", "Internet Explorer 5.01 SP4 (Windows 2000 SP4 only)");
			ht.Add("5.50.3825.1300", "Internet Explorer 5.5 Developer Preview Beta");
			ht.Add("5.50.4030.2400", "Internet Explorer 5.5 & Internet Tools Beta");
			ht.Add("5.50.4134.0100", "Internet Explorer 5.5 for Windows ME 4.90.3000");
			ht.Add("5.50.4134.0600", "Internet Explorer 5.5");
			ht.Add("5.50.4308.2900", "Internet Explorer 5.5 Advanced Security Privacy Beta");
			ht.Add("5.50.4522.1800", "Internet Explorer 5.5 Service Pack 1");
			ht.Add("5.50.4728.1800", "Internet Explorer 5.5 Service Pack 1 with May 2002 Cumulative Patch for Internet Explorer installed");
			ht.Add("5.50.4807.2300", "Internet Explorer 5.5 Service Pack 2");
			ht.Add("5.50.4916.1800", "Internet Explorer 5.5 Service Pack 2 with May 2002 Cumulative Patch for Internet Explorer installed");
			ht.Add("6.00.2462.0000", "Internet Explorer 6.0 Public Preview Beta");
			ht.Add("6.00.2479.0006", "Internet Explorer 6.0 Public Preview Beta Refresh");
			ht.Add("6.00.2600.0000", "Internet Explorer 6.0");
			ht.Add("6.00.2716.1500", "Internet Explorer 6.0 with May 2002 Cumulative Patch for Internet Explorer installed");
			ht.Add("6.00.2719.2200", "Internet Explorer 6.0 with August 2002 Cumulative Patch for Internet Explorer installed");
			ht.Add("6.00.2800.1106", "Internet Explorer 6.0 Service Pack 1");
			ht.Add("6.00.2800.1203", "Internet Explorer 6.0 Service Pack 1 with August 2003 Cumulative Patch for Internet Explorer installed");
			ht.Add("6.00.3663.0000", "Internet Explorer 6 for Microsoft Windows Server 2003 RC1");
			ht.Add("6.00.3718.0000", "Internet Explorer 6 for Windows Server 2003 RC2");
			ht.Add("6.00.3790.0000", "Internet Explorer 6 for Windows Server 2003");
			
			return ht;
		}

		/// <summary>   Gets the product version. </summary>
		///
		/// <param name="fileName"> Filename of the file. </param>
		///
		/// <returns>   The product version. </returns>
		private static string GetProductVersion(string fileName)
		{
			string version;
			try
			{
				System.Diagnostics.FileVersionInfo verInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(fileName);
				version = verInfo.ProductVersion;

				if(!string.IsNullOrEmpty(version))
				{
					version = version.Replace(',', '.');
					version = version.Replace(" ", String.Empty);
				}
				else
				{
					 version = String.Empty;
				}
			}
			catch(FileNotFoundException)
			{
				version = String.Empty;
				BasicLogManager.GetLogger(typeof(VersionNumberProvider)).SwallowedExceptionDebug(1,"");
			}

			return version;
		}
		/// <summary>
		/// Returns the version stored in the file info.  This version stored in file info can be external to the dll or exe 
		/// </summary>
		/// <param name="fileName"> Filename of the file. </param>
		/// <return> a versions string from the dll</return>
		private static string GetFileVersion(string fileName)
		{
			string version;
			try
			{
				System.Diagnostics.FileVersionInfo verInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(fileName);
				version = verInfo.FileVersion;
				
				if (!string.IsNullOrEmpty(version))
				{
					version = version.Replace(',', '.');
					version = version.Replace(" ", String.Empty);
				}
				else
				{
					version = String.Empty;
				}
			}
			catch (FileNotFoundException)
			{
				version = String.Empty;
				BasicLogManager.GetLogger(typeof(VersionNumberProvider)).SwallowedExceptionDebug(1,"");
			}

			return version;
		}
	}
}
