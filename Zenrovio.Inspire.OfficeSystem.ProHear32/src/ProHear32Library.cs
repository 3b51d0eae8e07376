/*
 * Connects ProHear32 storage to the Noah3 compatibility library. The current client's Action rows
 * are loaded through ActionCollection, wrapped as IActionWrapper, and filtered or searched;
 * audiograms, user preferences and transactions go straight to the ProHear32DataAccess singleton.
 * Each action lookup re-reads all actions of ProHear32Root's current client, so each call sees the
 * stored data as of that call. Preferences travel as XML that is compressed on save and expanded
 * on load under UserPreferencesFileName. Several base members get empty bodies, null results or
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using log4net;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.ProHear32
{
    public class ProHear32Library
        : Noah3Compatibility.Noah3CompatibilityLibrary
    {
        private ProHear32Library()
        {
        }

         /// <summary>
         /// Constructs the library only when Instance is null; the new object is not stored here,
         /// and Instance reads it back through OfficeSystemLibrary.Instance.
         /// </summary>
         public static void CreateInstance()
        {
            if ( Instance == null )
            {
                new ProHear32Library();
            }
        }

        #region Properties

        /// <summary>
        /// Casts the shared base instance: a null stays null, and an instance of another library
        /// type throws InvalidCastException.
        /// </summary>
        public static new ProHear32Library Instance
        {
            get
            {
                return (ProHear32Library)OfficeSystemLibrary.Instance;
            }
        }

        #endregion Properties

        #region Overriden Methods

        /// <summary>
        /// Narrows the unfiltered overload to the Inspire manufacturer from ManufacturerInfos by
        /// calling the base overload that takes a manufacturer.
        /// </summary>
        protected override bool IterateActions( Noah3Compatibility.Noah3CompatibilityLibrary.ActionDelegate callback, SerializationCacheContext cacheContext )
        {
            return base.IterateActions( callback, ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer );
        }

        /// <summary>
        /// Passes an action to callback in three cases: manufacturer is Unknown, it equals the
        /// action's manufacturer, or the action's manufacturer is among the additional
        /// manufacturers. That last test ignores the requested manufacturer. Iteration stops and
        /// returns true at the first callback that returns true; false means none did, including
        /// when the client has no actions.
        /// </summary>
        protected override bool IterateActions( Noah3Compatibility.Noah3CompatibilityLibrary.ActionDelegate callback, Manufacturer manufacturer, SerializationCacheContext cacheContext )
        {
            ProHear32Client currentClient = (ProHear32Client)ProHear32Root.Instance.CurrentClient;
            ActionCollection actionCollection = new ActionCollection();
            actionCollection.Retrieve( currentClient.ClientID );

            foreach ( Action action in actionCollection )
            {
                Noah3Compatibility.IActionWrapper actionWrapper = ActionWrapper.Wrap( action );
                if ( ( manufacturer == Manufacturer.Unknown )
                    || ( manufacturer == actionWrapper.GetManufacturerInfo().Manufacturer )
                    || ( ManufacturerInfos.Instance.AdditionalManufacturerInfo.Exists(
                        delegate ( IManufacturerInfo ami )
                        {
                            return ami.Manufacturer == actionWrapper.GetManufacturerInfo().Manufacturer;
                        } ) ) 
                   )
                {
                    if ( callback( actionWrapper, cacheContext ) )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same early-stop pattern as the manufacturer overload, but keeps only actions whose
        /// DataTypeCode equals noah3DataTypeCode.
        /// </summary>
        protected override bool IterateActions( Noah3Compatibility.Noah3CompatibilityLibrary.ActionDelegate callback, Noah3Compatibility.Noah3DataTypeCode noah3DataTypeCode, SerializationCacheContext cacheContext )
        {
            ProHear32Client currentClient = (ProHear32Client)ProHear32Root.Instance.CurrentClient;
            ActionCollection actionCollection = new ActionCollection();
            actionCollection.Retrieve( currentClient.ClientID );

            foreach ( Action action in actionCollection )
            {
                Noah3Compatibility.IActionWrapper actionWrapper = ActionWrapper.Wrap( action );
                if (noah3DataTypeCode == actionWrapper.DataTypeCode)
                {
                    if ( callback( actionWrapper, cacheContext ) )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The wrapper must wrap a ProHear32 Action, as those from CreateAction and the iterators
        /// do, or the cast throws; the action is saved under the current client's ID.
        /// </summary>
        public override void SaveAction( Noah3Compatibility.IActionWrapper action )
        {
            ProHear32Client currentClient = (ProHear32Client)ProHear32Root.Instance.CurrentClient;
            ( (Action)action.OriginalAction ).Save( currentClient.ClientID );
        }

        public override void SaveReferencedAction( OfficeSystemItem item )
        {
        }

        public override void AddToCurrentSession( Noah3Compatibility.IActionWrapper action )
        {
        }

        /// <summary>
        /// Builds an unsaved Action stamped with the Inspire module, private format and
        /// manufacturer codes and the current user. It copies the action's create date, last
        /// modified date and initials onto item; nothing is stored until SaveAction.
        /// </summary>
        public override Noah3Compatibility.IActionWrapper CreateAction( OfficeSystemItem item )
        {
            Action action = Action.GetNew();

            action.ModuleID = ManufacturerInfos.Instance.InspireManufacturerInfo.ModuleID;
            action.DataFormatCodePrivate = ManufacturerInfos.Instance.InspireManufacturerInfo.DataFormatCodePrivate;
            action.ManufacturerCode = ManufacturerInfos.Instance.InspireManufacturerInfo.ManufacturerCode;

            ProHear32User currentUser = (ProHear32User)ProHear32Root.Instance.CurrentUser;
            action.UserID = currentUser.UserID;
            action.UserIntitials = currentUser.UserInitials;
            item.SetCreateDate( action.CreateDate );
            item.SetLastModifiedDate( action.LastModifiedDate );
            item.SetUserInitials( action.UserIntitials );

            return ActionWrapper.Wrap( action );
        }

        /// <summary>
        /// Linear search over all actions of the current client; when no wrapper matches the token,
        /// the action is treated as deleted and OfficeSystemItemNotFoundException is thrown.
        /// </summary>
        public override Noah3Compatibility.IActionWrapper FindAction( OfficeSystemToken token )
        {
            ProHear32Client currentClient = (ProHear32Client)ProHear32Root.Instance.CurrentClient;
            ActionCollection actionCollection = new ActionCollection();
            actionCollection.Retrieve( currentClient.ClientID );

            foreach ( Action action in actionCollection )
            {
                Noah3Compatibility.IActionWrapper actionWrapper = ActionWrapper.Wrap( action );
                if ( TokenMatch( token, actionWrapper ) )
                {
                    return actionWrapper;
                }
            }

            // Item has been deleted
            throw new OfficeSystemItemNotFoundException( token, ACTION_DELETED_ERR );
        }

        /// <summary>
        /// Matches only when DeserializeToken hands back the very same token object, not an equal
        /// copy.
        /// </summary>
        private bool TokenMatch( OfficeSystemToken token, Noah3Compatibility.IActionWrapper action )
        {
            IOfficeSystemToken actionToken = DeserializeToken( action, token.CacheContext );
            return ReferenceEquals( token, actionToken );
        }

        /// <summary>
        /// With no matching row the audiogram is left untouched. Otherwise its metadata is filled,
        /// it is marked as not needing a fetch, and the blob and format code go to the base for
        /// decoding.
        /// </summary>
        public override void GetLatestAudiogram( OfficeSystemAudiogram audiogram )
        {
            ProHear32Client client = (ProHear32Client)ProHear32Root.Instance.CurrentClient;
            AudiogramData audiogramData = ProHear32DataAccess.Instance.GetLatestAudiogram( client.ClientID );

            if ( audiogramData != null )
            {
                audiogram.Description = audiogramData.Description;
                audiogram.SetCreateDate( audiogramData.CreateDate );
                audiogram.SetLastModifiedDate( audiogramData.LastModifiedDate );
                audiogram.SetNeedsFetch( false );

                if ( audiogramData.PublicData != null )
                {
                    base.GetLatestAudiogram( audiogramData.DataFmtCodeStd, audiogramData.PublicData, audiogram );
                }
            }
        }

        /// <summary>
        /// Returns the most recent audiogram blob with its format code and last modified date, or
        /// null when there is none.
        /// </summary>
        public OfficeSystemRawAudiogramData GetRawAudiogram()
        {
            ProHear32Client client = (ProHear32Client)ProHear32Root.Instance.CurrentClient;
            AudiogramData audiogramData = ProHear32DataAccess.Instance.GetLatestAudiogram( client.ClientID );

            if ( audiogramData != null
                && audiogramData.PublicData != null )
            {
                OfficeSystemRawAudiogramData rawData = new OfficeSystemRawAudiogramData();

                rawData.PublicAudiogramData = audiogramData.PublicData;
                rawData.LastModifiedDate = audiogramData.LastModifiedDate;
                rawData.AudiogramFormat = audiogramData.DataFmtCodeStd;
                return rawData;
            }
            return null;
        }

        /// <summary>
        /// Writes the XML as UTF-8 into memory, compresses it under UserPreferencesFileName, and
        /// stores it for the current user. Failures are logged with the full XML and swallowed, so
        /// callers are not told when saving fails; a null document does nothing.
        /// </summary>
        public override void SetUserInfo( XmlDocument preferencesXml )
        {
            MemoryStream preferencesStream = null;

            XmlTextWriter writer = null;

            if ( preferencesXml == null )
            {
                return;
            }

            try
            {
                preferencesStream = new MemoryStream();

                writer = new XmlTextWriter( preferencesStream, Encoding.UTF8 );
                preferencesXml.WriteTo( writer );
                writer.Flush();

                MemoryStream compressedStream = OfficeSystemLibrary.CompressStream( preferencesStream, UserPreferencesFileName, false );
                byte[] compressedData = compressedStream.ToArray();

                ProHear32User currentUser = (ProHear32User)ProHear32Root.Instance.CurrentUser;
                ProHear32DataAccess.Instance.PutUserPreferences( currentUser.UserID, compressedData );
            }
            catch ( Exception ex )
            {
                _log.Error( preferencesXml.OuterXml, ex );
            }
            finally
            {
                if ( writer != null )
                {
                    writer.Close();
                }
                if ( preferencesStream != null )
                {
                    preferencesStream.Close();
                }
            }
        }

        /// <summary>
        /// name is set to the current user's initials before any read, so it holds even when no
        /// preferences exist. A failed read (including a user with no stored row), a null blob, or
        /// a null expanded stream returns with preferencesXml unchanged. Errors from expanding or
        /// loading the XML still propagate, and preferencesXml must be non-null.
        /// </summary>
        public override void GetUserInfo( ref string name, ref XmlDocument preferencesXml )
        {
            byte[] blob = new byte[ 65400 ];
            MemoryStream expandedStream = null;
            MemoryStream blobStream = null;

            try
            {
                ProHear32User currentUser = (ProHear32User)ProHear32Root.Instance.CurrentUser;

                name = currentUser.UserInitials;

                try
                {
                    blob = ProHear32DataAccess.Instance.GetUserPreferences( currentUser.UserID );
                }
                catch ( Exception )
                {
                    //swallowing exception on purpose
                    BasicLogManager.GetLogger( GetType() ).SwallowedExceptionDebug( 1, string.Empty );
                    return;
                }

                if ( blob == null )
                {
                    return;
                }

                blobStream = new MemoryStream( blob );
                expandedStream = OfficeSystemLibrary.ExpandStream( blobStream, UserPreferencesFileName );

                if ( expandedStream == null )
                {
                    return;
                }
                preferencesXml.Load( expandedStream );
            }
            finally
            {
                if ( blobStream != null )
                {
                    blobStream.Close();
                }
                if ( expandedStream != null )
                {
                    expandedStream.Close();
                }
            }
        }

        /// <summary>
        /// The three transaction methods act on the container connection only, so preference writes
        /// from SetUserInfo fall outside any transaction begun here.
        /// </summary>
        public override void BeginTransaction()
        {
            ProHear32DataAccess.Instance.BeginTransaction();
        }

        public override void CommitTransaction()
        {
            ProHear32DataAccess.Instance.CommitTransaction();
        }

        public override void RollbackTransaction()
        {
            ProHear32DataAccess.Instance.RollbackTransaction();
        }

        /// <summary>
        /// No electronic ordering support: the database ID is empty, SendElectronically throws
        /// NotImplementedException, and GetThreeShapeItems and GetCurrentUpdate return null.
        /// </summary>
        public override string ElectronicDatabaseID
        {
            get
            {
                return string.Empty;
            }
        }

        public override void SendElectronically( OfficeSystemElectronicOrder order )
        {
            throw new NotImplementedException();
        }

        public override List<OfficeSystemThreeShape> GetThreeShapeItems( IOfficeSystemClient client )
        {
            return null;
        }

        public override IOfficeSystemElectronicUpdate GetCurrentUpdate( IOfficeSystemElectronicOrderItem item )
        {
            return null;
        }

        #endregion Overriden Methods

        #region Constants

        private const string CLIENT = "client";
        private const string CALLBACK = "callback";
        /// <summary>
        /// Message for the OfficeSystemItemNotFoundException that FindAction throws when no action
        /// matches.
        /// </summary>
        private const string ACTION_DELETED_ERR = "The action has been deleted.";
        private const string NO_CLIENT = "There is currently no client selected.";
        private const string NAMESPACE = "Zenrovio.Inspire.OfficeSystem.ProHear32.";

        #endregion Constants

        #region Variables

        /// <summary>
        /// Used by SetUserInfo to record the save failures it swallows.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger( typeof ( ProHear32Library ) );

        #endregion Variables
    }
}
