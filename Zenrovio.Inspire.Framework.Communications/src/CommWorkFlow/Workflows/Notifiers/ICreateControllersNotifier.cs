/*
 * Declares CreateControllersEvent and a method taking bookmark, side, fitting type, a
 * new-instrument flag and a fitting condition typed only as object.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICreateControllersNotifier
	{
		event EventHandler<CreateControllersEventArgs> CreateControllersEvent;
		void CreateControllers(string bookmarkName, Side fittingSide, FittingType type, bool addingNewInstrument, object fittingCondition);
	}
}
