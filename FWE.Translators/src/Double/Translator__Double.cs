/*
 * Implements five double-valued translators that map a parameter value to a DSP value and back.
 * Each class is built from a property dictionary: the constructor checks that the required keys
 * are present, unboxes them to exact types and range-checks some of them. DspToParam undoes the
 * formula that ParamToDsp applies. Several guards throw ArgumentOutOfRangeException for zero
 * divisors and for logarithm arguments outside the domain: some run once in a constructor, others
 * on every call. The two time-constant classes recompute a block rate from SampleFrequency,
 * BlockSize and DecimationFactor on each conversion.
 */
using System;
using System.Collections.Generic;

namespace FWE.Translators.Double
{
	/// <summary>
	/// dsp = param * Scale + Intercept; the inverse divides, hence the nonzero Scale check.
	/// </summary>
	public class Linear : Translator<double>
	{
		/// <summary>
		/// Multiplier applied to the parameter; the constructor keeps it nonzero so DspToParam can
		/// divide by it.
		/// </summary>
		readonly double m_Scale;
		readonly double m_Intercept;

		#region Constructors

		public Linear(IDictionary<string, object> dictionary) : 
		base(dictionary)
		{
			// Both keys are checked before either is read, so a missing key gives
			// ArgumentException rather than KeyNotFoundException from the indexer.
			if (!(dictionary.ContainsKey("Scale")))
			{
				throw new ArgumentException("The translator requires a Scale value to be supplied.");
			}
			
			if (!(dictionary.ContainsKey("Intercept")))
			{
				throw new ArgumentException("The translator requires a Intercept value to be supplied.");
			}
			
			// The unbox cast needs a boxed double exactly; a boxed int throws InvalidCastException
			// even though int converts to double.
			m_Scale = (double)(dictionary["Scale"]);
			m_Intercept = (double)(dictionary["Intercept"]);

			// double.Epsilon is the smallest positive double, so this rejects only an exact zero
			// of either sign; a Scale such as 1e-300 still passes.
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

		/// <summary>
		/// Starts from the base dictionary and adds every key this constructor checks for, under
		/// the same names.
		/// </summary>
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

		/// <summary>
		/// Example: Scale 2, Intercept 1, param 3 gives 3*2+1 = 7.
		/// </summary>
		public override double ParamToDsp(double paramValue)
		{
			return (paramValue * Scale) + Intercept;
		}

		public override double DspToParam(double dspValue)
		{
			// Undoes ParamToDsp in reverse order: dsp 7 with Scale 2, Intercept 1 gives (7-1)/2 =
			// 3.
			return (dspValue - Intercept) / Scale;
		}

		#endregion
	}

	/// <summary>
	/// dsp = Scale * 10^(param * PC_Scale / 20). Example: Scale 1, PC_Scale 1, param 6 gives about
	/// 1.995.
	/// </summary>
	public class LinearToDecibel : Translator<double>
	{
		readonly double m_Scale;
		/// <summary>
		/// Multiplies the parameter inside the exponent; with PC_Scale 1 the parameter is read
		/// directly as decibels.
		/// </summary>
		readonly double m_PC_Scale;
		
		#region Constructors

		/// <summary>
		/// At param 0 the output equals Scale, since 10^0 is 1; PC_Scale sets how fast the output
		/// grows from there.
		/// </summary>
		public LinearToDecibel(IDictionary<string, object> dictionary) : 
		base(dictionary)
		{
			if (!(dictionary.ContainsKey("Scale")))
			{
				throw new ArgumentException("The translator requires a Scale value to be supplied.");
			}
			
			if (!(dictionary.ContainsKey("PC_Scale")))
			{
				throw new ArgumentException("The translator requires a PC_Scale value to be supplied.");
			}
						
			m_Scale = (double)(dictionary["Scale"]);
			m_PC_Scale = (double)(dictionary["PC_Scale"]);

			if (Math.Abs(m_Scale) < double.Epsilon)
			{
				throw new ArgumentOutOfRangeException("value", m_Scale, "Scale cannot be equal to zero");
			}

			// PC_Scale must be nonzero because DspToParam divides by it.
			if (Math.Abs(m_PC_Scale) < double.Epsilon)
			{
				throw new ArgumentOutOfRangeException("value", m_PC_Scale, "PC_Scale cannot be equal to zero");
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

		public double PC_Scale
		{
			get
			{
				return m_PC_Scale;
			}
		}

		public override IDictionary<string, object> Properties
		{
			get
			{
				IDictionary<string, object> properties = base.Properties;
				properties.Add("Scale", Scale);
				properties.Add("PC_Scale", PC_Scale);
				return properties;
			}
		}

		#endregion

		#region Public Methods

		public override double ParamToDsp(double paramValue)
		{
			// A power of ten is positive, so the result has the sign of Scale.
			return Math.Pow(10, (paramValue * PC_Scale) / 20) * Scale;
		}

		public override double DspToParam(double dspValue)
		{
			// Zero, negative or sign-mismatched ratios have no logarithm and are rejected.
			if (dspValue / Scale < double.Epsilon)
			{
				throw new ArgumentOutOfRangeException("dspValue");
			}
		
			// Example: Scale 1, PC_Scale 1, dsp 10 gives 20*log10(10)/1 = 20; dsp 1.995 gives
			// about 6, reversing the class example.
			return (20 * Math.Log10(dspValue / Scale) / PC_Scale);
		}
		#endregion
	}

	/// <summary>
	/// dsp = Scale / param - Intercept. Example: Scale 100, Intercept 0, param 4 gives 25.
	/// </summary>
	public class Inverse : Translator<double>
	{
		readonly double m_Scale;
		readonly double m_Intercept;
		
		#region Constructors

		public Inverse(IDictionary<string, object> dictionary) : 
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
			
			// Neither value is range-checked here; the zero tests run on each conversion instead.
			m_Scale = (double)(dictionary["Scale"]);
			m_Intercept = (double)(dictionary["Intercept"]);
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

		public override double ParamToDsp(double paramValue)
		{
			// Only an exact zero is rejected; a param of 1e-300 passes and the quotient can reach
			// infinity.
			if (Math.Abs(paramValue) < double.Epsilon)
			{
				throw new ArgumentOutOfRangeException("paramValue", paramValue, "The paramValue cannot be equal to zero");
			}
			return (Scale / paramValue) - Intercept;
		}

		public override double DspToParam(double dspValue)
		{
			// Checks the sum that becomes the divisor.
			if (Math.Abs(dspValue + Intercept) < double.Epsilon)
			{
				throw new ArgumentOutOfRangeException("dspValue");
			}
			// Example: Scale 100, Intercept 5, param 4 gives 100/4-5 = 20 forward, and dsp 20
			// gives 100/(20+5) = 4 back.
			return Scale / (dspValue + Intercept);
		}

		#endregion
	}

	/// <summary>
	/// Time constant encoded as log2 of a one-pole coefficient at the block rate SampleFrequency /
	/// (BlockSize * DecimationFactor).
	/// </summary>
	public class Log2TimeConstant : Translator<double>
	{
		/// <summary>
		/// Together with BlockSize and DecimationFactor it gives the block rate that both
		/// conversions use as scalar.
		/// </summary>
		readonly uint m_SampleFrequency;
		readonly int m_BlockSize;
		readonly int m_DecimationFactor;
		/// <summary>
		/// Divides the log2 result in ParamToDsp and multiplies the exponent in DspToParam.
		/// </summary>
		readonly double m_Scale;
		readonly double m_PC_Scale;

		#region Constructors

		/// <summary>
		/// All five values are read before any range check, so a wrongly typed value throws
		/// InvalidCastException before any range error.
		/// </summary>
		public Log2TimeConstant(IDictionary<string, object> dictionary) : 
		base(dictionary)
		{
			if (!(dictionary.ContainsKey("SampleFrequency")))
			{
				throw new ArgumentException("The translator requires a SampleFrequency value to be supplied.");
			}
			
			if (!(dictionary.ContainsKey("BlockSize")))
			{
				throw new ArgumentException("The translator requires a BlockSize value to be supplied.");
			}
			
			if (!(dictionary.ContainsKey("DecimationFactor")))
			{
				throw new ArgumentException("The translator requires a DecimationFactor value to be supplied.");
			}
			
			
			if (!(dictionary.ContainsKey("Scale")))
			{
				throw new ArgumentException("The translator requires a Scale value to be supplied.");
			}

			if (!(dictionary.ContainsKey("PC_Scale")))
			{
				throw new ArgumentException("The translator requires a PC_Scale value to be supplied.");
			}
						
			// Requires exact boxed types: uint, int, int, double, double.
			m_SampleFrequency = (uint)(dictionary["SampleFrequency"]);
			m_BlockSize = (int)(dictionary["BlockSize"]);
			m_DecimationFactor = (int)(dictionary["DecimationFactor"]);
			m_Scale = (double)(dictionary["Scale"]);
			m_PC_Scale = (double)(dictionary["PC_Scale"]);
			
			if (m_SampleFrequency < 0)
			{
				throw new ArgumentOutOfRangeException("value", m_SampleFrequency, "SampleFrequency must be greater than or equal to zero");
			}

			if (m_BlockSize < 0)
			{
				throw new ArgumentOutOfRangeException("value", m_BlockSize, "BlockSize must be greater than or equal to zero");
			}

			if (m_DecimationFactor < 0)
			{
				throw new ArgumentOutOfRangeException("value", m_DecimationFactor, "DecimationFactor must be greater than or equal to zero");
			}

			if (Math.Abs(m_Scale) < double.Epsilon)
			{
				throw new ArgumentOutOfRangeException("value", m_Scale, "Scale cannot be equal to zero");
			}

			if (Math.Abs(m_PC_Scale) < double.Epsilon)
			{
				throw new ArgumentOutOfRangeException("value", m_PC_Scale, "PC_Scale cannot be equal to zero");
			}
		}

		#endregion

		#region Public Properties

		public uint SampleFrequency
		{
			get
			{
				return m_SampleFrequency;
			}
		}

		public int BlockSize
		{
			get
			{
				return m_BlockSize;
			}
		}

		public int DecimationFactor
		{
			get
			{
				return m_DecimationFactor;
			}
		}

		public double Scale
		{
			get
			{
				return m_Scale;
			}
		}

		public double PC_Scale
		{
			get
			{
				return m_PC_Scale;
			}
		}

		public override IDictionary<string, object> Properties
		{
			get
			{
				IDictionary<string, object> properties = base.Properties;
				properties.Add("SampleFrequency", SampleFrequency);
				properties.Add("BlockSize", BlockSize);
				properties.Add("DecimationFactor", DecimationFactor);
				properties.Add("Scale", Scale);
				properties.Add("PC_Scale", PC_Scale);
				return properties;
			}
		}

		#endregion

		#region Public Methods

		public override double ParamToDsp(double paramValue)
		{
			// Zero BlockSize or DecimationFactor gives an infinite or NaN scalar rather than an
			// exception.
			double scalar = ((double)SampleFrequency / (double)(BlockSize * DecimationFactor));
			
			// The product is the denominator of the exponent below; a zero would make the exponent
			// negative infinity.
			if (Math.Abs(paramValue * PC_Scale * scalar) < double.Epsilon)
			{
				throw new ArgumentOutOfRangeException("paramValue");
			}

			// poleCoefficient is the pole coefficient 1 - e^(-1/(t * PC_Scale * rate)); it lies in (0,1) for
			// positive inputs, so its log2 is negative.
			double poleCoefficient = 1 - Math.Exp(-1 / (paramValue * PC_Scale * scalar));
			
			// log2(0) would be negative infinity.
			if (Math.Abs(poleCoefficient) < double.Epsilon)
			{
				// This happens when the product is so large that Math.Exp returns exactly 1;
				// around 1e17, e^-1e-17 rounds to 1.
				throw new ArgumentOutOfRangeException("paramValue");
			}

			// Example: SampleFrequency 48000, BlockSize 16, DecimationFactor 3 give scalar 1000.
			// Param 0.001 with PC_Scale 1 gives a coefficient of 1 - e^-1 ≈ 0.632, and log2 ≈
			// -0.662, which divided by Scale 1 gives -0.662. A negative product gives a negative
			// coefficient, for which Math.Log returns NaN.
			return Math.Log(poleCoefficient, 2) / Scale;
		}

		public override double DspToParam(double dspValue)
		{
			// BlockSize * DecimationFactor is multiplied as int and only then converted to double,
			// so a product above int.MaxValue wraps before the division.
			double scalar = ((double)SampleFrequency / (double)(BlockSize * DecimationFactor));
			// Reverses the log2 step: oneMinusCoefficient recovers 1 - coefficient.
			double oneMinusCoefficient = 1 - Math.Pow(2, Scale * dspValue);

			// Needs 2^(Scale*dsp) below 1 so the logarithm exists.
			if (oneMinusCoefficient < double.Epsilon)
			{
				throw new ArgumentOutOfRangeException("dspValue");
			}

			// Natural log here, not log2, because the time constant sits in the exponent of e in
			// ParamToDsp.
			double logOfOneMinusCoefficient = Math.Log(oneMinusCoefficient);

			// Needs a negative log so the time constant is positive.
			if (logOfOneMinusCoefficient > double.Epsilon)
			{
				throw new ArgumentOutOfRangeException("dspValue");
			}

			// Reversing the ParamToDsp example: dsp -0.662 with Scale 1 gives 2^-0.662 ≈ 0.632 and
			// oneMinusCoefficient ≈ 0.368. Its log is about -1, and -1 / -1 / 1000 / 1 = 0.001.
			return (-1 / logOfOneMinusCoefficient / scalar / PC_Scale);
		}

		#endregion
	}

	/// <summary>
	/// dsp = 1 - e^(-1/(param * PC_Scale * rate)). Example: rate 1000, PC_Scale 1, param 0.001
	/// gives about 0.632.
	/// </summary>
	public class LinearTimeConstant : Translator<double>
	{
		readonly double m_PC_Scale;
		readonly uint m_SampleFrequency;
		readonly int m_BlockSize;
		readonly int m_DecimationFactor;

		#region Constructors

		public LinearTimeConstant(IDictionary<string, object> dictionary) : 
		base(dictionary)
		{
			if (!(dictionary.ContainsKey("PC_Scale")))
			{
				throw new ArgumentException("The translator requires a PC_Scale value to be supplied.");
			}
			
			if (!(dictionary.ContainsKey("SampleFrequency")))
			{
				throw new ArgumentException("The translator requires a SampleFrequency value to be supplied.");
			}
			
			if (!(dictionary.ContainsKey("BlockSize")))
			{
				throw new ArgumentException("The translator requires a BlockSize value to be supplied.");
			}
			
			if (!(dictionary.ContainsKey("DecimationFactor")))
			{
				throw new ArgumentException("The translator requires a DecimationFactor value to be supplied.");
			}

			// These casts need boxed double, uint, int and int exactly, in that order of keys.
			m_PC_Scale = (double)(dictionary["PC_Scale"]);
			m_SampleFrequency = (uint)(dictionary["SampleFrequency"]);
			m_BlockSize= (int)(dictionary["BlockSize"]);
			m_DecimationFactor= (int)(dictionary["DecimationFactor"]);

			// Also rejects negative PC_Scale, unlike the Log2 variant.
			if (m_PC_Scale < double.Epsilon)
			{
				throw new ArgumentOutOfRangeException("value", m_PC_Scale, "PC_Scale must be greater than zero");
			}

			if (m_SampleFrequency < 0)
			{
				throw new ArgumentOutOfRangeException("value", m_SampleFrequency, "SampleFrequency must be greater than or equal to zero");
			}

			if (m_BlockSize < 0)
			{
				throw new ArgumentOutOfRangeException("value", m_BlockSize, "BlockSize must be greater than or equal to zero");
			}

			if (m_DecimationFactor < 0)
			{
				throw new ArgumentOutOfRangeException("value", m_DecimationFactor, "DecimationFactor must be greater than or equal to zero");
			}
		}

		#endregion

		#region Public Properties

		public double PC_Scale
		{
			get
			{
				return m_PC_Scale;
			}
		}

		public uint SampleFrequency
		{
			get
			{
				return m_SampleFrequency;
			}
		}

		public int BlockSize
		{
			get
			{
				return m_BlockSize;
			}
		}

		public int DecimationFactor
		{
			get
			{
				return m_DecimationFactor;
			}
		}

		public override IDictionary<string, object> Properties
		{
			get
			{
				IDictionary<string, object> properties = base.Properties;
				properties.Add("PC_Scale", PC_Scale);
				properties.Add("SampleFrequency", SampleFrequency);
				properties.Add("BlockSize", BlockSize);
				properties.Add("DecimationFactor", DecimationFactor);
				return properties;
			}
		}

		#endregion

		#region Public Methods

		public override double ParamToDsp(double paramValue)
		{
			// A SampleFrequency of 0 makes scalar 0, and the check below then throws for every
			// param.
			double scalar = ((double)SampleFrequency / (double)(BlockSize * DecimationFactor));
			
			// PC_Scale is not in this check; it is already known positive.
			if (Math.Abs(paramValue * scalar) < double.Epsilon)
			{
				throw new ArgumentOutOfRangeException("paramValue");
			}

			// A negative param makes the exponent positive and the result negative: param -0.001
			// with rate 1000 gives 1 - e ≈ -1.718.
			return (1 - Math.Exp(-1 / (paramValue * PC_Scale * scalar)));
		}

		public override double DspToParam(double dspValue)
		{
			double scalar = ((double)SampleFrequency / (double)(BlockSize * DecimationFactor));
			double oneMinusCoefficient = 1 - dspValue;
		
			// Log of 1 - dsp needs dsp below 1.
			if ((1 - dspValue) <= 0)
			{
				throw new ArgumentOutOfRangeException("dspValue");
			}

			double logOfOneMinusCoefficient = Math.Log(oneMinusCoefficient);
			
			// dsp of 0 or less gives log 0 or more, which is rejected.
			if (logOfOneMinusCoefficient >= 0)
			{
				throw new ArgumentOutOfRangeException("dspValue");
			}

			// Example: dsp 0.632 with rate 1000 and PC_Scale 1 gives log(0.368) ≈ -1, so -1 / -1 /
			// 1000 / 1 = 0.001, reversing the class example.
			return (-1 / logOfOneMinusCoefficient / scalar / PC_Scale);
		}
		
		#endregion
	}
}
