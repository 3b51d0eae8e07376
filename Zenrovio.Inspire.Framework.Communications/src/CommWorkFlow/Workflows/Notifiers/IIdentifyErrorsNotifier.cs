/*
 * Declares five events for problems found while identifying an instrument, each with a matching
 * method: three take a side and ProgrammerHandleInfo, one takes only a side, and one takes a side
 * and an exception.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IIdentifyErrorsNotifier
	{
		event EventHandler<AidAndCatalogNotCompatibleEventArgs> AidAndCatalogNotCompatible;
		event EventHandler<AidNeedsNewVersionOfInspireEventArgs> AidNeedsNewVersionOfInspire;
		event EventHandler<AidIsPiccoloDeviceEventArgs> AidIsPiccoloDevice;
		/// <summary>
		/// Carries only a side through the shared CommSideEventArgs, mirroring
		/// NotifyAidNotReadyToBeFit's single parameter.
		/// </summary>
		event EventHandler<CommSideEventArgs> AidNotReadyToBeFit;
		event EventHandler<IdentifyExceptionEventArgs> ExceptionDuringIdentify;

		void NotifyAidAndCatalogNotCompatible(Side side,
			ProgrammerHandleInfo programmmerHandleInfo);

		void NotifyAidNeedsNewVersionOfInspire(Side side,
			ProgrammerHandleInfo programmmerHandleInfo);

		void NotifyAidIsPiccoloDevice(Side side,
			ProgrammerHandleInfo programmmerHandleInfo);

		void NotifyAidNotReadyToBeFit(Side side);
		/// <summary>
		/// Prefixed Handle rather than Notify, unlike the other four methods; its event is
		/// ExceptionDuringIdentify.
		/// </summary>
		void HandleIdentifyException(Side side, Exception ex);
	}
}
