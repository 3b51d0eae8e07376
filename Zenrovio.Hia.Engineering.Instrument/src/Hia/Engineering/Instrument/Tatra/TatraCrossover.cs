namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// Crossovers run from 250 to 7250 in steps of 500. Each lies midway between the numbers in
    /// adjacent DspBandIndex names: Crossover1 = 250 sits between DspBand0 and DspBand500.
    /// </summary>
    public enum TatraCrossover
    {
        Crossover1 = 250,
        Crossover2 = 750,
        Crossover3 = 1250,
        Crossover4 = 1750,
        Crossover5 = 2250,
        Crossover6 = 2750,
        Crossover7 = 3250,
        Crossover8 = 3750,
        Crossover9 = 4250,
        Crossover10 = 4750,
        Crossover11 = 5250,
        Crossover12 = 5750,
        Crossover13 = 6250,
        Crossover14 = 6750,
        Crossover15 = 7250
    }
}
