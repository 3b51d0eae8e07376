using System;
using System.Xml;
namespace Zenrovio.Framework {
	/// <summary>
	/// Useful extension methods for <see cref="XmlNode"/> objects.
	/// </summary>
	public static class XmlNodeExtensions {
		/// <summary>
		/// Converts the inner text of a child of the node.
		/// </summary>
		/// <typeparam name="T">The returned type.</typeparam>
		/// <param name="node">The <see cref="XmlNode"/> object.</param>
		/// <param name="xpath">The XPath expression to the child.</param>
		/// <param name="convert">The function to convert the string data type to another data type.</param>
		/// <returns>The converted text data.</returns>
		public static T ConvertChildText<T>( this XmlNode node, string xpath, Func<string, T> convert ) {
			// A missing child, or a child with empty text, yields default(T) without calling
			// convert.
			return node.ConvertChildText( xpath, convert, default( T ) );
		}
		/// <summary>
		/// Converts the inner text of a child of the node.
		/// </summary>
		/// <typeparam name="T">The returned type.</typeparam>
		/// <param name="node">The <see cref="XmlNode"/> object.</param>
		/// <param name="xpath">The XPath expression to the child.</param>
		/// <param name="convert">The function to convert the string data type to another data type.</param>
		/// <param name="defaultValue">The default value, if the node cannot be found.</param>
		/// <returns>The converted text data.</returns>
		public static T ConvertChildText<T>( this XmlNode node, string xpath, Func<string, T> convert, T defaultValue ) {
			// The XPath is evaluated relative to this node, and only the first match is used.
			XmlNode child = node.SelectSingleNode( xpath );
			// A child that exists but has empty text still returns defaultValue, and convert is
			// not called.
			if( child != null ) return child.ConvertInnerText( convert, defaultValue );
			return defaultValue;
		}
		/// <summary>
		/// Converts the inner text of a child of the node.
		/// </summary>
		/// <typeparam name="T">The returned <see langword="Enum"/> type.</typeparam>
		/// <param name="node">The <see cref="XmlNode"/> object.</param>
		/// <param name="xpath">The XPath expression to the child.</param>
		/// <returns>The converted text data.</returns>
		public static T ConvertChildTextToEnum<T>( this XmlNode node, string xpath ) {
			return node.ConvertChildTextToEnum<T>( xpath, default( T ) );
		}
		/// <summary>
		/// Converts the inner text of a child of the node.
		/// </summary>
		/// <typeparam name="T">The returned <see langword="Enum"/> type.</typeparam>
		/// <param name="node">The <see cref="XmlNode"/> object.</param>
		/// <param name="xpath">The XPath expression to the child.</param>
		/// <param name="defaultValue">The default value, if the node cannot be found.</param>
		/// <returns>The converted text data.</returns>
		public static T ConvertChildTextToEnum<T>( this XmlNode node, string xpath, T defaultValue ) {
			XmlNode child = node.SelectSingleNode( xpath );
			if( child != null ) return child.ConvertInnerTextToEnum<T>( defaultValue );
			return defaultValue;
		}
		/// <summary>
		/// Converts the inner text of the node.
		/// </summary>
		/// <typeparam name="T">The returned type.</typeparam>
		/// <param name="node">The <see cref="XmlNode"/> object.</param>
		/// <param name="convert">The function to convert the string data type to another data type.</param>
		/// <returns>The converted text data.</returns>
		public static T ConvertInnerText<T>( this XmlNode node, Func<string, T> convert ) {
			return node.ConvertInnerText( convert, default( T ) );
		}
		/// <summary>
		/// Converts the inner text of the node.
		/// </summary>
		/// <typeparam name="T">The returned type.</typeparam>
		/// <param name="node">The <see cref="XmlNode"/> object.</param>
		/// <param name="convert">The function to convert the string data type to another data type.</param>
		/// <param name="defaultValue">The default value, if the node is empty.</param>
		/// <returns>The converted text data.</returns>
		public static T ConvertInnerText<T>( this XmlNode node, Func<string, T> convert, T defaultValue ) {
			// InnerText joins all descendant text. Whitespace-only text is not empty, so for "<a>
			// </a>" convert receives " ". Exceptions from convert propagate.
			if( !String.IsNullOrEmpty( node.InnerText ) ) return convert( node.InnerText );
			return defaultValue;
		}
		/// <summary>
		/// Converts the inner text of the node.
		/// </summary>
		/// <typeparam name="T">The returned <see langword="Enum"/> type.</typeparam>
		/// <param name="node">The <see cref="XmlNode"/> object.</param>
		/// <returns>The converted text data.</returns>
		public static T ConvertInnerTextToEnum<T>( this XmlNode node ) {
			return node.ConvertInnerTextToEnum( default( T ) );
		}
		/// <summary>
		/// Converts the inner text of the node.
		/// </summary>
		/// <typeparam name="T">The returned <see langword="Enum"/> type.</typeparam>
		/// <param name="node">The <see cref="XmlNode"/> object.</param>
		/// <param name="defaultValue">The default value, if the node is empty.</param>
		/// <returns>The converted text data.</returns>
		public static T ConvertInnerTextToEnum<T>( this XmlNode node, T defaultValue ) {
			// Enum.Parse is case-sensitive and throws ArgumentException for unknown names or when
			// T is not an enum. It also accepts numeric strings and comma-separated flag names
			// such as "Read, Write".
			if( !String.IsNullOrEmpty( node.InnerText ) ) return (T)Enum.Parse( typeof( T ), node.InnerText );
			return defaultValue;
		}
	}
}
