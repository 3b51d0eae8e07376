/*
 * Resolves credentials, the cloud connection string, the environment name and the location service
 * URL. Each property asks PatientBaseConfig.GetAppSetting for a key equal to its own name, falls
 * back to the matching Resources entry, and caches the result in a static field. The cache is
 * checked against null, so a value that resolves to null is looked up again on every read.
 */
using System;
using Zenrovio.PatientBase.Config.Properties;

namespace Zenrovio.PatientBase.Config
{
	internal class PatientBaseStaticSettings
	{
		private static string _adminAccountUsername;
		private static string _adminAccountPassword;
		private static string _saAccountUsername;
		private static string _saAccountPassword;
		private static string _accountUsername;
		private static string _accountPassword;
		private static string _syncAccountUsername;
		private static string _syncAccountPassword;
		private static string _cloudConnectionString;
		private static string _environment;
		private static string _locationServiceUrl;

		public static string AdminAccountUsername
		{
			get
			{
				if (_adminAccountUsername == null)
				{
					// ?? falls back only on null, so an app setting that is present but empty is
					// returned as an empty username; the other usernames, Environment and
					// LocationServiceUrl follow the same rule.
					_adminAccountUsername = PatientBaseConfig.GetAppSetting(nameof(AdminAccountUsername)) ?? Resources.AdminAccountUsername;
				}
				return _adminAccountUsername;
			}
		}

		public static string AdminAccountPassword
		{
			get
			{
				if (_adminAccountPassword == null)
				{
					// IsNullOrEmpty is used instead of ??, so an empty app setting still falls
					// back to the resource value. The other passwords and CloudConnectionString
					// follow the same rule.
					var appPassword = PatientBaseConfig.GetAppSetting(nameof(AdminAccountPassword));

					if (!String.IsNullOrEmpty(appPassword))
					{
						_adminAccountPassword = appPassword;
						return _adminAccountPassword;
					}
					
					_adminAccountPassword = Resources.AdminAccountPassword;
				}
				return _adminAccountPassword;
			}
		}

		public static string SaAccountUsername
		{
			get
			{
				if (_saAccountUsername == null)
				{
					_saAccountUsername = PatientBaseConfig.GetAppSetting(nameof(SaAccountUsername)) ?? Resources.SaAccountUsername;
				}
				return _saAccountUsername;
			}
		}

		public static string SaAccountPassword
		{
			get
			{
				if (_saAccountPassword == null)
				{
					var appPassword = PatientBaseConfig.GetAppSetting(nameof(SaAccountPassword));

					if (!String.IsNullOrEmpty(appPassword))
					{
						_saAccountPassword = appPassword;
						return _saAccountPassword;
					}

					_saAccountPassword = Resources.SaAccountPassword;
				}
				return _saAccountPassword;
			}
		}


        public static string AccountUsername
		{
			get
			{
				if (_accountUsername == null)
				{
					_accountUsername = PatientBaseConfig.GetAppSetting(nameof(AccountUsername)) ?? Resources.AccountUsername;
				}
				return _accountUsername;
			}
		}

		public static string AccountPassword
		{
			get
			{
				if (_accountPassword == null)
				{
					var appPassword = PatientBaseConfig.GetAppSetting(nameof(AccountPassword));

					if (!String.IsNullOrEmpty(appPassword))
					{
						_accountPassword = appPassword;
						return _accountPassword;
					}

					_accountPassword = Resources.AccountPassword;
				}
				return _accountPassword;
			}
		}

		public static string SyncAccountUsername
		{
			get
			{
				if (_syncAccountUsername == null)
				{
					_syncAccountUsername = PatientBaseConfig.GetAppSetting(nameof(SyncAccountUsername)) ?? Resources.SyncAccountUsername;
				}
				return _syncAccountUsername;
			}
		}

		public static string SyncAccountPassword
		{
			get
			{
				if (_syncAccountPassword == null)
				{
					var appPassword = PatientBaseConfig.GetAppSetting(nameof(SyncAccountPassword));

					if (!String.IsNullOrEmpty(appPassword))
					{
						_syncAccountPassword = appPassword;
						return _syncAccountPassword;
					}

					_syncAccountPassword = Resources.SyncAccountPassword;
				}
				return _syncAccountPassword;
			}
		}

		public static string CloudConnectionString
		{
			get
			{
				if (_cloudConnectionString == null)
				{
					var appValue = PatientBaseConfig.GetAppSetting(nameof(CloudConnectionString));

					if (!String.IsNullOrEmpty(appValue))
					{
						_cloudConnectionString = appValue;
						return _cloudConnectionString;
					}

					_cloudConnectionString = Resources.CloudConnectionString;
				}
				return _cloudConnectionString;
			}
		}

		public static string Environment
		{
			get
			{
				if (_environment == null)
				{
					_environment = PatientBaseConfig.GetAppSetting(nameof(Environment)) ?? Resources.Environment;
				}
				return _environment;
			}
		}

		public static string LocationServiceUrl
		{
			get
			{
				if (_locationServiceUrl == null)
				{
					_locationServiceUrl = PatientBaseConfig.GetAppSetting(nameof(LocationServiceUrl)) ?? Resources.LocationServiceUrl;
				}
				return _locationServiceUrl;
			}
		}
	}
}
