/*
 * Combines the min/max measurable, position, up/down and tool-tip adjustment contracts into one
 * CROS/BiCROS adjustment that also lists its supported device types.
 */
using System.Collections.Generic;

using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument {
	public interface ICrosBiCrosAdjustment : IAdjustment,
											 IMinMaxMeasurableAdjustment,
											 IPositionAdjustment,
											 IUpDownAdjustment,
											 IToolTipAdjustment {
		IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes { get; }
	}
}
