/*
 * Reads and writes ProHear32 Visual FoxPro data through two ADODB connections that open on first
 * use. One connection goes to the database container and serves the Action, NoahSession and
 * customer tables; the other goes to the container's folder and serves the free-standing user
 * preferences table. A single instance is created with CreateInstance, reached through Instance,
 * and cleared by Dispose, which also closes both connections. Each query method builds SQL text,
 * opens a static recordset, checks the row count it expects, and maps fields to or from Action or
 * AudiogramData. On failure it logs the SQL with the exception and rethrows, and it closes the
 * recordset in finally. Transactions apply only to the container connection.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;

using ADODB;
using log4net;

namespace Zenrovio.Inspire.OfficeSystem.ProHear32
{
    public class ProHear32DataAccess : IDisposable
	{
        /// <summary>
        /// Shared singleton; null until CreateInstance runs, and null again after Dispose.
        /// </summary>
        private static ProHear32DataAccess _Instance = null;
	   private static readonly ILog _log = LogManager.GetLogger( typeof(ProHear32DataAccess) );
        /// <summary>
        /// Connection to the container file, created and opened by ConnectionToDBC; every Action,
        /// session, customer and transaction call goes through it.
        /// </summary>
        private ADODB.ConnectionClass _cnDBC;
        /// <summary>
        /// Connection to the free .DBF files in the container's folder; only the user preferences
        /// methods use it.
        /// </summary>
        private ADODB.ConnectionClass _cnFree;
	    private string _ConnectionStringDBC = string.Empty;
	    private string _ConnectionStringFreeTable = string.Empty;
        /// <summary>
        /// Checked on disk by GuaranteeUserPreferencesTableExists to decide whether the preferences
        /// table must be created.
        /// </summary>
        private string _UserPreferenceTableFullPath = string.Empty;
        private string _UserPreferenceTable_ForSqlCreateTable = string.Empty;

        private const string INSTANCE_ALREADY_INITIALIZED = "Instance already initialized";

        private const string _USER_PREFERENCES_TABLE_NAME = "InspireUserPreferences";
	    private const string _FOXPRO_TABLE_FILE_EXTENSION = ".DBF";

        /// <summary>
        /// Column list shared by the Action queries. It ends in spaces so callers can append a
        /// WHERE clause directly, or, as RetrieveActions does, a further table name for a join.
        /// </summary>
        private readonly string _selectActionSQL = @"SELECT  Action.r_trace_, Action.action_id, Action.noahsession_id, Action.userid, Action.createdate, " +
                "Action.lastmodifieddate, Action.moduleid, Action.devtypecode, Action.datatypecode, Action.datafmtcodestd, Action.datafmtcodeext, " +
                "Action.removed, Action.publicdata, Action.description, Action.privatedata, Action.datafmtcodepriv, Action.manufcode, " +
                "Action.userinitials, Action.hidden, Action.actiongroup FROM Action  ";

	    /// <summary>
	    /// ProHearDbPath is the path of the container file; its directory becomes the free-table
	    /// source and the home of the preferences table.
	    /// </summary>
	    private ProHear32DataAccess( string ProHearDbPath )
		{
			string fullPathWithoutDbName = Path.GetDirectoryName( ProHearDbPath );

			// DELETED=YES hides rows marked deleted from queries; DELETED=NO still returns them.
			_ConnectionStringDBC =
                "Driver={Microsoft Visual FoxPro Driver};SourceType=DBC;SourceDB=" + ProHearDbPath + @";Exclusive=No;NULL=NO;Collate=Machine;BACKGROUNDFETCH=NO;DELETED=YES;";

            // Targets the container's folder so plain .DBF files there can be queried by bare
            // table name; with DELETED=NO, rows marked deleted in those files are still returned.
            _ConnectionStringFreeTable =
                "Driver={Microsoft Visual FoxPro Driver};SourceType=DBF;SourceDB=" + fullPathWithoutDbName + @";Exclusive=No;NULL=NO;Collate=Machine;BACKGROUNDFETCH=NO;DELETED=NO;";

            // For example, a container at D:\Office\ph.dbc gives
            // D:\Office\InspireUserPreferences.DBF here and 'D:\Office\InspireUserPreferences' for
            // CREATE TABLE. The quotes keep the path one name, and FoxPro adds its default .DBF
            // extension, so both values point at the same file.
            _UserPreferenceTableFullPath = fullPathWithoutDbName + @"\" + _USER_PREFERENCES_TABLE_NAME + _FOXPRO_TABLE_FILE_EXTENSION;
            _UserPreferenceTable_ForSqlCreateTable = @"'" + fullPathWithoutDbName + @"\" + _USER_PREFERENCES_TABLE_NAME + @"'";
		}

        #region Properties

        /// <summary>
        /// Creates the connection on first access and reopens it whenever State is 0 (closed), so
        /// callers get an open connection even after an earlier Close.
        /// </summary>
        private ConnectionClass ConnectionToDBC
        {
            get
            {
                if ( _cnDBC == null )
                {
                    _cnDBC = new ConnectionClass();
                }

                if ( _cnDBC.State == 0 )
                {
                    _cnDBC.Open( _ConnectionStringDBC, null, null, 0 );
                }
                return _cnDBC;
            }
        }
        /// <summary>
        /// Same open-on-demand pattern as ConnectionToDBC, using the free-table connection string.
        /// </summary>
        private ConnectionClass ConnectionToFreeTables
        {
            get
            {
                if ( _cnFree == null )
                {
                    _cnFree = new ConnectionClass();
                }

                if ( _cnFree.State == 0 )
                {
                    _cnFree.Open( _ConnectionStringFreeTable, null, null, 0 );
                }
                return _cnFree;
            }
        }
		#endregion

		#region public methods

		/// <summary>
		/// A second call before Dispose throws OfficeSystemException, so the database path can only
		/// change by disposing the current instance first.
		/// </summary>
		public static ProHear32DataAccess CreateInstance( string ProHearDbPath )
		{
            if ( _Instance != null )
            {
                throw new OfficeSystemException( INSTANCE_ALREADY_INITIALIZED );
            }

			_Instance = new ProHear32DataAccess(ProHearDbPath);

			return _Instance;
		}

		/// <summary>
		/// Returns null before CreateInstance and after Dispose; callers that dereference it need
		/// the instance created first.
		/// </summary>
		public static ProHear32DataAccess Instance
		{
			get
			{
				return _Instance;
			}
        }

		/// <summary>
		/// Transactions cover only the container connection; preference reads and writes through
		/// the free-table connection stay outside them.
		/// </summary>
		public void BeginTransaction()
		{
            ConnectionToDBC.BeginTrans();
		}

        public void CommitTransaction()
        {
            ConnectionToDBC.CommitTrans();
        }

        public void RollbackTransaction()
        {
            ConnectionToDBC.RollbackTrans();
        }

		/// <summary>
		/// Deletes the action row and then its NoahSession row by session id, in one command text
		/// on the container connection, so a transaction from BeginTransaction covers both. No
		/// check is made for other actions in that session.
		/// </summary>
		public void DeleteAction( Action actionToDelete )
		{
            object objectCount;
            object missing = Type.Missing;

            CommandClass cmd = new CommandClass();

            string sql = " DELETE FROM Action WHERE action_id = " + actionToDelete.Action_ID.ToString( CultureInfo.InvariantCulture ) + " ;  " +
                            "DELETE FROM NoahSession WHERE noahsession_id = " + actionToDelete.NoahSessionID.ToString( CultureInfo.InvariantCulture );

            try
            {
                cmd.CommandType = CommandTypeEnum.adCmdText;
                cmd.CommandText = @sql;
                cmd.ActiveConnection = ConnectionToDBC;
                // adExecuteNoRecords tells ADO that the command returns no rows to fetch.
                cmd.Execute( out objectCount, ref missing, (int)ADODB.ExecuteOptionEnum.adExecuteNoRecords );
            }
            catch ( Exception ex )
            {
                _log.Error( @sql, ex );
                throw;
            }
		}

		/// <summary>
		/// Optimistic concurrency check: the row is re-read and updated only if its
		/// lastmodifieddate still equals the caller's value. A mismatch, or a row PopulateAction
		/// cannot map, throws DBConcurrencyException; zero or several matching rows throw
		/// RowNotInTableException.
		/// </summary>
		public void UpdateAction( Action actionToUpdate )
		{
            RecordsetClass rsData = null;
            Action populatedAction = null;
            string sql = string.Empty;

            try
            {
                sql = _selectActionSQL + "WHERE Action_ID = " + actionToUpdate.Action_ID.ToString( CultureInfo.InvariantCulture );

                rsData = new RecordsetClass();
                rsData.Open( sql, ConnectionToDBC, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockPessimistic, -1 );

                if ( rsData.RecordCount == 1 )
                {
                    populatedAction = PopulateAction( rsData.Fields );

                    if ( populatedAction == null || populatedAction.LastModifiedDate != actionToUpdate.LastModifiedDate )
                    {
                        throw new DBConcurrencyException();
                    }
                    
                    PushActionToRecordsetFields( rsData.Fields, actionToUpdate );
                    // Overrides the lastmodifieddate just copied from the caller. The new value
                    // reaches only the row, not actionToUpdate, so updating the same object again
                    // fails the check above unless it is reloaded first.
                    rsData.Fields[ "lastmodifieddate" ].Value = DateTime.Now;					

                    // adAffectCurrent writes back only the current record.
                    rsData.UpdateBatch(AffectEnum.adAffectCurrent);
                }
                else
                {
                    throw new System.Data.RowNotInTableException();
                }
            }
            catch ( Exception ex )
            {
                _log.Error( @sql, ex );
                throw;
            }
            finally
            {
                if ( rsData.State != 0 )
                {
                    rsData.Close();
                }
            }
		}

        /// <summary>
        /// Adds a NoahSession row for ClientID, then the action linked to it. The two inserts have
        /// no transaction of their own, so callers that need both or neither wrap the call in
        /// BeginTransaction and CommitTransaction.
        /// </summary>
        public void InsertAction( Action actionToInsert, int ClientID )
		{
            RecordsetClass rsData = new RecordsetClass();
            RecordsetClass rsNoahSession = new RecordsetClass();
            RecordsetClass rsQuery = new RecordsetClass();

			// WHERE 1 = -1 is never true, so these recordsets open empty and serve only as
			// templates for AddNew with the table's columns.
			string sqlAction = _selectActionSQL + "WHERE 1 = -1";
			string sqlSession = @"SELECT r_trace_, noahsession_id, createdate, customer_id, noahstored FROM NoahSession WHERE 1 = -1";
			string sqlMax = "SELECT MAX(noahsession_id) AS maxSessionID FROM noahsession";
            string sql = string.Empty;
            int maxSessionID = int.MinValue;

			try
			{
				// open up noahsession recordset and create a new session id
                sql = sqlSession;
                rsNoahSession.Open( sql, ConnectionToDBC, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockPessimistic, -1 );

                // Any row returned here aborts with ApplicationException before anything is added.
                if ( rsNoahSession.RecordCount == 0 )
				{
                    rsNoahSession.AddNew( System.Reflection.Missing.Value, System.Reflection.Missing.Value );

                    // noahsession_id is left unset here; the MAX query below is how the code
                    // learns the id the new row received.
                    rsNoahSession.Fields[ "createdate" ].Value = DateTime.Now;
                    rsNoahSession.Fields[ "customer_id" ].Value = ClientID;
                    rsNoahSession.Fields[ "noahstored" ].Value = false;

                    rsNoahSession.UpdateBatch( AffectEnum.adAffectCurrent );
				}
				else
				{
					throw new ApplicationException();
				}

				// now get what the max session id is
                sql = sqlMax;
                rsQuery.Open( sql, ConnectionToDBC, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1 );

                if ( rsQuery.RecordCount == 1 )
				{
                    maxSessionID = (int)rsQuery.Fields[ "maxSessionID" ].Value;
				}
				else
				{
					throw new System.Data.RowNotInTableException();
				}

				// now open up this session's action and add it with the noahsessionid
                sql = sqlAction;
                rsData.Open( sql, ConnectionToDBC, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockPessimistic, -1 );

                if ( rsData.RecordCount == 0 )
				{
                    rsData.AddNew( System.Reflection.Missing.Value, System.Reflection.Missing.Value );
                    PushActionToRecordsetFields( rsData.Fields, actionToInsert );

                    // One timestamp feeds createdate, lastmodifieddate and actiongroup. Together
                    // with the session id below, it replaces the values
                    // PushActionToRecordsetFields copied from actionToInsert.
                    DateTime dateTimeNow = DateTime.Now;

                    rsData.Fields[ "lastmodifieddate" ].Value = dateTimeNow;
                    rsData.Fields[ "createdate" ].Value = dateTimeNow;
                    rsData.Fields[ "actiongroup" ].Value = dateTimeNow;
                    rsData.Fields[ "noahsession_id" ].Value = maxSessionID;

                    rsData.UpdateBatch(AffectEnum.adAffectCurrent);
				}
				else
				{
					throw new ApplicationException();
				}
			}
			catch ( Exception ex )
			{
				_log.Error( @sql, ex );
				throw;
			}
			finally
			{
                if ( rsData.State != 0 )
                {
                    rsData.Close();
                }
                if ( rsNoahSession.State != 0 )
                {
                    rsNoahSession.Close();
                }
                if ( rsQuery.State != 0 )
                {
                    rsQuery.Close();
                }
			}
		}

		/// <summary>
		/// Expects exactly one action for the session; none or several throw
		/// RowNotInTableException. The result is null when PopulateAction cannot map the row.
		/// </summary>
		public Action GetActionBySessionID( int SessionID )
		{
			string sql = string.Empty;
			Action actionToReturn = null;
            RecordsetClass rsData = new RecordsetClass();
			
			sql = _selectActionSQL + " WHERE noahsession_id = " + SessionID.ToString( CultureInfo.InvariantCulture );

			try
			{
				rsData.Open( sql, ConnectionToDBC, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, -1 );

                if ( rsData.RecordCount == 1 )
				{
					actionToReturn = PopulateAction( rsData.Fields );
				}
				else
				{
					throw new RowNotInTableException();
				}
			}
			catch ( Exception ex )
			{
				_log.Error( @sql, ex );
				throw;
			}
			finally
			{
                if ( rsData.State != 0 )
                {
                    rsData.Close();
                }
			}
			return actionToReturn;
		}

		/// <summary>
		/// Joins Action to noahsession to list every action of one customer, newest createdate
		/// first; rows PopulateAction cannot map are left out of the list.
		/// </summary>
		public ArrayList RetrieveActions( int ClientID )
		{
			ArrayList actionsToReturn = new ArrayList();
            RecordsetClass rsData = new RecordsetClass();
			string sql = _selectActionSQL + @", noahsession " + 
				@" WHERE Action.noahsession_id = noahsession.noahsession_id " + 
				@" AND noahsession.customer_id = " + ClientID.ToString( CultureInfo.InvariantCulture ) +
				@"  ORDER BY Action.createdate DESC";

			try
			{
                rsData.Open( sql, ConnectionToDBC, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, -1 );
				actionsToReturn = PopulateListWithActions( rsData );
			}
			catch ( Exception ex )
			{
				_log.Error( @sql, ex );
				throw;
			}
			finally
			{
				if ( rsData.State != 0 )
				{
					rsData.Close();
				}
			}
			return actionsToReturn;
		}

		#endregion

		#region private methods

		/// <summary>
		/// Walks RecordCount rows starting from the first record. Each mapped action is marked not
		/// dirty so it starts out unchanged, and null (unmappable) rows are skipped. An empty
		/// recordset returns an empty list without calling MoveFirst.
		/// </summary>
		private ArrayList PopulateListWithActions( RecordsetClass rsData )
		{
            ArrayList actionsToReturn = new ArrayList();

            if ( rsData.RecordCount > 0 )
			{
                rsData.MoveFirst();

                for( int i = 0; i < rsData.RecordCount; i++ )
				{
					Action workingAction = null;
                    workingAction = PopulateAction( rsData.Fields );

					if ( workingAction != null )
					{
						workingAction.SetNotDirty();
						actionsToReturn.Add( workingAction );
					}
					
                    rsData.MoveNext();
				}
			}
			return actionsToReturn;
		}
		
		/// <summary>
		/// Any failed read or cast, such as DBNull in a column cast to int, DateTime, bool or
		/// string, makes the whole result null instead of throwing. Only actiongroup falls back, to
		/// DateTime.MinValue, when null; the two blob fields stay unset when null.
		/// </summary>
		private Action PopulateAction( Fields fieldsFromCurrentRecord )
		{
            Action actionToReturn = null;
			try
			{			
				actionToReturn = Action.GetNew( (int)fieldsFromCurrentRecord[ "action_ID" ].Value );
                actionToReturn.ActionGroup = (DateTime)GetValueOrNullOverride( fieldsFromCurrentRecord[ "actiongroup" ], DateTime.MinValue );
                actionToReturn.CreateDate = (DateTime)fieldsFromCurrentRecord[ "createdate" ].Value;
                actionToReturn.DataFormatCodeExt = (int)fieldsFromCurrentRecord[ "datafmtcodeext" ].Value;
                actionToReturn.DataFormatCodePrivate = (int)fieldsFromCurrentRecord[ "datafmtcodepriv" ].Value;
                actionToReturn.DataFormatCodeStd = (int)fieldsFromCurrentRecord[ "datafmtcodestd" ].Value;
                actionToReturn.DataTypeCode = (int)fieldsFromCurrentRecord[ "datatypecode" ].Value;
                actionToReturn.Description = ( (string)fieldsFromCurrentRecord[ "description" ].Value ).Trim();
                actionToReturn.DevTypeCode = (int)fieldsFromCurrentRecord[ "devtypecode" ].Value;
                actionToReturn.Hidden = (bool)fieldsFromCurrentRecord[ "hidden" ].Value;
                actionToReturn.LastModifiedDate = (DateTime)fieldsFromCurrentRecord[ "lastmodifieddate" ].Value;
                actionToReturn.ManufacturerCode = (int)fieldsFromCurrentRecord[ "manufcode" ].Value;
                actionToReturn.ModuleID = (int)fieldsFromCurrentRecord[ "moduleid" ].Value;
                actionToReturn.NoahSessionID = (int)fieldsFromCurrentRecord[ "noahsession_id" ].Value;
                actionToReturn.Removed = (bool)fieldsFromCurrentRecord[ "removed" ].Value;
                actionToReturn.UserID = (int)fieldsFromCurrentRecord[ "userid" ].Value;
                actionToReturn.UserIntitials = ( (string)fieldsFromCurrentRecord[ "userinitials" ].Value ).Trim();

                object actionData = fieldsFromCurrentRecord[ "privatedata" ].Value;
                if ( !( actionData is DBNull ) )
                {
                    actionToReturn.PrivateData = (byte[])actionData;
                }
                actionData = fieldsFromCurrentRecord[ "publicdata" ].Value;
                if ( !( actionData is DBNull ) )
                {
                    actionToReturn.PublicData = (byte[])actionData;
				}
			}
			catch ( Exception )
			{                                
				actionToReturn = null;

                foreach ( Field field in fieldsFromCurrentRecord )
                {
                }
			}
			return actionToReturn;
		}

		/// <summary>
		/// Returns the field's value, or valueToUseIfFieldIsNull when the field holds DBNull.
		/// </summary>
		private object GetValueOrNullOverride( Field field, object valueToUseIfFieldIsNull )
		{
			if ( field.Value != DBNull.Value )
			{
				return field.Value;
			}

			return valueToUseIfFieldIsNull;
		}

		/// <summary>
		/// Copies every selected Action column except action_id and r_trace_ into the current
		/// record, and callers then overwrite lastmodifieddate. Description and UserIntitials must
		/// not be null, because they are trimmed.
		/// </summary>
		private void PushActionToRecordsetFields( Fields fields, Action actionToPersist )
		{
			fields[ "actiongroup" ].Value = actionToPersist.ActionGroup;
			fields[ "createdate" ].Value = actionToPersist.CreateDate;
			fields[ "datafmtcodeext" ].Value = actionToPersist.DataFormatCodeExt;
			fields[ "datafmtcodepriv" ].Value = actionToPersist.DataFormatCodePrivate;
			fields[ "datafmtcodestd" ].Value = actionToPersist.DataFormatCodeStd;
			fields[ "datatypecode" ].Value = actionToPersist.DataTypeCode;
			fields[ "description" ].Value = actionToPersist.Description.Trim(); 
			fields[ "devtypecode" ].Value = actionToPersist.DevTypeCode;
			fields[ "hidden" ].Value = actionToPersist.Hidden;
			fields[ "lastmodifieddate" ].Value = actionToPersist.LastModifiedDate;
			fields[ "manufcode" ].Value = actionToPersist.ManufacturerCode;
			fields[ "moduleid" ].Value = actionToPersist.ModuleID;
			fields[ "noahsession_id" ].Value = actionToPersist.NoahSessionID;
			fields[ "privatedata" ].Value = actionToPersist.PrivateData;
			fields[ "publicdata" ].Value = actionToPersist.PublicData;
			fields[ "removed" ].Value = actionToPersist.Removed;
			fields[ "userid" ].Value = actionToPersist.UserID;
			fields[ "userinitials" ].Value = actionToPersist.UserIntitials.Trim();
		}		    
		#endregion

		#region Public Methods		

		/// <summary>
		/// Selects the customer's rows with datatypecode 1 across all sessions, newest
		/// lastmodifieddate first, and builds the result from the first row only. With no rows it
		/// returns null.
		/// </summary>
		public AudiogramData GetLatestAudiogram( int ClientID )
		{
			AudiogramData audiogramToReturn = null;
            byte[] audiogramData = null;
			RecordsetClass rsData = new RecordsetClass();
            string sql = string.Empty;

			try
			{
                sql = @"SELECT a.action_ID, a.publicdata, a.datafmtcodestd, a.description, a.createdate, a.lastmodifieddate FROM ACTION a, NOAHSESSION n " +
                    "WHERE a.noahsession_id = n.noahsession_id " +
                    "AND a.datatypecode = 1 AND n.customer_id = " + ClientID.ToString( CultureInfo.InvariantCulture ) + " ORDER BY a.lastmodifieddate DESC";

				rsData.Open( sql, ConnectionToDBC, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, -1 );

                if ( rsData.RecordCount == 0 )
                {
                    return null;
                }

                // A DBNull publicdata fails this cast; the exception is logged and rethrown.
                audiogramData = (byte[])rsData.Fields[ "publicdata" ].Value;

                // Shifts the bytes two places left in place without shrinking the array. For
                // example, [a,b,c,d,e] becomes [c,d,e,d,e], so the last two positions keep their
                // old values.
                for ( int i = 0; i < audiogramData.Length-2; i++ )
                {
                    audiogramData[ i ] = audiogramData[ i + 2 ];
                }

                audiogramToReturn = new AudiogramData();

                audiogramToReturn.ActionID = (int)rsData.Fields[ "action_id" ].Value;
                audiogramToReturn.CreateDate = (DateTime)rsData.Fields[ "createdate" ].Value;
                audiogramToReturn.LastModifiedDate = (DateTime)rsData.Fields[ "lastmodifieddate" ].Value;
                audiogramToReturn.Description = ( (string)rsData.Fields[ "description" ].Value ).Trim(); ;
                audiogramToReturn.DataFmtCodeStd = (int)rsData.Fields[ "datafmtcodestd" ].Value;

                audiogramToReturn.PublicData = audiogramData;

                return audiogramToReturn;
			}
			catch( Exception ex )
			{
				_log.Error( @sql, ex );
				throw;
			}
			finally
			{
                if ( rsData.State != 0 )
                {
                    rsData.Close();
                }
			}
		}		

		/// <summary>
		/// Reads one customer row; zero or several rows throw RowNotInTableException. Names come
		/// back trimmed, and a null name or date column makes a cast fail, which is logged and
		/// rethrown.
		/// </summary>
		public void GetClientData( int ClientID, out string LastName, out string FirstName,
            out DateTime CreateDate, out DateTime BirthDate, out DateTime LastModifiedDate )
		{
            RecordsetClass rsData = new RecordsetClass();
            string sql = @"SELECT cu_fname, cu_middle, cu_lname, cu_brth_dat, cu_add_date, cu_chg_date FROM customer WHERE customer_id = "
                + ClientID.ToString( CultureInfo.InvariantCulture );

			try
			{
				rsData.Open( sql, ConnectionToDBC, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, -1 );

                if ( rsData.RecordCount != 1 )
                {
                    throw new RowNotInTableException();
                }
				
                LastName = ( (string)rsData.Fields[ "cu_lname" ].Value ).Trim();
                FirstName = ( (string)rsData.Fields[ "cu_fname" ].Value ).Trim();
                CreateDate = (DateTime)rsData.Fields[ "cu_add_date" ].Value;
                BirthDate = (DateTime)rsData.Fields[ "cu_brth_dat" ].Value;
                LastModifiedDate = (DateTime)rsData.Fields[ "cu_chg_date" ].Value;
			}
			catch( Exception ex )
			{
				_log.Error( @sql, ex );
				throw;
			}
			finally
			{
                if ( rsData.State != 0 )
                {
                    rsData.Close();
                }
			}
		}

		/// <summary>
		/// Ensures the table exists, then reads through the free-table connection. A user with no
		/// row, or with several rows, gets RowNotInTableException, which the library's GetUserInfo
		/// swallows.
		/// </summary>
		public byte[] GetUserPreferences( int UserID )
		{
            string sql = string.Empty;
			byte[] userPrefs = null;
            RecordsetClass rsData = new RecordsetClass();
			
			GuaranteeUserPreferencesTableExists();

			sql = @"SELECT prefs FROM " + _USER_PREFERENCES_TABLE_NAME + @" WHERE user_id = " + UserID.ToString( CultureInfo.InvariantCulture );

			try
			{
				rsData.Open( sql, ConnectionToFreeTables, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockOptimistic, -1 );

                if ( rsData.RecordCount == 1 )
				{
                    userPrefs = (byte[])rsData.Fields[ "prefs" ].Value;
				}
				else
				{
					throw new System.Data.RowNotInTableException();
				}
			}
			catch ( Exception ex )
			{
				_log.Error( @sql, ex );
				throw;
			}
			finally
			{
                if ( rsData.State != 0 )
                {
                    rsData.Close();
                }
			}
            return userPrefs;
		}

		/// <summary>
		/// Works as insert-or-update: with no row for UserID, a new row is added and given user_id;
		/// otherwise the first matching row has its prefs replaced.
		/// </summary>
		public void PutUserPreferences( int UserID, byte[] UserPreferences )
		{
            string sql = string.Empty;
			RecordsetClass rsData = new RecordsetClass();

			GuaranteeUserPreferencesTableExists();
			
			sql = @"SELECT user_id, prefs FROM " + _USER_PREFERENCES_TABLE_NAME + @" WHERE user_id = " + UserID.ToString( CultureInfo.InvariantCulture );

			try
			{
                rsData.Open( sql, ConnectionToFreeTables, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockPessimistic, -1 );

                if ( rsData.RecordCount == 0 )
				{
                    rsData.AddNew( System.Reflection.Missing.Value, System.Reflection.Missing.Value );
                    rsData.Fields[ "user_id" ].Value = UserID;
                }
                rsData.Fields[ "prefs" ].Value = UserPreferences;
                rsData.UpdateBatch( AffectEnum.adAffectCurrent );
			}
			catch ( Exception ex )
			{
				_log.Error( @sql, ex );
				throw;
			}
			finally
			{
                if ( rsData.State != 0 )
                {
                    rsData.Close();
                }
			}
		}


		/// <summary>
		/// Tests for the .DBF file on disk rather than querying. If the file is missing, it creates
		/// a free table with an integer user_id and a memo prefs column marked NOCPTRANS, so stored
		/// bytes skip code-page translation. Creation errors are logged and rethrown before the
		/// caller's query runs.
		/// </summary>
		private void GuaranteeUserPreferencesTableExists()
		{
			// if the user_preferences table does not exist then create it.
			object objectCount;
			object missing = Type.Missing;

            if ( !File.Exists( _UserPreferenceTableFullPath ) )
			{
                string sqlCreateTable = "CREATE TABLE " + _UserPreferenceTable_ForSqlCreateTable + " FREE " +
                    "(" +
                    "user_id i NOT NULL, " +
                        "prefs m nocptrans" +
                    ")";

                CommandClass cmd = null;

				try
				{
					
                    cmd = new CommandClass();

                    cmd.CommandType = CommandTypeEnum.adCmdText;
                    cmd.CommandText = @sqlCreateTable;
                    cmd.ActiveConnection = ConnectionToFreeTables;

					cmd.Execute( out objectCount, ref missing, (int)ADODB.ExecuteOptionEnum.adExecuteNoRecords );
				}
				catch ( Exception ex )
				{
					_log.Error( @sqlCreateTable, ex );
					throw;
				}				
			}
        }
		#endregion

		#region IDisposable methods

		/// <summary>
		/// Closes whichever connections are open and drops them, then clears the static instance so
		/// CreateInstance can be called again.
		/// </summary>
		public void Dispose()
		{
			if ( _cnDBC != null )
			{
                if ( _cnDBC.State != 0 )
                {
                    _cnDBC.Close();
                }
				_cnDBC = null;
			}

			if ( _cnFree != null )
			{
                if ( _cnFree.State != 0 )
                {
                    _cnFree.Close();
                }
				_cnFree = null;
			}
			_Instance = null;            
		}

		#endregion
	}    
}
