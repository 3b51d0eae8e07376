/*
 * Declares CreateFittingConditionEvent and a same-named method taking bookmark name, fitting side
 * and fitting type.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICreateFittingConditionNotifier
	{
		event EventHandler<CreateFittingConditionEventArgs> CreateFittingConditionEvent;
		void CreateFittingCondition(string bookmarkName, Side fittingSide, FittingType type);
	}
}
