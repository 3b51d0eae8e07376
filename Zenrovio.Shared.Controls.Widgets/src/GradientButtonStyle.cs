using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace Zenrovio.Shared.Controls.Widgets
{
	#region GradientButtonStyle Class
	///<summary>
	///The GradientButtonStyle Object, containing all style settings for a GradientButton.
	///</summary>
	///<remarks>This type supports the .NET Framework infrastructure and is not intended to be used directly from your code.</remarks>
	[TypeConverter(typeof(GradientButtonStyleConverter))]
	public class GradientButtonStyle
	{
		#region Private Members
		
		/// <summary>
		/// The field initialisers are the defaults for the parameterless constructor;
		/// OuterBorderWidth and InnerBorderWidth must keep matching their DefaultValue attributes
		/// (1 and 2) or the designer will write or omit them wrongly.
		/// </summary>
		private int outerBorderWidth = 1;
		private Color outerBorderColor = SystemColors.ControlDark;
		private int innerBorderWidth = 2;
		private Color innerBorderColor = Color.Green;
		private Color gradientStartColor = SystemColors.ControlLight;
		private Color gradientEndColor = SystemColors.ControlDark;
		/// <summary>
		/// Vertical is the default that ShouldSerializeGradientMode and ResetGradientMode compare
		/// against, so all three must change together.
		/// </summary>
		private LinearGradientMode gradientMode = LinearGradientMode.Vertical;
		private Color textColor = SystemColors.ControlText;
		
		#endregion
		
		#region Construction
		
		///<summary>
		///Constructs a new GradientButtonStyle Object.
		///</summary>
		public GradientButtonStyle()
		{
		}
		
		///<summary>
		///Constructs a new GradientButtonStyle Object with Specified Parameters.
		///</summary>
		///<param name="outerBorderWidth">The width of the outer border.</param>
		///<param name="outerBorderColor">The color of the outer border.</param>
		///<param name="innerBorderWidth">The width of the inner border.</param>
		///<param name="innerBorderColor">The color of the inner border.</param>
		///<param name="gradientStartColor">The starting color of the gradient.</param>
		///<param name="gradientEndColor">The ending color of the gradient.</param>
		///<param name="gradientMode">The mode of the gradient.</param>
		///<param name="textColor">The color of the text within the button.</param>
		public GradientButtonStyle(int outerBorderWidth, Color outerBorderColor, int innerBorderWidth, Color innerBorderColor, Color gradientStartColor, Color gradientEndColor, LinearGradientMode gradientMode, Color textColor)
		{
			// This constructor is the one the converter's InstanceDescriptor calls, so its
			// parameter order must match the argument array built in ConvertTo. It assigns fields
			// directly, skipping the negative-width checks and raising no Changed event.
			this.outerBorderWidth = outerBorderWidth;
			this.outerBorderColor = outerBorderColor;
			this.innerBorderWidth = innerBorderWidth;
			this.innerBorderColor = innerBorderColor;
			this.gradientStartColor = gradientStartColor;
			this.gradientEndColor = gradientEndColor;
			this.gradientMode = gradientMode;
			this.textColor = textColor;
		}
		
		#endregion
		
		#region Properties
		
		///<summary>
		///Gets or sets the width (in pixels) of the Outer Border.
		///</summary>
		///<value>The width (in pixels) of the Outer Border.</value>
		[
		Category("Gradient Button"),
		Description("The Width (in Pixels) of the Outer Border"),
		DefaultValue(1)
		]
		public int OuterBorderWidth
		{
			get
			{
				return outerBorderWidth;
			}
			set
			{
				// Negative widths are rejected before any change; setting the same value again
				// raises no Changed event.
				if (value < 0)
				{
					throw new InvalidOperationException("OuterBorderWidth can't be less than zero!");
				}
				
				if (outerBorderWidth != value)
				{
					outerBorderWidth = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		
		///<summary>
		///Gets or sets the color of the Outer Border.
		///</summary>
		///<value>The color of the Outer Border.</value>
		[
		Category("Gradient Button"),
		Description("The Color for the Outer Border")
		]
		public Color OuterBorderColor
		{
			get
			{
				return outerBorderColor;
			}
			set
			{
				if (outerBorderColor != value)
				{
					outerBorderColor = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		///<summary>
		///Gets or sets the width (in pixels) of the Inner Border.
		///</summary>
		///<value>The width (in pixels) of the Inner Border.</value>
		[
		Category("Gradient Button"),
		Description("The Width (in Pixels) of the Inner Border"),
		DefaultValue(2)
		]
		public int InnerBorderWidth
		{
			get
			{
				return innerBorderWidth;
			}
			set
			{
				// Same rule as OuterBorderWidth: zero is allowed, below zero throws and leaves the
				// old value.
				if (value < 0)
				{
					throw new InvalidOperationException("InnerBorderWidth can't be less than zero!");
				}
				
				if (innerBorderWidth != value)
				{
					innerBorderWidth = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		///<summary>
		///Gets or sets the color of the Inner Border.
		///</summary>
		///<value>The color of the Inner Border.</value>
		[
		Category("Gradient Button"),
		Description("The Color for the Inner Border")
		]
		public Color InnerBorderColor
		{
			get
			{
				return innerBorderColor;
			}
			set
			{
				if (innerBorderColor != value)
				{
					innerBorderColor = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		///<summary>
		///Gets or sets the starting color of the Gradient.
		///</summary>
		///<value>The starting color of the Gradient.</value>
		[
		Category("Gradient Button"),
		Description("The Starting Color for the Gradient")
		]
		public Color GradientStartColor
		{
			get
			{
				return gradientStartColor;
			}
			set
			{
				if (gradientStartColor != value)
				{
					gradientStartColor = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		///<summary>
		///Gets or sets the ending color of the Gradient.
		///</summary>
		///<value>The ending color of the Gradient.</value>
		[
		Category("Gradient Button"),
		Description("The Ending Color for the Gradient")
		]
		public Color GradientEndColor
		{
			get
			{
				return gradientEndColor;
			}
			set
			{
				if (gradientEndColor != value)
				{
					gradientEndColor = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		///<summary>
		///Gets or sets the Gradient Mode for the Style.
		///</summary>
		///<value>The Gradient Mode for the Style.</value>
		[
		Category("Gradient Button"),
		Description("The Gradient Mode for the Style")
		]
		public LinearGradientMode GradientMode
		{
			get
			{
				return gradientMode;
			}
			set
			{
				if (gradientMode != value)
				{
					gradientMode = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		
		///<summary>
		///Returns true if the GradientMode property value should be Serialized.
		///</summary>
		///<returns>True if GradientMode should be serialized, otherwise false.</returns>
		public bool ShouldSerializeGradientMode()
		{
			// Only non-default modes are written into designer code; the colour properties have no
			// such method or DefaultValue, so they are always serialized.
			return (GradientMode != LinearGradientMode.Vertical);
		}
		
		///<summary>
		///Resets the GradientMode property to its default value.
		///</summary>
		public void ResetGradientMode()
		{
			GradientMode = LinearGradientMode.Vertical;
		}
		///<summary>
		///Gets or sets the text color of the Style.
		///</summary>
		///<value>The text color of the Style.</value>
		[
		Category("Gradient Button"),
		Description("The Color for the Button Text")
		]
		public Color TextColor
		{
			get
			{
				return textColor;
			}
			set
			{
				if (textColor != value)
				{
					textColor = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}
		#endregion

		#region Comparison
		
		///<summary>
		///Determines if an object is equal to the GradientButtonStyle object.
		///</summary>
		///<param name="obj">Another object.</param>
		///<returns>True if the two objects are the same, otherwise false.</returns>
		public override bool Equals(object obj)
		{
			// Equality is by value over all eight properties, so two separately built styles with
			// the same settings compare equal.
			if (obj == null)
			{
				return false;
			}

			// Exact type match means a subclass instance never equals a base instance, even with
			// identical settings.
			if (this.GetType() != obj.GetType())
			{
				return false;
			}

			GradientButtonStyle myStyle = (GradientButtonStyle)obj;
			
			if (!this.OuterBorderWidth.Equals(myStyle.OuterBorderWidth))
			{
				return false;
			}

			if (!this.OuterBorderColor.Equals(myStyle.OuterBorderColor))
			{
				return false;
			}

			if (!this.InnerBorderWidth.Equals(myStyle.InnerBorderWidth))
			{
				return false;
			}

			if (!this.InnerBorderColor.Equals(myStyle.InnerBorderColor))
			{
				return false;
			}

			if (!this.GradientStartColor.Equals(myStyle.GradientStartColor))
			{
				return false;
			}

			if (!this.GradientEndColor.Equals(myStyle.GradientEndColor))
			{
				return false;
			}

			if (!this.GradientMode.Equals(myStyle.GradientMode))
			{
				return false;
			}

			if (!this.TextColor.Equals(myStyle.TextColor))
			{
				return false;
			}
			
			return true;
		}
		
		///<summary>
		///Returns the Hashcode for the GradientButtonStyle Object.
		///</summary>
		public override int GetHashCode()
		{
			// The hash is built from the same eight properties Equals compares, so equal styles
			// always hash alike. The invariant culture keeps the text, and so the hash, the same
			// whatever the thread culture.
			string hashString = string.Format(System.Globalization.CultureInfo.InvariantCulture,"{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
			                                  this.OuterBorderWidth,
			                                  this.OuterBorderColor,
			                                  this.InnerBorderWidth,
			                                  this.InnerBorderColor,
			                                  this.GradientStartColor,
			                                  this.GradientEndColor,
			                                  this.GradientMode,
			                                  this.TextColor);

			return hashString.GetHashCode();
		}
		
		///<summary>
		///Tests whether two GradientButtonStyle Objects are considered equal.
		///</summary>
		///<param name="lhs">The object on the left side of the "==".</param>
		///<param name="rhs">The object on the right side of the "==".</param>
		///<returns>True if the objects are considered equal, otherwise false.</returns>
		public static bool operator == (GradientButtonStyle lhs, GradientButtonStyle rhs)
		{
			// Object.Equals handles null on either side before calling the override, so null ==
			// null is true and style == null is false without throwing.
			return Object.Equals(lhs, rhs);
		}
		
		///<summary>
		///Tests whether two GradientButtonStyle Objects are considered not equal.
		///</summary>
		///<param name="lhs">The object on the left side of the "!=".</param>
		///<param name="rhs">The object on the right side of the "!=".</param>
		///<returns>False if the objects are considered equal, otherwise true.</returns>
		public static bool operator != (GradientButtonStyle lhs, GradientButtonStyle rhs)
		{
			return !(lhs == rhs);
		}
		
		#endregion
		
		#region Events
		
		///<summary>
		///Occurs when a property of the GradientButtonStyle is changed.
		///</summary>
		public event EventHandler Changed;

		///<summary>
		///Raises the Changed event.
		///</summary>
		///<param name="e">The EventArgs for the event.</param>
		protected virtual void OnChanged(EventArgs e)
		{
			// Raised only from property setters when a value actually changes, never from the
			// constructors.
			if (Changed != null)
			{
				Changed(this, e);
			}
		}
		
		#endregion
	}
	
	#endregion

	#region GradientButtonStyleConverter Class
	
	///<summary>
	///A Type Converter for the GradientButtonStyle.
	///</summary>
	///<remarks>This type supports the .NET Framework infrastructure and is not intended to be used directly from your code.</remarks>
	public class GradientButtonStyleConverter : ExpandableObjectConverter
	{	
		///<summary>
		///Determines whether the GradientButtonStyle can be converted to the specified type.
		///</summary>
		///<param name="context">(not supported)</param>
		///<param name="destinationType">The type to convert to. Can convert to InstanceDescriptor, any other type supported by the base method.</param>
		///<returns>True, if the specified type is a InstanceDescriptor, otherwise the result of the base method.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Claiming InstanceDescriptor conversion lets the designer emit a constructor call for
			// the whole style instead of setting each property.
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			
			return base.CanConvertTo(context, destinationType);
		}
		
		///<summary>
		///Converts the GradientButtonStyle object to an InstanceDescriptor for Serialization purposes.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		///<param name="context">(not supported)</param>
		///<param name="culture">An instance of the CultureInfo class to use as the default culture.</param>
		///<param name="value">The GradientButtonStyle object to convert to an InstanceDescriptor.</param>
		///<param name="destinationType">The InstanceDescriptor type object.</param>
		///<returns>An InstanceDescriptor for Serialization, if the specified type is a InstanceDescriptor, otherwise the value of the base method.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				GradientButtonStyle style = (GradientButtonStyle)value;
				// The type list must match the eight-parameter constructor exactly; if it changes,
				// GetConstructor returns null and serialization fails.
				ConstructorInfo ci = typeof(GradientButtonStyle).GetConstructor(
					new Type[] { 
						typeof(int), typeof(Color), 
						typeof(int), typeof(Color), typeof(Color), typeof(Color), 
						typeof(LinearGradientMode), typeof(Color) 
					});
				
				// The values are passed in constructor order, and true marks the description as
				// complete, so no separate property assignments are generated.
				return new InstanceDescriptor(ci, 
				                              new object[] {
				                              	style.OuterBorderWidth, style.OuterBorderColor,
				                              	style.InnerBorderWidth, style.InnerBorderColor,
				                              	style.GradientStartColor, style.GradientEndColor,
				                              	style.GradientMode, style.TextColor
				                              }, true
				                             );

			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
		
		///<summary>
		///Gets a value indicating whether the GradientButtonStyle object supports properties. This method always returns true.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		///<param name="context">(not supported)</param>
		///<returns>This method always returns true.</returns>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}		
		
		///<summary>
		///Returns the properties of the GradientButtonStyle, sorted.
		///</summary>
		///<remarks>This method supports the .NET Framework infrastructure and is not intended to be called directly from your code.</remarks>
		///<param name="context">(not supported)</param>
		///<param name="value">The GradientButtonStyle object to retrieve properties for.</param>
		///<param name="attributes">An array of attributes to use as a filter (not supported).</param>
		///<returns>The properties of the GradientButtonStyle, sorted.</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Sort fixes the grid order to this list instead of alphabetical; names not in the
			// list are placed after these.
			return TypeDescriptor.GetProperties(value, attributes).Sort(
				new string[] { 
					 "OuterBorderWidth",
					 "OuterBorderColor",
					 "InnerBorderWidth",
					 "InnerBorderColor",
					 "GradientStartColor",
					 "GradientEndColor",
					 "GradientMode",
					 "TextColor"
				}
			);
			
		}
	}
	#endregion
}
