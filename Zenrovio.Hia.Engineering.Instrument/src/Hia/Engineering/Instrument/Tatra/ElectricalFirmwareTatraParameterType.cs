namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// Kinds of parameter value; NotAssigned is 0, the default for an unset field.
    /// </summary>
    public enum ElectricalFirmwareTatraParameterType
    {
        NotAssigned,
        List,
        Double,
        DoubleMatrix,
        Integer,
        HearingAidState
    }
}
