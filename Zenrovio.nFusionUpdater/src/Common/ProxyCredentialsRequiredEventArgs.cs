/*
 * Defines a credentials callback whose argument object crosses remoting boundaries by reference,
 * and a MarshalByRefObject wrapper that turns a local handler into a delegate a remote caller can
 * invoke. Both classes return null from InitializeLifetimeService, which under .NET Remoting gives
 * them an unlimited lease instead of one that expires.
 */
using System;

namespace Zenrovio.nFusionUpdater.Common
{
   /// <summary>
   /// The handler returns the args object, so the answering side can hand back filled-in
   /// credentials and the Successful flag.
   /// </summary>
   public delegate ProxyCredentialsRequiredEventArgs ProxyCredentialsRequiredHandler(object src, ProxyCredentialsRequiredEventArgs args);

   /// <summary>
   /// Event Args for ProxyCredentialsRequiredHandler argument that can serialized.
   /// </summary>
   [Serializable()]
   public class ProxyCredentialsRequiredEventArgs: MarshalByRefObject
   {
      private string userName;
      private string password;
      private string hostName;
      private bool showPasswordError;
      private bool successful;

      /// <summary>
      /// Successful is not set here and starts false.
      /// </summary>
      public ProxyCredentialsRequiredEventArgs(string userName, string password, string hostName, bool showPasswordError)
      {
         UserName = userName;
         Password = password;
         HostName = hostName;
         ShowPasswordError = showPasswordError;
      }

      public string UserName
      {
         get
         {
            return userName;
         }
         set
         {
            userName = value;
         }
      }


      public string Password
      {
         get
         {
            return password;
         }
         set
         {
            password = value;
         }
      }


      public string HostName
      {
         get
         {
            return hostName;
         }
         set
         {
            hostName = value;
         }
      }


      public bool ShowPasswordError
      {
         get
         {
            return showPasswordError;
         }
         set
         {
            showPasswordError = value;
         }
      }


      public bool Successful
      {
         get
         {
            return successful;
         }
         set
         {
            successful = value;
         }
      }
      /// <summary>
      /// A null lease means the remoting infrastructure does not expire this object while proxies
      /// to it are in use.
      /// </summary>
      public override object InitializeLifetimeService()
      {
         return null;
      }

   }
   public class ProxyCredentialsRemoteEvent : MarshalByRefObject
   {
      public event ProxyCredentialsRequiredHandler MyEvent;
      /// <summary>
      /// Private constructor: instances come only from Create.
      /// </summary>
      ProxyCredentialsRemoteEvent(ProxyCredentialsRequiredHandler target) { MyEvent += target; }
      /// <summary>
      /// Forwards to the subscribed handler and returns its result; with several handlers, the
      /// value from the last one in the invocation list is returned.
      /// </summary>
      public ProxyCredentialsRequiredEventArgs Handler(object src, ProxyCredentialsRequiredEventArgs args) { return MyEvent(src, args); }
      public static ProxyCredentialsRequiredHandler Create(ProxyCredentialsRequiredHandler target)
      {
         // The returned delegate targets the wrapper's Handler, so a remote caller goes through
         // this MarshalByRefObject and reaches target in the wrapper's own application domain.
         return new ProxyCredentialsRequiredHandler(new ProxyCredentialsRemoteEvent(target).Handler);
      }
      public override object InitializeLifetimeService()
      {
         return null;
      }
   } 

}
