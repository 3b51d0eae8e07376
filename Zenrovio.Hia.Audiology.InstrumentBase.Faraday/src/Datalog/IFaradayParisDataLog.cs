/*
 * Version 4 data log with accessory volume values for each input type.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Datalog
{
    using Zenrovio.Hia.Audiology.Instrument;

    public interface IFaradayParisDataLog : IDataLogV4
    {
        double[] AccessoryVolumePerInputType { get; }
    }
}
