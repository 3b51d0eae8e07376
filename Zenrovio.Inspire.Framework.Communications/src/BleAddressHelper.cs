/*
 * Checks whether a BLE address string is usable, rejecting null, empty and "0", both as given and
 * after trailing NUL characters are trimmed.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications
{
	public static class BleAddressHelper
	{
		public static bool IsBleAddressValid(string addr)
		{
			if (string.IsNullOrEmpty(addr) || addr == "0")
			{
				return false;
			}

			string notValidUserFormattedAddr = addr;
			// For example, "0\0\0" trims to "0" and "\0" trims to empty, so both are invalid,
			// while "A1\0" stays valid.
			notValidUserFormattedAddr = notValidUserFormattedAddr.TrimEnd('\0');

			if (string.IsNullOrEmpty(notValidUserFormattedAddr)
				|| notValidUserFormattedAddr == "0")
			{
				return false;
			}

			return true;
		}
	}
}
