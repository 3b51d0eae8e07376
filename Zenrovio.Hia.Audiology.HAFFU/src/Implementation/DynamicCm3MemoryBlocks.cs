/*
 * Maps logical EEPROM block names to pairs of banked memory IDs, built lazily from the ActiveCM3
 * given at construction. The indexer accepts either a base name or one ending in bank suffix 1 or
 * 2, which it strips before a second lookup. ActiveBlocks, InactiveBlocks and All project each
 * pair's Active and Inactive IDs, and OtherBlock returns the opposite bank of a named ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;

namespace Zenrovio.Hia.Audiology.HAFFU.Implementation
{
	public class DynamicCm3MemoryBlocks
	{
		private readonly ActiveCM3 _activeCm3;
		private Dictionary<string, DynamicCm3MemoryBlock> _cm3MemoryBlocks;

		public DynamicCm3MemoryBlocks(ActiveCM3 activeCm3)
		{
			_activeCm3 = activeCm3;
		}

		/// <summary>
		/// Built on first read and reused afterwards, so CreateCm3MemoryBlocks runs once per
		/// instance unless it returns null.
		/// </summary>
		private Dictionary<string, DynamicCm3MemoryBlock> Cm3MemoryBlocks
		{
			get
			{
				if (_cm3MemoryBlocks == null)
				{
					_cm3MemoryBlocks = CreateCm3MemoryBlocks(_activeCm3);
				}

				return _cm3MemoryBlocks;
			}
		}

		/// <summary>
		/// Keys must stay free of a bank suffix, because both the indexer fallback and OtherBlock
		/// strip one character to find them.
		/// </summary>
		protected virtual Dictionary<string, DynamicCm3MemoryBlock> CreateCm3MemoryBlocks(ActiveCM3 activeCm3)
		{
			return new Dictionary<string, DynamicCm3MemoryBlock>
			{
				{
					"EEPROM_StaticSection",
					new DynamicCm3MemoryBlock(activeCm3, MemoryTypeID.EEPROM_StaticSection1, MemoryTypeID.EEPROM_StaticSection2)
				},
				{
					"EEPROM_WirelessConfiguration",
					new DynamicCm3MemoryBlock(activeCm3, MemoryTypeID.EEPROM_WirelessConfiguration1,
						MemoryTypeID.EEPROM_WirelessConfiguration2)
				},
				{
					"EEPROM_WirelessInformation",
					new DynamicCm3MemoryBlock(activeCm3, MemoryTypeID.EEPROM_WirelessInformation1,
						MemoryTypeID.EEPROM_WirelessInformation2)
				}
			};
		}

		public DynamicCm3MemoryBlock this[string blockName]
		{
			get
			{
				DynamicCm3MemoryBlock cm3Block = null;

				// For example, "EEPROM_StaticSection2" is not a key; it ends in '2', so
				// "EEPROM_StaticSection" is tried next. An empty name makes Last() throw.
				if (!Cm3MemoryBlocks.TryGetValue(blockName, out cm3Block))
				{
					if (blockName.Last() == '1' || blockName.Last() == '2')
					{
						var blockNameWithoutBankSuffix = blockName.Remove(blockName.Length - 1);
						Cm3MemoryBlocks.TryGetValue(blockNameWithoutBankSuffix, out cm3Block);
					}
				}

				if (cm3Block == null)
				{
					throw new Exception(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Could not find the dynamic block {0}", blockName));
				}

				return cm3Block;
			}
		}

		/// <summary>
		/// Deferred query: Active is read from each block when enumerated, in dictionary order.
		/// </summary>
		public IEnumerable<MemoryTypeID> ActiveBlocks
		{
			get
			{
				return Cm3MemoryBlocks.Select(kvp => kvp.Value.Active);
			}
		}

		public IEnumerable<MemoryTypeID> InactiveBlocks
		{
			get
			{
				return Cm3MemoryBlocks.Select(kvp => kvp.Value.Inactive);
			}
		}

		public IEnumerable<MemoryTypeID> All
		{
			get
			{
				return ActiveBlocks.Concat(InactiveBlocks);
			}
		}

		public MemoryTypeID OtherBlock(string blockName)
		{
			// The last character is always dropped; an unknown base name makes the dictionary
			// indexer throw KeyNotFoundException, and an empty name makes Remove throw.
			var blockNameWithoutBankSuffix = blockName.Remove(blockName.Length - 1);
			var block = Cm3MemoryBlocks[blockNameWithoutBankSuffix];
			// Matches against the enum member's name text, so the full suffixed name must be
			// given.
			if (blockName == block.Active.ToString())
			{
				return block.Inactive;
			}

			if (blockName == block.Inactive.ToString())
			{
				return block.Active;
			}

			throw new Exception(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Could not find the dynamic block {0}", blockName));
		}
	}
}
