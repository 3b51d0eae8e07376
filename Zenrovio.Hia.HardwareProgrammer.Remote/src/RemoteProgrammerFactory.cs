/*
 * Chooses and builds the session channel class for a remote programmer from
 * RemoteProgrammerFactory.config in the engineering SDK config path. It looks at the
 * ProtocolVersion elements directly under the root whose version is no higher than the handle's
 * ProtocolVersion. From these it takes the highest one holding a Programmer element whose type
 * matches the handle's HostProgrammerType, and reads that element's SessionClass text as a type
 * name. The named type is loaded and created with its parameterless constructor, and it must
 * implement ISessionChannel. InitializeChannel is called with the address and host name before the
 * channel is returned.
 */
namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.IO;
  using System.Xml;
  using log4net;
  using System.Globalization;

  /// <summary>
  /// Factory class for Remote Programmer Facade objects.
  /// </summary>
  internal static class RemoteProgrammerFactory
  {
    /// <summary>
    /// The sylog logger
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger( typeof( RemoteProgrammerFactory ) );

    /// <summary>
    /// Creates the channel.
    /// </summary>
    /// <param name="handle">The RP handle that describes the proper catlog.</param>
    /// <param name="address">The address.</param>
    /// <param name="hostName">Name of the host.</param>
    /// <returns>The session channel.</returns>
    public static ISessionChannel CreateChannel( RemoteProgrammerHandle handle, string address, string hostName )
    {
      if ( handle == null )
      {
        throw new ArgumentNullException( "handle" );
      }

      string installDirectory = Zenrovio.Hia.Engineering.SDKAppSettings.EngineeringSDKConfigPath();
      string configFile = Path.Combine( installDirectory, "RemoteProgrammerFactory.config" );
      XmlDocument document = new XmlDocument();
      // With no resolver, external DTDs and entities referenced by the file are not fetched during
      // Load.
      document.XmlResolver = null;
      document.Load( configFile );

      string bestSessionType = null;
      Version bestVersion = new Version( 0, 0, 0, 0 );
      // Only the children of the root element are scanned.
      foreach ( XmlNode protocoLine in document.DocumentElement.ChildNodes )
      { 
        if ( protocoLine.NodeType == XmlNodeType.Element && protocoLine.Name == "ProtocolVersion" )
        {
          Version protocolVersion = null;
          try
          {
            // A ProtocolVersion with no version attribute, or with a malformed one, throws here;
            // it is logged and skipped.
            protocolVersion = new Version( protocoLine.Attributes[ "version" ].Value );
          }
          catch ( Exception ex )
          {
            _log.Error( "Unable to evaluate version attribute", ex );
            continue;
          }

          // Example: with a handle version of 2.1 and entries 1.0, 2.0 and 3.0, 3.0 is too high,
          // so 2.0 wins if it holds a match. If 2.0 has no match, 1.0 is still used, because
          // bestVersion only moves when a SessionClass is found. Document order does not matter.
          if ( protocolVersion != null && protocolVersion > bestVersion && protocolVersion <= handle.ProtocolVersion )
          {
            foreach ( XmlNode programmerLine in protocoLine.ChildNodes )
            {
              try
              {
                // A Programmer element with no type attribute throws here; it is logged and its
                // siblings are still checked.
                if ( programmerLine.NodeType == XmlNodeType.Element && programmerLine.Name == "Programmer" && programmerLine.Attributes[ "type" ].Value == handle.HostProgrammerType )
                {
                  foreach ( XmlNode typeLine in programmerLine.ChildNodes )
                  {
                    if ( typeLine.NodeType == XmlNodeType.Element && typeLine.Name == "SessionClass" )
                    {
                      bestVersion = protocolVersion;
                      // If one matching Programmer has several SessionClass children, the last one
                      // wins.
                      bestSessionType = typeLine.InnerText;
                    }
                  }
                }
              }
              catch ( Exception ex )
              {
                _log.Error( "Unable to evaluate Programmer element.", ex );
              }
            }
          }
        }
      }

      if ( string.IsNullOrEmpty( bestSessionType ) )
      {
        throw new ProgrammerNotRespondingException( "No session class was specified for communicating with the remote programmer." );
      }

      // Unless the name is assembly-qualified, Type.GetType only searches the calling assembly and
      // mscorlib, and it returns null when nothing is found.
      Type sessionType = Type.GetType( bestSessionType );
      if ( sessionType == null )
      {
        throw new ProgrammerNotRespondingException( string.Format( CultureInfo.InvariantCulture, "The SessionClass {0} could not be found.", bestSessionType ) );
      }

      // The as-cast yields null when the type does not implement ISessionChannel, and that case is
      // reported with the same not-found message.
      ISessionChannel sessionChannel = Activator.CreateInstance( sessionType ) as ISessionChannel;

      if ( sessionChannel == null )
      {
        throw new ProgrammerNotRespondingException( string.Format( CultureInfo.InvariantCulture, "The SessionClass {0} could not be found.", bestSessionType ) );
      }

      sessionChannel.InitializeChannel( address, hostName );
      return sessionChannel;
    }
  }
}
