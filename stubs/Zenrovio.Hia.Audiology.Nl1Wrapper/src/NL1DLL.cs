// Stand-in for the NAL-NL1 prescription library wrapper, which no registry serves: the library's NAL-NL1 tables and formula functions are the vendor's and are not here, so every table holds missing values (-32767, or 999 where the library marks a missing threshold) and every formula function reports "not available".
namespace Zenrovio.Hia.Audiology.Nl1Wrapper
{
    /// <summary>
    /// The NAL-NL1 library object: its tables by third-octave band (19 bands, 125 Hz to 8 kHz)
    /// and its formula functions. The tables are sized as the program indexes them and hold
    /// missing values; the formula functions return missing values. Only the band frequencies (F)
    /// are known without the library.
    /// </summary>
    public class NL1DLL
    {
        private const double NoData = -32767;

        /// <summary>
        /// The library's marker of a missing threshold.
        /// </summary>
        private const int NoThreshold = 999;

        private const int Bands = 19;
        private const int AgeGroups = 6;
        private const int AdultAgeGroup = AgeGroups - 1;
        private const int Vents = 8;
        private const int Tubings = 8;
        private const int AidTypes = 8;
        private const int DirectionMicrophoneColumns = 1;

        public NL1DLL()
        {
            F = new[] { 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000 };
            CF = (int)NoData;
            S = NoDataArray();
            BWC = NoDataArray();
            uCT = NoDataArray();
            ESCD = NoDataArray();
            RECDcic = NoDataArray();
            REDDvalues = NoDataArray();
            RECDindiv = NoDataArray();
            REDDindiv = NoDataArray();
            REURindiv = NoDataArray();
            RECDvalues = NoDataArray(AgeGroups);
            Ventout = NoDataArray(Vents);
            VentIn = NoDataArray(Vents);
            Tubing = NoDataArray(Tubings);
            REURaa = NoDataArray(DirectionMicrophoneColumns);
            MLE = NoDataArray(AidTypes, DirectionMicrophoneColumns);
            REURvalues = NoDataArray(AgeGroups, DirectionMicrophoneColumns);
        }

        /// <summary>
        /// The third-octave band centre frequencies.
        /// </summary>
        public int[] F;

        /// <summary>
        /// The library's crest-factor constant (dB).
        /// </summary>
        public int CF;

        public double[] S;
        public double[] BWC;
        public double[] uCT;
        public double[] ESCD;
        public double[] RECDcic;
        public double[] REDDvalues;
        public double[] RECDindiv;
        public double[] REDDindiv;
        public double[] REURindiv;
        public double[,] RECDvalues;
        public double[,] Ventout;
        public double[,] VentIn;
        public double[,] Tubing;
        public double[,] REURaa;
        public double[,,] MLE;
        public double[,,] REURvalues;

        /// <summary>
        /// The age-group row of a (packed yyyymmdd) age. Without the library's age groups every
        /// age takes the adult row.
        /// </summary>
        public int ageIndex(long age)
        {
            return AdultAgeGroup;
        }

        /// <summary>
        /// The direction/microphone column of the tables; they hold a single column.
        /// </summary>
        public int getDirMicOffset(int direction, int mic)
        {
            return 0;
        }

        /// <summary>
        /// The audiogram (AC, BC, ACother by audiometric frequency) in third-octave bands; not
        /// available, so every band is the missing-threshold marker.
        /// </summary>
        public void convertAC_BC(ref int[] AC0, ref int[] BC0, ref int[] AC1000, ref int[] AC2000, ref int[] AC, ref int[] BC, ref int[] ACother)
        {
            Fill(AC0, NoThreshold);
            Fill(BC0, NoThreshold);
            Fill(AC1000, NoThreshold);
            Fill(AC2000, NoThreshold);
        }

        /// <summary>
        /// The mean, and the frequency limits of the highest and lowest thresholds; not available.
        /// </summary>
        public void meanMaxMin(ref double RMA, ref int FLimPMax, ref int FLimPMin, ref int[] AC1000)
        {
            RMA = NoData;
            FLimPMax = (int)NoData;
            FLimPMin = (int)NoData;
        }

        /// <summary>
        /// Puts the crossover frequencies of channels 1 to channels - 1 in ascending order (entry 0
        /// is the bottom of the range).
        /// </summary>
        public void sort(ref double[] XOver, int channels)
        {
            if (channels > 2)
            {
                System.Array.Sort(XOver, 1, channels - 1);
            }
        }

        /// <summary>
        /// The bandwidth corrections for the channels; not available, so BWC keeps its missing
        /// values.
        /// </summary>
        public void setBWC(int channels, ref double[] crossOver)
        {
        }

        /// <summary>
        /// The unaided compression thresholds into uCT and CT; not available.
        /// </summary>
        public void calcUCT(ref bool[] calcCh, ref double[] CT, int WBCT, int bandWidth, int selection, int aidType, int mic, int direction)
        {
            Fill(CT, NoData);
            Fill(uCT, NoData);
        }

        /// <summary>
        /// The saturation SPL by band; not available.
        /// </summary>
        public void sspl(ref double[] SSPL, ref int[] AC0, ref int[] BC0, int channels, int limiting)
        {
            Fill(SSPL, NoData);
        }

        /// <summary>
        /// The real-ear saturation response by band; not available.
        /// </summary>
        public void resr(ref double[] RESR, ref int[] AC0, ref int[] BC0, int channels, int limiting)
        {
            Fill(RESR, NoData);
        }

        /// <summary>
        /// The RECD to use for the measurement type, aid, vent and tubing; not available.
        /// </summary>
        public void getRECDuse(ref double[] REC, int RECDmeasType, int aidType, int vent, int tubing)
        {
            Fill(REC, NoData);
        }

        /// <summary>
        /// The real-ear insertion response at one band and level; not available.
        /// </summary>
        public double reir(int freq, int AC0, double RMA, double level, double UCT, int BC0, int AC1000, int AC2000, int noOfAids)
        {
            return NoData;
        }

        /// <summary>
        /// The real-ear aided response at one band and level; not available.
        /// </summary>
        public double rear(int freq, int AC0, double RMA, double level, double UCT, int BC0, int direction, int mic, int AC1000, int AC2000, int noOfAids)
        {
            return NoData;
        }

        private static double[] NoDataArray()
        {
            var values = new double[Bands];
            Fill(values, NoData);
            return values;
        }

        private static double[,] NoDataArray(int rows)
        {
            var values = new double[rows, Bands];
            for (int row = 0; row < rows; row++)
                for (int band = 0; band < Bands; band++)
                    values[row, band] = NoData;
            return values;
        }

        private static double[,,] NoDataArray(int planes, int rows)
        {
            var values = new double[planes, rows, Bands];
            for (int plane = 0; plane < planes; plane++)
                for (int row = 0; row < rows; row++)
                    for (int band = 0; band < Bands; band++)
                        values[plane, row, band] = NoData;
            return values;
        }

        private static void Fill(double[] values, double value)
        {
            for (int i = 0; i < values.Length; i++)
                values[i] = value;
        }

        private static void Fill(int[] values, int value)
        {
            for (int i = 0; i < values.Length; i++)
                values[i] = value;
        }
    }
}
