/*
 * Keeps only comments and an evaluation date, with the same change-raising setters as PrivateData,
 * and handles its own binary serialization through ISerializable. GetObjectData writes two named
 * values and the protected constructor reads them back, so the key strings in the two places must
 * match exactly.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Security.Permissions;

namespace Zenrovio.AudiogramModule.Data
{
	[Serializable(), SerializationCompatibility("1.0.0.0")]
	public class PrivateDataOld : ISerializable 
	{
		public event EventHandler CommentsChanged;

		public event EventHandler EvaluationDateChanged;

		private string m_comments = string.Empty;
		private DateTime m_evaluationDate = DateTime.Now;

		public PrivateDataOld()
		{
		}

		/// <summary>
		/// The formatter calls this instead of the public constructor. If the stream lacks either
		/// key, the SerializationInfo getter throws rather than falling back to a default.
		/// </summary>
		protected PrivateDataOld ( SerializationInfo info, StreamingContext context ) 
		{
			m_comments = info.GetString( "comments" );
			m_evaluationDate = info.GetDateTime( "evaluationdate" );
		}

		public string Comments
		{
			get{return m_comments;}
			set
			{
				if (value.Length > 1024)
				{
					throw new Exception(string.Format("The length of your comments exceeds the allowable length of {0} characters.", 1024.ToString()));
				}
				if (String.Compare(m_comments, value, true) != 0)
				{
					m_comments = value;
					OnCommentsChanged();
				}
			}
		}


		public DateTime EvaluationDate
		{
			get{return m_evaluationDate;}
			set
			{
				if (m_evaluationDate != value)
				{
					m_evaluationDate = value;
					OnEvaluationDateChanged();
				}
			}
		}

		protected virtual void OnCommentsChanged() 
		{
			if (CommentsChanged != null)
			{
				CommentsChanged(this,
					System.EventArgs.Empty);
			}
		}

		protected virtual void OnEvaluationDateChanged() 
		{
			if (EvaluationDateChanged != null)
			{
				EvaluationDateChanged(this,
					System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// The Demand requires callers to hold serialization formatter permission before the
		/// object's state is handed to them.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData ( SerializationInfo info,	StreamingContext context) 
		{
			info.AddValue("comments", m_comments);
			info.AddValue("evaluationdate", m_evaluationDate);
		}	
	}
}
