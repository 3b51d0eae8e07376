/*
 * Adjusts how GraphicComboBox appears in the Windows Forms designer: after base filtering it hides
 * several inherited combo-box properties, moves Items into its own category and makes Size
 * read-only, while SelectionRules withholds resize handles so the control can only be moved.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Zenrovio.Inspire.Controls.General
{
	public class GraphicComboBoxDesigner : ControlDesigner
	{
		protected override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties(properties);
			properties.Remove("Text");
			properties.Remove("ForeColor");
			properties.Remove("DrawMode");
			properties.Remove("DropDownStyle");
			properties.Remove("ItemHeight");
			properties.Remove("DropDownWidth");


				// We have to redefine the category attribute to use our own category
			PropertyDescriptor Item1Property = (PropertyDescriptor)properties["Items"];
			int iCount = Item1Property.Attributes.Count;
			Attribute[] attributes = new Attribute[iCount];
			Item1Property.Attributes.CopyTo(attributes, 0);
			// Only existing CategoryAttribute entries are replaced; if Items carries none, no
			// category is added and it stays where the base descriptor placed it.
			for (int i = 0; i < iCount; i++)
			{
				if (attributes[i] is CategoryAttribute)
				{
					attributes[i] = new CategoryAttribute("Graphic Combo Box");
				}
			}                
			properties["Items"] = TypeDescriptor.CreateProperty(typeof(GraphicComboBox), Item1Property, attributes);

			PropertyDescriptor sizeProperty = (PropertyDescriptor)properties["Size"];
			iCount = sizeProperty.Attributes.Count;
			// One extra slot is reserved so ReadOnlyAttribute is appended after the copied
			// attributes, keeping Size visible but not editable.
			attributes = new Attribute[iCount + 1];
			sizeProperty.Attributes.CopyTo(attributes, 0);
			attributes[iCount] = new ReadOnlyAttribute(true);
			properties["Size"] = TypeDescriptor.CreateProperty(typeof(GraphicComboBox), sizeProperty, attributes);
		}

		public override SelectionRules SelectionRules
		{
			get { return SelectionRules.Moveable | SelectionRules.Visible; }
		}
	}
}
