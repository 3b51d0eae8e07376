/*
 * Server end of a named pipe: the constructor creates a message-mode server stream and immediately
 * starts waiting for a client. When a client connects, the callback completes the wait, raises
 * OnPipeConnectedEvent with the pipe name and starts the base read loop. MaxAllowedServerInstances
 * lets several server instances share the same pipe name.
 */
using System;
using System.IO;
using System.IO.Pipes;
using Telriria.Programmer.Core.Log;

namespace Telriria.Programmer.Core.TransportLayer.TransportLayers.InternalNamedPipes
{
    internal class ServerPipe : BasicPipe
    {
        public EventHandler<PipeConnectedEvent> OnPipeConnectedEvent;
        private readonly NamedPipeServerStream NamedServerPipe;

        public ServerPipe(string pipeName)
        {
            PipeName = pipeName;

            NamedServerPipe = new NamedPipeServerStream(
                pipeName,
                PipeDirection.InOut,
                NamedPipeServerStream.MaxAllowedServerInstances,
                PipeTransmissionMode.Message,
                PipeOptions.Asynchronous);

            SetPipeStream(NamedServerPipe);
            NamedServerPipe.BeginWaitForConnection(WaitForConnectionCallBack, null);
        }

        private void WaitForConnectionCallBack(IAsyncResult result)
        {
            // Checked before and again inside the lock, so a Close that races with an incoming
            // connection stops the connected event and the read loop.
            if (IsStopping) return;

            lock (LockingObject)
            {
                if (IsStopping) return;

                NamedServerPipe.EndWaitForConnection(result);
                OnConnected();
                BeginRead(new PipeReadContext {MemoryStream = new MemoryStream()});
            }
        }

        private void OnConnected()
        {
            if (OnPipeConnectedEvent != null)
            {
                OnPipeConnectedEvent(this, new PipeConnectedEvent
                {
                    PipeName = PipeName
                });
            }
        }

        protected override void CloseStream()
        {
            // Disconnect applies only to a connected pipe, so it is skipped when no client ever
            // connected.
            if (NamedServerPipe.IsConnected)
            {
                NamedServerPipe.Disconnect();
            }
        }
    }
}
