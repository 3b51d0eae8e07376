/*
 * Logs an exception raised while talking to a remote programming server and returns the exception
 * the caller should see. Any ProgrammerException is returned as it is. Every other exception is
 * wrapped in a RemoteProgrammerException that keeps the original as its inner exception and is
 * tagged with the given server type and an error category. The type tests run in order and the
 * first match wins. Anything no test matches is wrapped with the Unknown category.
 */
namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
  using System;
  using Zenrovio.Rpc;
  using Zenrovio.Framework.Logging;
  using Google.ProtocolBuffers;

  /// <summary>
  /// Provides remote programming exception mapping.
  /// </summary>
  internal static class ExceptionMapper
  {
    /// <summary>
    /// The Log
    /// </summary>
    private static readonly IBasicLog _log = BasicLogManager.GetLogger( typeof( RemoteProgrammer ) );

    /// <summary>
    /// Maps the exception to a remote exception.
    /// </summary>
    /// <param name="serverType">Attempted server type.</param>
    /// <param name="ex">The exception to map.</param>
    /// <returns>Remote programming exception exception.</returns>
    public static Exception MapException( RemoteProgrammerServerType serverType, Exception ex )
    {
      // The exception is logged first, so it is logged even when it is returned without wrapping.
      _log.Error( "An Error occurred in the Remote Programmer.", ex );
      if ( ex is ProgrammerException )
      {
        return ex;
      }

      if ( ex is System.Net.WebException )
      {
        System.Net.WebException webException = ( System.Net.WebException )ex;
        // Only ConnectFailure and Timeout statuses count as a server timeout; any other web
        // status, such as a protocol error, is reported as RpcError.
        if ( webException.Status == System.Net.WebExceptionStatus.ConnectFailure ||
             webException.Status == System.Net.WebExceptionStatus.Timeout )
        {
          return new RemoteProgrammerException( ex.Message, serverType, RemoteProgrammerError.ServerTimeout, ex );
        }
        else
        {
          return new RemoteProgrammerException( ex.Message, serverType, RemoteProgrammerError.RpcError, ex );
        }
      }

      if ( ex is HostNotConnectedException )
      {
        return new RemoteProgrammerException( ex.Message, serverType, RemoteProgrammerError.HostNotAvailable, ex );
      }

      if ( ex is HostTimeoutException )
      {
        return new RemoteProgrammerException( ex.Message, serverType, RemoteProgrammerError.HostTimeout, ex );
      }

      // Header, unsupported-operation, serialization, configuration and protocol buffer parse
      // failures below all share the RpcError category and differ only in their message and inner
      // exception.
      if ( ex is HeaderException )
      {
        return new RemoteProgrammerException( ex.Message, serverType, RemoteProgrammerError.RpcError, ex );
      }

      if ( ex is OperationNotSupportedException )
      {
        return new RemoteProgrammerException( ex.Message, serverType, RemoteProgrammerError.RpcError, ex );
      }

      if ( ex is System.Runtime.Serialization.SerializationException )
      {
        return new RemoteProgrammerException( ex.Message, serverType, RemoteProgrammerError.RpcError, ex );
      }

      if ( ex is Zenrovio.WirelessProgrammerSDK.ConfigurationErrorException )
      {
        return new RemoteProgrammerException( ex.Message, serverType, RemoteProgrammerError.RpcError, ex );
      }

      if ( ex is InvalidProtocolBufferException || ex is UninitializedMessageException )
      {
        return new RemoteProgrammerException( ex.Message, serverType, RemoteProgrammerError.RpcError, ex );
      }

      // Anything not matched above falls through to Unknown.
      return new RemoteProgrammerException( ex.Message, serverType, RemoteProgrammerError.Unknown, ex );
    }
  }
}
