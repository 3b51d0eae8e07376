using Zenrovio.Framework;
using System;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
	/// <summary>
	/// Task to update the GATT MemoryEnable status of the hearing aid.
	/// </summary>
	public class TaskRefreshGATTMemoryEnable : CommunicationAgent.Task
	{
		/// <summary>
		/// Parameterized constructor.
		/// </summary>
		/// <param name="userCallback">Comm call back method </param>
		/// <param name="stateObject">State object</param>
		/// <param name="commAgent">communication agent</param>
		/// <param name="enable">True or False based on memory enable</param>
		/// <param name="memoryIndex">Current Memory index</param>
		/// <param name="side">The side that is being updated</param>
		public TaskRefreshGATTMemoryEnable(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, bool enable, int memoryIndex, Side side)
			: base(userCallback, stateObject, commAgent, side)
		{
			// No range check is done here; the index goes unchanged to UpdateGATT_MemoryEnable.
			MemoryIndex = memoryIndex;
			Enable = enable;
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
		/// Gets or sets the index of the memory.
		/// </summary>
		/// <value>The index of the memory.</value>
		private Int32 MemoryIndex { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [enable].
		/// </summary>
		/// <value><c>true</c> if [enable]; otherwise, <c>false</c>.</value>
		private Boolean Enable { get; set; }

		/// <summary>
		/// Updates the Memory Enable status of the hearing aid in service and GATT.
		/// </summary>
		public override void ExecuteBodyOnCommThread()
		{
			// The base body runs first; the update below is skipped without error when this side
			// has no instrument or no handle.
			base.ExecuteBodyOnCommThread();
			IProgrammingService programmingService = this.CommunicationAgent.GetInitializedProgrammingService();
			// Indexing by Side means the task expects a single side; the collection must have an
			// entry for that side.
			Instrument instruments = this.CommunicationAgent._instruments[this.Side];
			if(instruments == null)
			{
				return;
			}
			IAudiologyInstrumentHandle instrument = instruments.HiaAudiologyInstrumentHandle;
			if(instrument == null)
			{
				return;
			}
			// The programmer lock covers only the update call.
			using (programmingService.CreateLock())
			{
				programmingService.UpdateGATT_MemoryEnable(instrument, Enable, MemoryIndex);
			}
		}
	}
}
