/*
 * Wraps an instrument up/down adjustment so that each Increment or Decrement runs as a task
 * dispatched on the fitting instrument. The base proxy is built from the adjustment in the memory
 * that is current at construction. Each step looks the adjustment up again when its task runs,
 * using the instrument's current memory index at that moment.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
	#region Delegates

	/// <summary>
	/// Get upDown adjustment from instrument
	/// </summary>
	public delegate Hia.Audiology.Instrument.IUpDownAdjustment GetUpDownAdjustment(Hia.Audiology.Instrument.IMemory theMemory);

	#endregion

	/// <summary>
	/// Represents a user value adjustment which (delegates)executes on the Instrument Thread
	/// </summary>
	public sealed class ThreadedUpDownAdjustment: UpDownAdjustmentProxy
	{

		#region Members

		readonly FittingInstrument _FI;
		readonly GetUpDownAdjustment _GetAdjustment;

		#endregion

		#region Construction

		/// <summary>
		/// Construct
		/// </summary>
		public ThreadedUpDownAdjustment(FittingInstrument fi, GetUpDownAdjustment getAdjustment)
			: base(getAdjustment(fi.CurrentMemory))
		{
			_FI = fi;
			_GetAdjustment = getAdjustment;
		}

		#endregion

		#region UpDownAdjustment implementation

		public override void Decrement()
		{
			_FI.DispatchTask(createAdjustmentSetter(true));
		}

		public override void Increment()
		{
			_FI.DispatchTask(createAdjustmentSetter(false));
		}

		#endregion

		#region Helpers

		/// <summary>
		/// The returned action resolves the adjustment when it executes, not when it is created. A
		/// memory switch before the task runs therefore changes which adjustment is stepped.
		/// </summary>
		private FittingInstrument.InstrumentAction createAdjustmentSetter(bool decrement)
		{
			return (ins) =>
			{
                var updown = _GetAdjustment(ins.GetMemory(_FI.CurrentMemoryIndex));

                if (decrement) updown.Decrement(); else updown.Increment();

				// The action always returns true to the dispatcher after stepping once.
				return true;
			};
		}
		
		#endregion

	}
}
