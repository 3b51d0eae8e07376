/*
 * Event data that ReceiverChangeSideManager raises through PendingReceiverChanged, carrying the
 * pending matrix and RIC receiver type from before and after a change, plus a check for whether
 * anything actually differs.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing
{
	public class ReceiverChangeEventArgs : EventArgs
	{
		#region Properties

		//Old matrix
		public Matrix OldMatrix;

		//Old ric receiver type
		public RICReceiverTypeEnum OldReceiverType;

		//New matrix
		public Matrix NewMatrix;

		//New ric receiver type
		public RICReceiverTypeEnum NewReceiverType;

		#endregion Properties

		#region Constructors

		public ReceiverChangeEventArgs(Matrix oldMatrix, RICReceiverTypeEnum oldReceiverType, Matrix newMatrix, RICReceiverTypeEnum newReceiverType)
		{
			this.OldMatrix = oldMatrix;
			this.OldReceiverType = oldReceiverType;
			this.NewMatrix = newMatrix;
			this.NewReceiverType = newReceiverType;
		}

		#endregion Constructors

		public bool IsRealChange
		{
			get
			{
				// True when only one matrix is null, when both exist but differ in Gain or Output,
				// or when the receiver types differ; two null matrices count as equal, so clearing
				// an already empty change gives false.
				return
					(OldMatrix != null && NewMatrix == null) ||
					(OldMatrix == null && NewMatrix != null) ||
					(OldMatrix != null && NewMatrix != null && (OldMatrix.Gain != NewMatrix.Gain || OldMatrix.Output != NewMatrix.Output)) ||
					(OldReceiverType != NewReceiverType);
			}
		}
	}
}
