/*
 * Keeps one per-user setting, whether the media player has been initialized, in an XML file under
 * the local application data folder. The single instance is built lazily on first request, and its
 * constructor either reads an existing file or creates the folder and a new file holding one row
 * set to true. The property setter changes that row and rewrites the whole file, with its inline
 * schema, on each change.
 */
using System;
using Zenrovio.Framework.Logging;
using System.Data;
using System.IO;
using System.Globalization;
using System.Security.Principal;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Main
{
	public class UserConfigurationData
	{
		protected DataSet ds;
        protected string ConfigFilePath;

		private static UserConfigurationData _Instance;

		private UserConfigurationData()
		{
			try 
			{
				string roamingDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                var manufacturerDirectory = Path.Combine(roamingDirectory, PFSVersionManager.Instance.Manufacturer);
                var productDirectory = Path.Combine(manufacturerDirectory, PFSVersionManager.Instance.ProductName);

                ConfigFilePath = Path.Combine(productDirectory, "Zenrovio.PFS.UserData.xml");

				if(File.Exists(ConfigFilePath))
				{
                    // Resets the file attributes, which clears a read-only flag, so the WriteXml
                    // call in the setter can overwrite the file later.
                    File.SetAttributes(ConfigFilePath, FileAttributes.Normal);

					ds = new DataSet();
					ds.ReadXml(ConfigFilePath);
				}
				else
				{
					Directory.CreateDirectory(productDirectory);

					ds = CreateDataSet();

					DataRow row = ds.Tables["MediaPlayerInitialized"].NewRow();
					row["Value"] = true;
					ds.Tables["MediaPlayerInitialized"].Rows.Add(row);

					// Writing the schema inline lets ReadXml restore the Value column as bool on
					// the next start rather than as a string.
					ds.WriteXml(ConfigFilePath, XmlWriteMode.WriteSchema);
				}
			}
			catch(Exception ex) 
			{
				BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
				string exception = ex.ToString();
			}
		}

		private DataSet CreateDataSet()
		{
			DataSet dsUserData = new DataSet("UserData");

			DataColumn dataColumn = null;

			DataTable table = new DataTable("MediaPlayerInitialized");
			dataColumn = table.Columns.Add("Value", typeof(bool));
			// Stores Value as an attribute of the row element instead of as a child element.
			dataColumn.ColumnMapping = MappingType.Attribute;

			dsUserData.Tables.Add(table);

			return dsUserData;
		}

		public static UserConfigurationData Instance
		{
			get
			{
				if(_Instance == null)
				{
					_Instance = new UserConfigurationData();
				}

				return _Instance;
			}
		}

		public bool MediaPlayerInitialized
		{
			get
			{
				// Reads the first row only; a file created by this class holds exactly one row,
				// and the setter changes that row without adding rows.
				return Convert.ToBoolean(ds.Tables["MediaPlayerInitialized"].Rows[0]["Value"], CultureInfo.InvariantCulture);
			}

			set
			{
				ds.Tables["MediaPlayerInitialized"].Rows[0]["Value"] = value;
				ds.WriteXml(ConfigFilePath, XmlWriteMode.WriteSchema);
			}
		}
	}
}
