using Microsoft.Win32;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
using Zenrovio.Framework.Logging;
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

namespace Zenrovio.Inspire.OfficeSystem.ProHear32
{
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class ProHear32Root : OfficeSystemRoot
	{
		// Static Fields & Properties
		private static ProHear32Root _instance = null;
		[Obfuscation(Exclude = true)]
		public static ProHear32Root Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new ProHear32Root();
				}
				return _instance;
			}
		}

		// Constants
		private const string OFFICE_SYSTEM_NAME	= "ProHear32";

		private const string REGISTRY_PROHEAR_CURRENT = @"Software\Zenrovio Laboratories\ProHear\Current";
		private const string USER_ID_KEY = "USERID";

		private const string ACTION = "action";

		private const string ROOT_DESCRIPTION = "ProHear32 Office System Root";
		private const string NOT_INITIALIZED  = "The ProHear32 Office System Root object has not been initialized properly.";
		private const string ALREADY_INITIALIZED  = "The ProHear32 Office System Root object has already been initialized.";

		private const string DESCRIPTION_SEPARATOR = ":";

		private const string ACTION_CREATE_ERROR = "An error has occurred Creating a ProHear32 Action.";
		private const string ACTION_DELETED_ERR = "The item requested appears to have been deleted.";
		private const string NO_CLIENT = "There is currently no client selected.";

		private const string TOKEN = "token";

		private const int MAX_DESCRIPTION_LENGTH = 32;

		//Initialization
		private const string PROHEAR_DB_PATH = "ProHearDbPath";
		private const string USER_ID = "UserID";

		// Private Members
		private ProHear32Root()
		{
			ProHear32ManufacturerCode = -1;
			Initialize();
		}

		/// <summary>
		/// The manfacturer code of the manufacturer info the ProHear database is configured with.
		/// </summary>
		internal int ProHear32ManufacturerCode;

		#region Initialize - Public Methods

		/// <summary>
		/// Creates / returns an instance of the ProHear32Root OfficeSystemRoot.
		/// </summary>
		/// <returns>An instance of IOfficeSystemRoot.</returns>
		public static IOfficeSystemRoot GetOfficeSystemInstance()
		{
			return Instance as IOfficeSystemRoot;
		}

		/// <summary>
		/// Initializes the ProHear32Root instance
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
		}

		/// <summary>
		/// Initializes the ProHear32Root instance
		/// </summary>
		public override bool Initialize(object[] initialSettings)
		{
			// Slot 0 holds the client id as a string and is parsed invariantly, while the session
			// id in slot 1 must already be a boxed int; a wrong type throws InvalidCastException.
			int clientID = int.Parse((string) initialSettings[0], CultureInfo.InvariantCulture);
			int sessionID = (int) initialSettings[1];

			string proHearDbPath = (string) initialSettings[2];
			string userInitials = (string) initialSettings[3];

			int manufacturerCode = (int) initialSettings[4];
			int moduleCode = (int) initialSettings[5];

			// The user id comes from the machine registry, not from initialSettings, so the same
			// id applies to every user of this machine.
			int userID = GetUserID();

			Initialize(clientID, sessionID, proHearDbPath, userInitials, manufacturerCode, moduleCode, userID);
			return true;
		}

		private int GetUserID()
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(REGISTRY_PROHEAR_CURRENT);
			var prohearUserId = key.GetValue(USER_ID_KEY);
			var strUserId= (String)prohearUserId;
			// Throws if the key or the USERID value is missing, since key and strUserId are then
			// null; surrounding whitespace is tolerated.
			return int.Parse(strUserId.Trim(), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Intializes the ProHear32 Office System Root.
		/// </summary>
		/// <param name="clientID">The database client id.</param>
		/// <param name="userInitials">The user initials.</param>
		private void Initialize(int clientID, int sessionID, string proHearDbPath, string userInitials, int manufacturerCode, int moduleCode, int userID)
		{
			//For performance monitoring:
			System.DateTime start = System.DateTime.Now;

			// members
			Action action = null;
			IOfficeSystemClient client = null;
			IOfficeSystemUser currentUser = null;
			IOfficeSystemItem startingItem = null;

			// Initialization is one-shot per instance; a second call throws instead of reloading
			// client and session.
			if (IsInitialized)
			{
				throw new OfficeSystemException(ALREADY_INITIALIZED);
			}
			if (proHearDbPath.Trim().Length == 0)
				throw new System.ArgumentException(PROHEAR_DB_PATH);
			// Only negative ids are rejected; zero passes.
			if (userID < 0)
				throw new ArgumentException(USER_ID);

			// we wish to be initialized
			SetInitialized(true);
			SetCurrentSessionDate(System.DateTime.Today);

			// The dll is strongly named, and should really only be used
			// once. So, create the ProHear32DataAccess instance here.
			ProHear32DataAccess.CreateInstance(proHearDbPath);
			ProHear32Library.CreateInstance();

			//For performance monitoring:
			System.TimeSpan copyTimespan;

			// here we need to interpret the manufacturer code and module code.
			int infoID = TranslateToModuleID(manufacturerCode, moduleCode);
			ManufacturerInfos.Instance.SetInspireManufacturerInfoByModuleID(infoID);

			try
			{
				// set version and user
				SetVersion(GetVersionString());

				currentUser = new ProHear32User(userInitials, userID);
				// The user is registered before Fetch, so it is current even if Fetch throws.
				SetCurrentUser(currentUser);
				currentUser.Fetch();

				OnBeginResourceLocalization(EventArgs.Empty);

				client = new ProHear32Client(clientID);
				SetCurrentClient(client);
				client.Fetch();

				// if there is a ProHear session, and an action in it
				if (sessionID != -1)
				{
					action = ProHear32DataAccess.Instance.GetActionBySessionID(sessionID);
				}

				// do we have a session to parse and an action in it?
				if (action != null)
				{
					try
					{
						// If there is a starting item, set it to be the current item.
						startingItem = Noah3CompatibilityLibrary.DeserializeItem(ActionWrapper.Wrap(action));
						SetStartingItem(startingItem);

						// Walks from the starting item up through its parents and stops at the
						// first order, so the nearest enclosing order wins.
						for (IOfficeSystemBaseItem item = startingItem as IOfficeSystemBaseItem; null != item; item = item.Parent as IOfficeSystemBaseItem)
						{
							if ((item as IOfficeSystemItem).SpecificType == OfficeSystemType.Order)
							{
								if (item.NeedsFetch)
								{
									item.Fetch();
								}
								SetCurrentOrder(item as IOfficeSystemOrder);
								break;
							}
						}
					}
					catch (Exception err)
					{
						// Failing to restore the starting item is logged but not fatal; startup
						// goes on and creates a fresh order.
						BasicLogManager.GetLogger(GetType()).Error("ProHear32: Error setting startup item", err);
					}
				}

				// be sure we have something at this point
				if (null == CurrentOrder)
				{
					SetCurrentOrder(CreateOrder());
				}
			}
			catch (Exception)
			{
				// Any failure after the flag was set resets it, so Initialize can be tried again;
				// the exception is rethrown unchanged.
				SetInitialized(false);
				throw;
			}

			//For performance monitoring:
			copyTimespan = System.DateTime.Now - start;
		}

		/// <summary>
		/// Get the version number of the ProHear Noak server.
		/// </summary>
		/// <returns></returns>
		private string GetVersionString()
		{
			string version = string.Empty;

			try
			{
				// get the path to the ProHear 3.2 NOAK server (local server)
				RegistryKey key		= Registry.ClassesRoot.OpenSubKey(@"prohear.StarDataServer\CLSID");
				string	clsid		= Convert.ToString(key.GetValue(""), CultureInfo.InvariantCulture);
				string	subkey		= string.Format(CultureInfo.InvariantCulture, "CLSID\\{0}\\LocalServer32", clsid);

				key					= Registry.ClassesRoot.OpenSubKey(subkey);
				string	serverPath	= Convert.ToString(key.GetValue(""), CultureInfo.InvariantCulture);

				// LocalServer32 can hold arguments after the path, e.g. "server.exe /Automation";
				// the text from " /" onward is cut off, leaving just the file path.
				int splitIndex = serverPath.IndexOf(" /");
				if (splitIndex > -1)
					serverPath = serverPath.Substring(0, splitIndex);

				FileVersionInfo	versionInfo = FileVersionInfo.GetVersionInfo(serverPath);

				return versionInfo.FileVersion;

			}
			catch
			{
				// Any failure, including a missing registry key, yields an empty version string
				// instead of stopping initialization.
				BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
			}

			return version;
		}

		/// <summary>
		/// Safely dispose of the ProHear32Root.
		/// </summary>
		public override void Dispose()
		{
			if (Disposed == false)
			{
				// The data-access singleton is disposed here because this root created it in
				// Initialize.
				if (ProHear32DataAccess.Instance != null)
					ProHear32DataAccess.Instance.Dispose();
				base.Dispose();
			}
		}

		/// <summary>
		/// Used for standard debugging purposes.
		/// </summary>
		/// <returns>A string describing the instance.</returns>
		public override string ToString()
		{
			return ROOT_DESCRIPTION;
		}

		#endregion

		/// <summary>
		/// This enumerated data type defines the codes a manufacturer code may take
		/// </summary>
		private enum ManufacturerCodeEnum
		{
			mc_Zenrovio         = 0,
			mc_Omni            = 1,
			mc_Taldavan           = 2,
			mc_Obmeto       = 3,
			mc_Brarilio         = 4,
			mc_SyleDor       = 6,
			mc_AudioSyncGeneral = 7,
			mc_PrinovanGroup = 8,
			mc_Undefined       = 255
		};

		/// <summary>
		/// This enumerated data type defines the codes a module code can take
		/// </summary>
		private enum ModuleCodeEnum
		{
			mc_Audiogram			= 0,
			mc_Aphab				= 1,
			mc_OrderSelection		= 2,
			mc_Fitting				= 3,
			mc_ProbeMic				= 4,
			mc_TestBox				= 5,
			mc_LGT					= 6,
			mc_FittingTestModule	= 7,
			mc_MeasureTestModule	= 8,
			mc_PocketPFS			= 9,
			mc_SyleDorMeridian	= 10,
			mc_Unknown              = 255
		};

		/// <summary>
		/// Only the Fitting and OrderSelection modules of the listed manufacturers map to an id;
		/// Omni, Undefined and every other module throw ArgumentOutOfRangeException.
		/// </summary>
		private int TranslateToModuleID(int manufacturerCode, int moduleCode)
		{
			// int.MinValue marks "no match"; none of the mapped ids uses it.
			int moduleID = int.MinValue;

			if (manufacturerCode == (int)ManufacturerCodeEnum.mc_Zenrovio && moduleCode == (int)ModuleCodeEnum.mc_Fitting)
				moduleID = 589836;
			else if (manufacturerCode == (int)ManufacturerCodeEnum.mc_Zenrovio && moduleCode == (int)ModuleCodeEnum.mc_OrderSelection)
				moduleID = 589837;
			else if (manufacturerCode == (int)ManufacturerCodeEnum.mc_Taldavan && moduleCode == (int)ModuleCodeEnum.mc_Fitting)
				moduleID = 2752555;
			else if (manufacturerCode == (int)ManufacturerCodeEnum.mc_Taldavan && moduleCode == (int)ModuleCodeEnum.mc_OrderSelection)
				moduleID = 2752556;
			else if (manufacturerCode == (int)ManufacturerCodeEnum.mc_Obmeto && moduleCode == (int)ModuleCodeEnum.mc_Fitting)
				moduleID = 589986;
			else if (manufacturerCode == (int)ManufacturerCodeEnum.mc_Obmeto && moduleCode == (int)ModuleCodeEnum.mc_OrderSelection)
				moduleID = 589987;
			else if (manufacturerCode == (int)ManufacturerCodeEnum.mc_Brarilio && moduleCode == (int)ModuleCodeEnum.mc_Fitting)
				moduleID = 589934;
			else if (manufacturerCode == (int)ManufacturerCodeEnum.mc_Brarilio && moduleCode == (int)ModuleCodeEnum.mc_OrderSelection)
				moduleID = 589935;
			else if (manufacturerCode == (int)ManufacturerCodeEnum.mc_SyleDor && moduleCode == (int)ModuleCodeEnum.mc_Fitting)
				moduleID = 2949184;
            else if (manufacturerCode == (int) ManufacturerCodeEnum.mc_SyleDor && moduleCode == (int) ModuleCodeEnum.mc_OrderSelection)
                moduleID = 2949185;
            else if (manufacturerCode == (int) ManufacturerCodeEnum.mc_AudioSyncGeneral && moduleCode == (int) ModuleCodeEnum.mc_Fitting)
                moduleID = 10747905;
            else if (manufacturerCode == (int) ManufacturerCodeEnum.mc_AudioSyncGeneral && moduleCode == (int) ModuleCodeEnum.mc_OrderSelection)
                moduleID = 10747906;
            else if (manufacturerCode == (int) ManufacturerCodeEnum.mc_PrinovanGroup && moduleCode == (int) ModuleCodeEnum.mc_Fitting)
                moduleID = 10747908;
            else if (manufacturerCode == (int) ManufacturerCodeEnum.mc_PrinovanGroup && moduleCode == (int) ModuleCodeEnum.mc_OrderSelection)
                moduleID = 10747909;

            if (moduleID == int.MinValue)
				throw new ArgumentOutOfRangeException();

			return moduleID;
		}

		public override OfficeSystemRawAudiogramData GetRawAudiogramData()
		{
			// Returns null, not an empty result, when audiograms cannot be retrieved, so callers
			// must check for null.
			if (CanRetrieveAudiogram)
				return ProHear32Library.Instance.GetRawAudiogram();
			else
				return null;
		}

		#region IOfficeSystemRoot Implementation

		public override string OfficeSystemName
		{
			get { return OFFICE_SYSTEM_NAME; }
		}

		#endregion
	}
}
