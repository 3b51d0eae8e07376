/*
 * Declares CheckBrandingSoftwareCodeEvent beside a CheckSoftwareBrandingCode method, whose words
 * run in a different order, taking a bookmark name and side.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICheckBrandingSoftwareCodeNotifier
	{
		event EventHandler<CheckBrandingSoftwareCodeEventArgs> CheckBrandingSoftwareCodeEvent;
		void CheckSoftwareBrandingCode(string bookmarkName, Side fittingSide);
	}
}
