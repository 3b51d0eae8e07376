using System;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;

namespace Zenrovio.AudiogramModule.Data
{
	/// <summary>
	/// Used to decorate class declarations to allow backwards compatability
	/// with files saved in a previous version. This attribute works in 
	/// conjunction with the MinorVersionBinder class which handles mapping 
	/// multiple type versions to a single .NET type. See MinorVersionBinder
	/// for more information.
	/// </summary>
	public class SerializationCompatibilityAttribute : Attribute 
	{
		private Version m_ver;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="minVerStr">The mininimum assembly version string to
		/// which the type can serialized.</param>
		public SerializationCompatibilityAttribute(string minVerStr)
		{
			// Parsed here, so a malformed version string throws when the attribute is read through
			// GetCustomAttributes.
			m_ver = new Version(minVerStr);
		}

		/// <summary>
		/// The minimum assembly version to which the decorated
		/// type can serialize.
		/// </summary>
		public Version MinimumVersion
		{
			get
			{
				return m_ver;
			}
		}
	}


	/// <summary>
	/// This class is used to pass to a BinaryFormatter's Binder property.
	/// The BinaryFormatter will use the BindToType method to determine the type to which the stream is 
	/// being deserialized. The default behavior is to compare the type's strong name (name, version, 
	/// culture, public key) and the stream's type name (namespace + name) and assembly name 
	/// (name, version, culture, public key) to the strong name of the type.  If they match, 
	/// the BinaryFormatter returns the type.  
	/// 
	/// This class differs in its behavior in that is allows versions that differ by
	/// minor version to be resolved to a single type. 
	/// 
	/// For example, take the scenario where you have an application that serializes types in 
	/// namespace Blah under assembly name Blah, Version=1, Culture=neutral, Publickey=ABC123.  Later 
	/// you produce a minor version of the same assembly, Blah, Verison=1.1, Culture=neutral, PublicKey=ABC123
	/// You want to allow serialization from streams that were generated using a previous minor version up
	/// to the latest minor version.
	/// 
	/// To allow this, use the default constructor of BinaryFormatter and add this class to the 
	/// BinaryFormatter's Binder property.  When the BinaryFormatter tries to deserialize the type, it
	/// will use this class to serialize the type.  When BindToType is called, we perform our version check
	/// and inform the BinaryFormatter that we've resolved the incoming type correctly.
	/// </summary>
	public class MinorVersionBinder : SerializationBinder 
	{
		private string m_prefix = string.Empty;
		private Regex m_ver = new Regex( @",\s*Version=([^,]+)");

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="namespacePrefix">The namespace prefix is used to verify that the
		/// service type being deserialized starts will the specified namespace prefix. Passing
		/// String.Empty will cause all types to be confirmed.</param>
		public MinorVersionBinder( string namespacePrefix )
		{
			m_prefix = namespacePrefix;
		}

	
		/// <summary>
		/// Callback methods that determines which type to deserialize from an incoming
		/// stream of serialized data.
		/// </summary>
		/// <param name="assemblyName">The assembly name from the stream of serialized data.</param>
		/// <param name="typeName">The type name from the stream of serialized data.</param>
		/// <returns>The type to which the stream of serialized data will be deserialized.  If the
		/// method can find an appropriate type in the current version of the assembly, version checking
		/// will succeed and the data will be deserialized to that type; otherwise, the type will not
		/// be resolved and an exception may be thrown.</returns>
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type ret = null;

			try
			{
				// Exact binding is tried first; a load failure is swallowed so the
				// version-tolerant path below can run.
				ret = Type.GetType( string.Format( "{0}, {1}", typeName, assemblyName ) );
			}
			catch(Exception ){}

			if (ret == null )
			{
				// If the type wasn't loaded correctly and the type is in the right
				// namespace ...
				if( typeName.StartsWith(m_prefix) )
				{
					// Reached only when the type name starts with the prefix; an empty prefix
					// admits every type.
					Match m = m_ver.Match( assemblyName ); 
					if( m.Success )
					{
						Version incomingVer = new Version( m.Groups[1].Value );


						Version minVer;
						// Strip out version string
						string nameNoVer = m_ver.Replace( assemblyName, "" );
						// Binds by name without a version, so whichever version of the assembly
						// resolves is used.
						Type versionDepType = Type.GetType( string.Format( "{0}, {1}", typeName, nameNoVer));

						object[] attrib = versionDepType.GetCustomAttributes( typeof( SerializationCompatibilityAttribute ), false);
						if (attrib != null && attrib.Length != 0)
						{
							// More than one attribute on the type is rejected outright.
							if (attrib.Length > 1)
							{
								throw new Exception("Found multiple SerializationCompatibility attribures, this is not allowed.");
							}

							minVer = ((SerializationCompatibilityAttribute)attrib[0]).MinimumVersion;
						}
						else
						{
							minVer = versionDepType.Assembly.GetName().Version;
							minVer = new Version( minVer.Major, minVer.Minor, 0, 0);
						}

						// verify the incoming version is >= the minimum version
						// to which we can serialize.
						if((incomingVer >= minVer))
						{
							ret = versionDepType;
						}
					}
				}
			}

			return ret;
		}
	}
}
