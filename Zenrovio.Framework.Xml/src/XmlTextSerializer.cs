using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Runtime.Serialization;
using System.Globalization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Zenrovio.Framework.Xml
{
	/// <summary>
	/// Represents an Object capable of reading and writing enhanced XML.
	/// </summary>
	[TypeConverter(typeof(StringConverter))]
	public interface IXmlTextSerializable
	{
		/// <summary>
		/// Reads the serializable data of an Object from the supplied XMLTextReader.
		/// </summary>
		/// <param name="reader">An XMLTextReader positioned at the start of the objects serialized data.</param>
		void ReadXml(XmlReader reader);

		/// <summary>
		/// Writes the serializable data of an Object to the supplied XMLTextWriter.
		/// </summary>
		/// <param name="writer">An XMLTextWriter positioned at the start of the objects serialized data.</param>
		void WriteXml(XmlWriter writer);
	}

	/// <summary>
	/// Defines methods that can be used to serialize and deserialize an
	/// instance of a class that implements the IXmlTextSerializable 
	/// interface. This class CANNOT be inherited.
	/// </summary>
	public class XmlTextSerializer
	{
		#region Fields and constants.

		private const string SOURCE = "source";
		private const string FILENAME = "filename";
		private const string ASSEMBLY = "Assembly";
		private const string READER = "reader";
		private const string WRITER = "writer";
		private const string STREAM = "stream";
		private const string DOCUMENT = "document";
		private const string ELEMENT_NAME = "elementName";
		private const string DEFAULT_NAME = "SerializedObject";
		private const string SERIALIZE_ERROR = "An error has occurred Serializing an IXmlSerializable object.";
		private const string DESERIALIZE_ERROR = "An error has occurred Deserializing an IXmlTextSerializable object.";
		private const string WRONG_TYPE_ERROR = "An error has occurred Deserializing an IXmlTextSerializable object into an existing instance.";

		/// <summary>
		/// Shared by all threads and keyed by assembly name plus type name. Every access locks on
		/// the dictionary itself.
		/// </summary>
		private static Dictionary<string, Type> _resolutions = new Dictionary<string, Type>();

		#endregion

		/// <summary>
		/// Prevent instantiation of this class.
		/// </summary>
		private XmlTextSerializer()
		{			
		}

		#region Serializing.

		/// <summary>
		/// Creates a serialized XmlDocument for the serializable object.
		/// </summary>
		/// <param name="source">The object to serialize.</param>
		/// <param name="encoding">The encoding to use when serializing the object.</param>
		/// <returns>An XmlDocument representing the serializable object.</returns>
		/// <exception cref="ArgumentNullException">source is null.</exception>
		/// <exception cref="SerializationException">An error occurred during serialization of the object.</exception>
		public static XmlDocument Serialize(IXmlTextSerializable source, Encoding encoding)
		{
			MemoryStream stream = null;
			XmlTextWriter writer = null;
			XmlDocument document = null;

            // First do a basic parameter check.
            if (source == null)
            {
                // Argument checks sit outside the try so the caller gets ArgumentNullException
                // rather than a wrapped SerializationException.
                throw new ArgumentNullException(SOURCE);
            }

            try
            {
                stream = new MemoryStream();
                writer = new XmlTextWriter(stream, encoding);
                writer.WriteStartDocument();

                // Write the source object to the stream.
                Serialize(source, writer);

                writer.WriteEndDocument();
                writer.Flush();
                // The document loads from the current position, so the stream must be rewound to
                // the start of what was written.
                stream.Seek(0, SeekOrigin.Begin);

                document = new XmlDocument();
                document.Load(stream);

                return document;
            }
            catch (SerializationException)
            {
                // Rethrown unchanged because the inner Serialize already wraps its failures.
                // Wrapping again would bury the cause one level deeper.
                throw;
            }
            catch (Exception ex)
            {
                throw new SerializationException(SERIALIZE_ERROR, ex);
            }
            finally
            {
                if (stream != null) stream.Close();
			}

		}

		/// <summary>
		/// Serializes the source object, using the encoding specified, to a specified file.
		/// </summary>
		/// <param name="source">The object to serialize.</param>
		/// <param name="filename">The name of the file to serialize the object to.</param>
		/// <param name="encoding">The encoding to use when serializing the object.</param>
		/// <exception cref="ArgumentNullException">source or filename is null.</exception>
		/// <exception cref="ArgumentException">filename is an empty string.</exception>
		/// <exception cref="SerializationException">An error occurred during serialization of the object.</exception>
		public static void Serialize(IXmlTextSerializable source, string filename, Encoding encoding)
		{
			XmlTextWriter writer = null;            

            // First do a basic parameter check.
            if (source == null)
            {
                throw new ArgumentNullException(SOURCE);
            }

            if (filename == null)
            {
                throw new ArgumentNullException(FILENAME);
            }

            // Only the exact empty string is rejected here. Other invalid names fail when the file
            // is opened and are wrapped.
            if (filename == String.Empty)
            {
                throw new ArgumentException(FILENAME);
            }

            try
            {
                // Create the output file.
                writer = new XmlTextWriter(filename, encoding);

                // serialize the object.
                writer.WriteStartDocument();
                Serialize(source, writer);
                writer.WriteEndDocument();
                                
                // Flushing before the finally block lets a write error surface inside the try and
                // be wrapped. The finally block closes the file even on failure.
                writer.Flush();
            }
            catch (SerializationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new SerializationException(SERIALIZE_ERROR, ex);
            }
            finally
            {
                if (writer != null) writer.Close();
            }

        }

		/// <summary>
		/// Serializes an IXmlSerializable object to the specified XMLTextWriter.
		/// </summary>
		/// <param name="source">The object to serialize.</param>
		/// <param name="writer">The XMLTextWriter used to write the object.</param>
		/// <exception cref="ArgumentNullException">source or writer is null.</exception>
		/// <exception cref="SerializationException">An error occurred during serialization of the object.</exception>
		public static void Serialize(IXmlTextSerializable source, XmlWriter writer)
		{
			// First do a basic parameter check.
			if (source == null)
			{
				throw new ArgumentNullException(SOURCE);
			}

			if (writer == null)
			{
				throw new ArgumentNullException(WRITER);
			}

			try
			{
				// The Assembly attribute written next holds only the simple assembly name, without
				// version, culture or key. Deserialize throws if it is absent.
				Type actualType = source.GetType();
				// The element name is the type's FullName, and Deserialize feeds the element name
				// straight back into ResolveType, so the two sides must stay in step.
				writer.WriteStartElement(actualType.FullName);

				// Write the assembly attribute.
				writer.WriteAttributeString(ASSEMBLY, actualType.Assembly.GetName().Name);

				// Write the serialized object.
				source.WriteXml(writer);

				writer.WriteEndElement();
			}
			catch (Exception ex)
			{
				// Every failure, including one thrown by the object's own WriteXml, surfaces as a
				// SerializationException.
				throw new SerializationException(SERIALIZE_ERROR, ex);
			}

		}

		/// <summary>
		/// Serializes an IXmlSerializable Object, using the encoding specified, to the specified stream.
		/// </summary>
		/// <param name="source">The object to serialize.</param>
		/// <param name="stream">The stream to write the object to.</param>
		/// <param name="encoding">The encoding to use when serializing the object.</param>
		/// <exception cref="ArgumentNullException">source or stream is null.</exception>
		/// <exception cref="SerializationException">An error occurred during serialization of the object.</exception>
		public static void Serialize(IXmlTextSerializable source, Stream stream, Encoding encoding)
		{
			long curPos;
			XmlTextWriter writer = null;

			// First do a basic parameter check.
			if (source == null)
			{
				throw new ArgumentNullException(SOURCE);
			}

			// The position is read before the try, so a non-seekable stream throws
			// NotSupportedException unwrapped.
			if (stream == null)
			{
				throw new ArgumentNullException(STREAM);
			}

			// Hang on to the original stream position.
			curPos = stream.Position;

			try
			{
				writer = new XmlTextWriter(stream, encoding);

				// Write the serialized object.
				writer.WriteStartDocument();
				Serialize(source, writer);
				writer.WriteEndDocument();

				// The writer is flushed but not closed, since closing it would also close the
				// caller's stream. Seeking back to the start position lets the caller read the XML
				// just written.
				writer.Flush();

				// Reset the stream to its original position.
				stream.Seek(curPos, SeekOrigin.Begin);
			}
			catch (SerializationException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new SerializationException(SERIALIZE_ERROR, ex);
			}
		}

		#endregion

		#region Deserializing.

        /// <summary>
        /// Deserializes the XmlText from the supplied stream into an
        /// object implementing the IXmlTextSerializable interface.
        /// </summary>
		/// <param name="stream">The stream to deserialize.</param>
		/// <returns>An object implementing the IXmlTextSerializable interface.</returns>
        /// <exception cref="ArgumentNullException">stream is null.</exception>
        /// <exception cref="SerializationException">An error occurs during deserialization.</exception>
		public static IXmlTextSerializable Deserialize(Stream stream)
		{
			// A null destination makes the type-resolving overload create a new instance of the
			// serialized type.
			return Deserialize((IXmlTextSerializable)null, stream);
		}

		/// <summary>
		/// Deserializes the XmlText from the supplied stream into the supplied implementation of IXmlTextSerializable.
		/// </summary>
		/// <param name="destination">The destination object to be filled.</param>
		/// <param name="stream">The stream to deserialize.</param>
		/// <returns>An object implementing the IXmlTextSerializable interface.</returns>
		/// <exception cref="ArgumentNullException">stream is null.</exception>
		/// <exception cref="SerializationException">An error occurs during deserialization.</exception>
		public static IXmlTextSerializable Deserialize(IXmlTextSerializable destination, Stream stream)
		{
			Int64 curPos = 0;
			XmlTextReader reader = null;

			if (stream == null)
			{
				throw new ArgumentNullException(STREAM);
			}

			// Hang on to the original stream position.
			curPos = stream.Position;

			// The reader may buffer ahead of what it consumes, so the position afterwards is
			// arbitrary. The finally block restores the starting position on success and failure
			// alike.
			try
			{
				reader = new XmlTextReader(stream);
				// With no resolver, external DTDs and entities referenced by the input are not
				// fetched. Every reader created in this class is set up the same way.
				reader.XmlResolver = null;
				return Deserialize(destination, reader);
			}
			catch (SerializationException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new SerializationException(DESERIALIZE_ERROR, ex);
			}
			finally
			{
				// Reset the stream to its original position.
				stream.Seek(curPos, SeekOrigin.Begin);
			}

		}

        /// <summary>
        /// Deserializes the XmlText from the supplied XmlReader into an
        /// object implementing the IXmlTextSerializable interface.
        /// </summary>
        /// <param name="reader">The XmlReader to deserialize.</param>
		/// <returns>An object implementing the IXmlTextSerializable interface.</returns>
        /// <exception cref="ArgumentNullException">reader is null.</exception>
        /// <exception cref="SerializationException">An error occurs during deserialization.</exception>
		public static IXmlTextSerializable Deserialize(XmlReader reader)
		{
			return Deserialize((IXmlTextSerializable)null, reader);
		}

		/// <summary>
		/// Deserializes the XmlText from the supplied XmlReader into the supplied implementation of IXmlTextSerializable.
		/// </summary>
		/// <param name="destination">The destination object to be filled.</param>
		/// <param name="reader">The XmlReader to deserialize.</param>
		/// <returns>An object implementing the IXmlTextSerializable interface.</returns>
		/// <exception cref="ArgumentNullException">reader is null.</exception>
		/// <exception cref="SerializationException">An error occurs during deserialization, or destination is not of the expected type.</exception>
		public static IXmlTextSerializable Deserialize(IXmlTextSerializable destination, XmlReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException(READER);
			}

			// Skips the XML declaration, comments and whitespace up to the first element. A reader
			// already on an element is not advanced, so a caller may hand over a reader positioned
			// mid-document.
			while ((reader.NodeType != XmlNodeType.Element) && !reader.EOF)
			{
				reader.Read();
			}

			if (reader.EOF)
			{
				throw new SerializationException(DESERIALIZE_ERROR);
			}

			// The element name is captured before MoveToAttribute, because afterwards reader.Name
			// returns the attribute's name instead.
			String assemblyName = null, typeName = reader.Name;

			if (!reader.MoveToAttribute(ASSEMBLY))
			{
				throw new SerializationException(DESERIALIZE_ERROR);
			}

			assemblyName = reader.Value;

			Type destinationType;

			try
			{
				destinationType = ResolveType(assemblyName, typeName);

				// A null here comes from an entry registered through AddTypeResolution with a null
				// type. The interface check ensures no type named in the XML is instantiated
				// unless it implements IXmlTextSerializable.
				if (destinationType == null || !typeof(IXmlTextSerializable).IsAssignableFrom(destinationType))
				{
					throw new SerializationException(DESERIALIZE_ERROR);
				}

				// Returns from the Assembly attribute to the element itself, so ReadXml always
				// starts on the element that wrapped the object.
				reader.MoveToElement();

				if (destination == null)
				{
					// nonPublic is true so types with a private or protected parameterless
					// constructor still deserialize. A type without one fails here, and the error
					// is wrapped in a SerializationException.
					destination = (IXmlTextSerializable)Activator.CreateInstance(destinationType, true);
				}
				else if (destination.GetType() != destinationType)
				{
					throw new SerializationException(WRONG_TYPE_ERROR);
				}
			
				destination.ReadXml(reader);

				return destination;
			}
			catch (SerializationException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new SerializationException(DESERIALIZE_ERROR, ex);
			}

		}

		/// <summary>
        /// Deserializes the XmlText from the supplied XmlDocument into an
		/// object implementing the IXmlTextSerializable interface.
		/// </summary>
        /// <param name="document">The XmlDocument to deserialize.</param>
		/// <returns>An object implementing the IXmlTextSerializable interface.</returns>
		/// <exception cref="ArgumentNullException">document is null.</exception>
		/// <exception cref="SerializationException">An error occurs during deserialization.</exception>
		public static IXmlTextSerializable Deserialize(XmlDocument document)
		{
			return Deserialize((IXmlTextSerializable)null, document);
		}

		/// <summary>
		/// Deserializes the XmlText from the supplied XmlDocument into the supplied
		/// implementation of IXmlTextSerializable.
		/// </summary>
		/// <param name="destination">The destination object to be filled.</param>
		/// <param name="document">The XmlDocument to deserialize.</param>
		/// <returns>An object implementing the IXmlTextSerializable interface.</returns>
		/// <exception cref="ArgumentNullException">document is null.</exception>
		/// <exception cref="SerializationException">An error occurs during deserialization.</exception>
		public static IXmlTextSerializable Deserialize(IXmlTextSerializable destination, XmlDocument document)
		{
			MemoryStream stream = null;
			XmlTextReader reader = null;
			XmlTextWriter writer = null;

			if (document == null)
			{
				throw new ArgumentNullException(DOCUMENT);
			}

			try
			{
				stream = new MemoryStream();
				writer = new XmlTextWriter(stream, Encoding.UTF8);

				document.WriteTo(writer);
				writer.Flush();
				// The document is written to memory and re-parsed so that it follows the same
				// reader path as streams and files. The rewind is needed or the reader would start
				// at the end.
				stream.Seek(0, SeekOrigin.Begin);

				reader = new XmlTextReader(stream);
				reader.XmlResolver = null;

				return Deserialize(destination, reader);
			}
			catch (SerializationException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new SerializationException(DESERIALIZE_ERROR, ex);
			}
			finally
			{
				// Close any out standing datastreams.
				if (reader != null) reader.Close();
				// Closed in reverse order of creation: reader, writer, then the stream they share.
				if (writer != null) writer.Close();
				if (stream != null) stream.Close();
			}
		}

        /// <summary>
        /// Deserializes the XmlText from the supplied file into an
        /// object implementing the IXmlTextSerializable interface.
        /// </summary>
        /// <param name="filename">The file to deserialize.</param>
        /// <returns>An object implementing the IXmlTextSerializable interface.</returns>
        /// <exception cref="ArgumentNullException">filename is null.</exception>
		/// <exception cref="ArgumentException">filename is an empty string.</exception>
        /// <exception cref="SerializationException">An error occurs during deserialization.</exception>
		public static IXmlTextSerializable Deserialize(string filename)
		{
			return Deserialize((IXmlTextSerializable)null, filename);
		}

		/// <summary>
		/// Deserializes the XmlText from the supplied file into the supplied implementation of IXmlTextSerializable.
		/// </summary>
		/// <param name="destination">The destination object to be filled.</param>
		/// <param name="filename">The file to deserialize.</param>
		/// <returns>An object implementing the IXmlTextSerializable interface.</returns>
		/// <exception cref="ArgumentNullException">filename is null.</exception>
		/// <exception cref="ArgumentException">filename is an empty string.</exception>
		/// <exception cref="SerializationException">An error occurs during deserialization.</exception>
		public static IXmlTextSerializable Deserialize(IXmlTextSerializable destination, string filename)
		{
			XmlTextReader reader = null;

			if (filename == null)
			{
				throw new ArgumentNullException(FILENAME);
			}

			if (filename == String.Empty)
			{
				throw new ArgumentException(FILENAME);
			}

			try
			{
				reader = new XmlTextReader(filename);
				reader.XmlResolver = null;
				return Deserialize(destination, reader);
			}
			catch (SerializationException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new SerializationException(DESERIALIZE_ERROR, ex);
			}
			finally
			{
				if (reader != null) reader.Close();
			}
		}

		#endregion

		#region ResolveType

		/// <summary>
		/// Uses sundry assembly and namespace search steps to resolve the
		/// name to a fully functional type within a given serialized assembly.
		/// </summary>
		/// <param name="assemblyName">The name of the assembly that the type
		/// would sit in prior to serialization.</param>
		/// <param name="typeName">The type name we are attempting to resolve.</param>
		/// <returns>A Type pointing to the requested type.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static Type ResolveType(string assemblyName, string typeName)
		{
			lock (_resolutions)
			{
				// The cache key is the plain concatenation with no separator. For example, "Zen"
				// and "X.Y" give the key "ZenX.Y". AddTypeResolution must build keys the same way.
				if (_resolutions.ContainsKey(assemblyName + typeName))
				{
					return _resolutions[assemblyName + typeName];
				}
			}

			// The lock is not held during resolution, so two threads may resolve the same name at
			// once. AddTypeResolution overwrites, so the last result wins. Failures throw before
			// reaching the cache, so they are retried on every call.
			Type resolvedType = ResolveTypeViaAssemblySearch(assemblyName, typeName);
			AddTypeResolution(assemblyName, typeName, resolvedType);

			return resolvedType;
		}

		/// <summary>
		/// Provides a means of resolving an assembly regardless of location or
		/// version.
		/// </summary>
		/// <param name="assemblyName">The strong or weak name for the assembly.</param>
		/// <param name="typeName">The fully qualified type name for which to search.</param>
		/// <returns>The resolved type.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private static Type ResolveTypeViaAssemblySearch(string assemblyName, string typeName)
		{
			try
			{
				// The fallback search below runs only when the assembly file is not found. If the
				// assembly loads but lacks the type, control falls through to the throw. Other
				// load errors propagate to the caller.
				System.Reflection.Assembly testFind = System.Reflection.Assembly.Load(assemblyName);
				Type resolvedType = testFind.GetType(typeName);
				if (resolvedType != null) return resolvedType;
			}
			catch (System.IO.FileNotFoundException)
			{
				// First attempt to resolve by looking at all the currently loaded assemblies.
				foreach (System.Reflection.Assembly loadedAssembly in System.AppDomain.CurrentDomain.GetAssemblies())
				{
					// The false argument makes GetType return null instead of throwing, so every
					// loaded assembly gets checked.
					Type resolvedType = loadedAssembly.GetType(typeName, false);

					if (resolvedType != null)
					{
						return resolvedType;
					}
				}

				// Resolution by simple name failed.  This implies that the type is not
				// currently loaded into memory.  We'll have to use some code to load all of the
				// relevant assemblies and search for the types in them by full type name.

				string applicationFolder = System.IO.Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location).FullName;

				// Only files matching Zenrovio.*.dll beside this assembly are searched. Any error
				// loading one file is swallowed so the search continues with the rest.
				if (System.IO.Directory.Exists(applicationFolder))
				{
					foreach (string filename in System.IO.Directory.GetFiles(applicationFolder, "Zenrovio.*.dll"))
					{
						try
						{
							System.Reflection.Assembly testFind = System.Reflection.Assembly.LoadFile(filename);
							Type resolvedType = testFind.GetType(typeName, false);
							if (resolvedType != null) return resolvedType;
						}
						catch { }
					}
				}
			}

			// Reached whenever no step found the type. ResolveType therefore never returns null
			// from a search.
			throw new SerializationException(string.Format(CultureInfo.InvariantCulture, "Unable to load type {0} from assembly {1}", typeName, assemblyName));
		}

		/// <summary>
		/// Adds a Type resolution to the XMLTextSerializer resolutions table.
		/// </summary>
		/// <param name="assemblyName">The assembly name for the assembly that the type resides in.</param>
		/// <param name="typeName">The type name for the type to be resolved to.</param>
		/// <param name="type">The type to resolve to.</param>
		public static void AddTypeResolution(string assemblyName, string typeName, Type type)
		{
			lock (_resolutions)
			{
				if (_resolutions.ContainsKey(assemblyName + typeName))
				{
					_resolutions[assemblyName + typeName] = type;
				}
				else
				{
					_resolutions.Add(assemblyName + typeName, type);
				}
			}
		}

		#endregion
	}
}
