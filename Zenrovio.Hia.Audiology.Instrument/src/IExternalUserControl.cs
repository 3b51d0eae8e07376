/*
 * A user-control-enabled adjustment reporting whether tinnitus level, balance and mute functions
 * are enabled, and whether it triggers volume indicators.
 */
namespace Zenrovio.Hia.Audiology.Instrument {
	public interface IExternalUserControl : IUserControlEnabledAdjustment {
		bool IsTinnitusLevelControlEnabled { get; }
		bool IsBalanceControlEnabled { get; }
		bool IsMuteToggleEnabled { get; }
        bool CouldTinnitusLevelControlBeEnabled { get; }

        //Added for released v. 1.5.0 Inspire
        bool TriggersVolumeIndicators { get;}

	}
}
