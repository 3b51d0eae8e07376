/*
 * Marks a parameter value as acoustic or digital; Acoustic is the default zero value.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
    public enum ParameterValueType
    {
        Acoustic,
        Digital
    }
}
