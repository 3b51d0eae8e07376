/*
 * Models one install step built from an XML element: most settings are read from its attributes on
 * each access, and some setters write back into the same element. Executable and CommandLine
 * choose between the primary and alternate attributes based on the version that GetNoahVersion
 * returns. QueryCopyTemp and CreateTemp can copy the installer off removable or network media into
 * a GUID-named temp folder and repoint Executable there. CleanupTemp deletes that folder
 * afterwards. The binding section raises PropertyChanged for both the stored state and the flags
 * derived from it, so a UI can follow progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Inspire.Setup.Translation;

namespace Inspire.InstallProcess
{
	public class InstallItem : INotifyPropertyChanged
	{
		public enum Caching
		{
			Pending,
			Caching,
			Cached,
			Installing
		}
		public enum ExecLocation
		{
			Target,
			Media,
			Local = Target
		}
		public enum SoftwareInstallType
		{
			Msi,
			Exe,
			Reg,
			Zip,
			Test,
			Quiet = Msi,
			Copy = Zip
		}

		/// <summary>
		/// Aliases share numeric values, so Success is Complete, RestartRequired is Reboot, and
		/// RolledBack, Error and Fail are one value. IsCompleted and IsFailed therefore cover every
		/// alias.
		/// </summary>
		public enum State
		{
			Pending,
			Executing,
			Complete,
			Reboot,
			Fail,
			Exception,
			Skip,
			Skipped = Skip,
			Success = Complete,
			RestartRequired = Reboot,
			RolledBack = Fail,
			Error = Fail
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Compares with object.Equals, so value types are boxed. It returns true and raises
		/// PropertyChanged only when the value actually changes, which lets callers raise dependent
		/// notifications just once.
		/// </summary>
		private bool SetProperty<T>(ref T storage, T value, string propertyName)
		{
			var updated = false;
			if (!Equals(storage, value))
			{
				storage = value;
				updated = true;
				NotifyPropertyChanged(propertyName);
			}
			return updated;
		}

		protected void NotifyPropertyChanged(string info)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
		}

		protected double _percetageComplete;
		protected XElement _element;
		protected State _state;
		protected Caching _cache;
		protected DirectoryInfo _diTmp;
		protected string _name = string.Empty;
		public RegistryValue RegistryValue { get; set; }
		public RegistryKey RegistryKey { get; set; }

		public bool Canceled { get; set; }
		public bool Cached { get; set; }
		public bool CachedLocal { get; set; }

		protected string _installLocation = string.Empty;
		protected readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Installs));

		public InstallItem(XElement element)
		{
			_element = element;
			_percetageComplete = 0.0;
			_state = State.Pending;
			InstallCache = Caching.Pending;
			RemoveFeature = false;
			DebugMode = false;
			Canceled = false;
			Cached = false;
			CachedLocal = false;
		}

		public virtual IEnumerable<InstallItem> GetInstallItems()
		{
			yield return this;
		}

		/// <summary>
		/// Returns an empty string when there is no Checks element or it has no InstallCheck
		/// children. Otherwise the lookup uses the CheckPath and CheckItem attributes of the first
		/// InstallCheck, and a missing attribute becomes an empty string.
		/// </summary>
		public virtual string GetUninstallMsi()
		{
			var uninstCode = string.Empty;
			var check = _element.Element("Checks");
			if (check != null && check.Elements("InstallCheck").Count() > 0)
			{
				// Take the first check item as the basis for guid lookup, its assumed
				// that if there are multiple checks they are used for version checking and not uninstall checking

				var chk = check.Elements("InstallCheck").First();
				if (chk != null)
				{
					var key = chk.Attribute("CheckPath") == null ? string.Empty : chk.Attribute("CheckPath").Value;
					if (InstallCheck.CheckPlatform("x64"))
					{
						// On x64 the vendor key under SOFTWARE is rewritten to its Wow6432Node
						// view. Paths that don't contain that exact substring are left unchanged.
						key = key.Replace("SOFTWARE\\Zenrovio", "SOFTWARE\\Wow6432Node\\Zenrovio");
					}
					var subKey = chk.Attribute("CheckItem") == null ? string.Empty : chk.Attribute("CheckItem").Value;
					uninstCode = UninstallItem.GetUninstallMSI(key, subKey);
				}
			}
			return uninstCode;
		}

		public string InstallLocation { get; set; }
		public bool DebugMode { get; set; }

		public virtual List<RegistryKey> RegistryKeys
		{
			get
			{
				// Builds a new list on every read. A RegistryKey element without a Root or Key
				// attribute throws NullReferenceException.
				return _element.Elements("RegistryEntries").Elements("RegistryKey").Select(registryEntry => new RegistryKey() { Root = registryEntry.Attribute("Root").Value, Key = registryEntry.Attribute("Key").Value }).ToList();
			}
		}

		public virtual List<RegistryValue> RegistryValues
		{
			get
			{
				// Root, Key and Type are required, and Type is parsed case-insensitively against
				// RegistryValueKind (for example "dword" becomes DWord). Name and Value default to
				// empty strings.
				return
				_element.Elements("RegistryEntries").Elements("RegistryValue").Select(registryEntry => new RegistryValue()
				{
					Root = registryEntry.Attribute("Root").Value,
					Key = registryEntry.Attribute("Key").Value,
					Name = registryEntry.Attribute("Name") == null ? string.Empty : registryEntry.Attribute("Name").Value,
					Value = registryEntry.Attribute("Value") == null ? string.Empty : registryEntry.Attribute("Value").Value,
					ValueKind = (Microsoft.Win32.RegistryValueKind)Enum.Parse(typeof(Microsoft.Win32.RegistryValueKind), registryEntry.Attribute("Type").Value, true)
				}).ToList();
			}
		}

		public virtual string Executable
		{
			get
			{
				// In uninstall mode the product code found through the install checks is returned
				// instead of a file path.
				if (Uninstall)
				{
					return Uninstaller;
				}
				var ndv = ProgramArgumentMode.Instance.GetNoahVersion();
				var exe = GetStringAttribute("Exec");
				var altExe = GetStringAttribute("AltExec");
				// AltExec replaces Exec only when the version is at least 4.0.0 and AltExec is
				// non-empty. With no version, Exec is used.
				if ((null != ndv) && (ndv.CompareTo(new Version("4.0.0")) >= 0))
				{
					if (!string.IsNullOrEmpty(altExe))
					{
						_log.Debug("Noah 4 or better found.");
						exe = altExe;
					}
				}
				// For example, with InstallLocation "C:\App", Exec "setup.exe" and ExecLocation
				// "Target", the result is "C:\App\setup.exe". A rooted value such as the temp copy
				// set by CreateTemp comes back unchanged, because Path.Combine keeps the rooted
				// second argument.
				return ExecutableLocation == ExecLocation.Target ? Path.Combine(InstallLocation, exe) : exe;
			}
			set
			{
				// AltExec is overwritten only if it already exists, so the getter returns the new
				// value whichever attribute it would pick.
				var altAttrib = _element.Attribute("AltExec");
				if (altAttrib != null)
				{
					altAttrib.Value = value.ToString();
				}
				var attrib = _element.Attribute("Exec");
				if (attrib == null)
				{
					_element.Add(new XAttribute("Exec", value.ToString()));
				}
				else
				{
					attrib.Value = value.ToString();
				}
			}
		}

		public virtual bool Uninstall
		{
			get
			{
				return GetBoolAttribute("UninstallMode");
			}

			set
			{
				var attrib = _element.Attribute("UninstallMode");
				if (attrib == null)
				{
					_element.Add(new XAttribute("UninstallMode", value.ToString()));
				}
				else
				{
					attrib.Value = value.ToString();
				}
			}
		}
		public bool RemoveFeature { get; set; }

		public virtual string CommandLine
		{
			get
			{
				// CustomCmdline takes precedence over both Cmdline and AltCmdline. The setter
				// writes only Cmdline, so a value assigned here is not what the getter returns
				// while CustomCmdline, or an applicable AltCmdline, is present.
				var customCmdline = _element.Attribute("CustomCmdline");
				if (customCmdline != null)
				{
					var customCmdlineRetriever = new CustomCommandLine();
					return customCmdlineRetriever.Retrieve(customCmdline.Value);
				}
				var ndv = ProgramArgumentMode.Instance.GetNoahVersion();
				var cmdLine = GetStringAttribute("Cmdline");
				var altCmdline = GetStringAttribute("AltCmdline");
				if ((null != ndv) && (ndv.CompareTo(new Version("4.0.0")) >= 0))
				{
					if (!string.IsNullOrEmpty(altCmdline))
					{
						cmdLine = altCmdline;
					}
				}
				return cmdLine;
			}
			set
			{
				var attrib = _element.Attribute("Cmdline");
				if (attrib == null)
				{
					_element.Add(new XAttribute("Cmdline", value.ToString()));
				}
				else
				{
					attrib.Value = value.ToString();
				}
			}
		}

		public virtual void CreateTemp()
		{
			bool copyTemp;
			FileInfo fi;
			QueryCopyTemp(out copyTemp, out fi);
			// In rollback mode nothing is copied, but the item is still marked cached below.
			if (copyTemp && !RollbackMode)
			{
				InstallCache = Caching.Caching;
				var tempDirectoryName = Guid.NewGuid();
				var tempDir = Path.GetTempPath();

				_diTmp = Directory.CreateDirectory(Path.Combine(tempDir, tempDirectoryName.ToString()));
				var fileDir = GetStringAttribute("FileDir");
				// FileDir "Dir" (case-insensitive) copies the whole folder containing the
				// executable, for installers that need sibling files. Any other value copies the
				// single file.
				if (string.Compare(fileDir, "Dir", true, CultureInfo.InvariantCulture) == 0)
				{
					// Polls every 2 seconds with no timeout until the source appears, for example
					// after the media is inserted.
					while (!Directory.Exists(fi.DirectoryName))
					{
						System.Threading.Thread.Sleep(2000);
					}
					copyDirectory(fi.DirectoryName, _diTmp.FullName);
					// Executable now points at the temp copy, and CleanupTemp later removes that
					// copy.
					Executable = Path.Combine(_diTmp.FullName, fi.Name);
				}
				else
				{
					_log.Debug("Caching: " + Executable);
					while (!File.Exists(Executable))
					{
						_log.Debug("Waiting-File Not Found: " + Executable);
						System.Threading.Thread.Sleep(2000);
					}
					var tmpFi = new FileInfo(Path.Combine(_diTmp.FullName, fi.Name));
					CreateTempFile(tmpFi);
					Executable = tmpFi.FullName;
				}
				CachedLocal = true;
			}
			InstallCache = Caching.Cached;
			Cached = true;
		}

		protected virtual void CreateTempFile(FileInfo tmpFi)
		{
			Directory.CreateDirectory(tmpFi.DirectoryName);
			File.Copy(Executable, tmpFi.FullName, true);
		}

		/// <summary>
		/// Also raises the global NeedsCaching flag when a copy is needed, and never clears it.
		/// </summary>
		public virtual void QueryCopyTemp(out bool copyTemp, out FileInfo fi)
		{
			copyTemp = false;
			fi = new FileInfo(Executable);
			var di = new DirectoryInfo(fi.FullName);
			var uri = new Uri(di.FullName);
			// A local drive path such as "C:\x\setup.exe" yields a file URI with no host (Basic),
			// so only non-fixed drives are copied. A UNC path has a host, so it is always copied.
			if (uri.HostNameType == UriHostNameType.Basic)
			{
				var driveInfo = new DriveInfo(di.Root.FullName);
				if (driveInfo.DriveType != DriveType.Fixed)
				{
					copyTemp = true;
				}
			}
			else
			{
				copyTemp = true;
			}
			if (!ProgramArgumentMode.Instance.NeedsCaching)
			{
				ProgramArgumentMode.Instance.NeedsCaching = copyTemp;
			}
		}

		public void CleanupTemp()
		{
			// Delete errors are only logged. _diTmp is not cleared, so a later call tries the
			// delete again.
			if (_diTmp != null)
			{
				_log.Info("Removing Temp");
				try
				{
					System.IO.Directory.Delete(_diTmp.FullName, true);
				}
				catch
				{
					_log.Info("Failed to remove temp files");
				}
			}
		}

		public ExecLocation ExecutableLocation
		{
			get
			{
				var execLoc = ExecLocation.Media;
				var execLocString = GetStringAttribute("ExecLocation");
				// IsDefined matches the name exactly, so "media" falls back to the default Media,
				// even though Parse ignores case. Local parses to the same value as Target.
				if (Enum.IsDefined(typeof(ExecLocation), execLocString))
				{
					execLoc = (ExecLocation)Enum.Parse(typeof(ExecLocation), execLocString, true);
				}
				return execLoc;
			}
		}

		public string MfgIcon { get { return GetStringAttribute("MfgIcon"); } }

		public string Uninstaller { get { return GetUninstallMsi(); } }

		public bool SkipNewVersionFoundFailure { get { return GetBoolAttribute("AllowNewerVersion"); } }

		public SoftwareInstallType InstallType
		{
			get
			{
				var installType = SoftwareInstallType.Test;
				var installTypeString = GetStringAttribute("ExecType");
				// A missing or unmatched ExecType gives Test. Quiet maps to Msi and Copy maps to
				// Zip.
				if (Enum.IsDefined(typeof(SoftwareInstallType), installTypeString))
				{
					installType = (SoftwareInstallType)Enum.Parse(typeof(SoftwareInstallType), installTypeString, true);
				}
				return installType;
			}
		}
		public int InstallSize { get { return GetintAttribute("ExecSizeKb"); } }

		public int ReportThisErrorCode { get { return GetintAttribute("ReportThisErrorCode"); } }
		public int InstallDisk { get { return GetintAttribute("Disk"); } }

		public string CatID { get { return GetStringAttribute("CATID"); } }
		public string Name
		{
			get
			{
				var name = string.Empty;
				// Before a name is set, the translation of CATID is used. If there is none, the
				// Name attribute is prefixed, so Name="Driver" gives "z_Driver".
				if (string.IsNullOrEmpty(_name))
				{
					string n = UITranslator.GetString(GetStringAttribute("CATID"));
					if (string.IsNullOrEmpty(n))
					{
						return "z_" + GetStringAttribute("Name");
					}
					else
					{
						return n;
					}
				}
				else
				{
					name = _name;
				}

				return name;
			}
			set
			{
				// Null or empty values are ignored, so once set the name cannot be reset to the
				// attribute-based value.
				if (!string.IsNullOrEmpty(value))
				{
					_name = value;
					NotifyPropertyChanged("Name");
				}
			}
		}

		public bool RollbackMode { get; set; }
		public bool Rollback { get { return GetBoolAttribute("Rollback"); } }

		protected virtual bool GetBoolAttribute(string attributeName)
		{
			var attribute = _element.Attribute(attributeName);
			// Only "true", in any case, counts as true. A missing attribute, "1" or "yes" gives
			// false.
			return attribute != null && attribute.Value.Equals("true", StringComparison.CurrentCultureIgnoreCase);
		}

		protected virtual string GetStringAttribute(string attributeName)
		{
			var attribute = _element.Attribute(attributeName);
			if (attribute != null)
			{
				return attribute.Value;
			}
			return string.Empty;
		}

		protected virtual int GetintAttribute(string attributeName)
		{
			var attributeValue = 0;
			var attribute = _element.Attribute(attributeName);
			if (attribute != null)
			{
				// NumberStyles.Any with the invariant culture accepts "1,024" as 1024. A failed
				// parse leaves 0.
				int.TryParse(attribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out attributeValue);
			}
			return attributeValue;
		}

		protected static void copyDirectory(string Src, string Dst)
		{

			// Ensures a trailing separator so that file names can be appended by concatenation.
			// Existing destination files are overwritten.
			if (Dst[Dst.Length - 1] != Path.DirectorySeparatorChar)
			{
				Dst += Path.DirectorySeparatorChar;
			}
			if (!Directory.Exists(Dst))
			{
				Directory.CreateDirectory(Dst);
			}
			foreach (string s in Directory.GetFileSystemEntries(Src))
			{
				if (Directory.Exists(s))
				{
					copyDirectory(s, Dst + Path.GetFileName(s));
				}
				else
				{
					File.Copy(s, Dst + Path.GetFileName(s), true);
				}
			}
		}

		#region Properties only for binding
		/// <summary>
		/// Depends on the global hardware acceleration flag as well, but it is only re-notified
		/// when InstallState changes.
		/// </summary>
		public bool SoftwareStoryboardRunning
		{
			get { return !HardwareAcceleration.Instance.Enabled && IsExecuting; }
		}

		public bool HardwareStoryboardRunning
		{
			get { return HardwareAcceleration.Instance.Enabled && IsExecuting; }
		}

		public bool IsProgressCaching { get { return InstallCache == Caching.Caching; } }

		public bool IsProgressCached { get { return InstallCache == Caching.Cached; } }

		public bool IsCompleted { get { return InstallState == State.Complete || InstallState == State.Reboot; } }

		public bool IsFailed { get { return InstallState == State.Fail || InstallState == State.Exception; } }

		public bool IsExecuting { get { return InstallState == State.Executing; } }

		public virtual Caching InstallCache
		{
			get
			{
				return _cache;
			}
			set
			{
				var updated = SetProperty(ref _cache, value, "InstallCache");
				if (updated)
				{
					NotifyPropertyChanged("IsProgressCaching");
					NotifyPropertyChanged("IsProgressCached");
				}
			}
		}

		public virtual State InstallState
		{
			get
			{
				return _state;
			}
			set
			{
				var updated = SetProperty(ref _state, value, "InstallState");
				if (updated)
				{
					NotifyPropertyChanged("HardwareStoryboardRunning");
					NotifyPropertyChanged("SoftwareStoryboardRunning");
					NotifyPropertyChanged("IsExecuting");
					NotifyPropertyChanged("IsCompleted");
					NotifyPropertyChanged("IsFailed");
				}
			}
		}

		public double PercentageComplete
		{
			get
			{
				return _percetageComplete;
			}
			set
			{
				SetProperty(ref _percetageComplete, value, "PercentageComplete");
			}
		}
		#endregion Properties only for binding
	}

}
