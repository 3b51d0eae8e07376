/*
 * Maps integers linearly: ParamToDsp computes param * Scale + Intercept, and DspToParam subtracts
 * Intercept and divides by Scale, each rounding the double result back to int.
 */
using System;
using System.Collections.Generic;

namespace FWE.Translators.Int32
{
	public class Linear : Translator<int>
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
			
			// Both entries must be boxed doubles; a boxed int or a string makes the unboxing cast
			// throw InvalidCastException.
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
				// The base builds a fresh dictionary on each call, so these keys cannot collide
				// with earlier calls.
				properties.Add("Scale", Scale);
				properties.Add("Intercept", Intercept);
				return properties;
			}
		}

		#endregion

		#region Public Methods

		public override int ParamToDsp(int paramValue)
		{
			// Convert.ToInt32 rounds half to even: param 3, Scale 0.5, Intercept 0 gives 1.5,
			// which becomes 2; results outside the int range throw OverflowException.
			return Convert.ToInt32((paramValue * Scale) + Intercept);
		}

		public override int DspToParam(int dspValue)
		{
			return Convert.ToInt32((dspValue - Intercept) / Scale);
		}

		#endregion
	}
}
