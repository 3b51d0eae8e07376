using System;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Summary description for TickCountStamp.
	/// </summary>
	public class TickCountStamp
	{
		/// <summary>
		/// Creates a new instance of the TickCountStamp class.
		/// </summary>
		/// <param name="name"></param>
		public TickCountStamp(string name)
		{
			// The start time is set on construction, so ElapsedTime is meaningful after End even
			// if Start is never called.
			m_dateTimeStamp = DateTime.Now;
			m_name = name;
			m_message = "";

			m_startTime = System.DateTime.Now;
		}

		/// <summary>
		/// Creates a new instance of the TickCountStamp class.
		/// </summary>
		public TickCountStamp(string name, string message)
		{
			m_dateTimeStamp = DateTime.Now;
			m_name = name;
			m_message = message;

			m_startTime = System.DateTime.Now;
		}

		/// <summary>
		/// Called when we want to start the count.
		/// </summary>
		public void Start()
		{
			// Setting the end time equal to the start makes ElapsedTime near zero until End is
			// called, rather than carrying over an older span.
			m_endTime = System.DateTime.Now;
			m_startTime = System.DateTime.Now;

			m_dateTimeStamp = DateTime.Now;
		}

		/// <summary>
		/// Called when we want to stop the count.
		/// </summary>
		public void End()
        { m_endTime = System.DateTime.Now; }

		/// <summary>
		/// Gets the elapsed time between the start and the end of the count.
		/// </summary>
		public TimeSpan ElapsedTime
        { get { return m_endTime - m_startTime; } }

		/// <summary>
		/// The Date and Time for when this object was constructed.
		/// </summary>
		public DateTime StampedTime
		{
			get { return m_dateTimeStamp; }
		}

		/// <summary>
		/// The message stored with the stamp.
		/// </summary>
		public string Message
		{
			get { return m_message; }
		}

		#region private data members

		/// <summary>
		/// data member used to store the time when this object is created
		/// </summary>
		/// <remarks>
		/// creation date: 9/16/2005
		/// </remarks>
		private DateTime m_dateTimeStamp;

		/// <summary>
		/// data member used to store the name of this object, useful for keeping track
		/// </summary>
		/// <remarks>
		/// creation date: 9/16/2005
		/// </remarks>
		private string m_name;

		/// <summary>
		/// data member used to store the message of this object
		/// </summary>
		/// <remarks>
		/// creation date: 9/16/2005
		/// </remarks>
		private string m_message;

		/// <summary>
		/// data member used to store the time when startCount is called, i.e. the user starts using this object.
		/// </summary>
		/// <remarks>
		/// creation date: 9/16/2005
		/// </remarks>
		private DateTime m_startTime;

		/// <summary>
		/// data member used to store the time when endCount is called, i.e. the user mark the usage is finished. The 
		/// might be multiple start-end pairs to one object if user keeps tracking specific event throughout.
		/// </summary>
		/// <remarks>
		/// creation date: 9/16/2005
		/// </remarks>
		private DateTime m_endTime;

		#endregion
	}
}
