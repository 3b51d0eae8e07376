using System;
using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.Framework
{
	/// <summary>
	/// Singleton which maps the FirmwareDefinitionType member names to their values.
	/// </summary>
	public sealed class FirmwareDefinitionTypeStrings
	{
		private static readonly FirmwareDefinitionTypeStrings _instance = new FirmwareDefinitionTypeStrings();
		private readonly IDictionary _stringToEnumMap = new Dictionary<string, int>();

		private FirmwareDefinitionTypeStrings()
		{
			foreach (FirmwareDefinitionType value in Enum.GetValues(typeof(FirmwareDefinitionType)))
			{
				_stringToEnumMap[value.ToString()] = (int)value;
			}
		}

		public static FirmwareDefinitionTypeStrings Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Member name to its integer value.
		/// </summary>
		public IDictionary StringToEnumMap
		{
			get { return _stringToEnumMap; }
		}
	}
}
