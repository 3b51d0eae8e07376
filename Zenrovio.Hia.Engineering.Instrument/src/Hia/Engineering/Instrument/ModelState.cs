/*
 * Holds a name and a set of string key/value pairs for a model, and renders them as text.
 * Subclasses fill the pairs through the string indexer.
 */
using System.Text;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Instrument
{
	/// <summary>
	///  Base class for Model State.
	/// </summary>
	public abstract class ModelState
	{
		readonly string _name = string.Empty;
		readonly Dictionary<string, string> _values = new Dictionary<string, string>();

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">ModelState Name</param>
		protected ModelState( string name )
		{
			_name = name;
		}

		public string this[string name]
		{
			get 
			{
				string tmp;
				if (_values.TryGetValue(name, out tmp))
					return tmp;

				// A key that was never set reads as an empty string instead of throwing.
				return string.Empty;
			}
			set
			{
				_values[name] = value;
			}
		}

		public override string ToString()
		{
			var builder = new StringBuilder();
			builder.AppendLine( _name );
			foreach( KeyValuePair<string, string> state in _values )
			{
				// Each pair ends with a bare \n, while the name line above uses AppendLine's
				// Environment.NewLine.
				builder.AppendFormat( CultureInfo.InvariantCulture, "{0}: {1}\n", state.Key, state.Value );
			}

			return builder.ToString();
		}
	}
}
