/*
 * Turns a real signal into complex spectra one block at a time and rebuilds a real signal from
 * spectra, using a window pair, a folding step, a circular rotation and an FFT object. Analyze
 * windows a 64-sample history, folds it to 32 samples, rotates it by a phase taken from its block
 * counter and transforms it. Synthesize inverse-transforms, rotates back by its own counter,
 * windows the frame and overlap-adds it into a 32-sample buffer, from which 8 samples leave per
 * call. The constructor fills the windows from the Reno tables and accepts only lengths 64, 32, 32
 * and 8. SetTatraWindow swaps in the Tatra table pair, and each pair sets the factor
 * GetScaleFactor reports.
 */
using System;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    /// <summary>
    /// Mostly doing direct translation of wolatoolbox.c version V12 2011-09-27.
    /// </summary>
    public class WolaToolbox
    {
        /// <summary>
        /// Return values of the Set* methods, Analyze and Synthesize: true when the call did its
        /// work, false when it rejected the input and changed nothing.
        /// </summary>
        public const bool WOLATOOLBOX_FALSE = false;
        public const bool WOLATOOLBOX_TRUE = true;

        /// <summary>
        /// Written only by the window initialisers: the table pair's constant on success, 1.0 when
        /// the window lengths did not fit. It is read back only through GetScaleFactor.
        /// </summary>
        private double wolaToolboxScale;
        /// <summary>
        /// Scale used by LF_InitializeWindow, which computes its windows by formula rather than
        /// copying a table.
        /// </summary>
        private const double LC_WOLATOOLBOX_SCALE_ORG = 1.62;	

	    private const double LC_WOLATOOLBOX_SCALE_RENO = 0.92;
        private const double LC_WOLATOOLBOX_SCALE_TATRA = 0.7908881027845972;
        /// <summary>
        /// Exact window lengths the Reno tables are written for; LF_InitializeWindowReno zeroes
        /// both windows if either length differs.
        /// </summary>
        private const uint LC_RENO_ANALYSIS_WINDOW_LENGTH = 64u;
        private const uint LC_RENO_SYNTHESIS_WINDOW_LENGTH = 32u;

        // Measured in Windows 7 with 1kHz sinusoidal as input
        private const uint LC_TATRA_ANALYSIS_WINDOW_LENGTH = 64u;
        /// <summary>
        /// Exact window lengths the Tatra tables are written for, equal to the Reno pair.
        /// </summary>
        private const uint LC_TATRA_SYNTHESIS_WINDOW_LENGTH = 32u;

        /// <summary>
        /// Values of WolaFunComplex.stacking; Analyze and Synthesize process only
        /// WOLATOOLBOX_NONSYM (0) and return false for any other value.
        /// </summary>
        private const int WOLATOOLBOX_SYM = 1;
        private const int WOLATOOLBOX_NONSYM = 0;

        /// <summary>
        /// Samples consumed by Analyze and produced by Synthesize per call; 8 is the only value the
        /// constructor accepts.
        /// </summary>
        private uint             blockLength;
        /// <summary>
        /// Frames completed by each path; each counter advances only on its own successful call and
        /// sets that path's rotation phase. Being uint they wrap after 2^32 calls, and since 2^32
        /// is a multiple of 4 the modulo-4 phase sequence carries on without a jump.
        /// </summary>
        private uint             analysisBlockNumber;
        private uint             synthesisBlockNumber;
        /// <summary>
        /// History that Analyze windows each call, updated by one block per call.
        /// </summary>
        private WolaFunReal      analysisBuffer;
        /// <summary>
        /// Overlap-add accumulator: Synthesize adds each windowed frame into it, emits its first
        /// block, then shifts a block of zeros in.
        /// </summary>
        private WolaFunReal      synthesisBuffer; 
        /// <summary>
        /// GetAnalysisLength and GetSynthesisLength read their values from these arrays, so the
        /// window objects, not stored integers, define the frame sizes.
        /// </summary>
        private WolaFunReal      analysisWindow;
        private WolaFunReal      synthesisWindow;
        private FFT              FFTdata;          //connects to FFT() module

        /// <summary>
        /// Initializes class
        /// </summary>
        /// <param name="analysisLengthIn"></param>
        /// <param name="synthesisLengthIn"></param>
        /// <param name="blockLengthIn"></param>
        /// <param name="fftLengthIn"></param>
        public WolaToolbox(uint analysisLengthIn, uint synthesisLengthIn, uint blockLengthIn, uint fftLengthIn)
        {
	        // Allocates every buffer at the requested size and fills the windows from the Reno
	        // tables, then rejects any configuration other than analysis 64, synthesis 32, FFT 32
	        // and block 8. The Reno fill runs first with whatever lengths were given and zeroes
	        // the windows if they do not fit.
	        blockLength = blockLengthIn;
	        // Both rotation phases start at block 0, so the first Analyze rotates by 16 and the
	        // first Synthesize by 0 (see the shift helpers).
	        analysisBlockNumber = 0;
	        synthesisBlockNumber = 0;

	        // create variables
	        analysisBuffer  = new WolaFunReal(analysisLengthIn);
	        synthesisBuffer = new WolaFunReal(synthesisLengthIn);
	        analysisWindow  = new WolaFunReal(analysisLengthIn);
	        synthesisWindow = new WolaFunReal(synthesisLengthIn);
	        FFTdata         = new FFT(fftLengthIn);

	        // initialize window functions
	        LF_InitializeWindowReno(GetFFTLength, ref analysisWindow, ref synthesisWindow);

            // Throwing here means no instance is returned, although the buffers and windows above
            // were already built.
            if(analysisLengthIn != 64 || synthesisLengthIn != 32 || fftLengthIn != 32 || blockLengthIn != 8)
            {
                throw new ArgumentOutOfRangeException("WolaToolbox: wola not tested with current settings");
            }
        }

        /// <summary>
        /// Sets analysis window and on failure returns WOLATOOLBOX_FALSE.
        /// </summary>
        /// <param name="analysisWindowIn"></param>
        /// <returns></returns>
        public bool SetAnalysisWindow(WolaFunReal analysisWindowIn)
        {
            bool ret_val;
            // Only the array length is compared. On a match all GetAnalysisLength values are
            // copied into the existing window object, so later Analyze calls use them, while
            // wolaToolboxScale keeps the value from the last table fill.
            if (analysisWindowIn.realArray.Length == GetAnalysisLength)
            {
                analysisWindow.Copy(GetAnalysisLength, 0, 0, analysisWindowIn);
                ret_val = WOLATOOLBOX_TRUE;
            }
            else
            {
                // A length mismatch leaves the current window untouched.
                ret_val = WOLATOOLBOX_FALSE;
            }

            return ret_val;
        }

        /// <summary>
        /// Sets synthesis window and on failure returns WOLATOOLBOX_FALSE.
        /// </summary>
        /// <param name="synthesisWindowIn"></param>
        /// <returns></returns>
        public bool SetSynthesisWindow(WolaFunReal synthesisWindowIn)
        {
            bool ret_val;
            // Same length-only check as SetAnalysisWindow; the synthesis scale is not touched
            // either way.
            if (synthesisWindowIn.realArray.Length == GetSynthesisLength)
            {
                synthesisWindow.Copy(GetSynthesisLength, 0, 0, synthesisWindowIn);
                ret_val = WOLATOOLBOX_TRUE;
            }
            else
            {
                // A length mismatch leaves the current synthesis window untouched.
                ret_val = WOLATOOLBOX_FALSE;
            }

            return ret_val;
        }

        /// <summary>
        /// This is a windowed shifting function. You must call this function every 'blockLength'.
        /// </summary>
        /// <param name="inData"></param>
        /// <param name="outData"></param>
        /// <returns></returns>
        public bool Analyze(WolaFunReal inData, ref WolaFunComplex outData)
        {
            bool ret_val;
            // A spectrum with any other stacking returns false without reading inData or advancing
            // analysisBlockNumber, so the rotation phase does not move.
            if (outData.stacking == WOLATOOLBOX_NONSYM)
            {
                 // New scratch arrays on every call: workData holds the windowed 64 samples,
                 // workBuffer the folded 32 and fftData the transform.
                 WolaFunReal workData = new WolaFunReal(GetAnalysisLength);
                 WolaFunReal workBuffer = new WolaFunReal(GetFFTLength);
                 Vecfun fftData = new Vecfun(GetFFTLength);

                // update analysis buffer
	            analysisBuffer.UpdateBuffer(GetBlockLength, inData) ;
                // window signal
	            workData.Multiply(GetAnalysisLength, analysisBuffer, analysisWindow) ;
  
                // shift signal into FFTLength buffer
	            for (uint ii = 0 ; ii < GetAnalysisLength ; ii += GetFFTLength)
                {
                    // Adds each FFT-length slice of the windowed data onto the start of
                    // workBuffer; with lengths 64 and 32 the slices start at 0 and 32, so sample k
                    // becomes workData[k] + workData[k+32].
                    workBuffer.Accumulate(GetFFTLength, 0, ii, workData);
	            }
     
	            // circular shift
	            LF_CircularShiftRight(GetAnalysisLength, GetSynthesisLength, GetFFTLength, GetBlockLength, analysisBlockNumber, workBuffer, ref workBuffer);

                // FFT
	            workBuffer.ConvertWolaReal2Vecfun(GetFFTLength, 0, ref fftData);
                // The rotated 32 samples are transformed in place, fftData serving as both input
                // and output, then copied into outData's complex bins.
                FFTdata.RealInputFFT(fftData, ref fftData);

                 // output
	            outData.CopyVecfunToComplex(fftData);
	            // Advanced only after a full frame, so the next call rotates by the next phase;
	            // GetWindowshift reports this count.
	            analysisBlockNumber++;
                ret_val = WOLATOOLBOX_TRUE;
            }
            else
            {
                ret_val = WOLATOOLBOX_FALSE;
            }

            return ret_val;
        }
  
        /// <summary>
        /// Each successful call takes one spectrum and emits exactly GetBlockLength (8) samples,
        /// drawn from the overlap-add of this frame with frames from earlier calls.
        /// </summary>
        public bool Synthesize(WolaFunComplex inData, ref WolaFunReal outData)
        {
            bool ret_val;

            // Same stacking rule as Analyze; a rejected spectrum leaves synthesisBuffer and
            // synthesisBlockNumber unchanged.
            if (inData.stacking == WOLATOOLBOX_NONSYM)
            {
                Vecfun fftData = new Vecfun(GetFFTLength);
                WolaFunReal workData = new WolaFunReal(GetSynthesisLength);

	            // IFFT
	            inData.CopyComplexToVecfun(ref fftData);
	            // Inverse transform in place back to FFT-length real samples, which are then
	            // copied into the start of workData.
	            FFTdata.complex2realIFFT(fftData, ref fftData);
                workData.ConvertVecfun2WolaReal(GetFFTLength, 0, fftData);
  
	            // shift signal into FFTLength buffer
	            LF_CircularShiftLeft(GetAnalysisLength, GetSynthesisLength, GetFFTLength, GetBlockLength, synthesisBlockNumber, workData, ref workData);

	            // Copies the first FFT-length segment into each later one; with synthesis and FFT
	            // lengths both 32 the bound is 32/32 = 1, so the body does not run and workData is
	            // already full.
	            for (uint ii = 1; ii < GetSynthesisLength / GetFFTLength; ii++)
                {
                    workData.Copy(GetFFTLength, ii * GetFFTLength, 0, workData);
	            }

	            // window and overlap add
	            workData.Multiply(GetSynthesisLength, synthesisWindow, workData);

	            // update buffer
	            synthesisBuffer.Accumulate(GetSynthesisLength, 0, 0, workData);
	            // output
	            outData.Copy(GetBlockLength, 0, 0, synthesisBuffer);
	            // shift buffer
	            workData.Set(GetBlockLength, 0f);
	            // The first block of workData was just zeroed, so this shift feeds zeros into the
	            // accumulator and clears the tail the next frame will add onto. The block went to
	            // outData first; shifting before that copy would emit the wrong samples.
	            synthesisBuffer.UpdateBuffer(GetBlockLength, workData);
	            // Advances only the synthesis phase; LF_CircularShiftLeft takes it modulo 4
	            // (32/8).
	            synthesisBlockNumber++;

                ret_val = WOLATOOLBOX_TRUE;
            }
            else
            {
                ret_val = WOLATOOLBOX_FALSE;
            }

            return ret_val;
        }

        /// <summary>
        /// Lengths come from the live window arrays, so the Set*Window methods can only accept
        /// windows of the lengths already in place.
        /// </summary>
        public uint     GetAnalysisLength   {get { return (uint)analysisWindow.realArray.Length;}}
        public uint GetSynthesisLength { get { return (uint)synthesisWindow.realArray.Length; } }
	    public uint		GetBlockLength		{get {return blockLength;}}
        /// <summary>
        /// Comes from the FFT object built with fftLengthIn.
        /// </summary>
        public uint GetFFTLength { get { return FFTdata.GetFFTLength; } }
	    /// <summary>
	    /// Returns analysisBlockNumber, the number of frames Analyze has completed, from which the
	    /// analysis rotation is derived.
	    /// </summary>
	    public uint		GetWindowshift		{get {return analysisBlockNumber;}}
	    public double	GetScaleFactor		{get {return wolaToolboxScale; }}

        public int GetLastError(ref int[] npError)
        {
            return 0;
        }

        public int ResetError()
        {
            return 0;
        }

        /// <summary>
        /// Overwrites both windows with the Tatra tables and sets the Tatra scale. Frames already
        /// accumulated in synthesisBuffer keep the shaping of the previous pair.
        /// </summary>
        public void SetTatraWindow()
        {
            LF_InitializeWindowTatra(GetFFTLength, ref analysisWindow, ref synthesisWindow);
        }

        /// <summary>
        /// Computes the windows instead of copying tables. It builds a sin(x)/x shape across the
        /// analysis window, tapers it by a raised cosine and samples every second point for the
        /// synthesis window. The parameters are the fields passed by ref, so writes land in the
        /// live windows.
        /// </summary>
        private void LF_InitializeWindow(uint fftLength, ref WolaFunReal analysisWindow, ref WolaFunReal synthesisWindow)
        {
	        uint analysisWinLen  = (uint)analysisWindow.realArray.Length;
            uint synthesisWinLen = (uint)synthesisWindow.realArray.Length;
	        uint analysisWinLenHalf = analysisWinLen / 2;

	        // analysis
	        wolaToolboxScale = LC_WOLATOOLBOX_SCALE_ORG;
	        int ii;
	        // Left half: ii runs from -32 to -1 for a 64-sample window and writes sin(x)/x with x
	        // = ii·π/fftLength at index ii+32. With fftLength 32, ii = -16 gives x = -π/2 and 2/π
	        // ≈ 0.637, and ii = -32 gives x = -π and a value near 0.
	        for (ii = ((int)analysisWinLenHalf) * -1; ii < 0; ii++)
	        {
	            double angle = (ii+0.0)*(3.141592653589793/fftLength);
		        analysisWindow.SetValue((uint)ii + analysisWinLenHalf, Math.Sin(angle) / angle);
	        }

            // After the loop ii is 0, so this writes the centre index 32; sin(0)/0 would give NaN
            // in double arithmetic, so the limit 1.0 is set directly.
            analysisWindow.SetValue((uint)ii + analysisWinLenHalf, 1.0);
	        // The right half uses ii = 1..31 for indices 33..63; sin(x)/x is even, so index 32+k
	        // equals index 32-k, and index 0 has no mirror.
	        for (ii = 1; ii < analysisWinLenHalf; ii++)
	        {
                double angle = (ii+0.0)*(3.141592653589793/fftLength);
                analysisWindow.SetValue((uint)ii + analysisWinLenHalf, Math.Sin(angle) / angle);
	        }

	        // Multiplies every sample by 0.61 - 0.39·cos(2πi/N): 0.22 at i = 0 and 1.0 at i = N/2,
	        // so the centre stays at 1.0 and the edges shrink.
	        for (ii = 0; ii < analysisWinLen; ii++)
	        {
                double tmpAngle = 2.0*(ii+0.0)*(3.141592653589793/analysisWinLen);
                tmpAngle = (0.61 - 0.39*Math.Cos(tmpAngle));
                double tmpValue = analysisWindow.realArray[ii];
                analysisWindow.SetValue((uint)ii, tmpAngle * tmpValue);
	        }

            uint jj = 0;
	        // Step 64/32 = 2 and offset 2/2 = 1, so synthesis[j] = analysis[2j+1] for j = 0..31,
	        // ending at analysis[63].
	        for (ii = 0; ii < analysisWinLen; ii += (int)(analysisWinLen / synthesisWinLen))
	        {
                synthesisWindow.SetValue(jj, analysisWindow.realArray[ii + (int)(analysisWinLen / synthesisWinLen / 2)]);
                jj++;
	        }
        }

        /// <summary>
        /// Copies fixed tables into both windows only when their lengths are exactly 64 and 32.
        /// Otherwise, or if the written count does not match, both windows become all zeros and the
        /// scale 1.0, so every later windowed frame is zero.
        /// </summary>
        private void LF_InitializeWindowReno(uint fftLength, ref WolaFunReal analysisWindow, ref WolaFunReal synthesisWindow)
        {
	        bool initSuccessful = true;
            // GetAnalysisLength and GetSynthesisLength read the same objects this method receives
            // by ref, so this tests the windows being filled.
            if (GetAnalysisLength == LC_RENO_ANALYSIS_WINDOW_LENGTH &&
                GetSynthesisLength == LC_RENO_SYNTHESIS_WINDOW_LENGTH)
            {
                uint ii = 0;

                // 64 entries: 0 at index 0 and 1.0 at index 32, with index 32+k equal to index
                // 32-k.
                analysisWindow.SetValue(ii++, 0.000000000);
                analysisWindow.SetValue(ii++, 0.000457763671875);
                analysisWindow.SetValue(ii++, 0.006744384765625);
                analysisWindow.SetValue(ii++, 0.015319824218750);
                analysisWindow.SetValue(ii++, 0.026519775390625);
                analysisWindow.SetValue(ii++, 0.040557861328125);
                analysisWindow.SetValue(ii++, 0.057739257812500);
                analysisWindow.SetValue(ii++, 0.078216552734375);
                analysisWindow.SetValue(ii++, 0.102142333984375);
                analysisWindow.SetValue(ii++, 0.129577636718750);
                analysisWindow.SetValue(ii++, 0.160614013671875);
                analysisWindow.SetValue(ii++, 0.195129394531250);
                analysisWindow.SetValue(ii++, 0.233062744140625);
                analysisWindow.SetValue(ii++, 0.274169921875000);
                analysisWindow.SetValue(ii++, 0.318176269531250);
                analysisWindow.SetValue(ii++, 0.364807128906250);
                analysisWindow.SetValue(ii++, 0.413543701171875);
                analysisWindow.SetValue(ii++, 0.463958740234375);
                analysisWindow.SetValue(ii++, 0.515502929687500);
                analysisWindow.SetValue(ii++, 0.567535400390625);
                analysisWindow.SetValue(ii++, 0.619476318359375);
                analysisWindow.SetValue(ii++, 0.670593261718750);
                analysisWindow.SetValue(ii++, 0.720245361328125);
                analysisWindow.SetValue(ii++, 0.767761230468750);
                analysisWindow.SetValue(ii++, 0.812408447265625);
                analysisWindow.SetValue(ii++, 0.853576660156250);
                analysisWindow.SetValue(ii++, 0.890625000000000);
                analysisWindow.SetValue(ii++, 0.923004150390625);
                analysisWindow.SetValue(ii++, 0.950225830078125);
                analysisWindow.SetValue(ii++, 0.971862792968750);
                analysisWindow.SetValue(ii++, 0.987548828125000);
                analysisWindow.SetValue(ii++, 0.997070312500000);
                analysisWindow.SetValue(ii++, 1.000000000000000);
                analysisWindow.SetValue(ii++, 0.997070312500000);
                analysisWindow.SetValue(ii++, 0.987548828125000);
                analysisWindow.SetValue(ii++, 0.971862792968750);
                analysisWindow.SetValue(ii++, 0.950225830078125);
                analysisWindow.SetValue(ii++, 0.923004150390625);
                analysisWindow.SetValue(ii++, 0.890625000000000);
                analysisWindow.SetValue(ii++, 0.853576660156250);
                analysisWindow.SetValue(ii++, 0.812408447265625);
                analysisWindow.SetValue(ii++, 0.767761230468750);
                analysisWindow.SetValue(ii++, 0.720245361328125);
                analysisWindow.SetValue(ii++, 0.670593261718750);
                analysisWindow.SetValue(ii++, 0.619476318359375);
                analysisWindow.SetValue(ii++, 0.567535400390625);
                analysisWindow.SetValue(ii++, 0.515502929687500);
                analysisWindow.SetValue(ii++, 0.463958740234375);
                analysisWindow.SetValue(ii++, 0.413543701171875);
                analysisWindow.SetValue(ii++, 0.364807128906250);
                analysisWindow.SetValue(ii++, 0.318176269531250);
                analysisWindow.SetValue(ii++, 0.274169921875000);
                analysisWindow.SetValue(ii++, 0.233062744140625);
                analysisWindow.SetValue(ii++, 0.195129394531250);
                analysisWindow.SetValue(ii++, 0.160614013671875);
                analysisWindow.SetValue(ii++, 0.129577636718750);
                analysisWindow.SetValue(ii++, 0.102142333984375);
                analysisWindow.SetValue(ii++, 0.078216552734375);
                analysisWindow.SetValue(ii++, 0.057739257812500);
                analysisWindow.SetValue(ii++, 0.040557861328125);
                analysisWindow.SetValue(ii++, 0.026519775390625);
                analysisWindow.SetValue(ii++, 0.015319824218750);
                analysisWindow.SetValue(ii++, 0.006744384765625);
                analysisWindow.SetValue(ii++, 0.000457763671875);

                // ii counts the writes and must equal the window length for the table to be
                // accepted, so adding or removing an entry makes the init fail.
                if(ii == GetAnalysisLength)
                {
                    ii = 0;
                    // 32 entries, index k equal to index 31-k, with the two largest at indices 15
                    // and 16.
                    synthesisWindow.SetValue(ii++, 0.000885009765625);
                    synthesisWindow.SetValue(ii++, 0.004333496093750);
                    synthesisWindow.SetValue(ii++, 0.011779785156250);
                    synthesisWindow.SetValue(ii++, 0.024993896484375);
                    synthesisWindow.SetValue(ii++, 0.045867919921875);
                    synthesisWindow.SetValue(ii++, 0.075958251953125);
                    synthesisWindow.SetValue(ii++, 0.116271972656250);
                    synthesisWindow.SetValue(ii++, 0.166809082031250);
                    synthesisWindow.SetValue(ii++, 0.226562500000000);
                    synthesisWindow.SetValue(ii++, 0.293182373046875);
                    synthesisWindow.SetValue(ii++, 0.363189697265625);
                    synthesisWindow.SetValue(ii++, 0.432281494140625);
                    synthesisWindow.SetValue(ii++, 0.495574951171875);
                    synthesisWindow.SetValue(ii++, 0.548217773437500);
                    synthesisWindow.SetValue(ii++, 0.585998535156250);
                    synthesisWindow.SetValue(ii++, 0.605743408203125);
                    synthesisWindow.SetValue(ii++, 0.605743408203125);
                    synthesisWindow.SetValue(ii++, 0.585998535156250);
                    synthesisWindow.SetValue(ii++, 0.548217773437500);
                    synthesisWindow.SetValue(ii++, 0.495574951171875);
                    synthesisWindow.SetValue(ii++, 0.432281494140625);
                    synthesisWindow.SetValue(ii++, 0.363189697265625);
                    synthesisWindow.SetValue(ii++, 0.293182373046875);
                    synthesisWindow.SetValue(ii++, 0.226562500000000);
                    synthesisWindow.SetValue(ii++, 0.166809082031250);
                    synthesisWindow.SetValue(ii++, 0.116271972656250);
                    synthesisWindow.SetValue(ii++, 0.075958251953125);
                    synthesisWindow.SetValue(ii++, 0.045867919921875);
                    synthesisWindow.SetValue(ii++, 0.024993896484375);
                    synthesisWindow.SetValue(ii++, 0.011779785156250);
                    synthesisWindow.SetValue(ii++, 0.004333496093750);
                    synthesisWindow.SetValue(ii++, 0.000885009765625);

                    if(ii == GetSynthesisLength)
                    {
                        // Set only when both tables fit; the failure branch below replaces it with
                        // 1.0.
                        wolaToolboxScale = LC_WOLATOOLBOX_SCALE_RENO;
                    }
                    else
                    {
                        initSuccessful = false;
                    }
                }
                else
                {
                    initSuccessful = false;
                }
            }
            else
            {
                initSuccessful = false;
            }

	        // All three failure paths end here; zeroing keeps a window from holding a partial
	        // table.
	        if(initSuccessful == false)
	        {
                analysisWindow.Set(GetAnalysisLength, 0.0f);
                synthesisWindow.Set(GetSynthesisLength, 0.0f);
                wolaToolboxScale = 1.0;
	        }
        }

        /// <summary>
        /// Same structure and failure handling as LF_InitializeWindowReno, but with the Tatra
        /// tables and scale, checked against the Tatra length constants (also 64 and 32).
        /// </summary>
        private void LF_InitializeWindowTatra(uint fftLength, ref WolaFunReal analysisWindow, ref WolaFunReal synthesisWindow)
        {
            bool initSuccessful = true;

            if (GetAnalysisLength == LC_TATRA_ANALYSIS_WINDOW_LENGTH && GetSynthesisLength == LC_TATRA_SYNTHESIS_WINDOW_LENGTH)
            {
                uint ii = 0;

                // 64 entries, mirrored around index 32 with index 32+k equal to index 32-k,
                // peaking just under 1.0 at the centre.
                analysisWindow.SetValue(ii++, 0);
                analysisWindow.SetValue(ii++, 0.000579869307667201);
                analysisWindow.SetValue(ii++, 0.00155649129952775);
                analysisWindow.SetValue(ii++, 0.003204540910792425);
                analysisWindow.SetValue(ii++, 0.005829212513917650);
                analysisWindow.SetValue(ii++, 0.009766219918605486);
                analysisWindow.SetValue(ii++, 0.015381796371803640);
                analysisWindow.SetValue(ii++, 0.023164252869442390);
                analysisWindow.SetValue(ii++, 0.033510342095715080);
                analysisWindow.SetValue(ii++, 0.046877855609306330);
                analysisWindow.SetValue(ii++, 0.063816143280637730);
                analysisWindow.SetValue(ii++, 0.084691438356656950);
                analysisWindow.SetValue(ii++, 0.109931012958802990);
                analysisWindow.SetValue(ii++, 0.139809542022286700);
                analysisWindow.SetValue(ii++, 0.174601700482318700);
                analysisWindow.SetValue(ii++, 0.214307488338899100);
                analysisWindow.SetValue(ii++, 0.258896386154782300);
                analysisWindow.SetValue(ii++, 0.308124238432003100);
                analysisWindow.SetValue(ii++, 0.361563773049122500);
                analysisWindow.SetValue(ii++, 0.418604601261227700);
                analysisWindow.SetValue(ii++, 0.478483737137177500);
                analysisWindow.SetValue(ii++, 0.540255078122357200);
                analysisWindow.SetValue(ii++, 0.602819924475923700);
                analysisWindow.SetValue(ii++, 0.664957498708051000);
                analysisWindow.SetValue(ii++, 0.725385984454422500);
                analysisWindow.SetValue(ii++, 0.782793045913475300);
                analysisWindow.SetValue(ii++, 0.835805308409155700);
                analysisWindow.SetValue(ii++, 0.883171475014392300);
                analysisWindow.SetValue(ii++, 0.923731807113850700);
                analysisWindow.SetValue(ii++, 0.956448643841179200);
                analysisWindow.SetValue(ii++, 0.980436921516254000);
                analysisWindow.SetValue(ii++, 0.995086251394162200);
                analysisWindow.SetValue(ii++, 0.999999880790710400);
                analysisWindow.SetValue(ii++, 0.995086251394162200);
                analysisWindow.SetValue(ii++, 0.980436921516254000);
                analysisWindow.SetValue(ii++, 0.956448643841179200);
                analysisWindow.SetValue(ii++, 0.923731807113850700);
                analysisWindow.SetValue(ii++, 0.883171475014392300);
                analysisWindow.SetValue(ii++, 0.835805308409155700);
                analysisWindow.SetValue(ii++, 0.782793045913475300);
                analysisWindow.SetValue(ii++, 0.725385984454422500);
                analysisWindow.SetValue(ii++, 0.664957498708051000);
                analysisWindow.SetValue(ii++, 0.602819924475923700);
                analysisWindow.SetValue(ii++, 0.540255078122357200);
                analysisWindow.SetValue(ii++, 0.478483737137177500);
                analysisWindow.SetValue(ii++, 0.418604601261227700);
                analysisWindow.SetValue(ii++, 0.361563773049122500);
                analysisWindow.SetValue(ii++, 0.308124238432003100);
                analysisWindow.SetValue(ii++, 0.258896386154782300);
                analysisWindow.SetValue(ii++, 0.214307488338899100);
                analysisWindow.SetValue(ii++, 0.174601700482318700);
                analysisWindow.SetValue(ii++, 0.139809542022286700);
                analysisWindow.SetValue(ii++, 0.109931012958802990);
                analysisWindow.SetValue(ii++, 0.084691438356656950);
                analysisWindow.SetValue(ii++, 0.063816143280637730);
                analysisWindow.SetValue(ii++, 0.046877855609306330);
                analysisWindow.SetValue(ii++, 0.033510342095715080);
                analysisWindow.SetValue(ii++, 0.023164252869442390);
                analysisWindow.SetValue(ii++, 0.015381796371803640);
                analysisWindow.SetValue(ii++, 0.009766219918605486);
                analysisWindow.SetValue(ii++, 0.005829212513917650);
                analysisWindow.SetValue(ii++, 0.003204540910792425);
                analysisWindow.SetValue(ii++, 0.001556491299527750);
                analysisWindow.SetValue(ii++, 0.00057986930766720);

                // The write count must match the analysis length, as in the Reno fill.
                if (ii == GetAnalysisLength)
                {
                    ii = 0;
                    // 32 entries, index k equal to index 31-k.
                    synthesisWindow.SetValue(ii++, 0.001383268826030493);
                    synthesisWindow.SetValue(ii++, 0.004693233516889175);
                    synthesisWindow.SetValue(ii++, 0.011329630384630710);
                    synthesisWindow.SetValue(ii++, 0.022906273059624010);
                    synthesisWindow.SetValue(ii++, 0.041036975172237980);
                    synthesisWindow.SetValue(ii++, 0.067187342978623980);
                    synthesisWindow.SetValue(ii++, 0.102328958154208200);
                    synthesisWindow.SetValue(ii++, 0.146642963045256500);
                    synthesisWindow.SetValue(ii++, 0.199322450836584500);
                    synthesisWindow.SetValue(ii++, 0.258407790691315500);
                    synthesisWindow.SetValue(ii++, 0.320885432667026200);
                    synthesisWindow.SetValue(ii++, 0.382836115089963200);
                    synthesisWindow.SetValue(ii++, 0.439830084219624400);
                    synthesisWindow.SetValue(ii++, 0.487437586315507300);
                    synthesisWindow.SetValue(ii++, 0.521673489759761900);
                    synthesisWindow.SetValue(ii++, 0.539573647068037500);
                    synthesisWindow.SetValue(ii++, 0.539573647068037500);
                    synthesisWindow.SetValue(ii++, 0.521673489759761900);
                    synthesisWindow.SetValue(ii++, 0.487437586315507300);
                    synthesisWindow.SetValue(ii++, 0.439830084219624400);
                    synthesisWindow.SetValue(ii++, 0.382836115089963200);
                    synthesisWindow.SetValue(ii++, 0.320885432667026200);
                    synthesisWindow.SetValue(ii++, 0.258407790691315500);
                    synthesisWindow.SetValue(ii++, 0.199322450836584500);
                    synthesisWindow.SetValue(ii++, 0.146642963045256500);
                    synthesisWindow.SetValue(ii++, 0.102328958154208200);
                    synthesisWindow.SetValue(ii++, 0.067187342978623980);
                    synthesisWindow.SetValue(ii++, 0.041036975172237980);
                    synthesisWindow.SetValue(ii++, 0.022906273059624010);
                    synthesisWindow.SetValue(ii++, 0.011329630384630710);
                    synthesisWindow.SetValue(ii++, 0.004693233516889175);
                    synthesisWindow.SetValue(ii++, 0.001383268826030493);

                    if (ii == GetSynthesisLength)
                    {
                        wolaToolboxScale = LC_WOLATOOLBOX_SCALE_TATRA;
                    }
                    else
                    {
                        initSuccessful = false;
                    }
                }
                else
                {
                    initSuccessful = false;
                }
            }
            else
            {
                initSuccessful = false;
            }

            // A failed fill leaves both windows zeroed and the scale at 1.0, as in
            // LF_InitializeWindowReno.
            if (initSuccessful == false)
            {
                analysisWindow.Set(GetAnalysisLength, 0.0f);
                synthesisWindow.Set(GetSynthesisLength, 0.0f);
                wolaToolboxScale = 1.0;
            }
        }

        /// <summary>
        /// Rotates the frame right: output[(k + wShift) % fftLength] = input[k], with wShift =
        /// ((blockNumber + 2) % (fftLength/blockLength))·blockLength. With 32 and 8 the modulus is
        /// 4, so blocks 0, 1, 2, 3 give 16, 24, 0, 8 and then repeat.
        /// </summary>
        private void LF_CircularShiftRight(uint analysisLength, uint synthesisLength, uint fftLength, uint blockLength, uint blockNumber, WolaFunReal input, ref WolaFunReal output) 
        {
            uint wShift = ((blockNumber + 2) % (fftLength / blockLength)) * blockLength ;
            // Analyze passes the same object as input and output, so the frame is copied aside
            // first; rotating straight from input would overwrite samples before they are read.
            WolaFunReal workData = new WolaFunReal(fftLength) ;
            workData.Copy(fftLength, 0, 0, input);
            // When wShift is 0 this copy moves nothing and the next one copies the frame
            // unchanged.
            output.Copy(wShift, 0, fftLength-wShift, workData);
            output.Copy(fftLength-wShift, wShift, 0, workData);
        }

        /// <summary>
        /// Rotates the frame left: output[k] = input[(k + wShift) % fftLength], with wShift =
        /// (blockNumber % 4)·8 for the accepted lengths, so blocks 0..3 give 0, 8, 16, 24. For
        /// equal block numbers the analysis right shift and this left shift differ by 16 samples
        /// modulo 32.
        /// </summary>
        private void LF_CircularShiftLeft(
         uint    analysisLength,
         uint    synthesisLength,
         uint    fftLength,
         uint    blockLength,
         uint    blockNumber,
         WolaFunReal input,
         ref WolaFunReal output) 
        {
	        uint wShift = (blockNumber % (fftLength / blockLength)) * blockLength ;
            // Copied aside for the same reason as in LF_CircularShiftRight, since Synthesize
            // passes workData as both input and output.
            WolaFunReal workData = new WolaFunReal(fftLength) ;
	        workData.Copy(fftLength, 0, 0, input);
            output.Copy(fftLength-wShift, 0, wShift, workData);
	        output.Copy(wShift, fftLength-wShift, 0, workData);
        }
    }

}
