/*
 * Exceptions raised by the undo system, all derived from AudiologyException. UndoManager throws
 * UndoFilePermissionException when access to the snapshot folder or files is refused. It throws
 * UndoFileMissingException when reading a snapshot file fails with an IOException. It throws plain
 * UndoException for other write errors and for corrupt blobs.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Undo
{
    public class UndoException : AudiologyException
    {
        public UndoException( string message )
            : base( message )
        {
        }
        public UndoException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }
    public class UndoFileMissingException : UndoException
    {
        public UndoFileMissingException( string message )
            : base( message )
        {
        }
        public UndoFileMissingException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }
    public class UndoFilePermissionException : UndoException
    {
        public UndoFilePermissionException( string message )
            : base( message )
        {
        }
        public UndoFilePermissionException( string message, Exception innerException )
            : base( message, innerException )
        {
        }
    }
}
