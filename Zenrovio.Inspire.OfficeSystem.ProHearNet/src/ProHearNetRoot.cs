using System;
using System.Runtime.Remoting;
using System.Reflection;
using System.Globalization;
using Microsoft.Win32;

using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

using Zenrovio.ModuleInterfaces;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using System.Text;
using System.Runtime.Remoting.Metadata;
using System.Diagnostics;
using System.Runtime.ConstrainedExecution;
using Zenrovio.Framework.Logging;
using SI = Zenrovio.Inspire.Framework.GlobalResources;


namespace Zenrovio.Inspire.OfficeSystem.ProHearNet
{
	/// <summary>
	/// Implements an ProHear.NET Office System Root object.  This object derives from the 
	/// OfficeSystemRoot object and overrides the behaviors therein as neccessary for 
	/// ProHear.NET.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=false)]
	public class ProHearNetRoot : OfficeSystemRoot
	{
		#region ** Constants **

		private const string ACTION = "action";

		private const string ROOT_DESCRIPTION	= "ProHear.NET Office System Root";
		private const string NOT_INITIALIZED	= "The ProHear.NET Office System Root object has not been initialized properly.";
		private const string ALREADY_INITIALIZED= "The ProHear.NET Office System Root object has already been initialized.";
		private const string PROXY				= "proxy";
		private const string DESCRIPTION_SEPARATOR = ":";
		private const string ACTION_CREATE_ERROR = "An error has occurred Creating a ProHear.NET Action.";
		private const string ACTION_DELETED_ERR = "The item requested appears to have been deleted.";
		private const string NO_CLIENT			= "There is currently no client selected.";
		private const string TOKEN				= "token";

		private const short PROHEARNET_FORMAT = 100;
		private const int MAX_DESCRIPTION_LENGTH = 32;

		#endregion
		#region ** Class Data **
		private const string UNKNOWN_MANUFACTURER = "Unknown Manufacturer";
		private const string OFFICE_SYSTEM_NAME = "ProHear.NET";

		private static ProHearNetRoot _instance;

		#endregion
		#region ** Instance Data **
		#endregion
		#region ** Constructors **
		//----------------------------------------------------------------------------
		// Private constructor, creation through CreateInstance only
		private ProHearNetRoot()
		{
			Initialize();
		}

		#endregion
		#region ** Properties **

		// Class Properties
		[System.Reflection.Obfuscation(Exclude=true)]
		public static ProHearNetRoot Instance
		{
			// If the root hasn't been initalized, call to create one.  Otherwise, just
			// return what we have.
			get {if (_instance == null) {_instance = new ProHearNetRoot();} return _instance;}
		}
		#endregion
		#region ** Class Methods **

		#endregion
		#region ** Instance Methods **
		//----------------------------------------------------------------------------
		// Initialize - member initialization
		protected override void Initialize()
		{
			base.Initialize ();
		}

		//----------------------------------------------------------------------------
		// Initialize - handles initializing the Office System code as needed for ProHear.NET, as well as running
		// the initial setup (e.g. locale settings)
		//
		// Member data is declared as Object's here to avoid a circular reference between
		// this DLL and the ModuleInterfaces DLL (which normally provides us access to these
		// objects).  Otherwise the build environment will get confused and claim it needs
		// something it can't build, even tho' it can be built.  This could conceivably be
		// resolved by some kind of vendor-specific interface between the office system
		// code and ProHear.NET, rather then the defined general interface (which is the
		// only allowed way to communicate between modules).
		
		public override bool Initialize(Object[] initialSettings)
		{
			// Expected order: proxy, module ID, reload session ID, reload action ID. Indices 1 to
			// 3 must be boxed ints or the unboxing casts throw.
			IOfficeSystemProxy proxy = initialSettings[0] as IOfficeSystemProxy;			
			int moduleID = (int)initialSettings[1];
			int reloadActionSessionID = (int)initialSettings[2];
			int reloadActionActionID = (int)initialSettings[3];
			
			Initialize(proxy, moduleID, reloadActionSessionID, reloadActionActionID);

			return true;
		}

		// This version is for testing purposes - either specify a
		// specific ProHearNetOfficeSystemProxy or a null one.
		void Initialize(IOfficeSystemProxy proxy, int moduleID, int reloadActionSessionID, int reloadActionActionID)
		{
			IOfficeSystemItem startReload = null;
			IOfficeSystemClient currentClient = null;
			IOfficeSystemUser currentUser = null;
			IActionWrapper reloadAction = null;
			ISession currentSession = null;
			
			// Initialization may happen only once; a second call throws.
			if (IsInitialized)
			{
				throw new OfficeSystemException(ALREADY_INITIALIZED);
			}
												 
			if (proxy == null)
			{
				throw new ArgumentNullException(PROXY);
			}

			// Create the ProHearNetLibrary, and set initialized true
			
			ProHearNetLibrary.CreateInstance(proxy);
			// Marked initialized before the setup steps, and reset to false if any of them throws.
			SetInitialized(true);

			try
			{
				currentSession = proxy.CurrentSession;
				if (currentSession == null)
				{
					// When no session is current, a new session is created only to read its date,
					// and the transaction is then rolled back so the session is not kept.
					proxy.CurrentClient.BeginTransaction();
					try
					{
						currentSession = proxy.CurrentClient.Sessions.NewItem;
						SetCurrentSessionDate(currentSession.CreateDate.Date);
					}
					finally
					{
						proxy.CurrentClient.RollbackTransaction();
					}
				}
				
				// Must come before creating the user and client, because later lookups use the
				// Inspire manufacturer info.
				ManufacturerInfos.Instance.SetInspireManufacturerInfoByModuleID(moduleID);
				
				// Get the current version
				SetVersion(GetVersionString());

				// Get the current user
				currentUser = new ProHearNetUser();
				SetCurrentUser(currentUser);

				//
				// Reset UITranslator, prevent populating any languages
				//
				OnBeginResourceLocalization(EventArgs.Empty);

				// Get the last client information
				currentClient = new ProHearNetClient();
				SetCurrentClient(currentClient);

				//
				// If there's a startup item, go ahead and set it now, skip
				// the order.
				//
				if (reloadActionSessionID >= 0 && reloadActionActionID >= 0)
				{
					reloadAction = ProHearNetLibrary.Instance.FindAction(reloadActionSessionID, reloadActionActionID);
				}

				if (reloadAction != null)
				{
					try
					{
						startReload = Noah3CompatibilityLibrary.DeserializeItem(reloadAction);
						SetStartingItem(startReload);

						IOfficeSystemBaseItem ancestor = startReload;

						// Walks up the parents to the nearest Order, fetching it if needed, and
						// makes it current. A failure in the startup item is logged and does not
						// stop initialization.
						while (ancestor != null)
						{
							if (ancestor.SpecificType == OfficeSystemType.Order)
							{
								if (ancestor.NeedsFetch)
								{
									ancestor.Fetch();
								}
								
								SetCurrentOrder((IOfficeSystemOrder)ancestor);
								break;
							}
							
							ancestor = ancestor.Parent;
						}						
					}
					catch (Exception e)
					{
						BasicLogManager.GetLogger(GetType()).Error("ProHearNet: Error setting startup item", e);
					}
				}

				if (CurrentOrder == null)
				{
					// A new order is always created when the startup item gave none.
					SetCurrentOrder(CreateOrder());
				}
			}
			catch (Exception)
			{
				SetInitialized(false);
				throw;
			}
		}

		//-------------------------------------------------------------------------
		// GetVersionString - Get the version string from the ProHear.NET registry entries.(Prior to v6)

		private string GetVersionString()
		{
			string versionString = "";

			try
			{
				// A missing key gives an empty string; any exception is logged and also gives an
				// empty string.
				RegistryKey softwareKey = Registry.LocalMachine.OpenSubKey(@"Software\Zenrovio Laboratories\ProHear.NET");
			
				if (softwareKey == null)
				{
					return "";
				}

				versionString = Convert.ToString(softwareKey.GetValue("Version"), CultureInfo.InvariantCulture);
			}
			catch
			{
				// Don't get too worried if this operation fails because it shouldn't
				// take down the whole system.  Just return a null string which will
				// be shown as unknown in the. about box
				BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
			}

			return versionString;
			
		}

		//----------------------------------------------------------------------------
		// Dispose - 
		//
		// Forced - an out-of-process class doesn't seem to call this, which results
		// in the heap not being able to be saved when the office system is exited.
		//
		// We already have a shutdown routine (to call this one), so we don't need a 
		// destructor.
		public override void Dispose()
		{
			// This allows Dispose() to be called intentionally
			// followed by having the shutdown routine call it
			// again later without going haywire.
			if (!Disposed)
			{
				base.Dispose();
			}
		}
		#region -- Class Overrides --

		//----------------------------------------------------------------------------
		// ToString - returns the description of the root object.

		public override string ToString()
		{
			return ROOT_DESCRIPTION;
		}

		//-------------------------------------------------------------------------------
		// TryGetExceptionCause - .NET runtime exceptions which cannot be resolved otherwise
		// will fall back to this method.

		public override bool TryGetExceptionCause(Exception ex, out string exceptionCause)
		{
			// Remoting exceptions whose stack trace mentions Zenrovio.ModuleInterfaces are reported
			// with the sharing-error text. All others go to the base class.
			if ((ex is RemotingException) && (ex.StackTrace.Contains("Zenrovio.ModuleInterfaces")))
			{
				exceptionCause = SI.UITranslator.GetString(InspireStringEnums.InspireStringKeys.ProHearNet_SharingError);
				return true;
			}
			else
			{
				return base.TryGetExceptionCause(ex, out exceptionCause);
			}
		}

		//-------------------------------------------------------------------------------
		// GetRawAudiogramData - Get the raw audiogram data

		public override OfficeSystemRawAudiogramData GetRawAudiogramData()
		{
			if (CanRetrieveAudiogram)
			{
				return ProHearNetLibrary.Instance.GetRawAudiogram();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the name of the office system
		/// </summary>
		public override string OfficeSystemName
		{
			get { return ProHearNetRoot.OFFICE_SYSTEM_NAME; }
		}
		#endregion

		#endregion
	}
}
