/*
 * Holds the metadata shared by all translators, read once from a dictionary at construction. The
 * generic subclass adds the value type and leaves both conversions abstract for the concrete
 * translators. Name and SignBitAssumed are required, while Description and Implementation fall
 * back to placeholder text.
 */
using System;
using System.Collections.Generic;

namespace FWE.Translators
{
	public abstract class Translator<T> : Translator, ITranslator<T> where T : struct
	{
		#region Constructors

		public Translator(IDictionary<string, object> dictionary) : base(dictionary)
		{
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Reports the generic argument, for example typeof(int) for a Translator&lt;int&gt;.
		/// </summary>
		public override Type TranslatorType
		{
			get { return typeof(T); }
		}

		#endregion

		#region Public Methods

		public abstract T ParamToDsp(T paramValue);
		public abstract T DspToParam(T dspValue);

		#endregion
	}

	public abstract class Translator : ITranslator
	{
		readonly string m_Name;
		readonly string m_Description;
		readonly bool m_SignBitAssumed;
		readonly string m_Implementation;

		/// <summary>
		/// A missing Name or SignBitAssumed throws ArgumentException; a value of the wrong type
		/// throws InvalidCastException at its cast.
		/// </summary>
		public Translator(IDictionary<string, object> dictionary)
		{
			if (!(dictionary.ContainsKey("Name")))
			{
				throw new ArgumentException("The translator requires a Name to be supplied.");
			}
			
			if (!(dictionary.ContainsKey("SignBitAssumed")))
			{
				throw new ArgumentException("The translator requires a SignBitAssumed value to be supplied.");
			}
						
			m_Name = (string)(dictionary["Name"]);
			m_Description = dictionary.ContainsKey("Description") ? (string)(dictionary["Description"]) : "No description supplied";
			m_SignBitAssumed = (bool)(dictionary["SignBitAssumed"]);
			m_Implementation = dictionary.ContainsKey("Implementation") ? (string)(dictionary["Implementation"]) : "None";
		}
		
		#region Public Properties

		public string Name
		{
			get
			{
				return m_Name;
			}
		}
		
		public string Description
		{
			get
			{
				return m_Description;
			}
		}

		public bool SignBitAssumed
		{
			get
			{
				return m_SignBitAssumed;
			}
		}

		public string Implementation
		{
			get
			{
				return m_Implementation;
			}
		}
		
		public abstract Type TranslatorType { get; }

		/// <summary>
		/// Builds a new dictionary on every call, so overrides can add keys to it without affecting
		/// later calls. Its keys mirror the ones the constructor reads.
		/// </summary>
		public virtual IDictionary<string, object> Properties
		{
			get
			{
				var properties = new Dictionary<string, object>() 
				{ 
					{ "Name", Name }, 
					{ "Description", Description },
					{ "SignBitAssumed", SignBitAssumed },
					{ "Implementation", Implementation }
				};
				return properties;
			}
		}

		#endregion
	}
}
