/*
 * Pairs left and right UserVolumeData and counts a side's measurement as present only when the
 * base check passes and that side's volume control type is not None. Refresh updates each non-null
 * side for the given memory type. It then raises change notifications for that side's existence
 * and for the combined MeasurementExists.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
	public class UserVolumeDataMapping : DataLoggingMeasuredObjectMapping<UserVolumeData>
	{
		public UserVolumeDataMapping(UserVolumeData leftVolumeData, UserVolumeData rightVolumeData) : base(leftVolumeData, rightVolumeData)
		{

		}

		public override bool LeftMeasurementExists
		{
			get { return base.LeftMeasurementExists && LeftMeasurement.CurrentVolumeControlType != DataLogVolumeControlType.None; }
		}

		public override bool RightMeasurementExists
		{
			get { return base.RightMeasurementExists && RightMeasurement.CurrentVolumeControlType != DataLogVolumeControlType.None; }
		}

		public void Refresh(MemoryType memoryType)
		{
			if (LeftMeasurement != null)
			{
				LeftMeasurement.Refresh(memoryType);
				RaisePropertyChanged(() => LeftMeasurementExists);
			}
			if (RightMeasurement != null)
			{
				RightMeasurement.Refresh(memoryType);
				RaisePropertyChanged(() => RightMeasurementExists);
			}
			RaisePropertyChanged(() => MeasurementExists);
		}
	}
}
