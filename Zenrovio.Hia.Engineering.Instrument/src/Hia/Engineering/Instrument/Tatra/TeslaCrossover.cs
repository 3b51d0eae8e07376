namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// Twenty-four crossovers. Up to Crossover17 the values are multiples of 312.5 with halves
    /// rounded up, e.g. 937.5 becomes 938 for Crossover3.
    /// </summary>
    public enum TeslaCrossover
    {
        Crossover1 = 313,
        Crossover2 = 625,
        Crossover3 = 938,
        Crossover4 = 1250,
        Crossover5 = 1563,
        Crossover6 = 1875,
        Crossover7 = 2188,
        Crossover8 = 2500,
        Crossover9 = 2813,
        Crossover10 = 3125,
        Crossover11 = 3438,
        Crossover12 = 3750,
        Crossover13 = 4063,
        Crossover14 = 4375,
        Crossover15 = 4688,
        Crossover16 = 5000,
        Crossover17 = 5313,
        /// <summary>
        /// From here the step doubles to 625: 5312.5 + 625 = 5937.5, rounded to 5938, then 6563 and
        /// on to 9688.
        /// </summary>
        Crossover18 = 5938,
        Crossover19 = 6563,
        Crossover20 = 7188,
        Crossover21 = 7813,
        Crossover22 = 8438,
        Crossover23 = 9063,
        Crossover24 = 9688
    }
}
