/*
 * Exception thrown when the predicted output at an enabled level is too close to the maximum
 * target.
 */
using System;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
	public class AdvancedRealEarComfortLevelException: Exception
	{
		public AdvancedRealEarComfortLevelException(string message)
			: base(message)
		{
		}
	}
}
