/*
 * Holds the border color and width for one group of the option grid, keeps a list of these that
 * announces additions, and lets the designer save each entry as code. OptionGrid reads entry i for
 * the panel of group i, using the width to pad that panel and, with the color, to draw its border.
 * Groups past the end of the list fall back to width 1 and get no border drawn. OptionGrid
 * rebuilds its layout whenever the list's ValueChanged fires.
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
    [TypeConverter(typeof (GroupingPropertiesConverter))]
    public class GroupingProperties
    {

        Color m_GroupBorderColor = Color.Purple;

        public Color GroupBorderColor
        {
            get
            {
                return m_GroupBorderColor;
            }
            set
            {
                m_GroupBorderColor = value;
            }
        }

        /// <summary>
        /// Added on both sides of each group panel: with width 2 and a ControlWidth of 13, a
        /// vertical panel is 13 + 2 * 2 = 17 pixels wide.
        /// </summary>
        int m_GroupBorderWidth = 1;

        public int GroupBorderWidth
        {
            get
            {
                return m_GroupBorderWidth;
            }
            set
            {
                m_GroupBorderWidth = value;
            }
        }

        public GroupingProperties()
        {

        }

        public GroupingProperties(int groupBorderWidth, Color groupBorderColor)
        {
            this.GroupBorderWidth = groupBorderWidth;
            this.GroupBorderColor = groupBorderColor;
        }

    }

    public class GroupingPropertiesCollection : CollectionBase
    {
       public GroupingProperties this[int Index] {
            get { return (GroupingProperties)List[Index]; }
       }

       public event EventHandler ValueChanged;

       /// <summary>
       /// Raises ValueChanged once after the whole batch, not per item, and passes null event data.
       /// Only Add and AddRange raise it.
       /// </summary>
       public void AddRange(GroupingProperties[] Items)
       {
            foreach (GroupingProperties Item in Items)
                List.Add(Item);

            if (ValueChanged != null)
            {
                ValueChanged(this, null);
            }
        }

        public void Add(GroupingProperties Item)
        {
            List.Add(Item);

            if (ValueChanged != null)
            {
                ValueChanged(this, null);
            }
        }

    }

    public class GroupingPropertiesConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)  
        {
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
                GroupingProperties info = (GroupingProperties)value;               

                // Must match the two-argument constructor's parameter types and order, since the
                // designer writes the saved code as a call to it with the width and color below.
                ConstructorInfo ci = typeof(GroupingProperties).GetConstructor(new Type[] {typeof(Int32), typeof(System.Drawing.Color)});

                return new InstanceDescriptor(ci, new object[] { info.GroupBorderWidth, info.GroupBorderColor});            
            }

            return base.ConvertTo(context, culture, value, destinationType);       
        }


    }
}
