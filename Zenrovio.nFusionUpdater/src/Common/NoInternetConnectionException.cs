using System;

namespace Zenrovio.nFusionUpdater.Common
{
   /// <summary>
   /// This exception is thrown when it is determined that an Internet connection
   /// can not be made. It is used in discriminating what to do when other exceptions
   /// are thrown.
   /// </summary>
   [Serializable()]
   public class NoInternetConnectionException : ApplicationException
   {
      /// <summary>
      /// Passes an empty message rather than letting the base class supply its own default text.
      /// </summary>
      public NoInternetConnectionException() : base(String.Empty)
      {}


      public NoInternetConnectionException(string message)
              : base(message)
      {}


      public NoInternetConnectionException(string message, Exception innerException)
                     : base(message, innerException)
      {}


      /// <summary>
      /// Lets the [Serializable] exception be rebuilt when it is deserialized, for example when it
      /// crosses a remoting boundary.
      /// </summary>
      protected NoInternetConnectionException(System.Runtime.Serialization.SerializationInfo info,
              System.Runtime.Serialization.StreamingContext context)
                     : base(info, context)
      {}
   }
}
