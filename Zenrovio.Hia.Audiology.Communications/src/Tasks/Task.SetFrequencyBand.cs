using Zenrovio.Framework;
using System;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
	/// <summary>
	/// Purpose : Sets the frequency band used for wireless programming.
	/// </summary>
	[Obfuscation(Exclude = true)]
	public class TaskSetFrequencyBand : CommunicationAgent.Task
	{
		/// <summary>
		/// Denotes the frequency band to be used for wireless programming
		/// </summary>
		private Byte _frequencyBand;

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskSetFrequencyBand"/> class.
		/// </summary>
		/// <param name="userCallback">The user callback.</param>
		/// <param name="stateObject">The state object.</param>
		/// <param name="commAgent">The comm agent.</param>
		/// <param name="FrequencyBand">The frequency band.</param>
		public TaskSetFrequencyBand(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Byte FrequencyBand)
			: base(userCallback, stateObject, commAgent)
		{
			// The byte is passed unchanged; which bands are valid is left to SetFrequencyBand.
			_frequencyBand = FrequencyBand;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is write task.
		/// </summary>
		/// <value><c>true</c> if this instance is write task; otherwise, <c>false</c>.</value>
		public override bool IsWriteTask
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether [abort on write failure].
		/// </summary>
		/// <value><c>true</c> if [abort on write failure]; otherwise, <c>false</c>.</value>
		public override bool AbortOnWriteFailure
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Executes the body on comm thread.
		/// </summary>
		/// <param name="programmingService">The programming service.</param>
		/// <param name="rightInstrumentHandle">The right instrument handle.</param>
		/// <param name="leftInstrumentHandle">The left instrument handle.</param>
		protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle)
		{
			// This configures the programmer rather than an instrument, so the handles are
			// ignored.
			programmingService.SetFrequencyBand(_frequencyBand);
		}
	}
}
