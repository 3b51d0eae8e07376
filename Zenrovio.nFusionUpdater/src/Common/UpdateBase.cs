using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Zenrovio.nFusionUpdater.Common
{
   [Serializable()]
   public class UpdateBase : IUpdateBase
   {
      [JsonProperty("id")]
      public Guid Id { get; set; }

      [JsonProperty("application")]
      public string Application { get; set; }

      [JsonProperty("description")]
      public string Description { get; set; }

      [JsonProperty("files")]
      public UpdateFile[] Files { get; set; }

      [JsonConverter(typeof(VersionConverter))]
      public Version Version { get; set; }

      /// <summary>
      /// Gets or sets the version as a string. Added as a convenience for
      /// deserialization or serialization of the version as a string.
      /// </summary>
      /// <remarks>
      /// Not all serializers are able to easily serialize and deserialize 
      /// public <see cref="System.Version"/> properties, as it has 
      /// non-default constructors. When one is encountered, you will get 
      /// an error indicating that there is no default constructor. This small
      /// helper property allows the version to be deserialized anyway, as well
      /// as serialized in the case when one needs to work with the version
      /// as a string value instead of the actual version's components.
      /// </remarks>
      public string VersionAsString
      {
         get { return Version == null ? null : Version.ToString(); }
         set { Version = value == null ? null : new Version(value); }
      }

      [JsonConverter(typeof(VersionConverter))]
      public Version FromVersion { get; set; }
      
      /// <summary>
      /// Gets or sets the FromVersion as a string. Added as a convenience for
      /// deserialization or serialization of the version as a string.
      /// </summary>
      /// <remarks>
      /// Not all serializers are able to easily serialize and deserialize 
      /// public <see cref="System.Version"/> properties, as it has 
      /// non-default constructors. When one is encountered, you will get 
      /// an error indicating that there is no default constructor. This small
      /// helper property allows the version to be deserialized anyway, as well
      /// as serialized in the case when one needs to work with the version
      /// as a string value instead of the actual version's components.
      /// </remarks>
      public string FromVersionAsString
      {
         get { return FromVersion == null ? null : FromVersion.ToString(); }
         set { FromVersion = value == null ? null : new Version(value); }
      }

      [JsonProperty("title")]
      public string Title { get; set; }

      [JsonProperty("updateType")]
      public UpdateType UpdateType { get; set; }

      [JsonProperty("requiresUser")]
      public bool RequiresUser { get; set; }

      [JsonProperty("mandatory")]
      public bool Mandatory { get; set; }
   }   
}
