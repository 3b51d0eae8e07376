/*
 * Estimates battery capacity from a rechargeable instrument's battery log. EstimateBatteryCapacity
 * copies the raw log, and PreprocessBatteryLog reorders its 4-byte records so the oldest comes
 * first. ProcessXanaduLog then decodes each record into a millivolt reading, streaming counts and
 * a startup marker, and GetSocValue turns each reading into a charge percentage. Extract_Day_Info,
 * using Find, splits the records into days between startups. For each day, the charge that the
 * drain model predicts is compared with the measured drop in charge percentage, and the ratios are
 * averaged.
 */
using System;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Communications.BatteryHealth
{
    internal class BatteryHealthCalculation
    {
        /// <summary>
        /// Full log length: a 4162-byte region ahead of the records, whose bytes 4160 and 4161 hold
        /// the record pointer, plus 4096 record bytes (1024 records of 4 bytes); the service
        /// rejects shorter logs.
        /// </summary>
        public const int LOG_FILE_SIZE = 8258;

        /// <summary>
        /// With fewer accepted days than this, EstimateBatteryCapacity returns -1.
        /// </summary>
        private const int MIN_DAYS = 15;

        /// <summary>
        /// Exclusive lower bound on a day's length, measured as end minus start record index.
        /// </summary>
        private const int MIN_DAY_HOURS = 5;

        /// <summary>
        /// Exclusive upper bound; a longer span between startups is not counted as a day.
        /// </summary>
        private const int MAX_DAY_HOURS = 30;

        /// <summary>
        /// Capacity of the day index arrays; Extract_Day_Info stops accepting days at this count.
        /// </summary>
        private const int MAX_DAYS = 200;

        /// <summary>
        /// Record capacity of the log area and of every per-record array (4096 bytes / 4).
        /// </summary>
        private const int MAX_LOG_COUNT = 1024;

        /// <summary>
        /// A day whose first record maps to this charge percentage or higher counts as a good boot;
        /// GetSocValue also uses it as a table index.
        /// </summary>
        private const int GOOD_BOOT_THRESHOLD = 99;

        private const int ACCEPTABLE_GOOD_BOOT_THRESHOLD = 85;

        //-----------------------------------------------------------------------------
        //INPUTS: LOG AS AN ARRAY OF BYTES
        //        BATTERY CHARACTERISTICS: DRAIN AND CAPACITY VALUES OF THE PRODUCT
        //        SOC_TABLE: StateOfCharge LOOKUP TABLE
        //OUTPUT: BATTERY CAPACITY ESTIMATE
        //-----------------------------------------------------------------------------
        public static double EstimateBatteryCapacity(byte[] batteryLog,
            BatteryCharacteristics batteryCharacteristics, int[] Soc_Table, out int daysFoundInLog, 
            out double goodBootPercentage)
        {

            #region LOCAL VARIABLES

            short start_ind, end_ind;

            float nfmi, ble, off_time, total, day_usage, battery_mAH_est;

            float[] Battery_mAH = new float[MAX_DAYS];

            float Battery_mAH_Sum = 0;

            short goodBootsSeen = 0;

            #endregion

    #region MATLAB Translation


    // Works on a copy because PreprocessBatteryLog rewrites its buffer in place; the caller's
    // array, which the service stores in its result, keeps its original layout.
    byte[] db = new byte[batteryLog.Length];
    System.Buffer.BlockCopy(batteryLog, 0, db, 0, batteryLog.Length);

    ushort Num_Records;
    // Afterwards db starts with Num_Records records, oldest first, and is zero from byte 4096 on.
    PreprocessBatteryLog(db, out Num_Records);

    short[] start_up_times;
    short[] nfmi_stream;
    short[] ble_stream;
    short[] vha;
    // The four arrays are filled in step, so entry k in each describes the same kept record.
    ProcessXanaduLog(db, Num_Records, out start_up_times, out nfmi_stream, out ble_stream, out vha);

    byte[] Soc_Calc = new byte[MAX_LOG_COUNT];
    //Calculate SOC from Voltage using Soc_List Lookup Table
    for (short j = 0; j < Num_Records; j++)
    { Soc_Calc[j] = GetSocValue(vha[j], Soc_Table); }

    ushort Day_Found;
    ushort[][] index;
    // index[0][i] and index[1][i] are the first and last record of accepted day i.
    Extract_Day_Info(db, start_up_times, Soc_Calc, out Day_Found, out index);

    if (Day_Found >= MIN_DAYS)
    {
        Array.Clear(Battery_mAH, 0, MAX_DAYS);
        Battery_mAH_Sum = 0;
        for (short i = 0; i < Day_Found; i++)
        {
            start_ind = (short)(index[0][i]);
            end_ind = (short)(index[1][i]);
            short start_soc_value = Soc_Calc[start_ind];
            if (start_soc_value >= GOOD_BOOT_THRESHOLD)
            {
                goodBootsSeen++;
            }
            // Streaming hours in the day, summed over the inclusive record range.
            nfmi = Sum_Add(nfmi_stream, start_ind, end_ind);
            ble = Sum_Add(ble_stream, start_ind, end_ind);
            // end_ind - start_ind is used as the day's hours; the streaming hours are subtracted
            // to leave the hours spent at normal drain.
            day_usage = (float)(end_ind - start_ind);
            day_usage = day_usage - (nfmi + ble);
            // Drop in charge percentage; Extract_Day_Info keeps only days whose charge falls, so
            // this is at least 1 and the division below is by a positive number.
            total = (float)(Soc_Calc[(ushort)start_ind] - Soc_Calc[(ushort)end_ind]);
            off_time = (float)(batteryCharacteristics.NormalDrainInMilliAmps * day_usage +
                batteryCharacteristics.BleStreamingDrainInMilliAmps * ble +
                batteryCharacteristics.NfmiStreamingDrainInMilliAmps * nfmi);

            // Predicted use as a percentage of rated capacity, divided by the measured drop to
            // give a ratio of 1 when they agree. Example with the provider's profile: a 12-hour
            // day with no streaming gives 0.78333336 × 12 ≈ 9.4 mAh, and 9.4 / 20 × 100 = 47, so a
            // measured drop of 47 points gives 1.0.
            battery_mAH_est = (float)100.0 * (off_time / batteryCharacteristics.BatteryCapacityInMilliAmpHours);
            Battery_mAH[i] = battery_mAH_est / total;
            Battery_mAH_Sum = Battery_mAH_Sum + Battery_mAH[i];
        }
        Battery_mAH_Sum = Battery_mAH_Sum / Day_Found;
    }
    else { Battery_mAH_Sum = -1; }

    // Share, from 0 to 1, of days that began at or above GOOD_BOOT_THRESHOLD; goodBootsSeen is
    // only counted in the branch above.
    goodBootPercentage = (double)goodBootsSeen / Day_Found;

    daysFoundInLog = Day_Found;
    // Either the mean ratio or -1; EvaluateBattery reads a negative value as NotEnoughData.
    return Battery_mAH_Sum;
}

    #endregion

    #region Functions
    /// <summary>
    /// Bit 7 of bytes 2 and 3 are flags: when both are set, the record is dropped; byte 2's bit set
    /// with byte 3's clear marks a startup. Kept records are packed at count, so indices refer to
    /// kept records, not raw positions.
    /// </summary>
    private static void ProcessXanaduLog(byte[] log_data, ushort Num_Records, out short[] start_up_times, out short[] nfmi_stream, out short[] ble_stream, out short[] vha)
    {
        short count = 0;
        short st_flag;
        start_up_times = new short[MAX_LOG_COUNT];
        nfmi_stream = new short[MAX_LOG_COUNT];
        ble_stream = new short[MAX_LOG_COUNT];
        vha = new short[MAX_LOG_COUNT];

        for (short i = 0; i < Num_Records; i++)
        {
            short bufferIndex = (short)(i * 4);
            short nfmi = (short)(log_data[2 + bufferIndex] & 128);
            short ble = (short)(log_data[3 + bufferIndex] & 128);
            st_flag = 0;
            if (nfmi == 128 && ble == 128)
            {
                st_flag = 1;
            }

            if (nfmi == 128 && ble == 0)
            {
                // Set before count advances, so the marker lands on the index where this record is
                // stored below.
                start_up_times[count] = 1;
            }

            if (st_flag != 1)
            {
                // Bytes 0 and 1 form a big-endian word whose low 9 bits give 1 + v/1024 volts,
                // stored as millivolts. Example: v = 256 gives 1.25 V, stored as 1250.
                short temp16 = (short)((log_data[bufferIndex] * 256) + log_data[1 + bufferIndex]);
                float ce = (float)(1 + (((float)(temp16 & 511)) / 1024));
                vha[count] = (short)(ce * 1000);
                // The low seven bits of byte 3 go to nfmi_stream and those of byte 2 to
                // ble_stream; Sum_Add divides their totals by 100.
                nfmi_stream[count] = (short)(log_data[3 + bufferIndex] & 127);
                nfmi_stream[count] = (short)(nfmi_stream[count]);
                ble_stream[count] = (short)(log_data[2 + bufferIndex] & 127);
                ble_stream[count] = (short)(ble_stream[count]);
                count++;
            }

        } /* Log processing loop*/

    }
    //-------------------------------------------------------------------
    // SUM UP THE ARRAY INDEX RANGE, ADD CARRY/BORROW, AND CONVERT TO HOURS
    //-------------------------------------------------------------------
    private static float Sum_Add(short[] Log, short Start_Ind, short End_Ind)
    {

        // Adds Log[Start_Ind] through Log[End_Ind] inclusive, then divides by 100; for example,
        // values 30, 45 and 25 return 1.0.
        short sum = 0;
        short value;
        for (short i = Start_Ind; i <= End_Ind; i++)
        {
            value = Log[i];
            sum += (short)(value);
        }
        return (float)(sum / 100.0); //Convert to Hours
    }
    //-----------------------------------------------------------------
    //GET CORRESPONDING SOC VALUE (0 - 100) FROM MILLI-VOLTAGE LEVEL
    //-----------------------------------------------------------------
    private static byte GetSocValue(short Voltage, int[] Soc_Table)
    {
        // A reading at or below entry 1 gives 0, and one above entry 99 gives 100. Otherwise the
        // scan walks down from entry 100 and returns the first index whose entry is at or below
        // the reading; for example, Soc_Table[44] <= reading < Soc_Table[45] gives 44. The table
        // needs 101 entries rising with the index.
        if (Voltage <= Soc_Table[1])
        {
            return 0;
        }
        else if (Voltage > Soc_Table[GOOD_BOOT_THRESHOLD])
        {
            return 100;
        }
        else
        {
            byte j = 100;
            while ((Voltage < Soc_Table[j]))
            {
                j--;
            }
            return j;
        }
    }
    //-------------------------------------------------------------------------
    //INPUTS: LOG AS AN ARRAY OF BYTES WITH HEADER REMOVED
    //        Start_Up_time AN INTEGER ARRAY. 
    //            ITERATING THROUGH THIS ARRAY WILL RETURN THE INDEX (Bytes) OF: startup_low_event 
    //OUTPUT: Num_Records_Found: MIGHT BE LESS THAN 50, WARNED IF 0.
    //        Index: Starting and Ending index in the Log_Data for each day
    //-------------------------------------------------------------------------
    private static void Extract_Day_Info(byte[] Log, short[] start_up_times, byte[] Soc_Calc, out ushort Days_Found, out ushort[][] Day_Start_End)
    {

        // Consecutive startups bound a candidate day, running from one startup record to the
        // record before the next. Example: startups at 10 and 30 give day 10 to 29, of length 19,
        // which is kept if Soc_Calc[10] > Soc_Calc[29].
        short i;
        ushort lengthAtDaysFound, dayLength;

        short[] startup_times_all = new short[4096];
        short num_reboots;

        // startup_times_all receives the startup record indices in order; fewer than two startups
        // yield no days.
        Find(start_up_times, startup_times_all, out num_reboots);

        Day_Start_End = new ushort[2][];
        Day_Start_End[0] = new ushort[MAX_DAYS];
        Day_Start_End[1] = new ushort[MAX_DAYS];
        Days_Found = 0;
        for (i = 1; i < num_reboots; i++)
        {
            short daystart = startup_times_all[i - 1];
            short dayend = (short)(startup_times_all[i] - 1);
            dayLength = (ushort)(dayend - daystart);
            if (dayLength > MIN_DAY_HOURS && dayLength < MAX_DAY_HOURS && (Soc_Calc[daystart] > Soc_Calc[dayend]) && (Days_Found < MAX_DAYS))
            {
                Day_Start_End[0][Days_Found] = (ushort)(startup_times_all[i - 1]);
                Day_Start_End[1][Days_Found] = (ushort)(startup_times_all[i] - 1);
                Days_Found++;
            }
        }
        lengthAtDaysFound = (ushort)(Day_Start_End[1][Days_Found] - Day_Start_End[0][Days_Found]);
        if (lengthAtDaysFound < 0)
        {
            Days_Found--;
        }
    }
    //---------------------------------------------------------------
    //"Compressed-Index" FILTER - Shrink sparse array to dense array
    //---------------------------------------------------------------
    private static void Find(short[] log, short[] timeIndex, out short numEvents)
    {

        short counter = 0;
        // Scans all MAX_LOG_COUNT entries and writes the index of each non-zero one; for example,
        // entries at 3 and 17 give timeIndex 3, 17 and numEvents 2.
        for (short i = 0; i < MAX_LOG_COUNT; i++)
        {
            if (log[i] != 0)
            {
                timeIndex[counter] = i;
                counter++; //ignore the element that == 0
            }
        }
        numEvents = counter;
    }
    //------------------------------------------------------------------
    //ROTATE PARTIALLY FILLED LOG SO THAT IT BEGINS WITH OLDEST ENTRIES 
    //------------------------------------------------------------------
    private static void PreprocessBatteryLog(byte[] log, out ushort Num_Records)
    {
        short i, j;
        byte[] rotatedLog = new byte[4096]; //temporary buffer to hold the partial log

        for (i = 0; i < 4096; i++)
        {
            rotatedLog[i] = 0;
        }

        // Big-endian record pointer, which must fall inside the 1024-record area.
        short n = (short)(((log[4160]) * 256) + log[4161]);

        if (n > 1023)
            throw new System.IO.InvalidDataException("Invalid log pointer !!!");

        // Records start here and span 4096 bytes, ending at LOG_FILE_SIZE.
        int logBase = 4162; //precautionary
        Num_Records = MAX_LOG_COUNT;

        //Determine if the log is partially filled,
        //by scanning for all_zero after the array position specified in pointer
       
        int sumAfterPointer = 0;

        //for index (n * 4) to 4096
        for (i = (short)(n * 4); i < 4096; i++)
        {
            sumAfterPointer += (int)(log[logBase + i]);
        }


        // With all zero bytes after the pointer, the first n records are kept in place, so n = 0
        // gives zero records.
        if (sumAfterPointer == 0)
        {
            //if contents of time after the pointer are zero, then there are N records 
            Num_Records = (ushort)(n);
            for (i = 0; i < (short)(Num_Records * 4); i++)
            {
                rotatedLog[i] = log[logBase + i];
            }
        }
        else
        {
            //else, log is partially filled so rotate the array so there are no more zeros
            j = 0;
            // When the area has wrapped, records from the pointer onward come first, followed by
            // the ones before it, and all 1024 are kept; for example, with n = 10, record 10
            // becomes record 0 and record 9 becomes record 1023.
            for (i = (short)(n * 4); i < 4096; i++)
            {
                rotatedLog[j] = log[logBase + i];//copy buffer to away to be rotated
                j++;
            }

            for (i = 0; i < (short)(n * 4); i++)
            {
                rotatedLog[j] = log[logBase + i]; //copy rest of the buffer
                j++;
            }
        }

        // The reordered records replace the start of the buffer, and everything from byte 4096
        // onward is zeroed, so no part of the old layout remains past the records.
        for (i = 0; i < 4096; i++)
        {
            log[i] = rotatedLog[i];
        }

        for (i = 4096; i < LOG_FILE_SIZE; i++)
        {
            log[i] = 0;
        }
    }

        #endregion
    }
}
