using System;
using System.ComponentModel;
using System.Text;
using System.Xml;

using Zenrovio.Framework.Xml;



namespace Zenrovio.Inspire.OfficeSystem
{
	/// <summary>
	/// Fitting attached to a sided selection with fitting. Its sibling is the opposite-side fitting
	/// of the same specific type, and the pair is kept linked both ways.
	/// </summary>
	public class OfficeSystemFitting : OfficeSystemItem, IOfficeSystemFitting
	{
		private const string VALUE           = "value";
        private const string FITTING_OBJ     = "FittingObject";
        private const string SAME_SIDE_ERROR = "The sibling specified cannot have the same side defined as this sided selection.";
		private const string SIBLING_WRONG_TYPE = "The sibling specified must be of the same type as this sided selection.";
		private const string WRONG_SIDE_ERROR = "The selection specified must be the same side as the fitting.";

		private IXmlTextSerializable _fittingObject;

       	protected OfficeSystemFitting() : this(new OfficeSystemInfo(OfficeSystemType.Fitting)) {}
		protected OfficeSystemFitting(OfficeSystemInfo info) : base(info)
		{
			OfficeSystemRoot.Instance.RegisterItem(this);

			Initialize();

			//if item is deleted, update Parent items so sub-items can be removed, leaving a null parent
			if(Parent != null && ((IOfficeSystemItem) Parent).IsDeleted)
			{
				Delete();
				SetDirty(false);
				((OfficeSystemSidedSelectionWithFitting) Parent).Fitting = this;
				((OfficeSystemSidedSelectionWithFitting) Parent).SetDirty(false);
			}
		}

		protected override void Initialize()
		{
			BeginEventTransaction();

			base.Initialize();

			EndEventTransaction(false);
		}


		#region Constructors

		public static OfficeSystemFitting Create()
		{		
			// Create New OfficeSystemFitting Object
			OfficeSystemFitting retValue = new OfficeSystemFitting();

			// Return New OfficeSystemFitting
			return(retValue); 
		}

		public static OfficeSystemFitting Create(OfficeSystemInfo info)
		{
			OfficeSystemRoot root                        = OfficeSystemRoot.Instance;
			OfficeSystemFitting existing  = (OfficeSystemFitting) root.FindExistingItem(info.Token.TokenID);
			OfficeSystemFitting retValue  = existing
										             ?? new OfficeSystemFitting(info);

			return(retValue);
		}
		#endregion

		
		#region IOfficeSystemFitting Members
		
		[Category("Data")]
		[ReadOnly(true)]
		[Description("The name of the product this fitting is for.")]
		public string ProductName
		{
			get { return(Info.ProductName); }
			set
			{
				bool dirty = OfficeSystemItem.DirtyCheck(Info.ProductName, value);
				Info.ProductName = value;

				//mark this item as dirty if the value was changed
				if(dirty)
					SetDirty(true);
			}
		}

		[Category("Data")]
		[ReadOnly(true)]
		[Description("The product family of the product this fitting is for.")]
		public int ProductFamily
		{
			get { return(Info.ProductFamily); }
			set
			{
				bool dirty = OfficeSystemItem.DirtyCheck(Info.ProductFamily, value);
				Info.ProductFamily = value;

				//mark this item as dirty if the value was changed
				if(dirty)
					SetDirty(true);
			}
		}

		public override IOfficeSystemBaseItem Parent
		{
			get { return(base.Parent); }
			set
			{
				// Both casts throw unless the parent is an OfficeSystemSidedSelectionWithFitting
				// or null.
				OfficeSystemSidedSelectionWithFitting old = (OfficeSystemSidedSelectionWithFitting) Parent;
				OfficeSystemSidedSelectionWithFitting newVal = (OfficeSystemSidedSelectionWithFitting) value;
				
				//check if values changed
                bool dirty = OfficeSystemItem.DirtyCheck(old, newVal);

                //if values haven't changed, return
                if(!dirty)
					return;

				//set base value
				base.Parent = newVal;

				//do sibling side checking only if its a single item
				if(newVal != null)
				{
					//update sibling if it has one (makes sure fitting removed when parent removed
					IOfficeSystemHearingAid sibling = newVal.Sibling as IOfficeSystemHearingAid;
					// Pairs this fitting with the fitting of the new parent's sibling. An Unknown
					// side is then taken from the parent.
					if(sibling != null && sibling.Fitting != null)
						Sibling = sibling.Fitting;

					//sync side
					if(Side == OfficeSystemSide.Unknown)
						Side = newVal.Side;
				}
				else
				{
                    // Detaching from a parent also drops the sibling link, and the sibling setter
                    // clears the back link.
                    Sibling = null;
				}

				//update the values
                if(old != null)
				{
					IOfficeSystemHearingAid sibling  = old.Sibling as IOfficeSystemHearingAid;

					// Clears the fitting on the old parent's sibling only when it still points to
					// this fitting.
					if(sibling != null && sibling.Fitting == this)
						sibling.Fitting = null;
					// Drops the link to the old pair when the new parent's sibling did not re-pair it.
					else if(sibling != null && sibling.Fitting != null && sibling.Fitting == Sibling && (newVal == null || newVal.Sibling != old.Sibling))
						Sibling = null;
				}

				//mark as dirty
				SetDirty(true);
			}
		}

		[Category("Relationships")]
		[ReadOnly(true)]
		[Description("The selection object which this fitting is for. Will be the same value as the Parent property.")]
		public virtual IOfficeSystemSelectionWithFitting ReferencedSelection
		{
			get         { return((IOfficeSystemSelectionWithFitting) Parent); }
			set         { Parent = value; }
		}
		
    	[Category("Data")]
		[ReadOnly(true)]
		[Description("The Side the fitting represents.")]
		public virtual OfficeSystemSide Side
		{
			get { return(Info.Side); }
			set
			{
				bool dirty = OfficeSystemItem.DirtyCheck(Info.Side, value);
				Info.Side = value;

				//mark as dirty
				if(dirty)
					SetDirty(true);
			}
		}

		[Category("Relationships")]
		[ReadOnly(true)]
		[Description("The fitting representing the opposite side of this one in a binaural fitting solution.")]
		public virtual IOfficeSystemFitting Sibling
		{
			get { return((IOfficeSystemFitting) Info.Sibling); }
			set
			{
				OfficeSystemFitting old = (OfficeSystemFitting) Info.Sibling;
  
				//check if values changed
                bool dirty = OfficeSystemItem.DirtyCheck(Info.Sibling, value);
            
                //if values haven't changed, return
                if(!dirty)
					return;

				//check validity
				if(value == null)
				{
					Info.Sibling = null;
				}
				else
				{
					//make sure sibling is of same exact type
					if(SpecificType != value.SpecificType)
						throw new ArgumentException(SIBLING_WRONG_TYPE, VALUE);

					//ensure not same side
					if(Side == value.Side)
						throw new ArgumentException(SAME_SIDE_ERROR, VALUE);

					Info.Sibling = (OfficeSystemFitting) value;

					//make sure other item is associated
					if(((OfficeSystemFitting) Info.Sibling).Sibling != this)
						((OfficeSystemFitting) Info.Sibling).Sibling = this;
				}

				//update the values
                if(old != null && old.Sibling == this)
					old.Sibling = null;

				//mark as dirty
				SetDirty(true);
			}
		}

		[Browsable(false)]
		protected virtual OfficeSystemFitting InnerSibling
		{
			get { return((OfficeSystemFitting) Info.Sibling); }
		}

		[Category("Data")]
		[ReadOnly(true)]
		[Description("An audiology fitting object.")]
		public IXmlTextSerializable Fitting
		{
			get
			{
				// A deleted fitting reports no fitting object, but the stored object is kept.
				if(IsDeleted)
					return(null);

				return(_fittingObject);
			}
			set { _fittingObject = value; }
		}

		public byte[] FastViewData { get; set; }

		#region Description Property

		public override string Description
		{
			get
			{
				// Example: product "X", side left gives "X Fitting " followed by the side
				// description.
				StringBuilder retValue  = new StringBuilder(ProductName);

				// Append Space & Fitting String & Space to the result
				retValue.Append(" ");
				retValue.Append(OfficeSystemTypeDescription.Fitting);
				retValue.Append(" ");

				// Append Fitting Side to the Result
				retValue.Append(OfficeSystemSideDescription.GetSelectionSideDescription(this));

				//Return the result
				return retValue.ToString();
			}
		}

		#endregion

		#endregion

		#region IOfficeSystemVersion2 (Base) Members

		public override void PreSave()
		{
			//update sibling just before saving
			if(Sibling != null)
				Sibling.Sibling = this;

			base.PreSave();
		}


		#endregion

		#region Xml

		public override void WriteXml(XmlWriter writer)
		{
			base.WriteXml(writer);

			// The element is omitted when there is no object. On reading, a missing element leaves
			// the field as it was.
			if(_fittingObject != null)
			{
				writer.WriteStartElement(FITTING_OBJ);
				XmlTextSerializer.Serialize(_fittingObject, writer);
				writer.WriteEndElement();
			}
		}

		public override bool ReadXmlElement(XmlReader reader)
		{
			if(reader.Name == FITTING_OBJ)
			{
				reader.Read();
				_fittingObject = XmlTextSerializer.Deserialize(reader);
				// True tells the caller this element has been consumed, so it is not passed to the
				// base reader.
				return(true);
			}

			return(base.ReadXmlElement(reader));
		}

		#endregion  
	}
}
