/*
 * Passes boolean values through unchanged in both directions, so a bool translator carries only
 * the base properties read from its dictionary.
 */
using System;
using System.Collections.Generic;

namespace FWE.Translators.Boolean
{
	public class Linear : Translator<bool>
	{
		#region Constructors

		public Linear(IDictionary<string, object> dictionary) : 
		base(dictionary)
		{
		}

		#endregion

		#region Public Methods

		public override bool ParamToDsp(bool paramValue)
		{
			return paramValue;
		}

		public override bool DspToParam(bool dspValue)
		{
			return dspValue;
		}

		#endregion
	}
}
