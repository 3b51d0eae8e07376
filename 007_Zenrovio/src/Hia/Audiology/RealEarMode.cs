namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// None is zero; later members count up from 1 in declaration order.
   /// </summary>
   public enum RealEarMode
   {
      None = 0,
      Average,      //From a single average measurement
      Measured,     //Dispense measured REUG2Cpl applied to the flat gain
      Custom,
      AdvancedMeasured,
      AutoREM //Auto REM
   }
}
