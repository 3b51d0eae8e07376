namespace Telriria.Programmer.Core.RPC
{
    /// <summary>
    /// RPC transport layer status codes
    /// </summary>
    internal enum RpcStatusCode
    {
        /// <summary>
        /// RPC Function call successful
        /// </summary>
        RPCSuccessful,
        /// <summary>
        /// Remote connection is not findable or not established
        /// </summary>
        InvalidTransportConnection,
        /// <summary>
        /// Data transmission failed
        /// </summary>
        SendDataFailed,
        /// <summary>
        /// Local Function object failed while calling remote function (i.e. it throwed an exception)
        /// </summary>
        CallRPCThrowed,
        /// <summary>
        /// Remote function is not declared while trying to access it
        /// </summary>
        UnhandledRPC,
        /// <summary>
        /// Remote function object failed while processing local function call (i.e. it throwed an exception)
        /// </summary>
        RemoteHandlerThrowed,
        /// <summary>
        /// Your code is broken
        /// </summary>
        ApplicationError,
        /// <summary>
        /// Remote function did not return any response within expected time interval
        /// </summary>
        RPCTimedOut,
        /// <summary>
        /// RPC has handled this error, trust the response object
        /// </summary>
        SpecificApplicationError,
        /// <summary>
        /// Transport Layer received an invalid Request Object and throwed exception
        /// </summary>
        InvalidRequestObject,
        /// <summary>
        /// No response arrived before the RPC deadline; the pending request was completed locally
        /// </summary>
        ExpiredRPC
    }
}
