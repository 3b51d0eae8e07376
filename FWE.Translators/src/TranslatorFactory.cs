/*
 * Builds translators from property dictionaries. The concrete class is chosen by the
 * Implementation entry, or by Name when Implementation is absent, and for Linear also by the
 * requested value type. The bulk methods take every dictionary from TranslatorMap and choose each
 * value type from that dictionary's TranslatorType entry.
 */
using System;
using System.Collections.Generic;
using FWE.Translators.Int32;
using FWE.Translators.UInt32;
using FWE.Translators.Double;
using FWE.Translators.Boolean;

namespace FWE.Translators
{
	public static class TranslatorFactory
	{
		public static ITranslator<T> CreateTranslator<T>(IDictionary<string, object> dictionary) where T : struct
		{
			// Name serves both as the implementation key and as the translator's required name in
			// the base constructor.
			if (!dictionary.ContainsKey("Name"))
			{
				throw new ArgumentException("Error! Name must be present in the dictionary.");
			}

			return CreateTranslator<T>((string)dictionary["Name"], dictionary);
		}

		/// <summary>
		/// Writes Name into the caller's dictionary in place, so the passed dictionary is modified.
		/// </summary>
		public static ITranslator<T> CreateTranslator<T>(string name, IDictionary<string, object> dictionary) where T : struct
		{
			// Add the required name and who cares if it already exists it will be overwritten.
			dictionary["Name"] = name;

			// This was added to allow translators with the same implementation type (like Linear) to have different names.
			string implementation = "Implementation";
			// Example: Name "Gain" with Implementation "Linear" selects a Linear class, while Name
			// "Inverse" with no Implementation selects Inverse.
			implementation = dictionary.ContainsKey(implementation) ? (string) dictionary[implementation] : (string)dictionary["Name"];
		
			switch (implementation)
			{
				case "Linear":
					// Each branch tests T before the as-cast, so the cast matches the created
					// class.
					if (typeof(T) == typeof (double))
					{
						return new FWE.Translators.Double.Linear(dictionary) as ITranslator<T>;
					}

					if (typeof(T) == typeof(int))
					{
						return new FWE.Translators.Int32.Linear(dictionary) as ITranslator<T>;
					}

					if (typeof(T) == typeof (uint))
					{
						return new FWE.Translators.UInt32.Linear(dictionary) as ITranslator<T>;
					}

					if (typeof (T) == typeof (bool))
					{
						return new FWE.Translators.Boolean.Linear(dictionary) as ITranslator<T>;
					}

					// Reached only for Linear with a T other than double, int, uint or bool, and
					// it falls through to the exception after the switch.
					break;
				case "Inverse":
					return new FWE.Translators.Double.Inverse(dictionary) as ITranslator<T>;
				case "LinearTimeConstant":
					return new FWE.Translators.Double.LinearTimeConstant(dictionary) as ITranslator<T>;
				case "LinearToDecibel":
					return new FWE.Translators.Double.LinearToDecibel(dictionary) as ITranslator<T>;
				case "Log2TimeConstant":
					return new FWE.Translators.Double.Log2TimeConstant(dictionary) as ITranslator<T>;
				default:
					throw new ArgumentException(string.Format("Error! {0} is not a valid translator implementation.", implementation));
			}
			
			// if we got here something weird happened
			throw new ArgumentException(String.Format("Error! {0} is not a valid Linear translator type.", typeof(T)));
		}

		/// <summary>
		/// Each map entry becomes a translator under its own name.
		/// </summary>
		public static IList<ITranslator> CreateDefaultTranslators()
		{
			return CreateTranslators(TranslatorMap.GetAllDefaultTranslatorProperties());
		}

		/// <summary>
		/// Legacy entries carry their parent's name as Implementation, so they reuse the parent's
		/// class under the legacy name.
		/// </summary>
		public static IList<ITranslator> CreateLegacyTranslators()
		{
			return CreateTranslators(TranslatorMap.GetAllLegacyTranslatorProperties());
		}

		private static IList<ITranslator> CreateTranslators(IList<IDictionary<string, object>> dictionaries)
		{
			List<ITranslator> translators = new List<ITranslator>();

			foreach (var properties in dictionaries)
			{
				// A missing TranslatorType key throws KeyNotFoundException, and an unknown type
				// throws, so the whole list is abandoned.
				string type = (string)properties["TranslatorType"];
				switch (type)
				{
					case "Boolean":
						translators.Add(CreateTranslator<bool>(properties));
						break;
					case "Double":
						translators.Add(CreateTranslator<double>(properties));
						break;
					case "Int32":
						translators.Add(CreateTranslator<int>(properties));
						break;
					case "UInt32":
						translators.Add(CreateTranslator<uint>(properties));
						break;
					default:
						throw new Exception(String.Format("Error! {0} is not a valid translator type.", type));
				}
			}

			return translators;
		}
	}
}
