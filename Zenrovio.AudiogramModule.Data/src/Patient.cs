/*
 * Plain holder for a patient's three name parts and birth date. DisplayName builds a single
 * readable string from whichever name parts are non-empty.
 */
using System;
using System.Xml.Serialization;
using System.Text;

namespace Zenrovio.AudiogramModule.Data
{
	/// <summary>
	/// Summary description for Patient.
	/// </summary>
	public class Patient
	{
		private string m_firstName = string.Empty;
		private string m_middleName = string.Empty;
		private string m_lastName = string.Empty;
		/// <summary>
		/// Defaults to today's date with the time part removed.
		/// </summary>
		private DateTime m_birthDate = DateTime.Now.Date;

		public Patient()
		{
		}

		public Patient( string firstName, string middleName, string lastName )
		{
			m_firstName = firstName;
			m_middleName = middleName;
			m_lastName = lastName;
		}

		public string FirstName
		{
			get{return m_firstName;}
			set{m_firstName = value;}
		}

		public string MiddleName
		{
			get{return m_middleName;}
			set{m_middleName = value;}
		}

		public string LastName
		{
			get{return m_lastName;}
			set{m_lastName = value;}
		}

		public DateTime BirthDate
		{
			get{return m_birthDate;}
			set{m_birthDate = value;}
		}

		/// <summary>
		/// Joins the non-empty parts with single spaces and adds a period after a one-letter middle
		/// name. First "Jo", middle "K", last "Ray" gives "Jo K. Ray"; with only a last name set,
		/// just that name is returned.
		/// </summary>
		public string DisplayName()
		{
			// Construct a display name
			StringBuilder sb = new StringBuilder();
			if( m_firstName.Length > 0 ){
				sb.Append( m_firstName );
			}
			if( m_middleName.Length > 0 ){
				if( sb.Length > 0 ){
					sb.Append( " " );
				}
				sb.Append( m_middleName );
				if( m_middleName.Length == 1 ){
					sb.Append( "." );
				}
			}
			if( m_lastName.Length > 0 ){
				if( sb.Length > 0 ){
					sb.Append( " " );
				}
				sb.Append( m_lastName );
			}
			return sb.ToString();
		}
	}
}
