/*
 * Keeps undo and redo history for a set of tracked items by storing whole-state snapshots as
 * deflate-compressed files in a folder of its own under the temp directory. A transaction is begun
 * and ended, usually through events relayed by UndoItemsToTrack. When the outermost end is
 * reached, every tracked item is serialized into one blob; if it differs from LastBlobState, the
 * blob is written to a file and pushed onto the undo stack. Undo and Redo move entries between the
 * two stacks and read a snapshot file back into the items, using the starting-state file once the
 * undo stack is empty. ClearStacks must run before the first UndoTransactionBegin, because it
 * writes that starting-state file.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Undo
{
    public sealed class UndoManager : IUndoManager, IDisposable
    {
        #region Fields
        private const string UNDO_BLOB_DIRECTORY = "UndoBlobs";

        private const string UNDO_FILE_EXTENSION = ".dat";

        private readonly UndoRedoStack m_undoStack;
        private readonly UndoRedoStack m_redoStack;
        private readonly UndoItemsToTrack m_undoItemsToTrack;

        /// <summary>
        /// Depth of nested open transactions; only the end that brings it back to zero records a
        /// snapshot. SetBlobStateIntoUndoItem also raises it while restoring, so begin/end pairs
        /// raised by items during a restore stay nested and record nothing.
        /// </summary>
        private long m_transactionInProgressCounter;

        /// <summary>
        /// Side and text for the entry being built. They are taken at the outermost
        /// UndoTransactionBegin and may be replaced by UndoTransactionEnd.
        /// </summary>
        private Side m_side;
        private string m_undoRedoText;
        /// <summary>
        /// Name, without extension, of the snapshot written by ClearStacks. It is restored when the
        /// undo stack becomes empty, and it is null until ClearStacks has run.
        /// </summary>
        private string m_FileNameOfStartingStateBeforeFirstUndo;
        private readonly string m_usersTemporaryDirectoryPath;

        /// <summary>
        /// True only while SetBlobStateIntoUndoItem is pushing a snapshot into the items; exposed
        /// through UndoRedoOperationInProgress.
        /// </summary>
        private bool m_undoRedoOperationInProgress;
        /// <summary>
        /// When set, ClearStacks, Undo, Redo, UndoWithoutRedo and the transaction methods return at
        /// once. PushCurrentStateOntoUndoStack and ReserializeForUndo do not check it.
        /// </summary>
        private bool m_ignoreAllTransactions;

        private static readonly log4net.ILog _log =
            log4net.LogManager.GetLogger(typeof(UndoManager));
        #endregion

        #region Public Events

        public event EventHandler UndoStackChanged;
        public event EventHandler RedoStackChanged;
        public event EventHandler IgnoreAllTransactionsChanged;

        #endregion

        #region Constructors

        public UndoManager()
        {
            m_undoStack = new UndoRedoStack();
            m_redoStack = new UndoRedoStack();
            m_ignoreAllTransactions = false;
            m_undoItemsToTrack = new UndoItemsToTrack( this );

            // Picks a folder named by a fresh GUID in the 32-hex-digit "N" form under
            // <temp>/UndoBlobs, retrying while that name already exists, so each manager gets its
            // own folder.
            do
            {
                m_usersTemporaryDirectoryPath = Path.Combine(
                   Path.GetTempPath(),
                   UNDO_BLOB_DIRECTORY,
                   Guid.NewGuid().ToString( "N" ) );
            }
            while ( Directory.Exists( m_usersTemporaryDirectoryPath ) );

            try
            {
                if ( !Directory.Exists( m_usersTemporaryDirectoryPath ) )
                {
                    // CreateDirectory also creates the UndoBlobs parent when it is missing.
                    Directory.CreateDirectory( m_usersTemporaryDirectoryPath );
                }
                else
                {
                    Directory.Delete(m_usersTemporaryDirectoryPath, true);
                    Directory.CreateDirectory(m_usersTemporaryDirectoryPath);
                }
            }
            catch ( UnauthorizedAccessException e )
            {
                throw new UndoFilePermissionException(
                    string.Format( CultureInfo.InvariantCulture,
                        "Error accessing {0}",
                        m_usersTemporaryDirectoryPath ),
                    e );
            }

        }
        #endregion

        #region Private Methods
        private void FireUndoStackChangedEvent()
        {
            UndoStackChanged?.Invoke(this, EventArgs.Empty);
        }

        private void FireRedoStackChangedEvent()
        {
            RedoStackChanged?.Invoke(this, EventArgs.Empty);
        }

        private void FireIgnoreAllTransactionsChangedEvent()
        {
            IgnoreAllTransactionsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Serializes every tracked item into a new blob and returns it. It returns null when the
        /// blob matches LastBlobState byte for byte, meaning nothing changed since the last
        /// recorded or restored state. With no LastBlobState, as after DeleteBlobFiles(false), the
        /// blob is always returned.
        /// </summary>
        private byte[] CheckForBlobDifference()
        {
            UndoBlobData blobData = new UndoBlobData();

            // Serialize the current Undo objects
            foreach ( UndoItemToTrack item in m_undoItemsToTrack )
            {
                blobData.Add( new UndoBlobDataItem( item.UndoItem.UniqueObjectInstanceID,
                    item.UndoItem.SerializeForUndo() ) );
            }
            byte[] newBlob = FormatBlobData( blobData );
            // check the last blob state against the new one
            if ( m_undoItemsToTrack.LastBlobState != null )
            {
                byte[] oldBlob = m_undoItemsToTrack.LastBlobState;
                // Despite its name, this flag stays true only when every byte matches; the first
                // differing byte clears it and the new blob is returned. Blobs of different length
                // never count as equal.
                bool stateDifferent = true;
                int oldLength = oldBlob.Length;
                int newLength = newBlob.Length;
                if ( newLength == oldLength )
                {
                    for ( int i = 0; i < newLength; i++ )
                    {
                        if ( newBlob[i] != oldBlob[i] )
                        {
                            stateDifferent = false;
                            break;
                        }
                    }
                    if ( stateDifferent )
                    {
                        return null;
                    }
                }
            }
            return newBlob;
        }

        /// <summary>
        /// Encodes the list with BinaryWriter, which is little-endian: an Int32 item count, then
        /// for each item the 16 GUID bytes, an Int32 data length (-1 for null data) and the data
        /// bytes. Example: one item with 3 bytes of data gives 4 + 16 + 4 + 3 = 27 bytes, and an
        /// empty list gives only the 4-byte count. ReadBlobData reverses this layout.
        /// </summary>
        private static byte[] FormatBlobData( UndoBlobData undoBlobData )
        {
            MemoryStream memoryStreamNew = new MemoryStream();
            using ( BinaryWriter writer = new BinaryWriter( memoryStreamNew ) )
            {
                writer.Write( undoBlobData.Count );
                foreach ( UndoBlobDataItem item in undoBlobData )
                {
                    writer.Write( item.UniqueObjectInstanceID.ToByteArray() );
                    if ( item.Data == null )
                    {
                        writer.Write( -1 );
                    }
                    else
                    {
                        writer.Write( item.Data.Length );
                        writer.Write( item.Data );
                    }
                }
            }
            // MemoryStream.ToArray still works after the writer has closed the stream.
            return memoryStreamNew.ToArray();
        }

        /// <summary>
        /// Decodes the FormatBlobData layout. A negative count, a short GUID, a length below -1,
        /// truncated data or an early end of stream all become SerializationException, which
        /// DeSerializeBlobsFromFile rewraps as UndoException.
        /// </summary>
        private static UndoBlobData ReadBlobData( Stream stream )
        {
            UndoBlobData blobData = new UndoBlobData();
            try
            {
                // leaveOpen is true, so the caller keeps ownership of the stream; the encoding has
                // no effect because no strings are read.
                using ( BinaryReader reader = new BinaryReader( stream, Encoding.UTF8, true ) )
                {
                    int count = reader.ReadInt32();
                    if ( count < 0 )
                        throw new System.Runtime.Serialization.SerializationException( "Invalid undo blob" );
                    for ( int i = 0; i < count; i++ )
                    {
                        byte[] idBytes = reader.ReadBytes( 16 );
                        int length = reader.ReadInt32();
                        if ( idBytes.Length != 16 || length < -1 )
                            throw new System.Runtime.Serialization.SerializationException( "Invalid undo blob" );
                        byte[] data = null;
                        if ( length >= 0 )
                        {
                            // ReadBytes returns fewer bytes at the end of the stream instead of
                            // throwing, hence the length check.
                            data = reader.ReadBytes( length );
                            if ( data.Length != length )
                                throw new System.Runtime.Serialization.SerializationException( "Invalid undo blob" );
                        }
                        blobData.Add( new UndoBlobDataItem( new Guid( idBytes ), data ) );
                    }
                }
            }
            catch ( EndOfStreamException e )
            {
                throw new System.Runtime.Serialization.SerializationException( "Invalid undo blob", e );
            }
            return blobData;
        }

        /// <summary>
        /// Records the blob as LastBlobState, then writes it deflate-compressed to
        /// &lt;folder&gt;/&lt;new GUID&gt;.dat. It returns the GUID string without the extension,
        /// which is the name that stack items and the starting-state field store. The folder is
        /// created again if it has vanished. Access errors become UndoFilePermissionException and
        /// other IO errors become UndoException.
        /// </summary>
        private string WriteSerializedData( byte[] dataBlob )
        {
            m_undoItemsToTrack.LastBlobState = dataBlob;
            string fileGuid = Guid.NewGuid().ToString();
            try
            {
                if ( !Directory.Exists( m_usersTemporaryDirectoryPath ) )
                {
                    Directory.CreateDirectory( m_usersTemporaryDirectoryPath );
                }

                string FilePath = Path.Combine(m_usersTemporaryDirectoryPath, fileGuid + UNDO_FILE_EXTENSION);
                using ( FileStream compressToFileStream = new FileStream( FilePath, FileMode.Create ) )
                {
                    using ( DeflateStream compressionStream = new DeflateStream( compressToFileStream, CompressionMode.Compress ) )
                    {
                        // A null blob leaves an empty compressed file.
                        if ( m_undoItemsToTrack.LastBlobState != null )
                            compressionStream.Write( m_undoItemsToTrack.LastBlobState, 0, m_undoItemsToTrack.LastBlobState.Length );
                    }
                }
            }
            catch ( UnauthorizedAccessException e )
            {
                throw new UndoFilePermissionException(
                    string.Format( CultureInfo.InvariantCulture,
                        "Error accessing {0}",
                        m_usersTemporaryDirectoryPath ),
                    e );
            }
            catch ( IOException ex )
            {
                throw new UndoException( ex.Message, ex );
            }
            return fileGuid;
        }

        /// <summary>
        /// Opens &lt;folder&gt;/&lt;fileName&gt;.dat, inflates it and decodes the entry list. Any
        /// IOException, including a missing file, is treated as lost history: both stacks are reset
        /// through ClearStacks before UndoFileMissingException is thrown.
        /// </summary>
        private UndoBlobData DeSerializeBlobsFromFile( string fileName )
        {
            UndoBlobData blobData = null;
            try
            {
                string filePath = Path.Combine(m_usersTemporaryDirectoryPath, fileName + UNDO_FILE_EXTENSION);
                using ( FileStream fileStream = new FileStream( filePath, FileMode.Open ) )
                {
                    using ( DeflateStream compressedStream = new DeflateStream( fileStream, CompressionMode.Decompress ) )
                    {
                        blobData = ReadBlobData( compressedStream );
                    }
                }
            }
            catch ( UnauthorizedAccessException e )
            {
                throw new UndoFilePermissionException(
                    string.Format( CultureInfo.InvariantCulture,
                        "Error accessing {0}",
                        m_usersTemporaryDirectoryPath ),
                    e );
            }
            catch ( IOException e )
            {
                _log.Info( "UndoRedo - IO Exception" );
                ClearStacks();
                throw new UndoFileMissingException( "Undo File not found", e );
            }
            catch ( System.Runtime.Serialization.SerializationException e )
            {
                throw new UndoException( "Failed to Serialize the Undo Blob: " + e.Message, e );
            }
            return blobData;
        }

        /// <summary>
        /// Pushes a snapshot into the tracked items. Each item whose GUID appears in the snapshot
        /// gets that entry's data. An item with no entry falls back to its InitialState if it has
        /// one, and otherwise keeps its current state.
        /// </summary>
        private void SetBlobStateIntoUndoItem( UndoBlobData data )
        {
            m_undoRedoOperationInProgress = true;
            try
            {
                foreach ( UndoItemToTrack undoItem in m_undoItemsToTrack )
                {
                    bool foundUndoStateInList = false;
                    foreach ( UndoBlobDataItem UndoDataItem in data )
                    {
                        if ( UndoDataItem.UniqueObjectInstanceID.Equals( undoItem.UndoItem.UniqueObjectInstanceID ) )
                        {
                            // Raising the counter stops any begin/end pair raised by the item
                            // during deserialization from reaching zero, so restoring creates no
                            // new undo entry. The finally lowers it again even if deserialization
                            // throws.
                            m_transactionInProgressCounter += 1;
                            try
                            {
                                undoItem.UndoItem.DeserializeIntoForUndo( UndoDataItem.Data );
                            }
                            finally
                            {
                                m_transactionInProgressCounter -= 1;
                            }
                            foundUndoStateInList = true;
                            break;
                        }
                    }
                    if ( !foundUndoStateInList && undoItem.InitialState != null )
                    {
                        undoItem.UndoItem.DeserializeIntoForUndo( undoItem.InitialState );
                    }
                }
            }
            finally
            {
                m_undoRedoOperationInProgress = false;
            }
        }

        /// <summary>
        /// Deletes snapshot files. Redo files are always deleted. With removeOnlyRedoFiles false,
        /// every undo file and the starting-state file go too, and LastBlobState is cleared so the
        /// next CheckForBlobDifference returns a blob. The stacks themselves are left for the
        /// caller to empty.
        /// </summary>
        private void DeleteBlobFiles( bool removeOnlyRedoFiles )
        {
            //Dont delete the undo items that store the state of the app at the beginning of the undo tracking
            if ( !removeOnlyRedoFiles )
            {
                foreach ( UndoRedoStackItem item in m_undoStack )
                {
                    DeleteUndoRedoFile( item.BlobFileName );
                }
                if ( m_FileNameOfStartingStateBeforeFirstUndo != null )
                {
                    DeleteUndoRedoFile( m_FileNameOfStartingStateBeforeFirstUndo );
                }
                // clear the last blob state
                m_undoItemsToTrack.LastBlobState = null;
            }
            foreach ( UndoRedoStackItem redoItem in m_redoStack )
            {
                DeleteUndoRedoFile( redoItem.BlobFileName );
            }
        }

        /// <summary>
        /// Deletes &lt;folder&gt;/&lt;name&gt;.dat if it exists. A missing file is skipped, and
        /// only access errors are rethrown, as UndoFilePermissionException.
        /// </summary>
        private void DeleteUndoRedoFile( string FileNameNoExtension )
        {
            string path = Path.Combine(m_usersTemporaryDirectoryPath, FileNameNoExtension + UNDO_FILE_EXTENSION);
            try
            {
                if ( File.Exists( path ) )
                {
                    File.Delete( path );
                }
            }
            catch ( UnauthorizedAccessException e )
            {
                throw new UndoFilePermissionException(
                    string.Format( CultureInfo.InvariantCulture,
                        "Error accessing {0}",
                        path ),
                    e );
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Resets the history so the current state of the items becomes the new starting point. The
        /// order matters: files are deleted and LastBlobState cleared first, so
        /// CheckForBlobDifference is sure to return a blob, which WriteSerializedData then stores
        /// as the starting-state file. Change events fire only for stacks that were not empty.
        /// </summary>
        public void ClearStacks()
        {
            if ( m_ignoreAllTransactions )
                return;
            _log.Info( "UndoRedo - Clearing Undo and Redo stacks" );
            int countBeforeClearingRedoStack = m_redoStack.Count();
            int countBeforeClearingUndoStack = m_undoStack.Count();
            DeleteBlobFiles( false );
            m_FileNameOfStartingStateBeforeFirstUndo = WriteSerializedData( CheckForBlobDifference() );
            foreach ( UndoItemToTrack undoItem in m_undoItemsToTrack )
            {
                // With InitialState null, an item missing from a snapshot keeps its current state
                // when that snapshot is restored.
                undoItem.InitialState = null;
            }
            m_undoStack.Clear();
            m_redoStack.Clear();
            if ( countBeforeClearingRedoStack > 0 )
            { FireRedoStackChangedEvent(); }

            if ( countBeforeClearingUndoStack > 0 )
            { FireUndoStackChangedEvent(); }
        }

        /// <summary>
        /// stackIndex counts entries from the top, with 0 meaning the topmost. Entries above it
        /// move to the redo stack one by one, the chosen entry moves too, and the state saved by
        /// the entry now on top is restored. Example, with undo stack C, B, A from the top:
        /// stackIndex 1 moves C and B to redo and restores A's file; stackIndex 2 moves all three
        /// and restores the starting-state file.
        /// </summary>
        public void Undo( int stackIndex )
        {
            if ( m_ignoreAllTransactions )
                return;
            _log.Info( string.Format( CultureInfo.InvariantCulture,
                "UndoRedo - Undo ({0}) items", stackIndex + 1 ) );
            int countBeforeUndoStack = m_undoStack.Count();
            int countBeforeRedoStack = m_redoStack.Count();

            for ( int i = 0; i <= countBeforeUndoStack; i++ )
            {
                if ( i != stackIndex )
                {
                    if ( m_undoStack.Any() )
                    {
                        m_redoStack.Push( m_undoStack.Pop() );
                        _log.Info( string.Format( CultureInfo.InvariantCulture,
                            "UndoRedo - Undid (moved to Redo): {0} {1} [{2}]",
                            m_redoStack.Peek().Side.ToString(),
                            m_redoStack.Peek().UndoRedoText,
                            m_redoStack.Peek().BlobFileName ) );
                    }
                }
                else
                {
                    UndoRedoStackItem item = m_undoStack.Pop();
                    m_redoStack.Push( item );
                    _log.Info( string.Format( CultureInfo.InvariantCulture,
                        "UndoRedo - Undid (moved to Redo): {0} {1} [{2}]",
                        m_redoStack.Peek().Side.ToString(),
                        m_redoStack.Peek().UndoRedoText,
                        m_redoStack.Peek().BlobFileName ) );
                    UndoBlobData blobData;
                    // An empty undo stack means going back past the first recorded change, so the
                    // state written by ClearStacks is restored.
                    if ( !m_undoStack.Any() )
                    {
                        //dont backup so far that we are looking at our Undo Files for the current state
                        blobData = DeSerializeBlobsFromFile( m_FileNameOfStartingStateBeforeFirstUndo );
                    }
                    else
                    {
                        blobData = DeSerializeBlobsFromFile( m_undoStack.Peek().BlobFileName );
                    }
                    SetBlobStateIntoUndoItem( blobData );

                    // The same file is read a second time. Its re-encoded blob becomes
                    // LastBlobState, so the next transaction end is compared with the restored
                    // state and not with the state that was undone.
                    UndoBlobData listsaveState;
                    if ( !m_undoStack.Any() )
                    {
                        //dont backup so far that we are looking at our Undo Files for the current state
                        listsaveState = DeSerializeBlobsFromFile( m_FileNameOfStartingStateBeforeFirstUndo );
                    }
                    else
                    {
                        listsaveState = DeSerializeBlobsFromFile( m_undoStack.Peek().BlobFileName );
                    }

                    //Remember We just put the app into an old state, so we need to keep that state so we have a checksum next time to compare to
                    m_undoItemsToTrack.LastBlobState = FormatBlobData( listsaveState );
                    break;
                }
            }
            // Events fire only for the stacks whose size changed.
            if ( countBeforeUndoStack != m_undoStack.Count() )
            {
                FireUndoStackChangedEvent();
            }
            if ( countBeforeRedoStack != m_redoStack.Count() )
            {
                FireRedoStackChangedEvent();
            }
        }

        /// <summary>
        /// Works like Undo on the redo stack: stackIndex 0 redoes the top entry, and entries above
        /// the chosen one move back to the undo stack first. Unlike Undo, it restores the chosen
        /// entry's own file, because each entry stores the state as it was after its transaction.
        /// </summary>
        public void Redo( int stackIndex )
        {
            if ( m_ignoreAllTransactions )
                return;
            _log.Info( string.Format( CultureInfo.InvariantCulture,
                "UndoRedo - Redo ({0}) items", stackIndex + 1 ) );
            int countBeforeUndoStack = m_undoStack.Count();
            int countBeforeRedoStack = m_redoStack.Count();

            for ( int i = 0; i <= countBeforeRedoStack; i++ )
            {
                if ( i != stackIndex )
                {
                    if ( m_redoStack.Any() )
                    {
                        m_undoStack.Push( m_redoStack.Pop() );
                        _log.Info( string.Format( CultureInfo.InvariantCulture,
                            "UndoRedo - Redid (moved to Undo): {0} {1}",
                            m_undoStack.Peek().Side.ToString(),
                            m_undoStack.Peek().UndoRedoText ) );
                    }
                }
                else
                {
                    UndoRedoStackItem item = m_redoStack.Pop();
                    m_undoStack.Push( item );
                    _log.Info( string.Format( CultureInfo.InvariantCulture,
                        "UndoRedo - Redid (moved to Undo): {0} {1}",
                        m_undoStack.Peek().Side.ToString(),
                        m_undoStack.Peek().UndoRedoText ) );
                    UndoBlobData blobData = DeSerializeBlobsFromFile( item.BlobFileName );
                    SetBlobStateIntoUndoItem( blobData );
                    // Keep the redone state as the reference for the next transaction's comparison.
                    m_undoItemsToTrack.LastBlobState = FormatBlobData( blobData );
                    break;
                }
            }
            if ( countBeforeUndoStack != m_undoStack.Count() )
            {
                FireUndoStackChangedEvent();
            }
            if ( countBeforeRedoStack != m_redoStack.Count() )
            {
                FireRedoStackChangedEvent();
            }
        }

        /// <summary>
        /// Lets an item rewrite its data inside all stored undo snapshots. Every undo entry is
        /// popped, its file is copied with the item's data reserialized, and a new entry with the
        /// same text and side but the new file name takes its place. The redo stack is left
        /// unchanged.
        /// </summary>
        public void ReserializeForUndo( IReserializableUndoItem undoItemToReserialize )
        {
            List<UndoRedoStackItem> itemsToReplace = new List<UndoRedoStackItem>( );
            // Update the undo items in the Undo blobs (the actual items are being serialized too early)
            // We need it after it has been changed
            // Walk down through the undo stack items, creating a new blob and modifying the undo item on top of the previous blob
            while ( m_undoStack.Any() )
            {
                UndoRedoStackItem undoStackItem = m_undoStack.Pop();
                string fileName = ReserializeIntoCopyOfOldBlob( undoItemToReserialize, undoStackItem.BlobFileName );
                // Each popped entry is inserted at index 0, so the list ends up bottom-first and
                // pushing it back restores the original order.
                itemsToReplace.Insert( 0, new UndoRedoStackItem( undoStackItem.UndoRedoText, fileName, undoStackItem.Side ) );
            }
            // Push these items back onto the stack
            foreach ( UndoRedoStackItem item in itemsToReplace )
            {
                m_undoStack.Push( item );
            }

            // Make a new one for the original state as well
            m_FileNameOfStartingStateBeforeFirstUndo = ReserializeIntoCopyOfOldBlob( undoItemToReserialize, m_FileNameOfStartingStateBeforeFirstUndo );
            // The current state is the snapshot on top of the undo stack, when there is one.
            if ( m_undoStack.Any() )
            {
                m_undoItemsToTrack.LastBlobState = FormatBlobData( DeSerializeBlobsFromFile( m_undoStack.Peek().BlobFileName ) );
            }
        }

        /// <summary>
        /// Reads a snapshot file and replaces the entry matching the item's GUID with
        /// ReserializeForUndo applied to its old data, keeping every other entry. The result is
        /// written to a new file, whose name is returned; WriteSerializedData also makes it
        /// LastBlobState. When no entry matches, the item's InitialState is reserialized instead,
        /// if it has one.
        /// </summary>
        private string ReserializeIntoCopyOfOldBlob( IReserializableUndoItem undoItemToReserialize, string oldBlobFilename )
        {
            UndoBlobData blobList = DeSerializeBlobsFromFile( oldBlobFilename );
            UndoBlobData modifiedBlobs = new UndoBlobData();
            bool foundGUIDMatch = false;
            foreach ( UndoBlobDataItem dataItem in blobList )
            {
                if ( undoItemToReserialize.UniqueObjectInstanceID.Equals( dataItem.UniqueObjectInstanceID ) )
                {
                    // If this is right, modify it
                    byte[] newData = undoItemToReserialize.ReserializeForUndo( dataItem.Data );
                    modifiedBlobs.Add( new UndoBlobDataItem( undoItemToReserialize.UniqueObjectInstanceID, newData ) );
                    foundGUIDMatch = true;
                }
                else
                {
                    modifiedBlobs.Add( dataItem );
                }
            }

            // If there was no GUID match in this undo blob, must have been the starting state, so change that
            if ( !foundGUIDMatch )
            {
                // The tracked entry is matched by reference, not by GUID.
                UndoItemToTrack undoItem = this.UndoItemsToTrack.Find( u => u.UndoItem == undoItemToReserialize );

                if ( undoItem?.InitialState != null )
                {
                    undoItem.InitialState = undoItemToReserialize.ReserializeForUndo( undoItem.InitialState );
                }
            }

            byte[] modifiedOldBlob = FormatBlobData( modifiedBlobs );
            return WriteSerializedData( modifiedOldBlob );
        }

        /// <summary>
        /// Drops one undo entry without moving it to the redo stack and restores the state below
        /// it, or the starting state if none remains. The entry is popped only when stackIndex lies
        /// between 0 and the undo count inclusive, and its value beyond that does not matter.
        /// UndoTransactionRollBack relies on this by passing the old count. Only UndoStackChanged
        /// can fire.
        /// </summary>
        public void UndoWithoutRedo( int stackIndex )
        {
            if ( m_ignoreAllTransactions )
                return;
            _log.Info( string.Format( CultureInfo.InvariantCulture,
                "UndoRedo - Undo ({0}) items", stackIndex + 1 ) );
            int countBeforeUndoStack = m_undoStack.Count();

            for ( int i = 0; i <= countBeforeUndoStack; i++ )
            {
                if ( i == stackIndex )
                {
                    m_undoStack.Pop();
                    UndoBlobData blobData;
                    if ( !m_undoStack.Any() )
                    {
                        //dont backup so far that we are looking at our Undo Files for the current state
                        blobData = DeSerializeBlobsFromFile( m_FileNameOfStartingStateBeforeFirstUndo );
                    }
                    else
                    {
                        blobData = DeSerializeBlobsFromFile( m_undoStack.Peek().BlobFileName );
                    }
                    SetBlobStateIntoUndoItem( blobData );

                    UndoBlobData listsaveState;
                    if ( !m_undoStack.Any() )
                    {
                        //dont backup so far that we are looking at our Undo Files for the current state
                        listsaveState = DeSerializeBlobsFromFile( m_FileNameOfStartingStateBeforeFirstUndo );
                    }
                    else
                    {
                        listsaveState = DeSerializeBlobsFromFile( m_undoStack.Peek().BlobFileName );
                    }

                    //Remember We just put the app into an old state, so we need to keep that state so we have a cheksum next time to compare to
                    m_undoItemsToTrack.LastBlobState = FormatBlobData( listsaveState );
                    break;
                }
            }
            if ( countBeforeUndoStack != m_undoStack.Count() )
            {
                FireUndoStackChangedEvent();
            }
        }

        /// <summary>
        /// Opens a transaction or nests inside an open one; only the outermost begin, which takes
        /// the counter from 0 to 1, sets the side and text. It throws until ClearStacks has written
        /// the starting-state file.
        /// </summary>
        public void UndoTransactionBegin( string undoRedoText, Side side )
        {
            if ( m_ignoreAllTransactions )
                return;
            if ( m_FileNameOfStartingStateBeforeFirstUndo == null )
                throw new AudiologyException("Undo Manager needs the starting state of the transaction, please call clear stacks before trying to start an undo transaction" );
            m_transactionInProgressCounter += 1;
            if ( m_transactionInProgressCounter == 1 )
            {
                m_side = side;
                m_undoRedoText = undoRedoText;
            }
        }

        /// <summary>
        /// Replaces the side and text taken at begin, then ends the transaction as the
        /// parameterless overload does. The redo stack is cleared if a change is recorded.
        /// </summary>
        public void UndoTransactionEnd( Side side, string undoRedoText )
        {
            if ( m_ignoreAllTransactions )
                return;
            if ( side != m_side )
            {
                m_side = side;
            }
            if ( !undoRedoText.Equals( m_undoRedoText ) )
            {
                m_undoRedoText = undoRedoText;
            }
            UndoTransactionEndPrivate( true );
        }

        public void UndoTransactionEnd()
        {
            UndoTransactionEndPrivate( true );
        }

        /// <summary>
        /// Closes one nesting level. At zero it takes a snapshot and, only if the snapshot differs
        /// from LastBlobState, clears the redo stack when asked, writes the file and pushes an
        /// entry. Both change events fire whenever an entry is pushed.
        /// </summary>
        private void UndoTransactionEndPrivate( bool clearRedoStack )
        {
            if ( m_ignoreAllTransactions )
                return;
            m_transactionInProgressCounter -= 1;
            if ( m_transactionInProgressCounter == 0 )
            {
                byte[] blob = CheckForBlobDifference();
                if ( blob != null )
                {
                    if ( clearRedoStack )
                    {
                        // false because the RedoStackChanged fired below already covers this.
                        ClearRedoStack( false );
                    }
                    // WriteSerializedData runs before the push and also makes this blob the new
                    // LastBlobState.
                    UndoRedoStackItem item = new UndoRedoStackItem( m_undoRedoText, WriteSerializedData( blob ), m_side );
                    UndoStack.Push( item );
                    _log.Info( string.Format( CultureInfo.InvariantCulture,
                        "UndoRedo - Adding to Undo stack -> {0} {1} [{2}]",
                        item.Side.ToString(),
                        item.UndoRedoText, item.BlobFileName ) );
                    FireRedoStackChangedEvent();
                    FireUndoStackChangedEvent();
                }
            }
        }

        /// <summary>
        /// Deletes the redo files and empties the redo stack. The finally empties the stack even if
        /// a deletion throws partway.
        /// </summary>
        private void ClearRedoStack( bool fireEvent )
        {
            if ( m_redoStack.Any() )
            {
                try
                {
                    DeleteBlobFiles( true );
                }
                finally
                {
                    m_redoStack.Clear();
                    if ( fireEvent )
                        FireRedoStackChangedEvent();
                }
            }
        }

        /// <summary>
        /// Records the current state without conditions: there is no comparison with LastBlobState,
        /// no clearing of redo and no check of IgnoreAllTransactions. WriteSerializedData still
        /// updates LastBlobState.
        /// </summary>
        public void PushCurrentStateOntoUndoStack( bool fireEvents, string undoText, Side side )
        {
            UndoBlobData blobData = new UndoBlobData();
            foreach ( UndoItemToTrack item in m_undoItemsToTrack )
            {
                blobData.Add( new UndoBlobDataItem( item.UndoItem.UniqueObjectInstanceID, item.UndoItem.SerializeForUndo() ) );
            }
            byte[] blob = FormatBlobData( blobData );
            UndoRedoStackItem stackItem = new UndoRedoStackItem( undoText, WriteSerializedData( blob ), side );
            UndoStack.Push( stackItem );
            if ( fireEvents )
            {
                FireRedoStackChangedEvent();
                FireUndoStackChangedEvent();
            }
        }

        /// <summary>
        /// Ends the transaction without clearing redo; if that pushed an entry, the change is
        /// reverted through UndoWithoutRedo. Example: with 3 undo entries, the end pushes a fourth,
        /// and UndoWithoutRedo(3) pops it and restores the third entry's state. If nothing changed,
        /// no entry was pushed and nothing is undone.
        /// </summary>
        public void UndoTransactionRollBack()
        {
            int undoStackCount = UndoStack.Count();
            UndoTransactionEndPrivate( false );
            //if the end ransaction effectively undoed the changes don't undo them again
            if ( undoStackCount != UndoStack.Count() )
            {
                UndoWithoutRedo( undoStackCount );
            }
        }
        /// <summary>
        /// Closes one nesting level without taking a snapshot or restoring anything. LastBlobState
        /// stays as it was, so changes made in the meantime are picked up at the next transaction
        /// end that reaches zero.
        /// </summary>
        public void UndoTransactionAbort()
        {
            if ( m_ignoreAllTransactions )
                return;
            m_transactionInProgressCounter -= 1;
        }

        /// <summary>
        /// Same as the IgnoreAllTransactions setter, but IgnoreAllTransactionsChanged is not
        /// raised.
        /// </summary>
        public void SetIgnoreAllTransactionsWithoutFiringEvent( bool ignore )
        {
            m_ignoreAllTransactions = ignore;
        }

        /// <summary>
        /// Writes a copy of a snapshot under &lt;folder&gt;/temp with the same file name and
        /// returns its full path. The data of every entry with non-null data is joined, without
        /// count, GUIDs or lengths, into one deflate stream. The copy is given the source file's
        /// creation and last-write times. Read errors are handled as in DeSerializeBlobsFromFile.
        /// </summary>
        public string ConvertUndoFileForEmail( string filename )
        {
            UndoBlobData blobs = DeSerializeBlobsFromFile( filename );

            string emailPath = Path.Combine(m_usersTemporaryDirectoryPath, "temp");

            if ( !Directory.Exists( emailPath ) )
            {
                Directory.CreateDirectory( emailPath );
            }
            string FilePath = Path.Combine(emailPath, filename + UNDO_FILE_EXTENSION);
            string sourceUndoFileNameAndPath = Path.Combine(m_usersTemporaryDirectoryPath, filename + UNDO_FILE_EXTENSION);
            FileInfo sourceFileInfo = new FileInfo( sourceUndoFileNameAndPath );
            DateTime writeTime = sourceFileInfo.LastWriteTime;
            DateTime creationTime = sourceFileInfo.CreationTime;
            // The file is created once and every item's data is written into one deflate stream.
            using ( FileStream compressToFileStream = new FileStream( FilePath, FileMode.Create ) )
            {
                using ( DeflateStream compressionStream = new DeflateStream( compressToFileStream, CompressionMode.Compress ) )
                {
                    foreach ( UndoBlobDataItem blob in blobs )
                    {
                        if ( blob.Data != null )
                            compressionStream.Write( blob.Data, 0, blob.Data.Length );
                    }
                }
                //Fix write times so security catches that there all the same undo file
                FileInfo destinationFileInfo = new FileInfo( FilePath );
                destinationFileInfo.CreationTime = creationTime;
                destinationFileInfo.LastWriteTime = writeTime;
            }
            return FilePath;
        }
        #endregion

        #region Properties
        public UndoItemsToTrack UndoItemsToTrack
        {
            get
            {
                return m_undoItemsToTrack;
            }
        }

        /// <summary>
        /// Returns the live stack, so pushing or popping it directly skips the change events and
        /// the file handling.
        /// </summary>
        public UndoRedoStack UndoStack
        {
            get
            {
                return m_undoStack;
            }
        }

        public UndoRedoStack RedoStack
        {
            get
            {
                return m_redoStack;
            }
        }

        public bool UndoRedoOperationInProgress
        {
            get
            {
                return m_undoRedoOperationInProgress;
            }
        }

        public string UndoDirectory
        {
            get
            {
                return m_usersTemporaryDirectoryPath;
            }
        }

        /// <summary>
        /// The setter raises IgnoreAllTransactionsChanged on every assignment, even when the value
        /// does not change.
        /// </summary>
        public bool IgnoreAllTransactions
        {
            get
            {
                return m_ignoreAllTransactions;
            }
            set
            {
                m_ignoreAllTransactions = value;
                FireIgnoreAllTransactionsChangedEvent();
            }
        }
        #endregion

        /// <summary>
        /// Deletes the snapshot folder with all its files, logging and swallowing any failure, then
        /// empties the tracked-item list.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (m_usersTemporaryDirectoryPath != null && Directory.Exists(m_usersTemporaryDirectoryPath))
                {
                    Directory.Delete( m_usersTemporaryDirectoryPath, true );
                }
            }
            catch ( Exception e )
            {
                _log.Info("UndoManager Dispose caught and ignored an exception", e);
            }
            UndoItemsToTrack?.Clear();
        }
    }
}
