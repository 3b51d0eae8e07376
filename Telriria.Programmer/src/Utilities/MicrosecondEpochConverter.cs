using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Telriria.Programmer.Utilities {
	internal class MicrosecondEpochConverter : JsonConverter<DateTime> {

		/// <summary>
		/// Epoch referred to 1 JAN 1970
		/// </summary>
		private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Input is microseconds since the Unix epoch; the integer division drops sub-millisecond
		/// precision, e.g. 1500 becomes 1 ms.
		/// </summary>
		public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) {
			var epochMicroseconds = reader.TokenType == JsonTokenType.String
				? long.Parse(reader.GetString(), NumberStyles.Integer, CultureInfo.InvariantCulture)
				: reader.GetInt64();
			return _epoch.AddMilliseconds(epochMicroseconds / 1_000);
		}

		public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options) {
			// Writes milliseconds with "000" appended as a string, e.g. 1.5 s after the epoch
			// becomes "1500000"; Read accepts this string form as well as a JSON number.
			writer.WriteStringValue(((long)(value - _epoch).TotalMilliseconds).ToString(CultureInfo.InvariantCulture) + "000");
		}
	}
}
