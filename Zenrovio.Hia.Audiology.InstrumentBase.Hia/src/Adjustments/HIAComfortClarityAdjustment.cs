namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Instrument-level comfort/clarity choice. The base builder and every product builder offer
    /// none (their factories return null); a product that offers it derives from this class and
    /// gives its taper and parameters.
    /// </summary>
    public abstract class HIAComfortClarityAdjustment : HIAInstrumentAdjustmentBase
    {
        protected HIAComfortClarityAdjustment()
        {
            m_name = "ComfortClarity";
        }
    }
}
