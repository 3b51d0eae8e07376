/*
 * Data objects for one update as read from JSON with Json.NET: UpdateBase describes the update and
 * its target application and versions, and UpdateFile describes each file with its size, hash,
 * URL, parameters and the exit codes that count as success or cancel. Versions travel as strings
 * via VersionConverter, and the AsString properties give text forms, with success codes written as
 * compact comma and colon ranges.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Zenrovio.Updater2.Common
{
	internal interface IUpdateBase
	{
		string Application { get; set; }
		string Description { get; set; }
		UpdateFile[] Files { get; set; }
		Guid Id { get; set; }
		bool Mandatory { get; set; }
		bool RequiresUser { get; set; }
		string Title { get; set; }
		UpdateType UpdateType { get; set; }
		Version Version { get; set; }
	}

	[Serializable]
	public class UpdateBase : IUpdateBase
	{
		[JsonProperty("id")]
		public Guid Id { get; set; }

		[JsonProperty("application")]
		public string Application { get; set; }

		[JsonProperty("title")]
		public string Title { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		[JsonConverter(typeof(VersionConverter))]
		public Version Version { get; set; }

		/// <summary>
		/// Throws when Version is null on read, and on write when the text is not a valid version.
		/// </summary>
		public string VersionAsString
		{
			get
			{
				return Version.ToString();
			}

			set
			{
				Version = new Version(value);
			}
		}

		[JsonConverter(typeof(VersionConverter))]
		public Version FromVersion { get; set; }

		/// <summary>
		/// Unlike VersionAsString: reading it with a null FromVersion gives null.
		/// </summary>
		public string FromVersionAsString
		{
			get
			{
				return FromVersion == null ? null : FromVersion.ToString();
			}

			set
			{
				FromVersion = value == null ? null : new Version(value);
			}
		}

		[JsonProperty("updateType")]
		public UpdateType UpdateType { get; set; }

		[JsonProperty("requiresUser")]
        public bool RequiresUser { get; set; }

		[JsonProperty("mandatory")]
        public bool Mandatory { get; set; }

		private UpdateFile[] files;

		[JsonProperty("files")]
		public UpdateFile[] Files
		{
			get
			{
				return this.files;
			}

			set
			{
				this.files = value;
			}
		}
	}

	[Serializable]
	public class UpdateFile
	{
		[JsonProperty("size")]
		public ulong Size { get; set; }

		[JsonProperty("HashValue")]
		public byte[] HashValue { get; set; }
		
		[JsonProperty("successExitCodes")]
		public List<int> SuccessExitCodes { get; set; } = new List<int>();

		/// <summary>
		/// Reading sorts SuccessExitCodes in place; writing clears that same list and refills it,
		/// so existing references see the new codes.
		/// </summary>
		public string SuccessExitCodesAsString
		{
			get
			{
				return ConvertListToString(SuccessExitCodes);
			}

			set
			{
				ConvertStringToList(value, SuccessExitCodes);
			}
		}

		/// <summary>
		/// Stays 1602 unless the JSON or a caller sets another value.
		/// </summary>
		[JsonProperty("cancelExitCode")]
		public int CancelExitCode { get; set; } = 1602;
		
		/// <summary>
		/// Entries are comma-separated and a:b expands inclusively, so "5,1:3" gives 1, 2, 3, 5
		/// after sorting. A range with a above b adds nothing, duplicates are kept, null or empty
		/// yields an empty list, and a blank or non-numeric entry throws FormatException.
		/// </summary>
		private void ConvertStringToList(string listAsString, List<int> list)
		{
			list.Clear();

			if (!string.IsNullOrEmpty(listAsString))
			{
				string[] entries = listAsString.Split(',');
				foreach (string value in entries)
				{
					if (value.Contains(":"))
					{
						string[] values = value.Split(':');
						int min = System.Int32.Parse(values[0], System.Globalization.CultureInfo.InvariantCulture);
						int max = System.Int32.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture);
						for (int i = min; i <= max; ++i)
						{
							list.Add(i);
						}
					}
					else
					{
						list.Add(System.Int32.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
					}
				}
				list.Sort();
			}
		}

		/// <summary>
		/// Collapses consecutive runs into a:b. For 1, 2, 3, 5: 1 starts the text, 2 and 3 extend a
		/// run, 5 closes it as ":3" then adds ",5", giving "1:3,5". An empty list gives an empty
		/// string.
		/// </summary>
		private string ConvertListToString(List<int> list)
		{
			list.Sort();
			string result = string.Empty;
			int lastValue = 0;
			bool firstValue = true;
			bool firstRangeValue = false;

			foreach (int value in list)
			{
				if (firstValue)
				{
					result = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
					firstValue = false;
				}
				else if (value == lastValue + 1)
				{
					firstRangeValue = true;
				}
				else if (firstRangeValue)
				{
					result += (":" + lastValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
					result += ("," + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
					firstRangeValue = false;
				}
				else
				{
					result += ("," + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
				}
				lastValue = value;
			}

			// If the last value was a range make sure to print it
			if (firstRangeValue)
			{
				result += (":" + lastValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}

			return result;
		}

		[JsonProperty("url")]
		public string Url { get; set; }

		[JsonProperty("parameters")]
		public string Parameters { get; set; }

		public override string ToString()
		{
			return Url;
		}

		/// <summary>
		/// The copy shares the SuccessExitCodes list and HashValue array with the source, so
		/// changing them through either object affects both.
		/// </summary>
		public UpdateFile Clone()
		{
			return new UpdateFile { CancelExitCode = this.CancelExitCode, HashValue = this.HashValue, Parameters = this.Parameters, Size = this.Size, SuccessExitCodes = this.SuccessExitCodes, Url = this.Url };
		}
	}
}
