/*
 * Picks the VirtualInstrument subclass to build from the storage manager's application ID. It
 * tests for Roxo, Tatra, Faraday and Hopper IDs in that order, so the first match wins. A null
 * storage manager yields null instead of an exception, and an ID that matches none of the four
 * throws with the ID in the message. Any exception from a subclass constructor is rethrown to the
 * caller.
 */
using System;
using System.Globalization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// This class is used to create virtual instrument objects
    /// </summary>
    public class VirtualInstrumentCreationFactory
    {

        /// <summary>
        /// Only static members are used, so a private constructor stops instances being made.
        /// </summary>
        private VirtualInstrumentCreationFactory() {} // Ensures static use

         public static VirtualInstrument CreateVirtualInstrument(int side, IStorageManager storageManager)
         {
             VirtualInstrument virtualInstrument = null; // Becase possible future processing Exceptions.
             // Callers must handle a null result, since this is the only path that returns without
             // an instrument and without throwing.
             if (storageManager != null)
             {
                 // GetApplicationId is called afresh for each test and for the error message
                 // rather than being read once.
                 if (ApplicationID.IsRoxoAppID(storageManager.GetApplicationId()))
                 {
                     try
                     {
                         virtualInstrument = new VirtualInstrumentRoxo(side, storageManager);
                     }
                     catch (Exception)
                     { 
                        if (virtualInstrument != null) 
                        { 
                            virtualInstrument.Dispose(); 
                        }
                        throw;
                     }
                 }
                 else if (ApplicationID.IsTatraAppID(storageManager.GetApplicationId()))
                 {
                     try
                     {
                         virtualInstrument = new VirtualInstrumentTatra(side, storageManager);
                     }
                     catch (Exception)
                     {
                         if (virtualInstrument != null)
                         {
                             virtualInstrument.Dispose();
                         }
                         throw;
                     }
                 }
                 else if (ApplicationID.IsFaradayAppID(storageManager.GetApplicationId()))
                 {
                     try
                     {
                         virtualInstrument = new VirtualInstrumentFaraday(side, storageManager);
                     }
                     catch (Exception)
                     {
                         if (virtualInstrument != null)
                         {
                             virtualInstrument.Dispose();
                         }
                         throw;
                     }
                 }
                 else if (ApplicationID.IsHopperAppID(storageManager.GetApplicationId()))
                 {
                    try
                    {
                        virtualInstrument = new VirtualInstrumentHopper(side, storageManager);
                    }
                    catch (Exception)
                    {
                        if (virtualInstrument != null)
                        {
                            virtualInstrument.Dispose();
                        }
                        throw;
                    }
                 }
                 else
                 {
                     // The ID is formatted with the invariant culture so the message does not vary
                     // with locale settings.
                     throw new Exception("No virtual instrument supported for AppID -> " + storageManager.GetApplicationId().ToString(CultureInfo.InvariantCulture));
                 }
             }
            return virtualInstrument;
         }
    }
}
