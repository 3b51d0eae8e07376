/*
 * Holds the comments, evaluation date, employee name, license, equipment and calibration date of
 * an evaluation. Each has its own change event, raised only when a setter sees a different value.
 * String setters compare ignoring case; date setters compare exactly. The class is binary
 * serializable: fields added later are marked optional and are reset by an OnDeserializing
 * callback, so streams that lack them still load with empty strings and DateTime.MinValue.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Zenrovio.AudiogramModule.Data
{
	[Serializable(), SerializationCompatibility("1.0.0.0")]
	public class PrivateData
	{
		/// <summary>
		/// occurs when the comments change
		/// </summary>
		public event EventHandler CommentsChanged;

		/// <summary>
		/// occurs when the evaluation date changes
		/// </summary>
		public event EventHandler EvaluationDateChanged;

		/// <summary>
		/// occurs when the employee changes
		/// </summary>
		public event EventHandler EmployeeChanged;

		/// <summary>
		/// occurs when the license changes
		/// </summary>
		public event EventHandler LicenseChanged;

		/// <summary>
		/// occurs when the audiogram equipment changes
		/// </summary>
		public event EventHandler AudiogramEquipmentChanged;

		/// <summary>
		/// occurs when the calibration date changes
		/// </summary>
		public event EventHandler CalibrationDateChanged;

		private string m_comments = string.Empty;
		/// <summary>
		/// Defaults to the current date and time, while the calibration date defaults to
		/// DateTime.MinValue.
		/// </summary>
		private DateTime m_evaluationDate = DateTime.Now;
		/// <summary>
		/// OptionalField lets the formatter read a stream that lacks these four fields instead of
		/// failing. VersionAdded=2 records the version that introduced them.
		/// </summary>
		[OptionalField(VersionAdded=2)]
		private string m_employeeName = string.Empty;
		[OptionalField(VersionAdded=2)]
		private string m_audiogramEquipment = string.Empty;
		[OptionalField(VersionAdded=2)]
		private DateTime m_calibrationDate = DateTime.MinValue;
		[OptionalField(VersionAdded=2)]
		private string m_license = string.Empty;

		public PrivateData()
		{
		}

		/// <summary>
		/// Runs before the stream's values are applied. Deserialization skips the constructor and
		/// field initializers, so without this callback a stream missing the optional strings would
		/// leave them null. Fields that are present in the stream overwrite these defaults
		/// afterwards.
		/// </summary>
		[OnDeserializing()]
		private void DeserializindVersion2(StreamingContext context)
		{
			this.m_employeeName = string.Empty;
			this.m_audiogramEquipment = string.Empty;
			this.m_license = string.Empty;
			this.m_calibrationDate = DateTime.MinValue;

		}

		public string EmployeeName
		{
			get{return m_employeeName;}
			set
			{
				// Case-insensitive: a change in letter case only keeps the old text and raises no
				// event. License, AudiogramEquipment and Comments behave the same way.
				if (String.Compare(m_employeeName, value, true) != 0)
				{
					m_employeeName = value;
					OnEmployeeNameChanged();
				}
			}
		}

		public string License
		{
			get{return m_license;}
			set
			{
				if (String.Compare(m_license, value, true) != 0)
				{
					m_license = value;
					OnLicenseChanged();
				}
			}
		}

		public string AudiogramEquipment
		{
			get{return m_audiogramEquipment;}
			set
			{
				if (String.Compare(m_audiogramEquipment, value, true) != 0)
				{
					m_audiogramEquipment = value;
					OnAudiogramEquipmentChanged();
				}
			}

		}

		public DateTime CalibrationDate
		{
			get{return m_calibrationDate;}
			set
			{
				if (m_calibrationDate != value)
				{
					m_calibrationDate = value;
					OnCalibrationDateChanged();
				}
			}
		}

		protected virtual void OnCalibrationDateChanged() 
		{
			if (CalibrationDateChanged != null)
			{
				CalibrationDateChanged(this,
					System.EventArgs.Empty);
			}
		}

		protected virtual void OnAudiogramEquipmentChanged() 
		{
			if (AudiogramEquipmentChanged != null)
			{
				AudiogramEquipmentChanged(this,
					System.EventArgs.Empty);
			}
		}


		protected virtual void OnLicenseChanged() 
		{
			if (LicenseChanged != null)
			{
				LicenseChanged(this,
					System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raises EmployeeChanged, whose name differs from this method and from the EmployeeName
		/// property.
		/// </summary>
		protected virtual void OnEmployeeNameChanged() 
		{
			if (EmployeeChanged != null)
			{
				EmployeeChanged(this,
					System.EventArgs.Empty);
			}
		}

		public string Comments
		{
			get{return m_comments;}
			set
			{
				// The length check runs before the comparison. Text over 1024 characters throws a
				// plain Exception and leaves the stored comments unchanged; exactly 1024
				// characters is accepted.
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
	}
}
