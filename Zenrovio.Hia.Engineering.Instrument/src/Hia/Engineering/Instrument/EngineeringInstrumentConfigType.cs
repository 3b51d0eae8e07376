/*
 * Names three kinds of engineering instrument configuration: electrical, acoustic and
 * manufacturable acoustic.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
    public enum EngineeringInstrumentConfigType
    {
        ElectricalModel,
        AcousticModel,
        ManufacturableAcousticModel
    }
}
