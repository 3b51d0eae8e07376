/*
 * Keeps a registry of USB programmers keyed by login handle, with lookup by handle or by device
 * path.
 */
using System;
using System.Collections.Generic;

using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    class USBProgrammers
    {
        Dictionary<uint, USBProgrammer> m_USBProgrammerDictionary;

        public USBProgrammers()
        {
            m_USBProgrammerDictionary = new Dictionary<uint,USBProgrammer>();
        }

        /// <summary>
        /// Returns false instead of throwing when the handle is already registered, and leaves the
        /// existing entry in place.
        /// </summary>
        public bool Add(uint loginHandle, USBProgrammer Programmer)
        {
            bool returnValue = false;

            try
            {
                m_USBProgrammerDictionary.Add(loginHandle, Programmer);
                returnValue = true;
            }
            catch (ArgumentException)
            {
                // The exception indicates that the key already exists in the Dictionary
            }
            return returnValue;
        }

        public void Delete(uint loginHandle)
        {
            // Removing an unknown handle does nothing.
            m_USBProgrammerDictionary.Remove(loginHandle);
        }

        public USBProgrammer Get(uint loginHandle)
        {
            // Returns null for an unknown handle, so callers must check the result.
            USBProgrammer Programmer = null;

            try
            {
                Programmer = m_USBProgrammerDictionary[loginHandle];
            }
            catch (KeyNotFoundException)
            {
                // The exception indicates that the key is not in the Dictionary
            }

            return Programmer;
        }

        public Dictionary<uint, USBProgrammer>.KeyCollection GetAll()
        {
            // Returns a live view of the keys, not a copy. Adding or deleting while enumerating it
            // throws.
            return m_USBProgrammerDictionary.Keys;
        }

        public USBProgrammer Find(String DevicePath)
        {
            USBProgrammer FoundProgrammer = null;

            // Scans every entry without stopping, so with duplicate paths the last one enumerated
            // wins. The match is case-sensitive, and null means none matched.
            foreach (USBProgrammer Programmer in m_USBProgrammerDictionary.Values)
            {
                if (Programmer.GetDevicePath() == DevicePath)
                {
                    FoundProgrammer = Programmer;
                }
            }

            return FoundProgrammer;
        }
    }
}
