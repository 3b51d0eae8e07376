using System;
using System.IO;
using System.Xml;
using System.Text;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

using Zenrovio.ModuleInterfaces;
using System.Collections.Generic;
using System.IO.Compression;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using System.Runtime.Remoting.Metadata;
using Zenrovio.Framework.Logging;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.OfficeSystem.ProHearNet
{
	/// <summary>
	/// Implements an ProHearNetLibrary object
	/// </summary>
	internal class ProHearNetLibrary : Noah3CompatibilityLibrary
	{
		
		#region ** Class Data **
		/// <summary>
		/// User Setup slot that stores this module's preferences; GetUserInfo and SetUserInfo must
		/// use the same ID.
		/// </summary>
		private const int MODULE_ID = 13;
		#endregion
		#region ** Instance Data **
		private IOfficeSystemProxy _proxy;
		private const string ACTION_DELETED_ERR = "The action has been deleted.";
		#endregion
		#region ** Constructors **

		//----------------------------------------------------------------------------
		// Private constructor, creation through CreateInstance() only
		
		ProHearNetLibrary(IOfficeSystemProxy proxy)
		{
			_proxy = proxy;
		}

		//----------------------------------------------------------------------------
		// Static constructor, makes class member functions available to other classes
		// in the same DLL

		public static void CreateInstance(IOfficeSystemProxy proxy)
		{
			// Only the first call creates the library; later calls keep the first proxy and ignore
			// the one passed in. The constructor's result is not stored here, so Instance must be
			// set by the base constructor.
			if (Instance == null)
			{
				new ProHearNetLibrary(proxy);
			}
		}
		

		#endregion
		#region ** Properties **
		//----------------------------------------------------------------------------
		// Instance - property from OfficeSystemLibrary, re-typed to ProHearNet

		public static new ProHearNetLibrary Instance
		{
			get {return (ProHearNetLibrary)Noah3CompatibilityLibrary.Instance;}
		}

		//----------------------------------------------------------------------------
		// Proxy - property to get to proxy object supplied by ProHear.NET,
		// supplies many ProHear.NET-specific properties
		
		public IOfficeSystemProxy Proxy
		{
			get {return _proxy;}
		}

		#endregion
		#region ** Class Methods **
		#endregion
		#region ** Instance Methods **
		//----------------------------------------------------------------------------------
		// GetLatestAudiogram - retrieve the latest audiogram from the ProHear.NET database

		public override void GetLatestAudiogram(OfficeSystemAudiogram audiogram)
		{
			// Get the audiogram object
			IAction action = Proxy.CurrentClient.Sessions.GetMostRecentlyCreatedAudiogramAction();

			// Extract the data from the Audiogram
			ActionWrapper actionWrapper = ActionWrapper.Wrap(action);
			// Shifts the bytes in place in the action's PublicData array. The format and dates
			// come from the same wrapper afterwards. A null action gives a null wrapper, and
			// the audiogram is then left empty.
			Byte[] audiogramData = GetRawAudiogramData(ref actionWrapper);

			if (actionWrapper == null)
			{
				audiogram.SetNeedsFetch(false);
				return;
			}
			
			// Base class can take care of the rest
			base.GetLatestAudiogram((int)actionWrapper.DataTypeFormat,
				audiogramData, audiogram);

			audiogram.Description = actionWrapper.Description;
			audiogram.SetCreateDate(actionWrapper.CreateDate);
			audiogram.SetLastModifiedDate(actionWrapper.LastModifiedDate);
			audiogram.SetNeedsFetch(false);
		}

		/// <summary>
		/// Return the su latest raw audiogram data from the office system; do not deserialize it.  This is
		/// used for some specialized serialization functions.
		/// </summary>
		/// <returns></returns>
		internal OfficeSystemRawAudiogramData GetRawAudiogram()
		{
			// Get the audiogram object
			IAction action = Proxy.CurrentClient.Sessions.GetMostRecentlyCreatedAudiogramAction();

			// Extract the data from the Audiogram
			ActionWrapper actionWrapper = ActionWrapper.Wrap(action);
			// Returns null when there is no audiogram action, so callers must handle a null
			// result.
			Byte[] audiogramData = GetRawAudiogramData(ref actionWrapper);

			if (audiogramData != null)
			{
				OfficeSystemRawAudiogramData data = new OfficeSystemRawAudiogramData();

				data.PublicAudiogramData = audiogramData;
				data.LastModifiedDate = actionWrapper.LastModifiedDate;
				data.AudiogramFormat = actionWrapper.DataTypeFormat;

				return data;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Extract the RAW Audiogram Data from the Wrapper.  ProHear.NET adheres to a pre-version 7 NOAH3 Common
		/// Specification for the leading bytes of each audiogram.  Shift the data past them.
		/// </summary>
		/// <param name="wrapper">A reference to the audiogram wrapper</param>
		/// <returns></returns>
		private Byte[] GetRawAudiogramData(ref ActionWrapper wrapper)
		{
			if (wrapper == null)
			{
				return null;
			}

			// Throws if PublicData is null, because data.Length is read next.
			byte[] data = wrapper.PublicData;

			// NOAH 3 pre-v7 spec compatibilty - just copy the 
			// data over
			for (int i=0; i<(data.Length-2); i++)
			{
				// Moves everything two bytes to the left in the same array. The length stays the
				// same and the last two bytes keep their old values, so the array is not trimmed.
				// For example, [a,b,c,d,e] becomes [c,d,e,d,e].
				data[i] = data[i+2];
			}

			return data;
		}

		//---------------------------------------------------------------------------
		// GetUserInfo - retrieve localization settings for this user
		//
		// Return the user name and userPreferences from the ProHear.NET User
		// Setup area.

		public override void GetUserInfo(ref string name, ref XmlDocument preferencesXml)
		{
			// Reading the user preferences data
			// - stored in the User Setup area under module ID 13.
			Byte[] userSetups = new Byte[65400];

			MemoryStream ms      = null;
			MemoryStream msUpe = null;

			try
			{
				name = Proxy.CurrentUser.Name;

				try
				{
					// Fixed 65400-byte buffer passed by ref; the proxy may replace or resize it.
					// Any failure here is logged and leaves name set and preferences unchanged.
					Proxy.GetUserSetup (Proxy.CurrentUserID, MODULE_ID, ref userSetups);
				}
				catch (Exception)
				{
					BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
					return;
				}

				if (userSetups == null)
					return;

				//
				// We have the preference information.  Write it
				// to a stream and load it into the xml document
				//

				msUpe = new MemoryStream (userSetups);
				// A null result means the stored data holds no preferences entry, and the XML
				// document is left untouched.
				ms = OfficeSystemLibrary.ExpandStream(msUpe, UserPreferencesFileName);
			
				if (ms == null)
					return;

				// preferencesXml must be non-null; it is loaded in place.
				preferencesXml.Load(ms);
			}
			finally
			{
				if (msUpe != null)
				{
					msUpe.Close();
				}

				if (ms != null)
				{
					ms.Close();
				}

				
			}

			return;
		}

		// The ProHear.NET user setup area is large enough so that we could put
		// this here without checking the size of it.

		public override void SetUserInfo(XmlDocument preferencesXml)
		{
			MemoryStream ms = null;
			XmlTextWriter xw = null;

			// A null document writes nothing, so the stored setup keeps its previous contents.
			if (preferencesXml == null)
				return;
			
			try
			{
				//
				// Create an in-memory stream from the user preferences
				//
			
				ms = new MemoryStream();
				xw = new XmlTextWriter(ms, Encoding.UTF8);
			
				preferencesXml.WriteTo(xw);
				// Flush before compressing, or the buffered XML bytes would not yet be in ms.
				xw.Flush();
			
				//
				// Compress it to a memory stream
				//
			
				MemoryStream sMem = OfficeSystemLibrary.CompressStream(
					ms, UserPreferencesFileName, false);
			
				//
				// Write it to the ProHear.NET User Setup area
				//
			
				byte [] arrayOfBytes = sMem.ToArray();
				// Replaces this user's setup for the module with the compressed bytes; no size
				// check is made.
				Proxy.PutUserSetup(Proxy.CurrentUserID, MODULE_ID, arrayOfBytes);
			}
			finally
			{
				if (xw != null)	
					xw.Close();

				if (ms != null)
					ms.Close();
			}

			return;
		}

		//----------------------------------------------------------------------------
		// GetParent - return the action parent object
		public IActions GetParent(ActionWrapper actionWrapper)
		{
			// This should be the Action from ProHear.NET
			IAction action = (IAction)actionWrapper.OriginalAction;
			// Searches only the current client's sessions, so an action belonging to another
			// client gives null.
			ISession session = Proxy.CurrentClient.Sessions.GetItemByNoahID(action.SessionID);

			if (session == null)
			{
				return null;
			}
			
			return session.Actions;
		}

		//----------------------------------------------------------------------------
		// IterateActions - run all ActionWrapper objects through a callback
		protected override bool IterateActions(ActionDelegate callback,
			SerializationCacheContext cacheContext)
		{
			// Sends Inspire's manufacturer through the manufacturer overload, which also accepts
			// actions from additional manufacturers.
			return base.IterateActions(callback,
				ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer);
		}
		
		// The below two IterateActions differ only in how the actions
		// passed to the callback delegate are selected.

		protected override bool IterateActions(ActionDelegate callback,
			Manufacturer manufacturer, SerializationCacheContext cacheContext)
		{
				
			IClient currentClient = Proxy.CurrentClient;
			ISessions sessions = currentClient.Sessions;

			// Reverse order, go from most recently added/edited to 
			// least recently added/edited
			for (int i=sessions.Count-1; i>=0; i--)
			{
				ISession session = sessions.Item(i);
				IActions actions = session.Actions;

				for (int j=actions.Count-1; j>=0; j--)
				{
					IAction action = actions.Item(j);

					// An action qualifies if its module's manufacturer is the requested one or
					// appears in AdditionalManufacturerInfo.
					if (ManufacturerInfos.Instance.GetByModuleID(action.ModuleID).Manufacturer == manufacturer ||
						ManufacturerInfos.Instance.AdditionalManufacturerInfo.Exists(ami => ami.Manufacturer == ManufacturerInfos.Instance.GetByModuleID(action.ModuleID).Manufacturer))
					{
						ActionWrapper wrapper = ActionWrapper.Wrap(action);
						
						// Stops at the first callback that returns true. Returns false if none
						// does, including when there are no sessions.
						if (callback(wrapper, cacheContext))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		protected override bool IterateActions(ActionDelegate callback,
			Noah3DataTypeCode noah3DataTypeCode, SerializationCacheContext cacheContext)
		{
			IClient currentClient = Proxy.CurrentClient;
			ISessions sessions = currentClient.Sessions;

			// Reverse order, go from most recently added/edited to 
			// least recently added/edited
			for (int i=sessions.Count-1; i>=0; i--)
			{
				ISession session = sessions.Item(i);
				IActions actions = session.Actions;

				for (int j=actions.Count-1; j>=0; j--)
				{
					IAction action = actions.Item(j);
					
					// Compares the short code to the enum's int value, so exact numeric equality
					// is required.
					if (action.DataTypeCode == (int)noah3DataTypeCode)
					{
						ActionWrapper wrapper = ActionWrapper.Wrap(action);
						
						if (callback(wrapper, cacheContext))
						{
							return true;
						}
					}
				}
			}

			return false;
		}


		#region ---- Serialization Support Methods ---

		/// <summary>
		/// Intentionally empty: actions are edited in place on the database object, so there is
		/// nothing to persist separately.
		/// </summary>
		public override void SaveAction(IActionWrapper action)
		{
			// Since the action is always connected to the ProHear.NET Database,
			// there isn't any work to do here.

			// In the event that we switched to ProFile, this (along with most of the
			// Save/Add methods, would need to do something.
		}

		public override void AddToCurrentSession(IActionWrapper action)
		{
			// Since the action is always connected to the ProHear.NET Database,
			// there isn't any work to do here.

			// In the event that we switched to ProFile, this (along with most of the
			// Save/Add methods, would need to do something.
		}

		public override void SaveReferencedAction(OfficeSystemItem item)
		{
			// Since the action is always connected to the ProHear.NET Database,
			// there isn't any work to do here.

			// In the event that we switched to ProFile, this (along with most of the
			// Save/Add methods, would need to do something.
		}


		//----------------------------------------------------------------------------
		// CreateAction - occurs after deciding that there's no existing item in
		// other plug-ins that can be used on the heap.  Returns a new action
		// that other plug-ins are expected to modify before calling SaveAction,
		// among other steps.
		// Item - the item that the action will be assigned to.

		public override IActionWrapper CreateAction(OfficeSystemItem item)
		{
			IUser sessionUser = Proxy.CurrentUser;
			// NewItem is used to get a new session and a new action inside it each time. The item
			// takes its dates and initials from the new action.
			ISession session = Proxy.CurrentClient.Sessions.NewItem;
			IAction action = session.Actions.NewItem;
			Interfaces.IManufacturerInfo inspireInfo = ManufacturerInfos.Instance.InspireManufacturerInfo;
			
			action.ModuleID = inspireInfo.ModuleID;
			action.ManufacturerCode = inspireInfo.ManufacturerCode;
			action.DataFmtPrivate = inspireInfo.DataFormatCodePrivate;
			action.ManufacturerCode = inspireInfo.ManufacturerCode;

			action.UserID = sessionUser.ID;
			action.UserInitials = sessionUser.Initials;
						
			item.SetCreateDate(action.CreateDate);
			item.SetLastModifiedDate(action.LastModifiedDate);
			item.SetUserInitials(action.UserInitials);
						
			return ActionWrapper.Wrap(action);
		}

		//----------------------------------------------------------------------------
		// FindAction - check the token to retrieve the corresponding action from ProHear.NET
		// or throw an exception if the ProHear.NET action has been deleted.

		public override IActionWrapper FindAction(OfficeSystemToken token)
		{
			IClient currentClient = Proxy.CurrentClient;
			ISessions sessions = currentClient.Sessions;

			// This for loop is reverse order to optimize performance.  This gives
			// it a better chance of working on the first pass.  In other words go
			// from most recently added/edited to least recently added/edited
			for (int i=sessions.Count-1; i>=0; i--)
			{
				ISession session = sessions.Item(i);

				DateTime sessionCreateDate = session.CreateDate.Date;

				// Only sessions whose creation day, ignoring time, equals the token date are
				// searched; a date mismatch skips the session even if the action is in it.
				if (sessionCreateDate == token.SessionDate)
				{
					IActions actions = session.Actions;
				
					for (int j=actions.Count-1; j>=0; j--)
					{
						IAction action = actions.Item(j);

						if (TokenMatch(token, action))
						{
							return ActionWrapper.Wrap(action);
						}
					}
				}
			}
			
			// Reached when no session or action matches, which is treated as the item having been
			// deleted.
			throw new OfficeSystemItemNotFoundException(token, ACTION_DELETED_ERR);
		}

		public IActionWrapper FindAction(int SessionID, int ActionID)
		{
			IClient currentClient = Proxy.CurrentClient;
			ISessions sessions = currentClient.Sessions;

			for (int i=sessions.Count-1; i>=0; i--)
			{
				ISession session = sessions.Item(i);

				if (SessionID == session.ID)
				{
					IActions actions = session.Actions;
				
					for (int j=actions.Count-1; j>=0; j--)
					{
						IAction action = actions.Item(j);

						if (ActionID == action.ID)
						{
							return ActionWrapper.Wrap(action);
						}
					}
				}
			}

			// Thrown with no token or message when either ID is not found in the current client.
			throw new OfficeSystemItemNotFoundException();
		}

		private bool TokenMatch(OfficeSystemToken token, IAction action)
		{
			// This isn't a nice way to do this.
			if (token == DeserializeToken(new ActionWrapper(action), token.CacheContext))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion

		#region ---- Transaction Support ----

		public override void BeginTransaction()
		{
			// Transactions belong to the current client, so all three calls go to whatever client
			// is current when they are made.
			Proxy.CurrentClient.BeginTransaction();
		}

		public override void CommitTransaction()
		{
			Proxy.CurrentClient.CommitTransaction();
		}

		public override void RollbackTransaction()
		{
			Proxy.CurrentClient.RollbackTransaction();
		}

		#endregion


		#region Electronic Communication


		public override string ElectronicDatabaseID
		{
			get
			{
				// Empty ID; electronic orders are not sent from this office system.
				return string.Empty;
			}
		}

		public override void SendElectronically(OfficeSystemElectronicOrder order)
		{
			throw new NotImplementedException();
		}
		#endregion

		/// <summary>
        /// Gets the three shape items.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <returns>Three shape items.</returns>
        public override List<OfficeSystemThreeShape> GetThreeShapeItems(IOfficeSystemClient client)
		{
			return null;
        }
		public override IOfficeSystemElectronicUpdate GetCurrentUpdate(IOfficeSystemElectronicOrderItem item)
		{
			return null;
		}
		#endregion
	}
}
