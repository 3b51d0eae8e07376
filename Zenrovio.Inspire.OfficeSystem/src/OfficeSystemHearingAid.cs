/*
 * Represents a hearing aid selection, built on the sided selection with fitting, that carries two
 * opaque serializable objects: an audiology selection and an option manager. Both start null in
 * Initialize. After the base XML, each is written as a SelectionObject or OptionManagerObject
 * child element, but only when non-null. ReadXmlElement restores whichever of these elements it
 * meets and hands any other name to the base reader. Create(info) reuses an item already
 * registered under the same token ID.
 */
using System;
using System.ComponentModel;
using System.Xml;

using Zenrovio.Framework.Xml;



namespace Zenrovio.Inspire.OfficeSystem
{
	public class OfficeSystemHearingAid : OfficeSystemSidedSelectionWithFitting, IOfficeSystemHearingAid
	{
		private const string SELECTION        = "SelectionObject";
		private const string OPTION_MANAGER   = "OptionManagerObject";
		private IXmlTextSerializable _selection;
		private IXmlTextSerializable _optionManager;

       	protected OfficeSystemHearingAid() : this(new OfficeSystemInfo(OfficeSystemType.HearingAid)) {}
		protected OfficeSystemHearingAid(OfficeSystemInfo info) : base(info) 
		{
			OfficeSystemRoot.Instance.RegisterItem(this);

			Initialize();
		}

		protected override void Initialize()
		{
			BeginEventTransaction();

			//set all variables to default values
			base.Initialize();
			
			// Selection Object
			_selection      = null;
			_optionManager  = null;

			EndEventTransaction(false);
		}


		#region Constructors

		public static OfficeSystemHearingAid Create()
		{		
			// Create New OfficeSystemHearingAid Object
			OfficeSystemHearingAid retValue = new OfficeSystemHearingAid();

			// Return New OfficeSystemHearingAid
			return(retValue); 
		}

		public static OfficeSystemHearingAid Create(OfficeSystemInfo info)
		{
			OfficeSystemRoot root                        = OfficeSystemRoot.Instance;
			// The cast throws InvalidCastException when the item registered under this token ID is
			// another type.
			OfficeSystemHearingAid existing  = (OfficeSystemHearingAid) root.FindExistingItem(info.Token.TokenID);
			OfficeSystemHearingAid retValue  = existing
										             ?? new OfficeSystemHearingAid(info);

			return(retValue);
		}
		#endregion

		
		#region IOfficeSystemHearingAid Members

		[Category("Data")]
		[ReadOnly(true)]
		[Description("An audiology selection object.")]
		public IXmlTextSerializable Selection
		{
			get { return(_selection); }
			// Unlike OptionManager, assigning Selection never marks the item dirty.
			set { _selection = value; }
		}

		[Category("Data")]
		[ReadOnly(true)]
		[Description("An audiology option manager object.")]
		public IXmlTextSerializable OptionManager
		{
			get { return(_optionManager); }
			set
			{
				// Compares before assigning, so setting the same option manager again leaves the
				// dirty state untouched.
				bool dirty = DirtyCheck(_optionManager, value);
				_optionManager = value;
				if(dirty)
					SetDirty(true);
			}
		}

		#endregion

		#region Xml

		public override void WriteXml(XmlWriter writer)
		{
			base.WriteXml(writer);

			if(_selection != null)
			{
				writer.WriteStartElement(SELECTION);
				XmlTextSerializer.Serialize(_selection, writer);
				writer.WriteEndElement();
			}

			if(_optionManager != null)
			{
				writer.WriteStartElement(OPTION_MANAGER);
				XmlTextSerializer.Serialize(_optionManager, writer);
				writer.WriteEndElement();
			}
		}

		public override bool ReadXmlElement(XmlReader reader)
		{
			if(reader.Name == SELECTION)
			{
				// Read steps past the wrapper element so deserialization begins at the object
				// nested inside it.
				reader.Read();
				_selection = XmlTextSerializer.Deserialize(reader);
				return(true);
			}

			if(reader.Name == OPTION_MANAGER)
			{
				reader.Read();
				_optionManager = XmlTextSerializer.Deserialize(reader);
				return(true);
			}

			return(base.ReadXmlElement(reader));
		}

		#endregion  
	}
}
