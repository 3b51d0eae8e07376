/*
 * Declares GetConnectedSideEvent and a same-named method taking a bookmark name and the fitting
 * side.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IGetConnectedSideNotifier
	{
		event EventHandler<GetConnectedSideEventArgs> GetConnectedSideEvent;
		void GetConnectedSide(string bookmarkName, Side fittingSide);
	}
}
