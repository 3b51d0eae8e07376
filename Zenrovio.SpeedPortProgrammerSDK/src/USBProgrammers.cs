/*
 * Keeps the open programmers in a dictionary keyed by login handle, with lookups by handle or by
 * device path. Add, Get and Delete each act on one entry, and GetAll exposes the keys.
 */
namespace Zenrovio.SpeedPortProgrammerSDK
{

  using System;
  using System.Collections.Generic;

  internal class USBProgrammers
  {
    Dictionary<uint, Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer> m_USBProgrammerDictionary;

    public USBProgrammers()
    {
      m_USBProgrammerDictionary = new Dictionary<uint, Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer>();
    }
    public bool Add(uint loginHandle, Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer Programmer)
    {
      bool bResult = false;
      // A duplicate handle makes Dictionary.Add throw ArgumentException, which is caught, so Add
      // returns false and keeps the existing entry.
      try
      {
        m_USBProgrammerDictionary.Add(loginHandle, Programmer);
        bResult = true;
      }
      catch (ArgumentException){}
      return(bResult);
    }
    public void Delete(uint loginHandle)
    {
      // Removing a handle that is not present does nothing.
      m_USBProgrammerDictionary.Remove(loginHandle);
    }
    public Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer Get(uint loginHandle)
    {
      Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer returnValue = null;
      try
      {
        // A missing handle throws KeyNotFoundException, which is caught, so Get returns null.
        returnValue = m_USBProgrammerDictionary[loginHandle];
      }
      catch (KeyNotFoundException){}
      return (returnValue);
    }
    public Dictionary<uint, Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer>.KeyCollection GetAll()
    {
      // The KeyCollection is a live view, so it reflects later Add and Delete calls; changing the
      // dictionary while enumerating it throws InvalidOperationException.
      return (m_USBProgrammerDictionary.Keys);
    }
    public Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer Find(string DevicePath)
    {
      Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer returnValue = null;
      // The loop scans every entry without stopping, so if several share the path the last one
      // enumerated is returned; no match returns null.
      foreach (Zenrovio.SpeedPortProgrammerSDK.Interop.USBProgrammer programmer in m_USBProgrammerDictionary.Values)
      {
        if (programmer.GetDevicePath() == DevicePath)
        {
          returnValue = programmer;
        }
      }
      return returnValue;
    }
  }
}
