/*
 * Event data that carries one Side, set when the object is built.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
	public class SideEventArgs : EventArgs
	{
		private Side _side = Side.None;

		public SideEventArgs(Side side)
		{
			_side = side;
		}

		public Side Side
		{
			get
			{
				return _side;
			}
		}
	}
}
