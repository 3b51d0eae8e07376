/*
 * Wraps one stand-alone office-system action stored as an XML file on disk, exposing its dates,
 * type code, description, initials, manufacturer and public and private byte blobs through
 * IActionWrapper. ReadFromFile builds a wrapper from an existing file, and Load reads either the
 * StandaloneAction layout that Save writes or an older ActionInfo layout. For the older layout,
 * the Token, Info and Item children are repacked into BinaryData and handed to NoahSerializer.
 * CreateNew builds an unsaved wrapper for an item, and nothing reaches disk until Save runs. Save
 * also appends a human-readable decoding of the blobs, which Load ignores.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using Zenrovio.Framework.Xml;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

namespace Zenrovio.Inspire.OfficeSystem.Standalone
{
	internal class ActionWrapper : IActionWrapper, IDisposable
	{
		/// <summary>
		/// Full path of the backing file; Load, Save and Delete act on it, and OriginalAction and
		/// OriginalActionId both return it as the action's identity.
		/// </summary>
		private readonly String _Filename;
		/// <summary>
		/// Set by CreateNew or Load; Save reads the manufacturer name from it through the
		/// Manufacturer property.
		/// </summary>
		private Interfaces.IManufacturerInfo _ManufacturerInfo;

		internal static IActionWrapper ReadFromFile(String filename)
		{
			ActionWrapper result = new ActionWrapper(filename);
			// Load throws OfficeSystemException if the root is neither StandaloneAction nor
			// ActionInfo.
			result.Load();
			return result;
		}

		internal static IActionWrapper CreateNew(OfficeSystemItem item)
		{
			// Only a filename is obtained here; the file itself is written only when Save runs.
			String newFilename = SALibrary.Instance.GetFilenameForItem(item);
			ActionWrapper result = new ActionWrapper(newFilename);
			result.UserInitials = GetDefaultUserInitials();
			result._ManufacturerInfo = ManufacturerInfos.Instance.InspireManufacturerInfo;
			result.CreateDate = DateTime.Now;
			result.LastModifiedDate = result.CreateDate;

			// The same timestamps and initials are copied onto the item, so the item and the
			// wrapper agree before the first save.
			item.SetCreateDate(result.CreateDate);
			item.SetLastModifiedDate(result.LastModifiedDate);
			item.SetUserInitials(result.UserInitials);

			// The type code is chosen by the item's specific type name; any other type keeps the
			// enum's default value, which WriteDecodedPublicAndPrivateData decodes as serialized
			// BinaryData.
			if (item.SpecificType.ToString() == "RemoteProgUnit")
			{
				result.DataTypeCode = Noah3DataTypeCode.OtherInformation;
			}
			else if (item.SpecificType.ToString() == "RemoteHearingInstrument")
			{
				result.DataTypeCode = Noah3DataTypeCode.OtherInformation;
			}
			else if (item.SpecificType.ToString() == "RemoteHearingInstrumentPair")
			{
				result.DataTypeCode = Noah3DataTypeCode.Noah3Reserved;
			}

			return result;
		}

		/// <summary>
		/// Derives short initials from the logged-on user name, returning "SAOS" when no name is
		/// available.
		/// </summary>
		private static String GetDefaultUserInitials()
		{
			String username = null;

			try
			{
				if (string.IsNullOrEmpty(username))
				{
					username = Environment.UserName;
				}
			}
			catch { }

			if (string.IsNullOrEmpty(username))
			{
				return "SAOS";
			}

			//If the username is DOMAIN\username, strip the domain name off.
			int iSlash = username.IndexOf('\\');
			// iSlash > 0 requires text before the backslash, so "DOMAIN\jsmith" becomes "jsmith"
			// and continues below, while a stripped name of exactly eight characters such as
			// "abcdefgh" returns its last and then its first character, "ha".
			if (iSlash > 0)
			{
				username = username.Substring(iSlash + 1);
				if (username.Length == 8)
				{
					return new string(new[] { username[7], username[0] });
				}
			}


			//If the username is first name, last name
			if (username.Contains(' '))
			{
				// Takes the first character of each space-separated word, so "Ann Lee" gives "AL";
				// a name with no space falls through to the four-character cut, so "robert" gives
				// "robe".
				return new string(username.Split(' ').Select(s => s[0]).ToArray());
			}

			//Otherwise, return up to the first four letters.
			return username.Substring(0, Math.Min(username.Length, 4));
		}

		private ActionWrapper(String filename)
		{
			_Filename = filename;

			// Empty defaults mean Save writes the Description, UserInitials and both data elements
			// even if callers never set them.
			Description = String.Empty;
			PrivateData = new byte[0];
			PublicData = new byte[0];
			UserInitials = String.Empty;
		}

		internal void Save()
		{
			// Each save stamps LastModifiedDate with the current local time, so the written value
			// is the save time.
			LastModifiedDate = DateTime.Now;

			// XmlTextWriter creates the file at _Filename or overwrites an existing one.
			using (XmlTextWriter xml = new XmlTextWriter(_Filename, Encoding.UTF8))
			{
				xml.Formatting = System.Xml.Formatting.Indented;
				xml.WriteStartDocument();
				xml.WriteStartElement("StandaloneAction");

				// Dates and the format number use the invariant culture, so Load, which parses
				// with the same culture, reads them back on any machine; ActionGroup is always
				// written, as DateTime.MinValue when never set.
				WriteXmlValue(xml, "ActionGroup", ActionGroup.ToString(System.Globalization.CultureInfo.InvariantCulture));
				WriteXmlValue(xml, "CreateDate", CreateDate.ToString(System.Globalization.CultureInfo.InvariantCulture));
				// The type code is written as its enum name, which Load turns back into the value
				// with Enum.Parse.
				WriteXmlValue(xml, "DataTypeCode", this.DataTypeCode.ToString());
				WriteXmlValue(xml, "DataTypeFormat", this.DataTypeFormat.ToString(System.Globalization.CultureInfo.InvariantCulture));
				WriteXmlValue(xml, "Description", this.Description);
				WriteXmlValue(xml, "LastModifiedDate", this.LastModifiedDate.ToString(System.Globalization.CultureInfo.InvariantCulture));
				WriteXmlValue(xml, "UserInitials", this.UserInitials);
				WriteXmlValue(xml, "Manufacturer", this.Manufacturer);
				WriteByteArrayAsXmlValue(xml, "PublicData", this.PublicData);
				WriteByteArrayAsXmlValue(xml, "PrivateData", this.PrivateData);
				WriteDecodedPublicAndPrivateData(xml);

				xml.WriteEndElement();
				xml.WriteEndDocument();
			}
		}

		/// <summary>
		/// A null value produces no element at all, and Load then reads that field back as null.
		/// </summary>
		private static void WriteXmlValue(XmlTextWriter xml, String nodeName, String value)
		{
			if (value != null)
			{
				xml.WriteStartElement(nodeName);
				xml.WriteValue(value);
				xml.WriteEndElement();
			}
		}

		private static void WriteByteArrayAsXmlValue(XmlTextWriter xml, String nodeName, Byte[] data)
		{
			if (data != null)
			{
				xml.WriteStartElement(nodeName);
				// The Size attribute records the byte count; Load decodes only the Base64 text.
				xml.WriteAttributeString("Size", data.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
				xml.WriteValue(Convert.ToBase64String(data));
				xml.WriteEndElement();
			}
		}

		private void Load()
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(_Filename);
			// Only direct children of the document are searched, so the root element's name
			// decides which layout is read.
			XmlNode root = FindChildNode(xmlDoc, "StandaloneAction");

			if (root != null) //modern SAOS file
			{
				CreateDate = DateTime.Parse(GetChildNodeValue(root, "CreateDate"), System.Globalization.CultureInfo.InvariantCulture);
				DataTypeCode = ParseEnum<Noah3DataTypeCode>(GetChildNodeValue(root, "DataTypeCode"));
				DataTypeFormat = short.Parse(GetChildNodeValue(root, "DataTypeFormat"), System.Globalization.CultureInfo.InvariantCulture);
				Description = GetChildNodeValue(root, "Description");
				LastModifiedDate = DateTime.Parse(GetChildNodeValue(root, "LastModifiedDate"), System.Globalization.CultureInfo.InvariantCulture);
				UserInitials = GetChildNodeValue(root, "UserInitials");
				// The manufacturer is stored by name and resolved back to an info object through
				// ManufacturerInfos.
				_ManufacturerInfo = ManufacturerInfos.Instance.GetByManufacturerName(GetChildNodeValue(root, "Manufacturer"));
				PublicData = Convert.FromBase64String(GetChildNodeValue(root, "PublicData"));
				PrivateData = Convert.FromBase64String(GetChildNodeValue(root, "PrivateData"));
				var actionGroupDate = GetChildNodeValue(root, "ActionGroup");
				// ActionGroup is optional, so a file without it, or with it empty, leaves the
				// property at DateTime.MinValue.
				if (!string.IsNullOrEmpty(actionGroupDate))
				{
					ActionGroup = DateTime.Parse(actionGroupDate, System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			else //legacy pseudo-format
			{
				//read from legacy format
				XmlNode actionInfoNode = FindChildNode(xmlDoc, "ActionInfo");

				if (actionInfoNode != null)
				{
					// The legacy layout carries no modification date, initials or manufacturer, so
					// these come from the file's last write time, the current user and the Inspire
					// manufacturer.
					LastModifiedDate = new FileInfo(_Filename).LastWriteTime;
					UserInitials = GetDefaultUserInitials();
					_ManufacturerInfo = ManufacturerInfos.Instance.InspireManufacturerInfo;

					XmlNode tokenNode = FindChildNode(actionInfoNode, "Token");
					// The Token and Info children each hold a serialized object whose element name
					// and Assembly attribute identify its type.
					OfficeSystemToken token = DeserializeObjectFromChildNode<OfficeSystemToken>(tokenNode);
					CreateDate = token.CreateDate;

					XmlNode infoNode = FindChildNode(actionInfoNode, "Info");
					OfficeSystemInfo info = DeserializeObjectFromChildNode<OfficeSystemInfo>(infoNode);
					Description = info.Description;

					BinaryData binaryData = new BinaryData();
					// Rebuilds BinaryData.Info as an ActionInfo document holding copies of the
					// Token and Info subtrees, with no byte-order mark in front of it.
					using (MemoryStream infoMemoryStream = new MemoryStream())
					{
						using (XmlTextWriter infoXmlTextWriter = new XmlTextWriter(infoMemoryStream, UTF8_WithoutByteOrderMark))
						{
							infoXmlTextWriter.WriteStartDocument();
							infoXmlTextWriter.WriteStartElement("ActionInfo");

							WriteNestedXml(infoXmlTextWriter, tokenNode.Name, tokenNode.InnerXml);
							WriteNestedXml(infoXmlTextWriter, infoNode.Name, infoNode.InnerXml);

							infoXmlTextWriter.WriteEndElement();
							infoXmlTextWriter.WriteEndDocument();
							infoXmlTextWriter.Flush();

							binaryData.Info = infoMemoryStream.ToArray();
						}
					}

					using (MemoryStream itemMemoryStream = new MemoryStream())
					{
						using (XmlTextWriter itemXmlTextWriter = new XmlTextWriter(itemMemoryStream, UTF8_WithoutByteOrderMark))
						{
							itemXmlTextWriter.WriteStartDocument();

							XmlNode itemNode = FindChildNode(actionInfoNode, "Item");
							// The Item element itself is not written; its inner XML becomes the
							// root of the new document.
							WriteNestedXml(itemXmlTextWriter, null/*no node name required here*/, itemNode.InnerXml);

							itemXmlTextWriter.WriteEndDocument();
							itemXmlTextWriter.Flush();

							// The serialized Item document is compressed under the node name
							// "Item", and the result is stored as BinaryData.Item.
							using (MemoryStream gzipMemoryStream = OfficeSystemLibrary.CompressStream(itemMemoryStream, itemNode.Name, true))
							{
								binaryData.Item = gzipMemoryStream.ToArray();
							}
						}
					}

					// The repacked info and binary data are passed to NoahSerializer to fill the
					// remaining action properties.
					NoahSerializer.PopulateActionProperties(this, info, binaryData, null);
				}
				else
				{
					// Reached when the root is neither StandaloneAction nor ActionInfo.
					throw new OfficeSystemException("Cannot read SAOS file: " + _Filename);
				}
			}
		}

		/// <summary>
		/// Picks the first child of parentXml whose declared type resolves to exactly T and
		/// deserializes it with XmlTextSerializer; children without an Assembly attribute never
		/// match.
		/// </summary>
		private static T DeserializeObjectFromChildNode<T>(XmlNode parentXml)
		{
			XmlNode nodeToDeserialize = parentXml.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => typeof(T).Equals(GetTypeOfSerializedObject(node)));
			return (T)XmlTextSerializer.Deserialize(new XmlNodeReader(nodeToDeserialize));
		}

		private static Type GetTypeOfSerializedObject(XmlNode node)
		{
			Type type = null;
			// A node without an Assembly attribute is treated as untyped, and null is returned.
			if (node.Attributes["Assembly"] != null)
			{
				type = XmlTextSerializer.ResolveType(node.Attributes["Assembly"].Value, node.Name);
			}
			return type;
		}

		private static T ParseEnum<T>(String value)
		{
			// Enum.Parse matches the name case-sensitively and throws on a null or unknown name.
			return (T)Enum.Parse(typeof(T), value);
		}

		private static System.Xml.XmlNode FindChildNode(System.Xml.XmlNode xml, String nodeName)
		{
			// Only immediate children are searched, and the first exact name match wins.
			return xml.ChildNodes.Cast<System.Xml.XmlNode>().FirstOrDefault(node => node.Name == nodeName);
		}

		private static String GetChildNodeValue(System.Xml.XmlNode xml, String nodeName)
		{
			XmlNode child = FindChildNode(xml, nodeName);
			if (child != null)
			{
				return child.InnerText;
			}
			return null;
		}

		public DateTime ActionGroup { get; set; }

		public DateTime CreateDate { get; set; }

		public Noah3DataTypeCode DataTypeCode { get; set; }

		public Int16 DataTypeFormat { get; set; }

		public String Description { get; set; }

		public DateTime LastModifiedDate { get; set; }

		public Byte[] PrivateData { get; set; }

		public Byte[] PublicData { get; set; }

		public String UserInitials { get; private set; }

		private String Manufacturer
		{
			get { return _ManufacturerInfo.ManufacturerName; }
		}

		public Interfaces.IManufacturerInfo GetManufacturerInfo()
		{
			return _ManufacturerInfo;
		}

		public Object OriginalAction
		{
			get { return _Filename; }
		}

		public Object OriginalActionId
		{
			get { return _Filename; }
		}

		public void Delete()
		{
			File.Delete(_Filename);
		}

		public void AddReferencedAction(IActionWrapper action)
		{

		}

		public void Dispose()
		{

		}

		/// <summary>
		/// Writes a read-only view of the saved blobs after the real data, and the switch on
		/// DataTypeCode chooses how each blob is decoded.
		/// </summary>
		private void WriteDecodedPublicAndPrivateData(XmlTextWriter xml)
		{
			xml.WriteComment("DecodedPublicAndPrivateData is not used by deserialization; it is only here so we can see what was actually saved in the session.");
			xml.WriteComment("If you want to modify the data and retrieve it, you need to make this a legacy-format SAOS.");
			xml.WriteComment("Move the PrivateData\\Item node below into the PrivateData\\Info\\ActionInfo node (so it's next to Token and Info).");
			xml.WriteComment("Then make the PrivateData\\Info\\ActionInfo node the root element of the XML document.");

			xml.WriteStartElement("DecodedPublicAndPrivateData");

			switch (DataTypeCode)
			{
				case Noah3DataTypeCode.HIFittingLeft:
				case Noah3DataTypeCode.HIFittingRight:
					{
						// For fitting codes the private payload sits inside the public blob and is
						// extracted before decoding.
						Byte[] privateData = InspireOfficeSystemRawDataProvider.BlobProvider.CrackOpenFittingBlobToGetPrivateData(PublicData);
						DecodeBinaryDataAndWriteAsNestedXml(xml, privateData);
						break;
					}

				case Noah3DataTypeCode.HISelectionLeft:
				case Noah3DataTypeCode.HISelectionRight:
					{
						// For selection codes, device identity comes from the public blob, and the
						// decodable payload is in PrivateData.
						InspireOfficeSystemRawDataProvider.DevicePublicData publicData = InspireOfficeSystemRawDataProvider.BlobProvider.GetPublicDataFromDeviceBlob(PublicData);
						xml.WriteStartElement("PublicData");
						WriteXmlValue(xml, "SerialNumber", publicData.SerialNumber);
						WriteXmlValue(xml, "TypeName", publicData.TypeName);
						xml.WriteEndElement();

						DecodeBinaryDataAndWriteAsNestedXml(xml, PrivateData);
						break;
					}

				// The enum's default value decodes PrivateData as serialized BinaryData.
				case default(Noah3DataTypeCode):
					{
						DecodeBinaryDataAndWriteAsNestedXml(xml, PrivateData);
						break;
					}

				case Noah3DataTypeCode.OtherHIInformation:
				case Noah3DataTypeCode.OtherInformation:
					{
						// For these codes the bytes are copied as nested XML without decoding.
						WriteNestedXml(xml, "PublicData", PublicData);
						WriteNestedXml(xml, "PrivateData", PrivateData);
						break;
					}

				// Reserved, Unknown and any unlisted code throw, and the exception propagates out
				// of Save.
				case Noah3DataTypeCode.Noah3Reserved:
					{
						throw new InvalidOperationException("Cannot decode public data for data type code: " + DataTypeCode);
					}

				case Noah3DataTypeCode.Unknown:
					{
						throw new InvalidOperationException("Cannot decode public data for data type code: " + DataTypeCode);
					}

				default:
					{
						throw new InvalidOperationException("Cannot decode public data for data type code: " + DataTypeCode);
					}
			}
			xml.WriteEndElement();
		}

		/// <summary>
		/// Deserializes a BinaryData graph and writes its Info bytes as nested XML. It then
		/// decompresses the Item bytes and writes them the same way, all under a PrivateData
		/// element.
		/// </summary>
		private static void DecodeBinaryDataAndWriteAsNestedXml(XmlTextWriter xml, Byte[] serializedBinaryData)
		{
			xml.WriteStartElement("PrivateData");
			using (MemoryStream memoryStream = new MemoryStream(serializedBinaryData))
			{
				BinaryFormatter formatter = new BinaryFormatter();
				// The binder allows only BinaryData; any other type name in the stream raises
				// SerializationException.
				formatter.Binder = new BinaryDataOnlyBinder();
				BinaryData binaryData = (BinaryData)formatter.Deserialize(memoryStream);

				WriteNestedXml(xml, "Info", binaryData.Info);

				using (MemoryStream itemMemoryStream = new MemoryStream(binaryData.Item))
				{
					using (MemoryStream expandedMemoryStream = OfficeSystemLibrary.ExpandStream(itemMemoryStream, "Item"))
					{
						WriteNestedXml(xml, "Item", expandedMemoryStream.ToArray());
					}
				}
			}
			xml.WriteEndElement();
		}

		private sealed class BinaryDataOnlyBinder : SerializationBinder
		{
			public override Type BindToType(String assemblyName, String typeName)
			{
				if (typeName == typeof(BinaryData).FullName)
				{
					return typeof(BinaryData);
				}

				throw new SerializationException("Unexpected type in serialized binary data: " + typeName);
			}
		}

		/// <summary>
		/// A UTF-8 encoding with no byte-order mark, so in-memory XML written with it starts
		/// directly with the declaration.
		/// </summary>
		private static Encoding UTF8_WithoutByteOrderMark = new UTF8Encoding(false);

		private static void WriteNestedXml(XmlTextWriter xml, String name, String nestedXmlString)
		{
			WriteNestedXml(xml, name, UTF8_WithoutByteOrderMark.GetBytes(nestedXmlString));
		}

		/// <summary>
		/// Copies the first element of an XML byte buffer into the writer, wrapped in an element
		/// called name; a null name writes the copied element directly.
		/// </summary>
		private static void WriteNestedXml(XmlTextWriter xml, String name, Byte[] nestedXmlData)
		{
			if (name != null)
			{
				xml.WriteStartElement(name);
			}

			using (MemoryStream itemMemoryStream = new MemoryStream(nestedXmlData))
			{
				using (XmlReader reader = XmlReader.Create(itemMemoryStream))
				{
					// Skips the declaration, whitespace and comments so that WriteNode starts at
					// the root element.
					while (reader.NodeType != XmlNodeType.Element)
					{
						reader.Read();
					}

					// WriteNode copies the whole element subtree, including default attributes.
					xml.WriteNode(reader, true);
				}
			}

			if (name != null)
			{
				xml.WriteEndElement();
			}
		}

		public void SetFastView(Byte[] fastViewData)
		{
			throw new NotSupportedException("SetFastView is not supported in the Standalone office system.");
		}
	}
}
