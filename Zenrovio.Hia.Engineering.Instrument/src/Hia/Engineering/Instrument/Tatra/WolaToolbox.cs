/*
 * Runs a block-based windowed overlap-add filter bank. Analyze takes GetBlockLength new real
 * samples at a time, windows the analysis history, folds it to FFT length, rotates it by a phase
 * set by the block counter and outputs one real-input FFT frame. Synthesize reverses this: inverse
 * FFT, the opposite rotation, synthesis windowing and overlap-add into a running buffer, from
 * which GetBlockLength samples are emitted. Each direction has its own counter and buffer, which
 * carry over between calls, so every block goes through each direction once and in stream order.
 * The constructor installs the Reno window pair; SetTatraWindow or the two setters can replace it
 * later.
 */
using System;

using Zenrovio.Hia.Engineering.Firmware.Tatra;
namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
  /// <summary>
  /// Holds the state of one signal stream: the analysis history, the synthesis overlap buffer and
  /// both block counters all persist from one call to the next.
  /// </summary>
  public class WolaToolbox
  {
    public const bool WOLATOOLBOX_FALSE = false;
    public const bool WOLATOOLBOX_TRUE = true;

    /// <summary> Scaling factor of the current window.</summary>
    private double wolaToolboxScale;

    /// <remarks>
    /// was: void WolaToolbox::vInitWolaWindow_Org(const unsigned int uiIdx) 
    /// hardcoded at libtatra\C_code\example_27072011\tatra_release\core\WolaTB_Cpp.cpp(432,14,432,14)
    /// </remarks>
    private const double LC_WOLATOOLBOX_SCALE_ORG = 1.62;

    /// <remarks>
    /// was: void WolaToolbox::vInitWolaWindow_Reno(const unsigned int uiIdx)
    /// hardcoded at libtatra\C_code\example_27072011\tatra_release\core\WolaTB_Cpp.cpp(432,14,432,14)
    /// scaled by 2 as for synthesis window is shorter by a factor of 2
    /// </remarks>
    private const double LC_WOLATOOLBOX_SCALE_RENO = 0.92;
    
    /// <remarks>
    /// was: void WolaToolbox::vInitWolaWindow_Tatra(const unsigned int uiIdx)
    /// hardcoded at libtatra\C_code\example_27072011\tatra_release\core\WolaTB_Cpp.cpp(432,14,432,14)
    /// </remarks>
    private const double LC_WOLATOOLBOX_SCALE_TATRA = 0.7908881027845972;

    /// <summary>
    /// The Reno table sizes. The constructor also derives from them the only FFT length it accepts
    /// (64 / 2 = 32) and the only block length (32 / 4 = 8).
    /// </summary>
    private const uint LC_RENO_ANALYSIS_WINDOW_LENGTH = 64;
    private const uint LC_RENO_SYNTHESIS_WINDOW_LENGTH = 32;

    /// <summary>
    /// LF_InitializeWindowTatra checks the current window lengths against these sizes before it
    /// writes the Tatra tables.
    /// </summary>
    private const uint LC_TATRA_ANALYSIS_WINDOW_LENGTH = 64;
    private const uint LC_TATRA_SYNTHESIS_WINDOW_LENGTH = 32;

    private const int WOLATOOLBOX_SYM = 1;
    private const int WOLATOOLBOX_NONSYM = 0;

    /// <summary>
    /// was: int _audioInputLength;
    /// </summary>
    /// <remarks>Number of time domain samples read in one block = n_a </remarks>
    private uint blockLength;

    /// <summary>
    /// was: unsigned int _uiAnalysisBlockCounter;
    /// </summary>
    /// <remarks>Current analysis block number = b  	</remarks>
    private uint analysisBlockNumber;

    /// <summary>
    /// was: unsigned int _uiSynthesisBlockCounter;
    /// </summary>
    /// <remarks>In the implementation it is the same as _uiAnalysisBlockCounter, left for the reference
    /// Current synthesis block number = b </remarks>
    private uint synthesisBlockNumber;

    /// <summary>
    /// was: float *_analysisBuffer;
    /// </summary>
    /// <remarks>Analysis buffer length = analysis window length = 64,
    /// fft length = 32
    /// </remarks>
    private WolaFunReal analysisBuffer;

    /// <summary>
    /// was: float *_synthesisBuffer;
    /// </summary>
    /// <remarks>Synthesis buffer length = synthesis window length = 32,
    /// fft length = 32
    /// </remarks>
    private WolaFunReal synthesisBuffer;

    /// <summary>
    /// was: float *_analysisWindow;
    /// </summary>
    /// <remarks>Analysis windows values were: 
    /// Tatra or Reno are chosen by Init
    /// Tatra: LC_TATRA_ANALYSIS_WINDOW_LENGTH =n1 = 64
    /// with center value vPROTO_SYN = 1.00
    /// Reno: LC_RENO_ANALYSIS_WINDOW_LENGTH = n1 = 64 
    /// with center value vPROTO_SYN = 1.00
    /// </remarks>
    private WolaFunReal analysisWindow;

    /// <summary>
    /// was: float *_synthesisWindow;
    /// </summary>
    /// <remarks>Synthesis windows values were:
    /// Tatra or Reno are chosen by Init
    /// Tatra: LC_TATRA_SYNTHESIS_WINDOW_LENGTH = 32
    /// Reno: LC_RENO_SYNTHESIS_WINDOW_LENGTH = 32 </remarks>
    private WolaFunReal synthesisWindow;

    /// <summary>
    /// GetFFTLength reads its length from this object, so it has to exist before any window
    /// initialisation uses GetFFTLength.
    /// </summary>
    private FFT FFTdata;

    /// <summary>
    /// Allocates all buffers from the given sizes, loads the Reno windows and only then validates
    /// the sizes. With any other size the Reno loader has already zeroed both windows when the
    /// exception is thrown.
    /// </summary>
    public WolaToolbox(uint analysisLengthIn,
                                      uint synthesisLengthIn,
                                      uint blockLengthIn,
                                      uint fftLengthIn)
    {
      // Both counters start at 0, so the first analysis rotation is (0 + 2) % 4 * 8 = 16 samples
      // and the first synthesis rotation is 0.
      this.blockLength = blockLengthIn;
      this.analysisBlockNumber = 0;
      this.synthesisBlockNumber = 0;

      // The analysis buffer has the analysis window's length and the overlap-add buffer has the
      // synthesis window's length, so the elementwise Multiply and Accumulate calls line up.
      this.analysisBuffer = new WolaFunReal(analysisLengthIn);
      this.synthesisBuffer = new WolaFunReal(synthesisLengthIn);

      this.analysisWindow = new WolaFunReal(analysisLengthIn); // Default window should be Reno
      this.synthesisWindow = new WolaFunReal(synthesisLengthIn); // Default window should be Reno

      this.FFTdata = new FFT(fftLengthIn); 

      // Runs after FFTdata is built because it passes GetFFTLength. It also sets wolaToolboxScale,
      // which GetScaleFactor returns.
      LF_InitializeWindowReno(GetFFTLength,ref analysisWindow,ref synthesisWindow);

      // Only one configuration gets through: analysis 64, synthesis 32, FFT 64 / 2 = 32, block 32
      // / 4 = 8. That gives fftLength / blockLength = 4 rotation phases in the shift helpers.
      if (analysisLengthIn!=LC_RENO_ANALYSIS_WINDOW_LENGTH ||
        synthesisLengthIn!= LC_RENO_SYNTHESIS_WINDOW_LENGTH ||
        fftLengthIn!=(LC_RENO_ANALYSIS_WINDOW_LENGTH/2) ||
        blockLengthIn!=(LC_RENO_SYNTHESIS_WINDOW_LENGTH/4))
      {
        throw new ArgumentOutOfRangeException("WolaToolbox: wola not tested with current settings");
      }
    }

    /// <summary>
    /// Set the analysis window. The length of Reno and Tatra must be GetAnalysisLength.
    /// </summary>
    public bool SetAnalysisWindow(WolaFunReal analysisWindowIn)
    {
      bool retVal;

      // LongLength is a long and the uint property widens to long for the comparison. A window of
      // the wrong length is rejected, returns false and leaves the current window unchanged.
      if (analysisWindowIn.realArray.LongLength == GetAnalysisLength)
      {
        // Copies the values into the existing window object, so the caller's array is not kept and
        // later changes to it have no effect here. The scale factor is not updated.
        this.analysisWindow.Copy(GetAnalysisLength, 0, 0, analysisWindowIn);
        retVal = true;
      }
      else
      {
        retVal = false;
      }
      return retVal;
    }

    /// <summary>
    /// Set the synthesis window.
    /// </summary>
    public bool SetSynthesisWindow(WolaFunReal synthesisWindowIn)
    {
      bool retVal;

      // Same rule as SetAnalysisWindow: the length must equal the current synthesis window length,
      // and on a mismatch nothing changes.
      if (synthesisWindowIn.realArray.LongLength == GetSynthesisLength)
      {
        this.synthesisWindow.Copy(GetSynthesisLength, 0, 0, synthesisWindowIn);
        retVal = true;
      }
      else
      {
        retVal = false;
      }
      return retVal;
    }

    /// <summary>
    /// Returns false without touching any state when outData does not use Standard stacking. On
    /// success it writes one FFT frame and advances analysisBlockNumber, which chooses the rotation
    /// for the next call.
    /// </summary>
    public bool Analyze(WolaFunReal inData, ref WolaFunComplex outData)
    {
      bool retVal;

      if (outData.stacking == (int)WolaFunComplex.Stacking.Standard)
      {
        // Scratch arrays are created on every call, so only analysisBuffer and analysisBlockNumber
        // carry state between blocks.
        WolaFunReal analysisDataIn = new WolaFunReal(GetAnalysisLength);
        WolaFunReal tempComplexBufferReal = new WolaFunReal(GetFFTLength);

        //Note: was inside of for in C version, preserved here
        Vecfun buffer = new Vecfun(GetFFTLength);

        // Create analysis in input buffer_
        this.analysisBuffer.UpdateBuffer(GetBlockLength, inData);

        // Do windowing
        analysisDataIn.Multiply(GetAnalysisLength, this.analysisBuffer, this.analysisWindow);

        // Aliasing cancellation
        for (uint i = 0; i < GetAnalysisLength; i += GetFFTLength)
        {
          // Folds the windowed 64-sample block into FFT length: i takes 0 and then 32, so samples
          // 0..31 and 32..63 are both added into the same 32 positions.
          tempComplexBufferReal.Accumulate(GetFFTLength, 0, i, analysisDataIn);
        }

        // Rotates in place, with the same object passed as input and output. The amount is
        // ((analysisBlockNumber + 2) % 4) * 8 samples, e.g. 16, 24, 0, 8 for blocks 0 to 3.
        LF_CircularShiftRight(GetAnalysisLength, GetSynthesisLength, GetFFTLength, GetBlockLength, analysisBlockNumber, tempComplexBufferReal, ref tempComplexBufferReal);

        // Do native FFT
        tempComplexBufferReal.ConvertWolaReal2Vecfun(GetFFTLength, 0, ref buffer);
        // The transform reads and writes the same Vecfun. Its contents are then copied into
        // outData in Standard stacking, the only stacking this method accepts.
        FFTdata.RealInputFFT(buffer, ref buffer);

        // Put data in output buffer
        outData.CopyVecfunToComplex(buffer);

        // Update actual analysis block number
        analysisBlockNumber++;

        // The uint counter wraps at 2^32. Because 2^32 is a multiple of 4, the four-step rotation
        // cycle goes on without a jump after the wrap.
        retVal = true;
      }
      else
      {
        retVal = false;
      }
      return retVal;
    }

    /// <summary>
    /// Returns false without touching any state when inData is not in Standard stacking. Otherwise
    /// it adds one frame into the overlap buffer and writes GetBlockLength samples to outData, so
    /// outData must have room for at least that many.
    /// </summary>
    public bool Synthesize(WolaFunComplex inData, ref WolaFunReal outData)
    {
      bool retVal;

      if (inData.stacking == (int)WolaFunComplex.Stacking.Standard)
      {
        // Scratch objects are rebuilt on every call. Only synthesisBuffer and synthesisBlockNumber
        // carry the overlap from one block to the next.
        Vecfun buffer = new Vecfun(GetFFTLength);

        WolaFunReal synthesisDataIn = new WolaFunReal(GetSynthesisLength);

        // Do native IFFT_
        inData.CopyComplexToVecfun(ref buffer);
        // The inverse transform works in place on buffer. The following conversion takes fftLength
        // real samples into the start of the synthesis scratch array.
        FFTdata.complex2realIFFT(buffer, ref buffer);

        // Rotates in place by (synthesisBlockNumber % 4) * 8 samples. For a given block number
        // this is two phases (16 samples) apart from the analysis rotation, which uses blockNumber
        // + 2.
        synthesisDataIn.ConvertVecfun2WolaReal(GetFFTLength, 0, buffer);

        // Aliasing cancellation_
        LF_CircularShiftLeft(GetAnalysisLength, GetSynthesisLength, GetFFTLength, GetBlockLength, synthesisBlockNumber, synthesisDataIn, ref synthesisDataIn);

        // Copies the first FFT-length segment into each further segment when the synthesis window
        // is longer than the FFT. With the 32/32 sizes the constructor requires, the limit is 1
        // and the loop body never runs.
        for (uint i = 1; i < (GetSynthesisLength / GetFFTLength); i++)
        {
          synthesisDataIn.Copy(GetFFTLength, (i * GetFFTLength), 0, synthesisDataIn);
        }

        // Do windowing
        synthesisDataIn.Multiply(GetSynthesisLength, synthesisWindow, synthesisDataIn);

        // Create analysis in ouput buffer
        synthesisBuffer.Accumulate(GetSynthesisLength, 0, 0, synthesisDataIn);

        // Put date in output buffer
        outData.Copy(GetBlockLength, 0, 0, synthesisBuffer);

        // Update buffer
        synthesisDataIn.Set(GetBlockLength, 0.0f);
        // The first GetBlockLength scratch entries are zeroed just before, so the samples
        // UpdateBuffer takes from synthesisDataIn into synthesisBuffer are zeros rather than
        // leftover frame data. This order matters: the output copy has to happen before the buffer
        // is updated.
        synthesisBuffer.UpdateBuffer(GetBlockLength, synthesisDataIn);

        //Update actual synthesis block number
        synthesisBlockNumber++;

        // synthesisBlockNumber advances only on success, so a rejected frame does not shift the
        // rotation phase of later blocks.
        retVal = true;
      }
      else
      {
        retVal = false;
      }
      return retVal;
    }

    /// <summary>
    /// Taken from the window's array length, so it stays at the constructor's size; the setters
    /// cannot change it because they require an equal length.
    /// </summary>
    public uint GetAnalysisLength
    {
      get
      {
        return (uint)analysisWindow.realArray.LongLength;
      }
    }

    /// <summary>
    /// Read from the synthesis window's array length, like GetAnalysisLength.
    /// </summary>
    public uint GetSynthesisLength
    {
      get
      {
        return (uint)synthesisWindow.realArray.LongLength;
      }
    }

    public uint GetBlockLength
    {
      get { return blockLength; }
    }

    /// <summary>
    /// Comes from the FFT object built in the constructor; with the enforced settings it is 32.
    /// </summary>
    public uint GetFFTLength
    {
      get { return this.FFTdata.GetFFTLength; }
    }



    /// <remarks>
    /// was windowShiftGet
    /// </remarks>
    public uint GetWindowshift
    {
      // Returns the number of successful Analyze calls, not a sample offset; multiplying by
      // GetBlockLength gives the number of samples consumed.
      get { return analysisBlockNumber; }
    }

    /// <remarks>
    /// Was WolaToolbox::getScaleFactor() const in low level c code.
    /// </remarks>
    public double GetScaleFactor
    {
      // Holds the value set by the last window initialisation: the Reno or Tatra constant, the
      // original constant in LF_InitializeWindow, or 1.0 when initialisation failed. Custom
      // windows from the setters leave it unchanged.
      get { return wolaToolboxScale; }
    }

    /// <summary>
    /// Always returns 0 and does not write to npError.
    /// </summary>
    public int GetLastError(ref int[] npError)
    {
      return 0;
    }

    /// <summary>
    /// Always returns 0 with no effect on state.
    /// </summary>
    public int ResetError()
    {
      return 0;
    }

    /// <summary>
    /// Overwrites both windows and the scale factor, but leaves the buffers and counters as they
    /// are, so blocks already in flight continue with the new windows.
    /// </summary>
    public void SetTatraWindow()
    {
      LF_InitializeWindowTatra(GetFFTLength, ref analysisWindow, ref synthesisWindow);
    }

    /// <summary>
    /// The base analysis and synthesis window uses the Lavengian window.  
    /// Available base window types are original, Tatra, and Reno.
    /// </summary>
    private void LF_InitializeWindow(uint fftLength, ref WolaFunReal analysisWindow, ref WolaFunReal synthesisWindow)
    {

      // Window lengths come from the arrays passed in; halfAnalysisLength is 32 for a 64-sample
      // window and marks the centre index.
      uint analysisLength = (uint)analysisWindow.realArray.Length;
      uint synthesisLength = (uint)synthesisWindow.realArray.Length;
      uint halfAnalysisLength = analysisLength / 2;
      double omega, innerValue, index = 0;

      const double PI = 3.1415926535897932384626433832795;

      const double baseValue = 0.61;
      const double differece = 1 - baseValue; // 0.39

      // This path always sets the original scale constant, and nothing checks the lengths.
      wolaToolboxScale = LC_WOLATOOLBOX_SCALE_ORG;

      // With fftLength 32, omega = PI / 32, so the samples at i = -32 and i = 32 fall on sin(x) /
      // x at x = -PI and x = PI.
      omega = (PI / fftLength);

      // The left half of a sin(x) / x prototype is stored at i + halfAnalysisLength, e.g. i = -32
      // goes to index 0, whose value is sin(-PI) / (-PI), essentially zero.
      for (int i = -(int)halfAnalysisLength; i < 0; i++)
      {
        index = (i) * omega;
        analysisWindow.SetValue((uint)(i + halfAnalysisLength), (double)Math.Sin(index) / index);
      }
      // The centre has x = 0, where sin(x) / x would divide by zero, so its limit value 1.0 is
      // stored directly.
      analysisWindow.SetValue((uint)(0 + halfAnalysisLength), 1.0);
      for (int i = 1; i < (int)halfAnalysisLength; i++)
      {
        index = (i) * omega;
        analysisWindow.SetValue((uint)(i + halfAnalysisLength), (double)Math.Sin(index) / index);
      }

      // Apply user window
      omega = 2.0 * PI / (double)(analysisLength);
      // Multiplies each prototype sample by 0.61 - 0.39 * cos(2 * PI * i / analysisLength). That
      // factor is 0.22 at i = 0 and 1.0 at i = analysisLength / 2, so the centre value stays 1.0.
      for (int i = 0; i < (int)analysisLength; i++)
      {
        index = (double)(i * omega);
        innerValue = (double)(baseValue - differece * Math.Cos(index));
        innerValue *= analysisWindow.realArray[i];
        analysisWindow.SetValue((uint)i, innerValue);
      }

      uint j = 0;
      // Decimates the analysis window into the synthesis window. The stride is 64 / 32 = 2, and
      // each pick is offset by 2 / 2 = 1, so analysis entries 1, 3, ..., 63 fill synthesis entries
      // 0 to 31.
      for (int i = 0; i < (int)analysisLength; i += (int)(analysisLength / synthesisLength))
      {
        innerValue = analysisWindow.realArray[i + (int)(analysisLength / synthesisLength / 2)];
        synthesisWindow.SetValue(j++, innerValue);
      }
    }

    /// <summary>
    /// This also should be a function of base window type.  In this case, Reno window is used.
    /// </summary>
    private void LF_InitializeWindowReno(uint fftLength, ref WolaFunReal analysisWindow, ref WolaFunReal synthesisWindow)
    {
      // Any failed check clears allGood. Both windows are then zeroed and the scale is set to 1.0
      // instead of leaving a half-written window pair.
      bool allGood = true;

      //could use original to prototype all of this

      if (GetAnalysisLength == LC_RENO_ANALYSIS_WINDOW_LENGTH && GetSynthesisLength == LC_RENO_SYNTHESIS_WINDOW_LENGTH)
      {
        uint index = 0;

        // The table is written one entry at a time through a running index. The number of SetValue
        // calls must match LC_RENO_ANALYSIS_WINDOW_LENGTH, which the check after the table
        // verifies.
        analysisWindow.SetValue(index++, 0);
        analysisWindow.SetValue(index++, 0.000457763671875);
        analysisWindow.SetValue(index++, 0.006744384765625);
        analysisWindow.SetValue(index++, 0.01531982421875);
        analysisWindow.SetValue(index++, 0.026519775390625);
        analysisWindow.SetValue(index++, 0.040557861328125);
        analysisWindow.SetValue(index++, 0.0577392578125);
        analysisWindow.SetValue(index++, 0.078216552734375);
        analysisWindow.SetValue(index++, 0.102142333984375);
        analysisWindow.SetValue(index++, 0.12957763671875);
        analysisWindow.SetValue(index++, 0.160614013671875);
        analysisWindow.SetValue(index++, 0.19512939453125);
        analysisWindow.SetValue(index++, 0.233062744140625);
        analysisWindow.SetValue(index++, 0.274169921875);
        analysisWindow.SetValue(index++, 0.31817626953125);
        analysisWindow.SetValue(index++, 0.36480712890625);
        analysisWindow.SetValue(index++, 0.413543701171875);
        analysisWindow.SetValue(index++, 0.463958740234375);
        analysisWindow.SetValue(index++, 0.5155029296875);
        analysisWindow.SetValue(index++, 0.567535400390625);
        analysisWindow.SetValue(index++, 0.619476318359375);
        analysisWindow.SetValue(index++, 0.67059326171875);
        analysisWindow.SetValue(index++, 0.720245361328125);
        analysisWindow.SetValue(index++, 0.76776123046875);
        analysisWindow.SetValue(index++, 0.812408447265625);
        analysisWindow.SetValue(index++, 0.85357666015625);
        analysisWindow.SetValue(index++, 0.890625);
        analysisWindow.SetValue(index++, 0.923004150390625);
        analysisWindow.SetValue(index++, 0.950225830078125);
        analysisWindow.SetValue(index++, 0.97186279296875);
        analysisWindow.SetValue(index++, 0.987548828125);
        analysisWindow.SetValue(index++, 0.9970703125);
        analysisWindow.SetValue(index++, 1);
        analysisWindow.SetValue(index++, 0.9970703125);
        analysisWindow.SetValue(index++, 0.987548828125);
        analysisWindow.SetValue(index++, 0.97186279296875);
        analysisWindow.SetValue(index++, 0.950225830078125);
        analysisWindow.SetValue(index++, 0.923004150390625);
        analysisWindow.SetValue(index++, 0.890625);
        analysisWindow.SetValue(index++, 0.85357666015625);
        analysisWindow.SetValue(index++, 0.812408447265625);
        analysisWindow.SetValue(index++, 0.76776123046875);
        analysisWindow.SetValue(index++, 0.720245361328125);
        analysisWindow.SetValue(index++, 0.67059326171875);
        analysisWindow.SetValue(index++, 0.619476318359375);
        analysisWindow.SetValue(index++, 0.567535400390625);
        analysisWindow.SetValue(index++, 0.5155029296875);
        analysisWindow.SetValue(index++, 0.463958740234375);
        analysisWindow.SetValue(index++, 0.413543701171875);
        analysisWindow.SetValue(index++, 0.36480712890625);
        analysisWindow.SetValue(index++, 0.31817626953125);
        analysisWindow.SetValue(index++, 0.274169921875);
        analysisWindow.SetValue(index++, 0.233062744140625);
        analysisWindow.SetValue(index++, 0.19512939453125);
        analysisWindow.SetValue(index++, 0.160614013671875);
        analysisWindow.SetValue(index++, 0.12957763671875);
        analysisWindow.SetValue(index++, 0.102142333984375);
        analysisWindow.SetValue(index++, 0.078216552734375);
        analysisWindow.SetValue(index++, 0.0577392578125);
        analysisWindow.SetValue(index++, 0.040557861328125);
        analysisWindow.SetValue(index++, 0.026519775390625);
        analysisWindow.SetValue(index++, 0.01531982421875);
        analysisWindow.SetValue(index++, 0.006744384765625);
        analysisWindow.SetValue(index++, 0.000457763671875);

        // Counts the entries actually written against the window length before the synthesis table
        // is loaded.
        if (index == GetAnalysisLength)
        {
          index = 0;

          // The synthesis table is written the same way and has to contain exactly
          // GetSynthesisLength entries.
          synthesisWindow.SetValue(index++, 0.000885009765625);
          synthesisWindow.SetValue(index++, 0.00433349609375);
          synthesisWindow.SetValue(index++, 0.01177978515625);
          synthesisWindow.SetValue(index++, 0.024993896484375);
          synthesisWindow.SetValue(index++, 0.045867919921875);
          synthesisWindow.SetValue(index++, 0.075958251953125);
          synthesisWindow.SetValue(index++, 0.11627197265625);
          synthesisWindow.SetValue(index++, 0.16680908203125);
          synthesisWindow.SetValue(index++, 0.2265625);
          synthesisWindow.SetValue(index++, 0.293182373046875);
          synthesisWindow.SetValue(index++, 0.363189697265625);
          synthesisWindow.SetValue(index++, 0.432281494140625);
          synthesisWindow.SetValue(index++, 0.495574951171875);
          synthesisWindow.SetValue(index++, 0.5482177734375);
          synthesisWindow.SetValue(index++, 0.58599853515625);
          synthesisWindow.SetValue(index++, 0.605743408203125);
          synthesisWindow.SetValue(index++, 0.605743408203125);
          synthesisWindow.SetValue(index++, 0.58599853515625);
          synthesisWindow.SetValue(index++, 0.5482177734375);
          synthesisWindow.SetValue(index++, 0.495574951171875);
          synthesisWindow.SetValue(index++, 0.432281494140625);
          synthesisWindow.SetValue(index++, 0.363189697265625);
          synthesisWindow.SetValue(index++, 0.293182373046875);
          synthesisWindow.SetValue(index++, 0.2265625);
          synthesisWindow.SetValue(index++, 0.16680908203125);
          synthesisWindow.SetValue(index++, 0.11627197265625);
          synthesisWindow.SetValue(index++, 0.075958251953125);
          synthesisWindow.SetValue(index++, 0.045867919921875);
          synthesisWindow.SetValue(index++, 0.024993896484375);
          synthesisWindow.SetValue(index++, 0.01177978515625);
          synthesisWindow.SetValue(index++, 0.00433349609375);
          synthesisWindow.SetValue(index++, 0.000885009765625);

          // The Reno scale factor is installed only when both tables fully match their window
          // lengths.
          if (index == GetSynthesisLength)
          {
            wolaToolboxScale = LC_WOLATOOLBOX_SCALE_RENO;
          }
          else
          {
            allGood = false;
          }
        }
        else
        {
          allGood = false;
        }
      }
      else
      {
        allGood = false;
      }

      // On any failure both windows become all zeros, so Analyze and Synthesize produce zeros
      // until a valid window is set.
      if (!allGood)
      {
        analysisWindow.Set(GetAnalysisLength, 0.0f);          // Set the analysis window to zeros
        synthesisWindow.Set(GetSynthesisLength, 0.0f);        // Set the synthesis window to zeros
        wolaToolboxScale = 1.0;
      }
    }

    /// <summary>
    /// Works like the Reno loader, with its own tables and scale constant. Windows of any other
    /// length are zeroed and the scale is set to 1.0.
    /// </summary>
    private void LF_InitializeWindowTatra(uint fftLength, ref WolaFunReal analysisWindow, ref WolaFunReal synthesisWindow)
    {
      bool allGood = true;

      // Compares the current window sizes with the Tatra table sizes before writing, so tables
      // that do not fit are never partly written.
      if (GetAnalysisLength == LC_TATRA_ANALYSIS_WINDOW_LENGTH && GetSynthesisLength == LC_TATRA_SYNTHESIS_WINDOW_LENGTH)
      {
        uint index = 0;

        analysisWindow.SetValue(index++, 0);
        analysisWindow.SetValue(index++, 0.0005798693076672009);
        analysisWindow.SetValue(index++, 0.00155649129952775);
        analysisWindow.SetValue(index++, 0.003204540910792425);
        analysisWindow.SetValue(index++, 0.00582921251391765);
        analysisWindow.SetValue(index++, 0.009766219918605486);
        analysisWindow.SetValue(index++, 0.01538179637180364);
        analysisWindow.SetValue(index++, 0.02316425286944239);
        analysisWindow.SetValue(index++, 0.03351034209571508);
        analysisWindow.SetValue(index++, 0.04687785560930633);
        analysisWindow.SetValue(index++, 0.06381614328063773);
        analysisWindow.SetValue(index++, 0.08469143835665695);
        analysisWindow.SetValue(index++, 0.109931012958803);
        analysisWindow.SetValue(index++, 0.1398095420222867);
        analysisWindow.SetValue(index++, 0.1746017004823187);
        analysisWindow.SetValue(index++, 0.2143074883388991);
        analysisWindow.SetValue(index++, 0.2588963861547823);
        analysisWindow.SetValue(index++, 0.3081242384320031);
        analysisWindow.SetValue(index++, 0.3615637730491225);
        analysisWindow.SetValue(index++, 0.4186046012612277);
        analysisWindow.SetValue(index++, 0.4784837371371775);
        analysisWindow.SetValue(index++, 0.5402550781223572);
        analysisWindow.SetValue(index++, 0.6028199244759237);
        analysisWindow.SetValue(index++, 0.664957498708051);
        analysisWindow.SetValue(index++, 0.7253859844544225);
        analysisWindow.SetValue(index++, 0.7827930459134753);
        analysisWindow.SetValue(index++, 0.8358053084091557);
        analysisWindow.SetValue(index++, 0.8831714750143923);
        analysisWindow.SetValue(index++, 0.9237318071138507);
        analysisWindow.SetValue(index++, 0.9564486438411792);
        analysisWindow.SetValue(index++, 0.980436921516254);
        analysisWindow.SetValue(index++, 0.9950862513941622);
        analysisWindow.SetValue(index++, 0.9999998807907104);
        analysisWindow.SetValue(index++, 0.9950862513941622);
        analysisWindow.SetValue(index++, 0.980436921516254);
        analysisWindow.SetValue(index++, 0.9564486438411792);
        analysisWindow.SetValue(index++, 0.9237318071138507);
        analysisWindow.SetValue(index++, 0.8831714750143923);
        analysisWindow.SetValue(index++, 0.8358053084091557);
        analysisWindow.SetValue(index++, 0.7827930459134753);
        analysisWindow.SetValue(index++, 0.7253859844544225);
        analysisWindow.SetValue(index++, 0.664957498708051);
        analysisWindow.SetValue(index++, 0.6028199244759237);
        analysisWindow.SetValue(index++, 0.5402550781223572);
        analysisWindow.SetValue(index++, 0.4784837371371775);
        analysisWindow.SetValue(index++, 0.4186046012612277);
        analysisWindow.SetValue(index++, 0.3615637730491225);
        analysisWindow.SetValue(index++, 0.3081242384320031);
        analysisWindow.SetValue(index++, 0.2588963861547823);
        analysisWindow.SetValue(index++, 0.2143074883388991);
        analysisWindow.SetValue(index++, 0.1746017004823187);
        analysisWindow.SetValue(index++, 0.1398095420222867);
        analysisWindow.SetValue(index++, 0.109931012958803);
        analysisWindow.SetValue(index++, 0.08469143835665695);
        analysisWindow.SetValue(index++, 0.06381614328063773);
        analysisWindow.SetValue(index++, 0.04687785560930633);
        analysisWindow.SetValue(index++, 0.03351034209571508);
        analysisWindow.SetValue(index++, 0.02316425286944239);
        analysisWindow.SetValue(index++, 0.01538179637180364);
        analysisWindow.SetValue(index++, 0.009766219918605486);
        analysisWindow.SetValue(index++, 0.00582921251391765);
        analysisWindow.SetValue(index++, 0.003204540910792425);
        analysisWindow.SetValue(index++, 0.00155649129952775);
        analysisWindow.SetValue(index++, 0.0005798693076672009);

        // The analysis table must have filled exactly GetAnalysisLength entries before the
        // synthesis table is written.
        if (index == GetAnalysisLength)
        {
          index = 0;

          synthesisWindow.SetValue(index++, 0.001383268826030493);
          synthesisWindow.SetValue(index++, 0.004693233516889175);
          synthesisWindow.SetValue(index++, 0.01132963038463071);
          synthesisWindow.SetValue(index++, 0.02290627305962401);
          synthesisWindow.SetValue(index++, 0.04103697517223798);
          synthesisWindow.SetValue(index++, 0.06718734297862398);
          synthesisWindow.SetValue(index++, 0.1023289581542082);
          synthesisWindow.SetValue(index++, 0.1466429630452565);
          synthesisWindow.SetValue(index++, 0.1993224508365845);
          synthesisWindow.SetValue(index++, 0.2584077906913155);
          synthesisWindow.SetValue(index++, 0.3208854326670262);
          synthesisWindow.SetValue(index++, 0.3828361150899632);
          synthesisWindow.SetValue(index++, 0.4398300842196244);
          synthesisWindow.SetValue(index++, 0.4874375863155073);
          synthesisWindow.SetValue(index++, 0.5216734897597619);
          synthesisWindow.SetValue(index++, 0.5395736470680375);
          synthesisWindow.SetValue(index++, 0.5395736470680375);
          synthesisWindow.SetValue(index++, 0.5216734897597619);
          synthesisWindow.SetValue(index++, 0.4874375863155073);
          synthesisWindow.SetValue(index++, 0.4398300842196244);
          synthesisWindow.SetValue(index++, 0.3828361150899632);
          synthesisWindow.SetValue(index++, 0.3208854326670262);
          synthesisWindow.SetValue(index++, 0.2584077906913155);
          synthesisWindow.SetValue(index++, 0.1993224508365845);
          synthesisWindow.SetValue(index++, 0.1466429630452565);
          synthesisWindow.SetValue(index++, 0.1023289581542082);
          synthesisWindow.SetValue(index++, 0.06718734297862398);
          synthesisWindow.SetValue(index++, 0.04103697517223798);
          synthesisWindow.SetValue(index++, 0.02290627305962401);
          synthesisWindow.SetValue(index++, 0.01132963038463071);
          synthesisWindow.SetValue(index++, 0.004693233516889175);
          synthesisWindow.SetValue(index++, 0.001383268826030493);

          // The Tatra scale factor replaces the previous one only when both tables match their
          // window lengths.
          if (index == GetSynthesisLength)
          {
            wolaToolboxScale = LC_WOLATOOLBOX_SCALE_TATRA;
          }
          else
          {
            allGood = false;
          }
        }
        else
        {
          allGood = false;
        }
      }
      else
      {
        allGood = false;
      }

      // Failure leaves zero windows and a scale of 1.0, not the previous windows.
      if (!allGood)
      {
        analysisWindow.Set(GetAnalysisLength, 0.0f);          // Set the analysis window to zeros
        synthesisWindow.Set(GetSynthesisLength, 0.0f);        // Set the synthesis window to zeros
        wolaToolboxScale = 1.0;
      }
    }


    /// <remarks>
    /// was : uiIdx_t WolaToolbox::_circularShiftRight(WolaFunReal *pInput_tpr,
    /// WolaFunReal *pOutput_tpr, const int iIdx)
    /// </remarks>
    private void LF_CircularShiftRight(uint analysisLength, uint synthesisLength, uint fftLength, uint blockLength, uint blockNumber, WolaFunReal input, ref WolaFunReal output)
    {
      // The % and * operators have equal precedence and bind left to right, so this is
      // ((blockNumber + 2) % 4) * 8 with the enforced sizes: block 0 gives 16, block 1 gives 24,
      // block 2 gives 0, block 5 gives 24.
      uint cyclinSize = (blockNumber + 2) % (fftLength / blockLength) * blockLength;
      WolaFunReal buffer = new WolaFunReal(fftLength);

      // Analyze passes the same object as input and output, so the frame is copied into this
      // private buffer first; otherwise the first copy would overwrite samples the second one
      // still needs.
      buffer.Copy(fftLength, 0, 0, input);

      // The two copies swap two pieces of lengths cyclinSize and fftLength - cyclinSize. When
      // cyclinSize is 0 the first copy is empty and the second moves the whole frame unchanged.
      output.Copy(cyclinSize, 0, fftLength - cyclinSize, buffer);
      output.Copy(fftLength - cyclinSize, cyclinSize, 0, buffer);
    }


    private void LF_CircularShiftLeft(uint analysisLength, uint synthesisLength, uint fftLength, uint blockLength, uint blockNumber, WolaFunReal input, ref WolaFunReal output)
    {
      // Uses the block number without the +2 offset: (blockNumber % 4) * 8, i.e. 0, 8, 16, 24 for
      // blocks 0 to 3, repeating from block 4.
      uint cycleSize = blockNumber % (fftLength / blockLength) * blockLength;

      WolaFunReal buffer = new WolaFunReal(fftLength);

      buffer.Copy(fftLength, 0, 0, input);

      // Swaps pieces of lengths fftLength - cycleSize and cycleSize in the opposite direction to
      // LF_CircularShiftRight. It works from the copied buffer because Synthesize also passes one
      // object as both input and output.
      output.Copy(fftLength - cycleSize, 0, cycleSize, buffer);
      output.Copy(cycleSize, fftLength - cycleSize, 0, buffer);
    }
  }
}
