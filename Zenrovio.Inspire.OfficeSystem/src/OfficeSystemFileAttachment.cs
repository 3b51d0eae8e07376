/*
 * Stores a file attached to an electronic order as a copy on disk, in a shared application-data
 * folder, under a new GUID name with a .dat extension. The constructors take raw bytes, a source
 * file path or a three-shape object. Each writes the bytes immediately and records the
 * description, type and, for three-shape data, its side. XML serialization stores only the name,
 * description, folder, type and side, so the stored file must still exist when an order is read
 * back. Equality is by full file path, and static helpers locate the folder and delete files past
 * a given age.
 */
using System;
using System.Text;
using System.Xml;
using Zenrovio.Framework.Xml;
using System.IO;
using System.Globalization;
using System.Runtime.Serialization;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.OfficeSystem
{
	public class OfficeSystemFileAttachment : IXmlTextSerializable
	{

		#region Declarations

		private const string ASSEMBLY = "Assembly";
		private const string VALUE = "value";
		private const string FILE_NAME = "FileName";
		private const string DESCRIPTION = "Description";
		private const string PATH = "Path";
		private const string TYPE = "Type";
		private const string THREE_SHAPE_SIDE = "ThreeShapeSide";
		private const string XML_ERROR = "The object cannot be deserialized from the XML provided.";

		private string _fileName;
		private string _description;
		private string _path;
		private AttachmentType _type;
		/// <summary>
		/// Unknown means no side is recorded, and WriteXml omits the element in that case.
		/// </summary>
		private OfficeSystemSide _threeShapeSide = OfficeSystemSide.Unknown;

		#endregion
		
		#region Construction

		/// <summary>
		/// Writes no file, and the fields stay unset until ReadXml fills them.
		/// </summary>
		private OfficeSystemFileAttachment() { }

		public OfficeSystemFileAttachment(OfficeSystemThreeShape threeShape)
			: this(threeShape.FullDescription, threeShape.Data, AttachmentType.ThreeShape)
		{
			_threeShapeSide = threeShape.Side;
		}

		/// <summary>
		/// Reads the whole source file into memory and stores a copy. The description is the source
		/// name without its folder.
		/// </summary>
		public OfficeSystemFileAttachment(String fileName)
			: this(GetDefaultFileDescription(fileName), File.ReadAllBytes(fileName), AttachmentType.File) { }

		/// <summary>
		/// The stored name is always new, so two attachments made from the same data get different
		/// files and are not Equal. The stream is closed in finally even if the write fails.
		/// </summary>
		public OfficeSystemFileAttachment(String description, Byte[] data, AttachmentType type)
		{
			FileStream fileStream = null;

			_type = type;
			_description = description;
			_fileName = Guid.NewGuid().ToString() + ".dat";
			_path = AttachmentDirectory;

			try
			{
				fileStream = File.Create(FilePath);
				fileStream.Write(data, 0, data.Length);
				fileStream.Flush();
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Recomputed on every access as CommonApplicationData plus a fixed subfolder, which is
		/// created if it is missing so callers can write to it right away.
		/// </summary>
		public static String AttachmentDirectory
		{
			get
			{
				String directory;

				directory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				directory += "\\Zenrovio\\Inspire\\Attachments";
				
				if (!System.IO.Directory.Exists(directory))
				{
					System.IO.Directory.CreateDirectory(directory);
				}

				return directory;
			}
		}

		/// <summary>
		/// Gets the physical path to the stored attachment.
		/// </summary>
		public String Path
		{
			get { return _path; }
		}

		/// <summary>
		/// Gets the physical file name of the stored attachment.
		/// </summary>
		public String FileName
		{
			get { return _fileName; }
		}

		/// <summary>
		/// Gets the physical path and file name of the stored attachment.
		/// </summary>
		public String FilePath
		{
			// Joins folder and name with a backslash.
			get { return this.Path + "\\" + this.FileName; }
		}

		/// <summary>
		/// Gets the description of the attachment.
		/// </summary>
		public String Description
		{
			get { return _description; }
		}

		/// <summary>
		/// Gets the description of the attachment including the type.
		/// </summary>
		public String FullDescription
		{
			get 
			{
				// Picks a translated format string by type and inserts the description. Any type
				// other than File or ThreeShape uses the unknown-attachment text.
				switch (_type)
				{
					case AttachmentType.File:
						return String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Receipt_fileType), Description);
					case AttachmentType.ThreeShape:
						return String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Receipt_threeShape), Description);
					default:
						return String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.UnknownAttachment), Description);
				}	
			}
		}

		/// <summary>
		/// Checks the existance of the physical attachment.
		/// </summary>
		public Boolean Exists
		{
			get { return File.Exists(this.FilePath); }
		}

		/// <summary>
		/// Gets the attachment type used by this attachment.
		/// </summary>
		public AttachmentType AttachmentType
		{
			get { return _type; }
		}

		/// <summary>
		/// Gets the descriptive side of the Three Shape if the attachment type is
		/// set to ThreeShape.
		/// </summary>
		public OfficeSystemSide ThreeShapeSide
		{
			get { return _threeShapeSide; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Flags whether this attachment is attached to the order.
		/// </summary>
		/// <param name="order">Office System Electronic Order</param>
		/// <returns>True when attached, otherwise false.</returns>
		public Boolean IsAttached(IOfficeSystemElectronicOrder order)
		{
			return OfficeSystemLibrary.Instance.IsFileAttached((OfficeSystemElectronicOrder)order, this);
		}

		/// <summary>
		/// Creates a one-byte placeholder file when the attachment file is missing.
		/// </summary>
		/// <returns>True when the placeholder was created, otherwise false.</returns>
		public Boolean CreateDummy()
		{
			// Writes a single byte of value 255 only when no file exists at FilePath. It returns
			// false if the file is already there or if creation throws, and the exception is
			// swallowed.
			FileStream fileStream = null;

			if (this.Exists)
			{
				return false;
			}

			try
			{
				fileStream = File.Create(this.FilePath);
				fileStream.WriteByte(255);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
			}
		}

		/// <summary>
		/// Clears out old files older than n days
		/// </summary>
		/// <param name="daysOld">n Days</param>
		public static void CleanAttachmentDirectory(Int32 daysOld)
		{
			// Deletes each file in the attachment folder whose age since creation is at least
			// daysOld days. With 7, a file 7.5 days old is removed and one 6 days old is kept, and
			// 0 matches every file not dated in the future. A failed delete is logged and skipped,
			// while a failure listing the folder is logged and ends the run.
			try
			{
				String[] fileNames;

				fileNames = Directory.GetFiles(OfficeSystemFileAttachment.AttachmentDirectory);

				foreach(String fileName in fileNames)
				{
					DateTime creationDate;
					creationDate = File.GetCreationTime(fileName);

					if ((DateTime.Now - creationDate).TotalDays >= daysOld)
					{
						try
						{
							File.Delete(fileName);
						}
						catch (Exception ex)
						{
							BasicLogManager.GetLogger(typeof(OfficeSystemFileAttachment)).Warn(string.Format(CultureInfo.InvariantCulture, "Unable to delete file"), ex);
						}
					}
				}
			}
			catch (Exception ex)
			{
				BasicLogManager.GetLogger(typeof(OfficeSystemFileAttachment)).Warn(string.Format(CultureInfo.InvariantCulture, "Unable to delete directory"), ex);
			}
		}

		#endregion

		#region Overrides

		public override String ToString()
		{
			return FullDescription;
		}

		public override Int32 GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Two instances are equal when they refer to the same stored file. This is how the order's
		/// list Contains and Remove match a deserialized attachment against one it already holds.
		/// </summary>
		public override bool Equals(object obj)
		{
			OfficeSystemFileAttachment attachment;

			attachment = obj as OfficeSystemFileAttachment;

			if (attachment == null)
			{
				return false;
			}

			return attachment.FilePath == this.FilePath;
		}

		#endregion

		#region Static Functions

		/// <summary>
		/// Takes the text after the last backslash, so "docs\scan.pdf" gives "scan.pdf". A name
		/// with no backslash, or with one only at index 0, is returned whole.
		/// </summary>
		private static String GetDefaultFileDescription(String fileName)
		{
			Int32 index;

			index = fileName.LastIndexOf('\\');

			if (index > 0)
			{
				return fileName.Substring(index + 1);
			}

			return fileName;
		}

		#endregion

		#region IXmlTextSerializable Members

		/// <summary>
		/// Requires an Assembly attribute on the current element whose resolved type, together with
		/// the element name, is exactly this class, and throws SerializationException otherwise. It
		/// then reads nodes and passes each start element to ReadXmlElement until the matching end
		/// element, which it consumes so the reader ends up past this object.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			String topElement;

			topElement = reader.Name;

			if (reader.MoveToAttribute(ASSEMBLY))
			{
				String namespaceText = reader.Value;

				if (this.GetType() != XmlTextSerializer.ResolveType(namespaceText, topElement))
				{
					throw new SerializationException(XML_ERROR);
				}
			}
			else
			{
				throw new SerializationException(XML_ERROR);
			}

			while (!reader.EOF)
			{
				reader.Read();

				if (reader.Name == topElement && reader.NodeType == XmlNodeType.EndElement)
				{
					reader.Read();
					break;
				}

				if (reader.NodeType == XmlNodeType.Element)
				{
					this.ReadXmlElement(reader);
				}

			}
		}

		/// <summary>
		/// Writes each field as an element whose value attribute ReadXmlElement reads back. The
		/// enums are written by name to match Enum.Parse.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement(OfficeSystemFileAttachment.FILE_NAME);
			writer.WriteAttributeString(OfficeSystemFileAttachment.VALUE, _fileName);
			writer.WriteEndElement();

			writer.WriteStartElement(OfficeSystemFileAttachment.DESCRIPTION);
			writer.WriteAttributeString(OfficeSystemFileAttachment.VALUE, _description);
			writer.WriteEndElement();

			writer.WriteStartElement(OfficeSystemFileAttachment.PATH);
			writer.WriteAttributeString(OfficeSystemFileAttachment.VALUE, _path);
			writer.WriteEndElement();

			writer.WriteStartElement(OfficeSystemFileAttachment.TYPE);
			writer.WriteAttributeString(OfficeSystemFileAttachment.VALUE, _type.ToString());
			writer.WriteEndElement();

			if (_threeShapeSide != OfficeSystemSide.Unknown)
			{
				writer.WriteStartElement(OfficeSystemFileAttachment.THREE_SHAPE_SIDE);
				writer.WriteAttributeString(OfficeSystemFileAttachment.VALUE, _threeShapeSide.ToString());
				writer.WriteEndElement();
			}


		}

		/// <summary>
		/// Returns false for unrecognized elements, which ReadXml then ignores. Enum.Parse throws
		/// on a type or side name it does not know.
		/// </summary>
		public Boolean ReadXmlElement(XmlReader reader)
		{
			if (reader.Name == OfficeSystemFileAttachment.FILE_NAME)
			{
				reader.MoveToAttribute(OfficeSystemFileAttachment.VALUE);
				_fileName = reader.Value;
				return true;
			}

			if (reader.Name == OfficeSystemFileAttachment.DESCRIPTION)
			{
				reader.MoveToAttribute(OfficeSystemFileAttachment.VALUE);
				_description = reader.Value;
				return true;
			}

			if (reader.Name == OfficeSystemFileAttachment.PATH)
			{
				reader.MoveToAttribute(OfficeSystemFileAttachment.VALUE);
				_path = reader.Value;
				return true;
			}

			if (reader.Name == OfficeSystemFileAttachment.TYPE)
			{
				reader.MoveToAttribute(OfficeSystemFileAttachment.VALUE);
				_type = (AttachmentType)Enum.Parse(typeof(AttachmentType), reader.Value);
				return true;
			}

			if (reader.Name == OfficeSystemFileAttachment.THREE_SHAPE_SIDE)
			{
				reader.MoveToAttribute(OfficeSystemFileAttachment.VALUE);
				_threeShapeSide = (OfficeSystemSide)Enum.Parse(typeof(OfficeSystemSide), reader.Value);
				return true;
			}

			return false;
		}

		#endregion
	}
}
