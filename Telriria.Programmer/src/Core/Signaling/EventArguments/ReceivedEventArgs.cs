/*
 * Carries one received signaling message as typed Data, with its MethodName and raw Json text.
 */
using System;
using Telriria.Programmer.Core.Signaling.Model;
using SocketIOClient;

namespace Telriria.Programmer.Core.Signaling.EventArguments
{
    internal class ReceivedEventArgs<T>
    {
        public ReceivedEventArgs(T t)
        {
            Data = t;
        }

        public ReceivedEventArgs()
        {
        }

        public String MethodName { get; set; }
        public T Data { get; set; }
        public String Json { get; set; }
    }

}
