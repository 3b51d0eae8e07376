using System;

namespace Zenrovio.Hia.Audiology.Instrument.Services
{
	/// <summary>
	/// This interface is used to define members for target match 
	/// </summary>
	public interface INonAcousticTargetMatchVariableProvider
	{
		/// <summary>
		/// Values that target matching reads from the client record and fitting settings rather
		/// than from acoustic measurement.
		/// </summary>
		Audiogram Audiogram { get; }

		/// <summary>
		/// Takes the side and returns the opposite ear's curve, which binaural calculations need.
		/// </summary>
		AudiogramCurve GetOtherSideAudiogram(Side side);

		FittingFormula GetFittingFormula(Side side);

		/// <summary>
		/// Tells which side or sides fitting is supported on; per-side getters beyond this may have
		/// no meaningful value.
		/// </summary>
		Side FittingSupportedSide { get; }

		ViewMode ViewMode { get; }

		/// <summary>
		/// Check readiness for a side before relying on the other per-side values for that side.
		/// </summary>
		bool GetIsInstrumentReady(Side side);

		/// <summary>
		/// A CROS fitting on a side can change how that side's targets are worked out.
		/// </summary>
		bool GetIsCrosFitting(Side side);

		/// <summary>
		/// Returns ACOUSTIC_TRANSFORM_PROCEDURES datatype for REC
		/// </summary>
		/// <param name="side">Left or Right</param>
		/// <returns>Return Real Ear Coupler  Pediatric Adjustment to speech mapping</returns>
		Acoustic_Transform_Procedures GetAcousticTrnfrmProcRECD(Side side);
		/// <summary>
		/// Custom RECD curve for hge plot
		/// </summary>
		/// <param name="side">Left or Right</param>
		/// <returns>Returns curve object </returns>
		Curve GetCustomRECDCurve(Side side);
		/// <summary>
		/// Whether to use custom RECD data or not
		/// </summary>
		/// <param name="side">Left or Right</param>
		/// <returns>Returns bool value</returns>
		bool GetUsingCustomRecdData(Side side);
		/// <summary>
		/// Get measured ear simulation curve
		/// </summary>
		/// <param name="side">Left or right</param>
		/// <returns>Curve instance</returns>
		Curve GetMeasuredRECDCurve(Side side);
		/// <summary>
		/// Get advanced real ear model error
		/// </summary>
		/// <param name="side">Left or right</param>
		/// <returns>Curve instance</returns>
		Curve GetAdvancedRealEarModelError(Side side);
		/// <summary>
		/// Returns the model error to be applied in an automatic real-ear measurement,
		/// expressed in dB HL.
		/// </summary>
		/// <param name="side">Left or Right</param>
		/// <returns>a curve describing the model error</returns>
		Curve GetAutoRealEarModelError(Side side);
		/// <summary>
		/// Returns the percentage of bone conduction applied to a measurement of near-threshold level for a patient
		/// </summary>
		double AirBoneGapPercent { get; }
		/// <summary>
		/// Binaural correction value for target match and REUG calculation between two reference loudness levels
		/// </summary>
		int BinauralCorrection { get; }
		/// <summary>
		/// Soft level input value for Target match and REUG
		/// </summary>
		int SoftInputLevel { get; }
		/// <summary>
		/// Average level input value for Target match and REUG
		/// </summary>
		int AverageInputLevel { get; }
		/// <summary>
		/// Loud level input value for Target match and REUG
		/// </summary>
		int LoudInputLevel { get; }
		/// <summary>
		/// Get boolean value to check whether to use ABR data or not for side
		/// </summary>
		/// <param name="side">Left or Right</param>
		/// <returns>boolean value </returns>
		bool GetUsingABR(Side side);
		/// <summary>
		/// Client BirthDate
		/// </summary>
		DateTime BirthDate { get; }
		/// <summary>
		/// Client Gender
		/// </summary>
		Gender Gender { get; }
		/// <summary>
		/// Stimulus used when measuring REUG
		/// </summary>
		InputStimulus InputStimulus { get; }
		/// <summary>
		/// Provides coupler used for measurement
		/// </summary>
		Coupler Coupler { get; }
		/// <summary>
		/// Returns the custom NHL to eHL conversion curve (ABR curve)
		/// </summary>
		/// <param name="side">The side for which the curve is to be retrieved</param>
		/// <returns>a curve describing the ABR correction</returns>
		Curve GetCustomNHLToEHLConversionCurve(Side side);
		/// <summary>
		/// Returns ABR_nHL__eHL datatype for a given a side
		/// </summary>
		/// <param name="side">Left or Right</param>
		/// <returns>Return ABR nHL to eHL conversion</returns>
		ABR_nHL_eHL GetABR_nHL_eHL(Side side);

		/// <summary>
		/// Client type sits next to birth date, gender and pediatric group as a patient attribute
		/// that affects target choice.
		/// </summary>
		Client_Type ClientType { get; }
		/// <summary>
		/// Returns ACOUSTIC_TRANSFORM_PROCEDURES datatype for REUG
		/// </summary>
		/// <param name="side">Left or Right</param>
		/// <returns>Return Real Ear Unaided Gain  Pediatric Adjustment to speech mapping</returns>
		Acoustic_Transform_Procedures GetAcousticTrnfrmProcREUG(Side side);
		/// <summary>
		/// Custom REUG curve for hge plot
		/// </summary>
		/// <param name="side">Left or Right</param>
		/// <returns>Returns REUG curve object </returns>
		Curve GetCustomReugCurve(Side side);
		/// <summary>
		/// Whether to use custom REUG data or not
		/// </summary>
		/// <param name="side">Left or Right</param>
		/// <returns>Returns bool value</returns>
		bool GetUsingCustomReugData(Side side);
		/// <summary>
		/// Used to get custom REUG curve used for Auto REM calculation
		/// </summary>
		/// <param name="side">Left or Right</param>
		/// <returns>Returns custom REUG curve</returns>
		Curve GetCustomReugForAutoREMCurve(Side side);
		/// <summary>
		/// Whether to use custom REUG data or not for Auto REM calculation
		/// </summary>
		/// <param name="side">Left or Right</param>
		/// <returns>Returns bool value</returns>
		bool GetUsingCustomReugForAutoREMData(Side side);
		/// <summary>
		/// Gets the desired reserve gain.
		/// </summary>
		/// <param name="side">The side.</param>
		/// <returns>The desired reserve gain</returns>
		int GetDesiredReserveGain(Side side);
		/// <summary>
		/// Gets the include max output.
		/// </summary>
		bool IncludeMaxOutput { get; }
		/// <summary>
		/// Gets the value extracts default digital volume control range
		/// </summary>
		/// <param name="side">Left or Right</param>
		int GetDefaultDigitalVCRange(Side side);
		/// <summary>
		/// Returns experience manager level
		/// </summary>
		/// <param name="side">Left or Right</param>
		/// <returns>Returns narrow or broad</returns>
		BestFitExperienceLevel GetExperienceManagerLevel(Side side);
		/// <summary>
		/// Returns experience manager change type
		/// </summary>
		/// <param name="side">Left or Right</param>
		/// <returns>Change type</returns>
		ExperienceManagerChangeType GetExperienceManagerChangeType(Side side);
		/// <summary>
		/// Signifies Pediatric group client belongs to
		/// </summary>
		PediatricGroup GetPediatricGroup(Side side);
		/// <summary>
		/// gets Bestfit to store the log value
		/// </summary>
		BestFitFitting GetBestFitFitting(Side side);
	}
}
