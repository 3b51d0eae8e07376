/*
 * Holds the text and font of one row label, keeps a list of these that announces additions, and
 * lets the designer save each label as a constructor call. OptionGrid turns entry i into the i-th
 * label of its label column, but only in vertical orientation. It rebuilds its layout whenever the
 * list's ValueChanged fires.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Collections;

namespace Zenrovio.Shared.Controls.Widgets
{
    [TypeConverter(typeof (RowLabelConverter))]
    public class RowLabel
    {

        Font m_rowLabelFont = new Font("vag rounded light", 9f, FontStyle.Regular);

        public Font RowLabelFont
        {
            get
            {
                return m_rowLabelFont;
            }
            set
            {
                m_rowLabelFont = value;
            }
        }

        string m_rowLabelText = null;

        public string RowLabelText
        {
            get
            {
                return m_rowLabelText;
            }
            set
            {
                m_rowLabelText = value;
            }
        }

        public RowLabel()
        {

        }

        public RowLabel(string rowLabelText, Font rowLabelFont)
        {
            m_rowLabelText = rowLabelText;
            m_rowLabelFont = rowLabelFont;
        }

    }

    public class RowLabelCollection : CollectionBase
    {
       /// <summary>
       /// Casts the stored item, so a non-RowLabel placed in the list through the base IList fails
       /// here with InvalidCastException.
       /// </summary>
       public RowLabel this[int Index] 
       {
           get { return (RowLabel)List[Index]; }
       }

       public event EventHandler ValueChanged;

       /// <summary>
       /// Raises ValueChanged once after the whole batch, with null event data. Only Add and
       /// AddRange raise it.
       /// </summary>
       public void AddRange(RowLabel[] Items)
       {
            foreach (RowLabel Item in Items)
                List.Add(Item);

            if (ValueChanged != null)
            {
                ValueChanged(this, null);
            }
        }

        public void Add(RowLabel Item)
        {
            List.Add(Item);

            if (ValueChanged != null)
            {
                ValueChanged(this, null);
            }
        }
    }

    public class RowLabelConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)  
        {
            // Claiming InstanceDescriptor support lets the code serializer ask ConvertTo for a
            // constructor call instead of setting each property.
            if (destinationType == typeof(InstanceDescriptor))  
            {            
                return true;
            }

            return base.CanConvertTo(context, destinationType);  
        }


        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)  
        {       
            if (destinationType == typeof(InstanceDescriptor))  
            {            
                RowLabel info = (RowLabel)value;               

                // Looks up the (string, Font) constructor. Its parameter order must match the
                // argument array below, which the designer writes into the saved code.
                ConstructorInfo ci = typeof(RowLabel).GetConstructor(new Type[] {typeof(String), typeof(System.Drawing.Font)});

                return new InstanceDescriptor(ci, new object[] { info.RowLabelText, info.RowLabelFont});            
            }

            return base.ConvertTo(context, culture, value, destinationType);       
        }  


    }
}
