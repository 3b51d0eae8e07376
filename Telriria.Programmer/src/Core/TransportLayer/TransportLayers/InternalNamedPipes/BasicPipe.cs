/*
 * Base for one end of a named pipe in message mode: subclasses open the stream, hand it over with
 * SetPipeStream and start the read loop with BeginRead. Reads arrive in chunks of up to 1024 bytes
 * that are appended to a per-message MemoryStream until the pipe reports the message complete.
 * DataAvailableEvent then gets the whole message and a new read starts with a fresh context. A
 * zero-length read while not stopping means the remote end closed, so PipeClosedEvent fires and
 * the pipe closes itself. Close sets IsStopping first so callbacks still in flight stop quietly,
 * then runs the subclass CloseStream and disposes the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using Telriria.Programmer.Core.Log;

namespace Telriria.Programmer.Core.TransportLayer.TransportLayers.InternalNamedPipes
{
    internal abstract class BasicPipe : IDisposable
    {
        public readonly string Id;

        private PipeStream PipeStream;

        /// <summary>
        /// Chunk size for one read, not a message limit; longer messages take several reads.
        /// </summary>
        private static readonly int MaxLen = 1024;

        // To detect redundant calls
        private bool disposedValue;
        /// <summary>
        /// Set by Close and checked by callbacks so completions after shutdown return instead of
        /// reporting errors or disconnects.
        /// </summary>
        protected bool IsStopping = false;

        protected string PipeName;

        /// <summary>
        /// Shared with subclasses so the disconnect path here and the server's connection callback
        /// do not interleave.
        /// </summary>
        protected readonly object LockingObject = new object();

        public BasicPipe()
        {
            // Random GUID used only to tag this instance in log lines.
            Id = Guid.NewGuid().ToString();
        }

        protected void SetPipeStream(PipeStream p)
        {
            PipeStream = p;
        }

        public void Close()
        {
            LogManager.InternalLogger.DebugFormat("BasePipe: Closing Pipe with id {0}", Id);

            IsStopping = true;

            try
            {
                // CloseStream runs while the stream still exists; the finally block closes,
                // disposes and nulls the stream even when CloseStream throws.
                CloseStream();
            }
            catch (Exception e)
            {
                LogManager.InternalLogger.Error(e);
            }
            finally
            {
                if (PipeStream != null)
                {
                    PipeStream.Close();
                    PipeStream.Dispose();
                    PipeStream = null;
                }
            }
        }

        protected abstract void CloseStream();

        protected void BeginRead(PipeReadContext ctx)
        {
            try
            {
                // The buffer is made once per context and reused by chained reads of the same
                // message; each chunk is copied into the MemoryStream before the next read starts.
                if (ctx.Data == null) ctx.Data = new byte[MaxLen];
                if (PipeStream == null)
                {
                    LogManager.InternalLogger.Error("BasePipe: Invalid pipe while attempting to read stream!");
                    return;
                }

                // Asynchronous read; completion goes to EndReadCallback with the same context as
                // its state.
                PipeStream.BeginRead(ctx.Data, 0, MaxLen, EndReadCallback, ctx);
            }
            catch (Exception e)
            {
                LogManager.InternalLogger.Error(e);
            }
        }

        private void EndReadCallback(IAsyncResult result)
        {
            int numBytes = 0;

            try
            {
                // A stream already released by Close means the completion is dropped.
                if (PipeStream == null) return;
                numBytes = PipeStream.EndRead(result);
            }
            catch (Exception e)
            {
                LogManager.InternalLogger.ErrorFormat("BasePipe: Pipe {0} thrown an unexpected exception: {1}", Id, e);
                return;
            }

            LogManager.InternalLogger.DebugFormat("BasePipe: Pipe {0} finished reading {1} bytes", Id, numBytes);
            // Zero bytes means the other end closed the pipe.
            if (numBytes <= 0)
            {
                LogManager.InternalLogger.DebugFormat("BasePipe: Pipe {0} invalid number of read bytes. Closing stream.", Id);
                if (IsStopping) return;
                    
                LogManager.InternalLogger.DebugFormat("BasePipe: Null read length on pipe {0} while not stopping. Remote client pipe closed", Id);
                    
                // IsStopping is rechecked under the lock so only one path raises PipeClosedEvent
                // and closes; Close sets IsStopping, which blocks any repeat.
                lock (LockingObject)
                {
                    if (!IsStopping)
                    {
                        OnDisconnected();
                        Close();
                    }
                }
                
                return;
            }
                
            PipeReadContext ctx = (PipeReadContext) result.AsyncState;

            try
            {
                // Example: a 2500-byte message arrives as reads of 1024, 1024 and 452 bytes. The
                // first two leave IsMessageComplete false and schedule another read into the same
                // context, and the third completes the message.
                ctx.MemoryStream.Write(ctx.Data, 0, numBytes);
                if (!PipeStream.IsMessageComplete)
                {
                    LogManager.InternalLogger.DebugFormat("BasePipe: Pipe {0} read bytes {1} is not enough. Scheduling another read op", Id, numBytes);
                    BeginRead(ctx);
                    return;
                }
            }
            catch (Exception e)
            {
                LogManager.InternalLogger.Error(e);
                if (IsStopping) return;
                // Outside a shutdown the exception is rethrown from the callback.
                throw;
            }

            LogManager.InternalLogger.DebugFormat("BasePipe: Pipe {0} read bytes {1} finished. Calling handler.", Id, numBytes);

            // The handler gets an array holding the full message. The next read is started only
            // after the handler returns, so a slow handler delays further reads.
            OnReadDataEvent(ctx.MemoryStream.ToArray());
            ctx.MemoryStream = null;
            BeginRead(new PipeReadContext {MemoryStream = new MemoryStream()});
        }

        public async Task SendData(byte[] bytes)
        {
            LogManager.InternalLogger.DebugFormat("BasePipe: SendData: Writing {0} bytes to named pipe {1}", bytes.Length, Id);

            try
            {
                // Failures, including a null stream after Close, are only logged at debug level
                // and never reach the caller.
                await PipeStream.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
                LogManager.InternalLogger.DebugFormat("BasePipe: SendData: Writing {0} bytes to named pipe {1} completed!", bytes.Length, Id);
            }
            catch (Exception ex)
            {
                LogManager.InternalLogger.DebugFormat("BasePipe: SendData: exception when writing to named pipe {0}: {1}", Id, ex);
            }
            
           
        }

        public event EventHandler<DataAvailableEventArgs> DataAvailableEvent;
        
        public event EventHandler<EventArgs> PipeClosedEvent;

        private void OnDisconnected()
        {
            if (PipeClosedEvent != null)
            {
                PipeClosedEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Without a subscriber the message is dropped after a debug log line.
        /// </summary>
        private void OnReadDataEvent(IList<byte> data)
        {
            if (DataAvailableEvent != null)
            {
                DataAvailableEvent(this, new DataAvailableEventArgs {Data = data});
            }
            else
            {
                LogManager.InternalLogger.DebugFormat("BasePipe: No on read data event set on pipe {0}!",Id);
            }
        }

        /// <summary>
        /// Only the first call acts; the disposing path closes the pipe.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Close();       
                }

                disposedValue = true;
            }
        }
        
        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
