namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
	using System;
    using System.Reflection;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
    using System.Text;
	using eTONAModuleInterfaceLib;
	using Zenrovio.Framework;
    using Zenrovio.Framework.Logging;
	using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.OfficeSystem;
    using Zenrovio.Inspire.OfficeSystem.Interfaces;

	/// <summary>
	/// Implementation of the OfficeSystemRoot the Interface for Noah 3 Office System
	/// </summary>
    [Obfuscation(Exclude=true, ApplyToMembers=false)]
    public partial class Noah3Root : OfficeSystemRoot
	{
        #region Member Variables

        /// <summary>
        /// A reference to the Noah 3 ModuleServer object
        /// </summary>
        private ModuleServer.ModuleServer _noah3;

		/// <summary>
		/// A reference to the Noah 3 Action object
		/// </summary>
		private ModuleServer.Action _noah3FirstAction;

        /// <summary>
        /// A reference to the Noah 3 Module object
        /// </summary>
        private ModuleServer.Module _noah3Module;

        /// <summary>
        /// A reference to the Noah 3 eTONA Module object
        /// </summary>
        private eTONAModuleInterfaceLib.eTONAModuleInterface _eTONAModule;

        #endregion // End of Member Variables

		#region Static Members

		/// <summary>
		/// Object representing the singleton instance of the Noah3Root
		/// </summary>
        private static Noah3Root _instance;

        #endregion // End of Static Members

        #region Events

        /// <summary>
        /// The Action Changed Event
        /// </summary>
        [WeakEvent("_ActionChangedEvent")]
        public event ActionChangedEventHandler ActionChangedEvent
        {
            // The delegate is held through a weak multicast wrapper, so subscribing does not on
            // its own keep a listener alive.
            add { WeakMulticastDelegate<ActionChangedEventHandler>.Add(ref _ActionChangedEvent, value); }
            remove {WeakMulticastDelegate<ActionChangedEventHandler>.Remove(ref _ActionChangedEvent, value);}
        }

        /// <summary>
        ///  a place to store the weak event handler
        /// </summary>
        private WeakMulticastDelegate<ActionChangedEventHandler> _ActionChangedEvent = null;

        #endregion // End of Events

        #region Member Constants

        /// <summary>
        /// A constant to get the Action object out of a dictionary
        /// </summary>
        private const string ACTION = "action";
        /// <summary>
        /// A constant that is the Noah 3 root description
        /// </summary>
        private const string ROOT_DESCRIPTION = "NOAH3 Office System Root";

		/// <summary>
		/// A constant representing a Not Initialized string
		/// </summary>
		private const string NOT_INITIALIZED = "The NOAH3 Office System Root object has not been initialized properly.";

        /// <summary>
        /// A constant representing an Already Initialized string
        /// </summary>
        private const string ALREADY_INITIALIZED = "The NOAH3 Office System Root object has already been initialized.";
                
        /// <summary>
        /// A constant indicating the name of the Noah 3 module server
        /// </summary>
        private const string NOAH3_MODULE_SVR = "noah3ModuleServer";
                      
        /// <summary>
        /// A constant indicating the separator for item description
        /// </summary>
        private const string DESCRIPTION_SEPARATOR = ":";
        
		/// <summary>
		/// A constant indicating that the action was not created
		/// </summary>
		private const string ACTION_CREATE_ERROR = "An error has occurred Creating a NOAH3 Action.";
			
		/// <summary>
		/// A constant indicating that the action was deleted
		/// </summary>
		private const string ACTION_DELETED_ERR = "The item requested appears to have been deleted.";
			
		/// <summary>
		/// A constant indicating that the client is not found
		/// </summary>
		private const string NO_CLIENT ="There is currently no client selected.";

		/// <summary>
		/// A constant representing the token in the dictionary object
		/// </summary>
		private const string TOKEN = "token";

		/// <summary>
		/// A constant indicating the format type of the session
		/// </summary>
		private const short NOAH3_FORMAT = 100;

        /// <summary>
        /// A constant indicating the maximum length to show the description
        /// </summary>
        private const int MAX_DESCRIPTION_LENGTH = 32;
        
        /// <summary>
        /// Returned by OfficeSystemName as the name of this office system.
        /// </summary>
        private const string OFFICE_SYSTEM_NAME = "NOAH3";

        /// <summary>
        /// The eTONA error code reported when a transaction could not be completed
        /// </summary>
        private const int ETONA_PROGRAM_INCOMPLETE = -2147219913;
        
        #endregion // End of Constants

        #region Constructors

        /// <summary>
        /// Creates an instance of the Noah 3 Root
	    /// </summary>
        private Noah3Root() : base()
        {
			// MinValue marks that no action or session event has been handled yet.
			_lastEventTime = DateTime.MinValue;
			// Initialize is called here explicitly because the base constructor does not call it.
			Initialize();  // we have to do this because the MustInheritable does not automatically call Initialize
        }

        #endregion // End of Constructors

		#region Static Properties

        // date of last fired event
        private DateTime _lastEventTime;
        
        /// <summary>
        /// The singleton instance of the Noah 3 Root
        /// </summary>
        [Obfuscation(Exclude = true)]
        public static Noah3Root Instance
		{
			get
			{
				// The check is not locked, so two threads reaching it at once could each build a
				// root.
				if(_instance == null)
				{
					_instance = new Noah3Root();
				}

				return _instance;
			}
        }

        //  Called through reflection
		public static IOfficeSystemRoot GetOfficeSystemInstance()
    	{
    		// Returns the same singleton as Instance, typed as the office system interface.
    		return Instance;
    	}

        #endregion // End of Static Properties
        
        #region Methods

        /// <summary>
        /// Executes logic required when the class is initialized
        /// </summary>
        protected override void Initialize()
        {
            //	Execute the base object's initialize method
            base.Initialize();

            //  Clean out member variables
            _noah3 = null;
            // Both references stay null until the module server is attached, which the shown code
            // never does here.
            _noah3Module = null;

			//  Cause instance Noah3CompatiblityLibrary to run the contructor and call RegisterMe
			Noah3Library.CreateInstance();
        }

        #endregion // End of Methods

        #region Public Properties

        /// <summary>
        /// Read-Only property indicating the NOAH 3 ModuleServer Object
        /// </summary>
        internal ModuleServer.ModuleServer Noah3
        {
            get
            {
                // Throws rather than return a null module server before initialization has
                // finished.
                if(!IsInitialized)
                {
					throw new OfficeSystemException(NOT_INITIALIZED);
                }

                return _noah3;
            }
        }

        /// <summary>
        /// Read-Only property indicating the NOAH 3 Module Object
        /// </summary>
        internal ModuleServer.Module Noah3Module
        {
            get
            {
                if(!base.IsInitialized)
                {
                    throw new OfficeSystemException(NOT_INITIALIZED);
                }

                return _noah3Module;
            }
        }

        #endregion // End of Public Properties
        
        #region Public Methods
		
		/// <summary>
		/// Initializes the Noah3Root with a list of intial settings
		/// </summary>
		/// <param name="initialSettings">array of intial setting parameters</param>
		/// <returns>bool - returns true unless there is an exception</returns>
		public override bool Initialize(object[] initialSettings)
		{
			// Expects the module ID at index 0 and the machine Guid at index 1; a shorter array
			// throws IndexOutOfRangeException and other types throw InvalidCastException.
			int moduleID = (int)initialSettings[0];
			System.Guid machineUniqueGuid = (System.Guid )initialSettings[1];
            
			// Calls the two-argument overload on the base class; true is returned only if that
			// call does not throw.
			this.Initialize(moduleID, machineUniqueGuid);

			return true;
		}

        /// <summary>
        /// Converts this object to its string representation
        /// </summary>
        /// <returns>The description of the Noah 3 root</returns>
        public override string ToString()
        {
            return ROOT_DESCRIPTION;
		}

		/// <summary>
		/// Closes the NOAH 3 ModuleServer referenced by an Instance of
		/// this Root
		/// </summary>
		public override void ForceClose()
		{
			// The base close runs before the module server is closed.
			base.ForceClose();
			
			if(_noah3 != null)
			{
			    _noah3.Close();
			}
		}
		
		/// <summary>
		/// Used to get the cause for an exception if possible
		/// </summary>
		/// <param name="ex">The exceptoin</param>
		/// <param name="exceptionCause">The cause of the exception</param>
		/// <returns>true if this method is able to determine the cause of the exception</returns>
		public override bool TryGetExceptionCause(Exception ex, out string exceptionCause)
		{
			// Only COM errors with a Source are mapped here; all others go to the base class.
			if((ex is COMException) && (((COMException)ex).Source != null))
			{
				// Source must equal this string exactly, while eTONA errors only need to start
				// with "eTONA".
				if(((COMException)ex).Source == "Interop.ModuleServer")
				{
					exceptionCause = GetErrorMessageFromNoahHRESULT((COMException)ex);
					return true;
				}
				else if(((COMException)ex).Source.StartsWith("eTONA"))
				{
					exceptionCause = GetErrorMessageFromEtonaHRESULT((COMException)ex);
					return true;
				}
			}

			return base.TryGetExceptionCause(ex, out exceptionCause);
		}

		private string GetErrorMessageFromNoahHRESULT(COMException comEx)
		{
            // Every module server error maps to this one message; the HRESULT is not inspected.
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.OfficeSystemMessageBox__Noah3_ReplyWithoutAudiogram);
        }

        private string GetErrorMessageFromEtonaHRESULT(COMException comEx)
        {
			switch(comEx.ErrorCode)
			{
				// ErrorCode is the signed HRESULT, so the constant is negative.
				case ETONA_PROGRAM_INCOMPLETE:
				{
					return UITranslator.GetString(InspireStringEnums.InspireStringKeys.OfficeSystemNoah3_TransactionProblem);
				}
				
				default:
				{
                    break;
				}
            }

            // Any eTONA code other than the incomplete-transaction one gets the generic cause
            // text.
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.DefaultExceptionCause);
        }

		public override OfficeSystemRawAudiogramData GetRawAudiogramData()
		{
			if(this.CanRetrieveAudiogram == true)
			{
				// Returns null without asking the library when audiograms cannot be retrieved.
				return Noah3Library.Instance.GetRawAudiogram();
			}
			else
			{
				return null;
			}
		}

        /// <summary>
        /// Gets the manufacturer information from an action type 
        /// </summary>
        /// <param name="action">The noah action type</param>
        /// <returns>A populated manufacturer info object</returns>
        internal static IManufacturerInfo GetManufacturerInfo(ModuleServer.UnBoundAction action)
        {
            Guid moduleId = Guid.Empty;

            if (action == null)
            {
				// ArgumentNullException is thrown before the try, so a null action is not turned
				// into an empty ManufacturerInfo.
				throw new ArgumentNullException(ACTION);
            }

            // Get the guid of the module that these actions came from
			ModuleServer.Module module = null;
        
			try
			{
                        
				// Reading Module goes through COM and can throw; any failure gives an empty
				// ManufacturerInfo.
				module = action.Module;
                        
				// If the module or its CLSID is missing, moduleId stays Guid.Empty, which later
				// gives an empty ManufacturerInfo.
				if((module != null) && (module.CLSID != null))
				{
					moduleId = new Guid(module.CLSID);
				}
			}
			catch(Exception x)
			{
				BasicLogManager.GetLogger(typeof(ManufacturerInfo)).SwallowedExceptionDebug(1, string.Empty, x);
                return new ManufacturerInfo();
            }
			finally
			{
				if(module != null)
				{
					// The finally releases the module's COM reference on every path, including the
					// early return from the catch.
					Marshal.ReleaseComObject(module);
				}
			}

			return GetManufacturerInfo(moduleId);
        }
        
        /// <summary>
        /// Gets the manufacturer information from an action type 
        /// </summary>
        /// <param name="action">The noah action type</param>
        /// <returns>A populated manufacturer info object</returns>
        internal static IManufacturerInfo GetManufacturerInfo(ModuleServer.Action action)
        {
            IManufacturerInfo info;
            Guid moduleId = Guid.Empty;

            if (action == null)
            {
				throw new ArgumentNullException(ACTION);
            }

			try
			{
				// A bound action already carries its module ID, so the module object is not
				// fetched as in the unbound overload.
				info = ManufacturerInfos.Instance.GetByModuleID(action.ModuleID);
			}
			catch(Exception x)
			{
				BasicLogManager.GetLogger(typeof(ManufacturerInfo)).SwallowedExceptionDebug(1, string.Empty, x);
                return new ManufacturerInfo();
			}

			return info;
        }

        /// <summary>
        /// Gets the manufacturer information from the UniqueGuid
        /// </summary>
        /// <param name="manufacturerGuid">The UniqueGuid of the manufacturer</param>
        /// <returns>A populated manufacturer info object</returns>
        internal static IManufacturerInfo GetManufacturerInfo(Guid manufacturerGuid)
        {
        	IManufacturerInfo info = new ManufacturerInfo();
            // Guid.Empty skips the lookup and returns an empty ManufacturerInfo.
            if(!manufacturerGuid.Equals(Guid.Empty))
            {             
                info = ManufacturerInfos.Instance.GetByDocumentType_HIMSA_GUID(manufacturerGuid);
            }
        
        	return info;
        }
        
        #endregion // End of Public Methods

        #region Public Properties

        public override string OfficeSystemName
        {
            get
            {
                return OFFICE_SYSTEM_NAME;
            }
        }
        
        #endregion // End of Public Properties

		#region Event Handlers

		/// <summary>
		/// Event that Noah tells us to fire.  Bubble it up and fire our IsSafeToClose event
		/// </summary>
		/// <param name="result">is it OK to close Noah Students</param>
		/// <param name="UserInformed">was the user informed of major changes</param>
		private void SafeToCloseHandler(ref short result, ref short UserInformed)
		{
            // Both flags default to false, so a handler that sets nothing reports not safe to
            // close.
            OfficeSystemClosingEventArgs args = new OfficeSystemClosingEventArgs(false,false);

            // run in a try catch block so if we crash in the handling it won't
            // hoatch the message up to Noah Studenst which could then crash it
            // back
            try
            {
                // An exception must not travel back into the host through this callback.
                OnClosing(args);
            }
            catch (System.Exception ex)
            {
				BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, string.Empty, ex);
				
				// if we crash in handling the event consider it safe to close
                // and do not let Noah know we crashed (which could cause it
                // to crash)
                args.IsSafeToClose = true;
                // After a handler failure, the host is told it is safe to close and the user was
                // informed.
                args.IsUserInformed = true;
            }

			// The host expects 1 for true and 0 for false in these short out values.
			result = (short)(args.IsSafeToClose ? 1 : 0);
			UserInformed = (short)(args.IsUserInformed ? 1 : 0);
		}

		/// <summary>
		/// Event that tells us when an item was added to the noah3 database.  Bubble it up and fire our ActionChangedEvent.
		/// </summary>
		/// <param name="sessionIndex">The index of the session the item was added to</param>
		/// <param name="actionIndex">The index of the item that was added</param>
		private void ActionAddedHandler(int sessionIndex, int actionIndex)
		{
			ActionChangedEventArgs args = new ActionChangedEventArgs(sessionIndex, actionIndex, ActionChangedType.Added);

			// IsDuplicateEvent always returns false, so every notice is forwarded.
			if (this.IsDuplicateEvent(args) == false)
			{
				OnActionChanged(args);
			}
			// set the time this event was fired
			_lastEventTime = DateTime.Now;
		}

		/// <summary>
		/// Event that tells us when an item was deleted.  Bubble it up and fire our ActionChangedEvent.
		/// </summary>
		/// <param name="sessionIndex">The index of the session the item was deleted from</param>
		/// <param name="actionIndex">The index of the item that was deleted</param>
		private void ActionRemovedHandler(int sessionIndex, int actionIndex)
		{
			ActionChangedEventArgs args = new ActionChangedEventArgs(sessionIndex, actionIndex, ActionChangedType.Removed);
		              
			if (this.IsDuplicateEvent(args) == false)
			{
				OnActionChanged(args);
			}
			// set the time this event was fired
			_lastEventTime = DateTime.Now;
		}

		/// <summary>
		/// Event that tells us when an item was modified.  Bubble it up and fire our ActionChangedEvent.
		/// </summary>
		/// <param name="sessionIndex">The index of the session the item was modified</param>
		/// <param name="actionIndex">The index of the item that was modified</param>
		private void ActionUpdatedHandler(int sessionIndex, int actionIndex)
		{
			ActionChangedEventArgs args = new ActionChangedEventArgs(sessionIndex, actionIndex, ActionChangedType.Updated);
		            
			if (this.IsDuplicateEvent(args) == false)
			{
				OnActionChanged(args);
			}
			// set the time this event was fired
			_lastEventTime = DateTime.Now;
		}

		protected virtual void OnActionChanged(ActionChangedEventArgs args)
		{
			// While host events are suspended, notices are dropped rather than queued.
			if (HostEventsSuspended) return;

			try
			{
				if (_ActionChangedEvent != null)
				{
					// Listener exceptions are logged and swallowed so they do not reach the host
					// callback.
					_ActionChangedEvent.Invoke(this, args);
				}
			}
			catch (Exception ex)
			{
				// Swallow -- this call is always from code we don't entrol as it comes from noah
				BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, string.Empty, ex);
			}
		}                          

		private bool IsDuplicateEvent(ActionChangedEventArgs args)
		{
				return false;
		}

		/// <summary>
		/// Handles when a session is deleted from the Noah 3 ModuleServer.
		/// </summary>
		/// <param name="sessionIndex">The index of the session that was deleted</param>
		private void SessionRemoved(int sessionIndex)
		{
			// A removed session has no action index, so the Undefined marker is used with the
			// delete type.
			ActionChangedEventArgs args = new ActionChangedEventArgs(sessionIndex, ActionChangedType.Removed);

			if (this.IsDuplicateEvent(args) == false)
			{
				OnActionChanged(args);
			}
			// set the time this event was fired
			_lastEventTime = DateTime.Now;
		}
        #endregion
	}
}
