using Zenrovio.Framework;
using System;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
	/// <summary>
	/// SubjectiveSpace Task Class needed because it sets the flag not to mute the instrument, whereas general write transaction muted the instrument
	/// </summary>
	internal class TaskSubjectiveSpaceWriteTransaction : TaskWriteTransaction
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TaskSubjectiveSpaceWriteTransaction"/> class.
		/// </summary>
		/// <param name="userCallback">The user callback.</param>
		/// <param name="stateObject">The state object.</param>
		/// <param name="commAgent">The comm agent.</param>
		/// <param name="writeTransaction">The write transaction.</param>
		/// <param name="initiator">Specifies that the Task was initiated by the framework or the user.</param>
		public TaskSubjectiveSpaceWriteTransaction(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, IInstrumentWriteTransaction writeTransaction, InstrumentOperationInitiator initiator)
			: base(userCallback, stateObject, commAgent, writeTransaction, initiator)
		{
		}

		/// <summary>
		/// Sets mute before write to false
		/// </summary>
		/// <param name="rightInstrument">The right instrument</param>
		/// <param name="leftInstrument">The left instrument</param>
		internal override void PreProcessOnMainThread(Instrument rightInstrument, Instrument leftInstrument)
		{
			// The base pre-processing runs first, and the flag is cleared afterwards, so this
			// override wins over any value the base sets.
			base.PreProcessOnMainThread(rightInstrument, leftInstrument);
			// Clearing this keeps the instrument from being muted for this write, unlike a general
			// write transaction.
			bMuteBeforeWrite = false;
		}
	}
}
