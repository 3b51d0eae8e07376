using System;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    /// <summary>
    /// This class translates IMC.Desktop.Library.IIMCClient calls (which know about IAction from HI)
    /// to IMC.IIMCClient calls (the latter passes an IActionInternal object we can't know about)
    /// </summary>
    public class IMCClientProxy : MarshalByRefObject, Himsa.Noah.IMC.IIMCClient
    {
        /// <summary>
        /// Set only by ServerReady; null until the server calls back.
        /// </summary>
        private IIMCServerEx _imcServerExProxy;
        private readonly IIMCClient _imcClient;

        public IMCClientProxy(IIMCClient imcClient)
        {
            _imcClient = imcClient;
        }

        /// <summary>
        /// Returning null gives the remoting object an unlimited lease, so it is not collected
        /// while Noah still holds it.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        public void ServerReady(ref object IIMCServer)
        {
            // The Noah server object is wrapped before it reaches the client, which only knows its
            // own interface types.
            _imcServerExProxy = new IMCServerExProxy((Himsa.Noah.IMC.IIMCServerEx)IIMCServer);
            _imcClient.ServerReady(ref _imcServerExProxy);
        }

        public void DataReady(Object data)
        {
            _imcClient.DataReady(data);
        }
    }

    /// <summary>
    /// This class serves as an intermediary between the HI API and the Noah4 API.
    /// Calls to pass objects back and forth from Noah4 can't pass the MarshalByRef objects passed by Noah4,
    /// so the HI clients need to use their own interface types.
    /// </summary>
    public class IMCServerExProxy : IIMCServerEx
    {
        /// <summary>
        /// Noah4's IMC server used to communicate with the module
        /// </summary>
        private readonly Himsa.Noah.IMC.IIMCServerEx _imcServer;

        /// <summary>
        /// Constructor. Calls between HI and Noah4 use the IIMCServerEx interface, not the concrete class.
        /// </summary>
        /// <param name="imcServer">the interface provided by Noah4 to the IMC client</param>
        public IMCServerExProxy(Himsa.Noah.IMC.IIMCServerEx imcServer)
        {
            _imcServer = imcServer;
        }

        /// <summary>
        /// Communicates with the IMC module via the IMC server. Client is directly calling Noah4's IMC server here.
        /// </summary>
        /// <param name="commandID">command code</param>
        /// <param name="info">Information describing the data payload</param>
        /// <param name="data">Data specific to the command</param>
        /// <param name="result">The result code from the command</param>
        public void CommandEx(int commandID, int info, ref Object data, ref int result)
        {
            // data and result are by reference, so values the server writes into them reach the
            // caller.
            _imcServer.CommandEx(commandID, info, ref data, ref result);
        }

        /// <summary>
        /// Stops the IMC server and IMC client
        /// </summary>
        public void Stop()
        {
            _imcServer.Stop();
        }

    }
}
