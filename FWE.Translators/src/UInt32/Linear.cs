/*
 * Maps unsigned integers linearly: ParamToDsp computes param * Scale + Intercept, and DspToParam
 * subtracts Intercept and divides by Scale, each rounding the double result back to uint.
 */
using System;
using System.Collections.Generic;

namespace FWE.Translators.UInt32
{
	public class Linear : Translator<uint>
	{
		readonly double m_Scale;
		readonly double m_Intercept;

		#region Constructors

		public Linear(IDictionary<string, object> dictionary) : 
		base(dictionary)
		{
			if (!(dictionary.ContainsKey("Scale")))
			{
				throw new ArgumentException("The translator requires a Scale value to be supplied.");
			}
			
			if (!(dictionary.ContainsKey("Intercept")))
			{
				throw new ArgumentException("The translator requires a Intercept value to be supplied.");
			}
			
			// Both entries must be boxed doubles, or the unboxing cast throws
			// InvalidCastException.
			m_Scale = (double)(dictionary["Scale"]);
			m_Intercept = (double)(dictionary["Intercept"]);

			// Only ±0 is below double.Epsilon, so this rejects exactly a zero scale, which
			// DspToParam divides by.
			if (Math.Abs(m_Scale) < double.Epsilon)
			{
				throw new ArgumentOutOfRangeException("value", m_Scale, "Scale cannot be equal to zero");
			}
		}

		#endregion

		#region Public Properties

		public double Scale
		{
			get
			{
				return m_Scale;
			}
		}

		public double Intercept
		{
			get
			{
				return m_Intercept;
			}
		}

		public override IDictionary<string, object> Properties
		{
			get
			{
				IDictionary<string, object> properties = base.Properties;
				properties.Add("Scale", Scale);
				properties.Add("Intercept", Intercept);
				return properties;
			}
		}

		#endregion
		
		#region Public Methods

		public override uint ParamToDsp(uint paramValue)
		{
			// Convert.ToUInt32 rounds half to even and throws OverflowException when the result is
			// below -0.5 or too large: Scale 1, Intercept -5 and param 2 give -3, which throws.
			return Convert.ToUInt32((paramValue * Scale) + Intercept);
		}

		public override uint DspToParam(uint dspValue)
		{
			// dspValue becomes a double before the subtraction, so it cannot wrap: dsp 4,
			// Intercept 10 and Scale 2 give -3, which throws rather than wrapping.
			return Convert.ToUInt32((dspValue - Intercept) / Scale);
		}

		#endregion
	}
}
