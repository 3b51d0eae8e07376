/*
 * Mutable holder for a receiver reading: its matrix, RIC receiver type and a processed flag.
 * ReceiverChangeSideManager passes ReceiverType and Matrix to ChangeReceiver, and treats
 * ReceiverType None as no pending resistive ID change.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing
{
	public class ResistiveIDReceiver
	{
		#region Fields

		private bool _processed;
		private Matrix _matrix;

		private RICReceiverTypeEnum _ReceiverType;

		#endregion Fields

		#region Properties

		public bool Processed
		{
			get { return _processed; }
			set { _processed = value; }
		}

		public Matrix Matrix
		{
			get { return _matrix; }
			set { _matrix = value; }
		}

		public RICReceiverTypeEnum ReceiverType
		{
			get { return _ReceiverType; }
			set { _ReceiverType = value; }
		}

		#endregion Properties
	}
}
