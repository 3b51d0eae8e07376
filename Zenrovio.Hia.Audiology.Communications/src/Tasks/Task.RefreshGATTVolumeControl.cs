using Zenrovio.Framework;
using System;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
	/// <summary>
	/// Task to write the new GATT volume control to the hearing instrument, and also update in service.
	/// </summary>
	public class TaskRefreshGATTVolumeControl : CommunicationAgent.Task
	{
		/// <summary>
		/// parameterized constructor.
		/// </summary>
		/// <param name="userCallback">Comm call back method </param>
		/// <param name="stateObject">State object</param>
		/// <param name="commAgent">communication agent</param>
		/// <param name="volumeControlLevel">The volume control level.</param>
		/// <param name="side">The side that is being updated</param>
		public TaskRefreshGATTVolumeControl(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Int32 volumeControlLevel, Side side)
			: base(userCallback, stateObject, commAgent, side)
		{
			// The level is stored as given, with no clamping; its range is left to
			// UpdateGATT_HAVolumeControlLevel.
			VolumeControlLevel = volumeControlLevel;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is write task.
		/// </summary>
		/// <value><c>true</c> if this instance is write task; otherwise, <c>false</c>.</value>
		public override bool IsWriteTask
		{
			get
			{
				return true;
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
				return true;
			}
		}

		/// <summary>
		/// Gets or sets GATT volume control.
		/// </summary>
		/// <value>The GATT_ volume control.</value>
		private Int32 VolumeControlLevel { get; set; }

		/// <summary>
		/// Updates the GATT Local Volume Control value of the hearing aid in service and GATT.
		/// </summary>
        public override void ExecuteBodyOnCommThread()
        {
			// As with the memory-enable task, a side without an instrument or handle ends the body
			// silently and the callback still reports completion.
			base.ExecuteBodyOnCommThread();
            IProgrammingService programmingService = this.CommunicationAgent.GetInitializedProgrammingService();
            Instrument instruments = this.CommunicationAgent._instruments[this.Side];
            if (instruments == null)
            {
                return;
            }
            IAudiologyInstrumentHandle instrument = instruments.HiaAudiologyInstrumentHandle;
            if (instrument == null)
            {
                return;
            }
            using (programmingService.CreateLock())
            {
                // The write happens under the programmer lock so that it does not interleave with
                // other tasks on the same programmer.
                programmingService.UpdateGATT_HAVolumeControlLevel(instrument, VolumeControlLevel);
            }
        }
	}
}
