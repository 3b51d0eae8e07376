/*
 * Loads a translator map XML document once, on first use of the class, and answers queries over
 * it. The queries return translator names per value type, or property dictionaries built from each
 * Translator element's Name, Description and typed Defaults/Input children. Default translators
 * sit under TranslatorType/Translator. Legacy translators nest inside a Translator's
 * LegacyTranslatorMap and take that parent's Name as their Implementation. A map file in the
 * user's personal folder takes priority over the embedded resource.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.IO;

namespace FWE.Translators
{
	public static class TranslatorMap
	{
		private static XmlElement LoadTranslatorMapDocument()
		{
			XmlDocument document = new XmlDocument();
			// A null resolver stops external entities and DTDs from being fetched during the load.
			document.XmlResolver = null;
			using (Stream stream = XML)
			{
				document.Load(stream);
			}
			return document.DocumentElement;
		}

		/// <summary>
		/// Each read opens a new stream that the caller must dispose; GetManifestResourceStream
		/// yields null when neither the file nor the resource exists.
		/// </summary>
		public static Stream XML
		{
			get
			{
				var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Kiwi", "TranslatorMap.xml");
				if (File.Exists(path))
				{
					return File.OpenRead(path);
				}
				return Assembly.GetExecutingAssembly().GetManifestResourceStream("FWE.Translators.TranslatorMap.xml");
			}
		}

		public static IList<string> GetTranslatorNames<T>() where T : struct
		{
			var names = new List<string>();
			// typeof(T).Name gives, for example, "Int32" for int, which must equal the map's Type
			// attribute.
			var path = String.Format("/TranslatorMap/TranslatorType[@Type='{0}']/Translator", typeof(T).Name);
			var nodes = s_TranslatorMap.SelectNodes(path).Cast<XmlElement>();
			foreach (var node in nodes)
			{
				// A Translator element without a Name attribute makes this throw
				// NullReferenceException.
				names.Add(node.Attributes["Name"].Value);
			}

			return names;
		}

		public static IList<string> GetLegacyTranslatorNames<T>() where T : struct
		{
			var names = new List<string>();
			var path = String.Format("/TranslatorMap/TranslatorType[@Type='{0}']/Translator/LegacyTranslatorMap/Translator", typeof(T).Name);
			var nodes = s_TranslatorMap.SelectNodes(path).Cast<XmlElement>();
			foreach (var node in nodes)
			{
				names.Add(node.Attributes["Name"].Value);
			}

			return names;
		}

		public static IDictionary<string, object> GetDefaultTranslatorProperties<T>(string name) where T : struct
		{
			// Go search the document for the correct translator.
			var path = String.Format("/TranslatorMap/TranslatorType[@Type='{0}']/Translator[@Name]", typeof(T).Name);
			// Only elements carrying a Name are selected, and the first one whose Name matches
			// wins, so later duplicates are ignored.
			var translatorNode = s_TranslatorMap.SelectNodes(path).Cast<XmlElement>().FirstOrDefault(node => node.GetAttribute("Name") == name);

			if (translatorNode == null)
			{
				throw new ArgumentException(String.Format("Error! The translator {0} of type {1} does not exist!", name, typeof(T).Name)); 
			}

			return BuildDictionary(translatorNode); ;
		}

		public static IList<IDictionary<string, object>> GetAllDefaultTranslatorProperties()
		{
			var dictionaries = new List<IDictionary<string, object>>();

			// Go search the document for the correct translator.
			var path = "/TranslatorMap/TranslatorType/Translator";
			var nodes = s_TranslatorMap.SelectNodes(path).Cast<XmlElement>();
			foreach (var node in nodes)
			{
				IDictionary<string, object> properties = BuildDictionary(node);
				// The value type comes from the enclosing TranslatorType, and CreateTranslators
				// uses it to pick the generic argument.
				properties.Add("TranslatorType", node.SelectSingleNode("ancestor::TranslatorType/attribute::Type").Value);
				dictionaries.Add(properties);
			}

			return dictionaries;
		}

		public static IDictionary<string, object> GetLegacyTranslatorProperties<T>(string name) where T : struct
		{
			var path = String.Format("/TranslatorMap/TranslatorType[@Type='{0}']/Translator/LegacyTranslatorMap/Translator[@Name]", typeof(T).Name);
			var translatorNode = s_TranslatorMap.SelectNodes(path).Cast<XmlElement>().FirstOrDefault(node => node.GetAttribute("Name") == name);
			
			if (translatorNode == null)
			{
				throw new ArgumentException(String.Format("Error! The legacy translator {0} of type {1} does not exist!", name, typeof(T).Name));
			}

			IDictionary<string, object> properties = BuildDictionary(translatorNode);
			
			// Add the implementation name, it needs to be added independently because it is defined in the Translator level (hence Translator.Name).
			properties.Add("Implementation", translatorNode.SelectSingleNode("ancestor::Translator/attribute::Name").Value);
		
			return properties;
		}

		public static IList<IDictionary<string, object>> GetAllLegacyTranslatorProperties()
		{
			var dictionaries = new List<IDictionary<string, object>>();

			// Go search the document for the correct translator.
			var path = "//LegacyTranslatorMap/Translator";
			// The "//" path finds legacy entries anywhere in the document, whatever their
			// TranslatorType.
			var nodes = s_TranslatorMap.SelectNodes(path).Cast<XmlElement>();
			foreach (var node in nodes)
			{
				IDictionary<string, object> properties = BuildDictionary(node);
				// The enclosing default translator's Name becomes Implementation, so the factory
				// builds the parent's class under the legacy name.
				properties.Add("Implementation", node.SelectSingleNode("ancestor::Translator/attribute::Name").Value);
				properties.Add("TranslatorType", node.SelectSingleNode("ancestor::TranslatorType/attribute::Type").Value);
				dictionaries.Add(properties);
			}

			return dictionaries;
		}

		private static IDictionary<string, object> BuildDictionary(XmlElement translatorNode)
		{
			var properties = new Dictionary<string, object>();
			properties.Add("Name", translatorNode.Attributes["Name"].Value);
			// Description is required here; a missing attribute throws NullReferenceException.
			properties.Add("Description", translatorNode.Attributes["Description"].Value);
			// Each Input's Type chooses the parser, and invariant culture makes "0.5" parse the
			// same under any locale. An unlisted Type is skipped without error, and an input named
			// like an existing key, such as Name, makes Add throw.
			foreach (var defaultNode in translatorNode.SelectNodes("Defaults/Input").Cast<XmlElement>())
			{
				string name = defaultNode.Attributes["Name"].Value;
				switch (defaultNode.Attributes["Type"].Value)
				{
					case "Boolean":
						properties.Add(name, Convert.ToBoolean(defaultNode.InnerText, CultureInfo.InvariantCulture));
						break;
					case "Byte":
						properties.Add(name, Convert.ToByte(defaultNode.InnerText, CultureInfo.InvariantCulture));
						break;
					case "Double":
						properties.Add(name, Convert.ToDouble(defaultNode.InnerText, CultureInfo.InvariantCulture));
						break;
					case "Int16":
						properties.Add(name, Convert.ToInt16(defaultNode.InnerText, CultureInfo.InvariantCulture));
						break;
					case "UInt16":
						properties.Add(name, Convert.ToUInt16(defaultNode.InnerText, CultureInfo.InvariantCulture));
						break;
					case "Int32":
						properties.Add(name, Convert.ToInt32(defaultNode.InnerText, CultureInfo.InvariantCulture));
						break;
					case "UInt32":
						properties.Add(name, Convert.ToUInt32(defaultNode.InnerText, CultureInfo.InvariantCulture));
						break;
				}
			}

			return properties;
		}

		/// <summary>
		/// Initialised when the type loads; if loading fails, every later use of the class throws
		/// TypeInitializationException.
		/// </summary>
		private static XmlElement s_TranslatorMap = LoadTranslatorMapDocument();
	}
}
