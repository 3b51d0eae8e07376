/*
 * Client end of a named pipe: it creates an asynchronous in/out client stream for a server and
 * pipe name. Connect opens that stream, switches it to message reads and starts the base read
 * loop.
 */
using System;
using System.IO;
using System.IO.Pipes;
using Telriria.Programmer.Core.Log;

namespace Telriria.Programmer.Core.TransportLayer.TransportLayers.InternalNamedPipes
{
    internal class ClientPipe : BasicPipe
    {
        private readonly NamedPipeClientStream NamedClientPipe;

        public ClientPipe(string serverName, string pipeName)
        {
            PipeName = pipeName;
            NamedClientPipe = new NamedPipeClientStream(serverName, pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            SetPipeStream(NamedClientPipe);
        }

        /// <summary>
        /// timeout goes to NamedPipeClientStream.Connect, which takes milliseconds, so the default
        /// waits 5 ms. Any failure, including a timeout, is logged and gives false.
        /// </summary>
        public bool Connect(int timeout = 5)
        {
            try
            {
                LogManager.InternalLogger.DebugFormat("BasePipe: Pipe with Id {0} is trying to connect to the remote Server Pipe with id {1}", Id, PipeName);
                NamedClientPipe.Connect(timeout);
                // ReadMode can only be set on a connected pipe, hence after Connect; message mode
                // is what lets the base class rely on IsMessageComplete.
                NamedClientPipe.ReadMode = PipeTransmissionMode.Message;

                if (!NamedClientPipe.IsConnected)
                {
                    LogManager.InternalLogger.DebugFormat("BasePipe: Pipe {0}: unable to connect to server!", Id);
                    return false;
                }

                //schedule read
                BeginRead(new PipeReadContext {MemoryStream = new MemoryStream()});
                return true;
            }
            catch (Exception e)
            {
                LogManager.InternalLogger.DebugFormat("BasePipe: Unexpected exception while connecting to pipe with Id {1}: {0}", e, PipeName);
            }

            return false;
        }

        /// <summary>
        /// Nothing extra to do here; BasicPipe.Close closes and disposes the stream itself.
        /// </summary>
        protected override void CloseStream()
        {
        }
    }
}
