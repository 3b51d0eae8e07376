using Zenrovio.Framework;
using System;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
	/// <summary>
	/// Task to set the side of a wired aid and write its fitting MDA to the instrument
	/// </summary>
	[Obfuscation(Exclude = true)]
	public class TaskResetWiredAidSide : CommunicationAgent.Task
	{
		/// <summary>
		/// The transaction is captured on the main thread in PreProcessOnMainThread and is only
		/// read on the comm thread, so pre-processing must run before the body.
		/// </summary>
		IInstrumentWriteTransaction _writeTransaction;
		/// <summary>
		/// Constructor that takes the comm agent.
		/// </summary>
		/// <param name="userCallback">AyncCallback objeect</param>
		/// <param name="stateObject">State object</param>
		/// <param name="commAgent">CommunicationAgent object</param>
		/// <param name="side">The side</param>
		public TaskResetWiredAidSide(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side)
			: base(userCallback, stateObject, commAgent, side)
		{
			// The handle is copied when the task is created; later changes to the agent's handle
			// do not reach this task.
			ProgrammerHandle = _commAgent.ProgrammerHandle;
		}

		/// <summary>
		/// Gets or sets the programmer handle.
		/// </summary>
		/// <value>The programmer handle.</value>
		public String ProgrammerHandle { get; set; }
		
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
				return false;
			}
		}

		/// <summary>
		/// main thread processing
		/// </summary>
		/// <param name="rightInstrument">The right instrument</param>
		/// <param name="leftInstrument">The left instrument</param>
		internal override void PreProcessOnMainThread(Instrument rightInstrument, Instrument leftInstrument)
		{
			base.PreProcessOnMainThread(rightInstrument, leftInstrument);

			var fittingInstrument = leftInstrument ?? rightInstrument;
			// The side is written into the instrument model before the transaction is captured, so
			// the captured fitting MDA already carries the new side.
			fittingInstrument.AudiologyInstrument.Side = this.Side;

			var fittingMda = fittingInstrument.AudiologyInstrument.FittingMDA as IFittingMdaV1;
			// FitTime is refreshed only when it differs from the 1970-01-01 value; an instrument
			// holding exactly that value keeps it. Only V1 fitting MDAs are handled.
			if (fittingMda != null && fittingMda.FitTime != new DateTime(1970,1,1,0,0,0,0))
			{
				fittingMda.FitTime = DateTime.Now;
			}

			// Only the fitting MDA is written, to both volatile and non-volatile memory.
			var instructions = new WriteTransactionInstructions(_side, InstrumentContentTypes.FittingMda, InstrumentWriteOptions.VolatileAndNonVolatile);
			// The capture uses the instrument's own handle, while the write later goes to the
			// handle passed to the comm thread.
			_writeTransaction = fittingInstrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(fittingInstrument.HiaAudiologyInstrumentHandle, instructions);
		}

		/// <summary>
		/// Writes the captured transaction to the instrument
		/// </summary>
		/// <param name="programmingService"></param>
		/// <param name="rightInstrumentHandle"></param>
		/// <param name="leftInstrumentHandle"></param>
		protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle)
		{
			IAudiologyInstrumentHandle activeInstrument = leftInstrumentHandle ?? rightInstrumentHandle;
			
			//perform the write to the device from single left or right instrument
			using (programmingService.CreateLock())
			{
				// Only one handle receives the transaction; when both are present, the left one
				// does.
				programmingService.WriteTransaction(activeInstrument, _writeTransaction);
			}
		}
	}
	
}
