using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
	/// <summary>
	/// Configurable naming of hearing devices connected to Verifit are persisted in this class.
	/// </summary>
	[DataContract]
	public class VerifitDeviceNames : IPersistedSettings
	{
		/// <summary>
		/// The per-user file that the Instance singleton loads on first access.
		/// </summary>
		public static string VerifitDeviceNamesFilename => Path.Combine(AppSettings.LocalApplicationDataDirectory, "VerifitDeviceNames.xml");


		/// <summary>
		/// Lazily loaded singleton instance of the configurable device naming.
		/// </summary>
		public static VerifitDeviceNames Instance => _verifitDeviceNames.Value;


		#region Members 

		/// <summary>
		/// Stores sets of (Device's serial number, Beautified Device Name).
		/// Public shows only getter.
		/// </summary>
		[XmlIgnore]
		public IEnumerable<DeviceName> DeviceNames => _deviceNames;

		/// <summary>
		/// If key does not exists, it adds new key and value.
		/// If found, it's value is updated with Name.
		/// </summary>
		/// <param name="deviceName"></param>
		public void AddOrUpdateDeviceName(DeviceName deviceName)
		{
			// Set membership depends only on ID, so Add fails for a known serial number and the
			// stored entry is renamed in place; the passed object is not stored.
			if (!_deviceNames.Add(deviceName))
				_deviceNames.First(x => x.ID == deviceName.ID).Name = deviceName.Name;
		}

		/// <summary>
		/// Removes the device name with given device's serial number
		/// </summary>
		/// <param name="id">serial number that match the sensors</param>
		public void DeleteDeviceName(string id)
		{
			// Removing an unknown id does nothing. Changes stay in memory until Save is called.
			_deviceNames.RemoveWhere(x => x.ID == id);
		}

		/// <summary>
		/// Given the serial number (ID), it will return friendly hearing device name.
		/// </summary>
		/// <param name="id">serial number that match the sensors</param>
		public DeviceName this[string id] => GetDeviceName(id);

		private DeviceName GetDeviceName(string id)
		{
			// Returns null when no device has this serial number.
			return _deviceNames.FirstOrDefault(x => x.ID == id);
		}

		/// <summary>
		/// Serialized under the name "DeviceNames". Entries must not have their ID changed while in
		/// the set, because the hash is based on ID.
		/// </summary>
		[DataMember(Name = "DeviceNames")]
		private readonly HashSet<DeviceName> _deviceNames = new HashSet<DeviceName>();

		#endregion

		#region IPersistedSettings

		[XmlIgnore]
		public string FileName { get; set; }

		/// <summary>
		/// Loads the settings from the persisted data source it expects.
		/// </summary>
		/// <returns>The instance of IPersistedSettingses that were loaded from the persisted data source.</returns>
		public static VerifitDeviceNames Load(string fileName)
		{
			return PersistedSettingsHelper<VerifitDeviceNames>.Load(fileName);
		}

		/// <summary>
		/// Persists the settings to the persisted data source it supports.
		/// </summary>
		public void Save()
		{
			PersistedSettingsHelper<VerifitDeviceNames>.Save(this);
		}

		/// <summary>
		/// Establishes a thread-safe lazy initialization of a singleton.
		/// </summary>
		private static readonly System.Lazy<VerifitDeviceNames> _verifitDeviceNames = new System.Lazy<VerifitDeviceNames>(() => Load(VerifitDeviceNamesFilename));

		#endregion
	}

	/// <summary>
	/// Identity is the ID alone: two entries with the same serial number and different names are
	/// equal.
	/// </summary>
	[System.Serializable]
	public class DeviceName : IDeviceName
	{
		public DeviceName() { }
		public DeviceName(string id, string name)
		{
			ID = id;
			Name = name;
		}


		[XmlAttribute]
		public string ID
		{
			get => id;
			set => id = value;
		}
		string id;

		[XmlAttribute]
		public string Name
		{
			get => name;
			set => name = value;
		}
		string name;

		public override int GetHashCode()
		{
			// Throws NullReferenceException when ID is null, so entries without an ID cannot be
			// placed in the HashSet.
			return ID.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			var deviceName = obj as DeviceName;

			// A null or non-DeviceName argument is unequal unless ID is null too, because null?.ID
			// compares null to null.
			return deviceName?.ID == ID;
		}
	}
}
