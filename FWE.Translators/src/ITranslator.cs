/*
 * Declares the metadata every translator exposes and, for value types, the pair of conversions
 * between parameter values and DSP values.
 */
using System;
using System.Collections.Generic;

namespace FWE.Translators
{
	public interface ITranslator
	{
		string Name { get; }
		string Description { get; }
		bool SignBitAssumed { get; }
		Type TranslatorType { get; }
		IDictionary<string, object> Properties { get; }
	}
	
	public interface ITranslator<T> : ITranslator where T : struct
	{
		T ParamToDsp(T paramValue);
		T DspToParam(T dspValue);
	}
}
