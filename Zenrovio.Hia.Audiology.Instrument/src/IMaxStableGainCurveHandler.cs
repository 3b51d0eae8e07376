using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument {
	/// <summary>
	/// Builds and caches the max stable gain curves for each directionality state and coupler.
	/// </summary>
	public interface IMaxStableGainCurveHandler {
		/// <summary>
		/// Gets or sets the current memory index. This should be 
		/// the MemoryIndex for which the Current Memory is Pointing
		/// when FB is enabled, this would be the memory pointed to set 1
		/// </summary>
		int CurrentMemoryIndex { get; set; }
		/// <summary>
		/// Curves depend on the coupler passed in; the Reset methods clear cached results.
		/// </summary>
		Curve GetFOGCurve(Coupler coupler);
		/// <summary>
		/// The TK curve does not take a coupler.
		/// </summary>
		Curve TKCurve { get; }
		/// <summary>
		/// Each curve family comes as plain, On and Off, and each again with the FOG limit off, for
		/// omni, directional and HF directional.
		/// </summary>
		Curve GetOmniCurve(Coupler coupler);
		Curve GetOmniOnCurve(Coupler coupler);
		Curve GetOmniOffCurve(Coupler coupler);
		Curve GetOmniFOGLimitOffCurve(Coupler coupler);
		Curve GetOmniOnFOGLimitOffCurve(Coupler coupler);
		Curve GetOmniOffFOGLimitOffCurve(Coupler coupler);
		Curve GetDirectionalCurve(Coupler coupler);
		Curve GetDirectionalOnCurve(Coupler coupler);
		Curve GetDirectionalOffCurve(Coupler coupler);
		Curve GetDirectionalFOGLimitOffCurve(Coupler coupler);
		Curve GetDirectionalOnFOGLimitOffCurve(Coupler coupler);
		Curve GetDirectionalOffFOGLimitOffCurve(Coupler coupler);
		Curve GetHFDirectionalCurve(Coupler coupler);
		Curve GetHFDirectionalOnCurve(Coupler coupler);
		Curve GetHFDirectionalOffCurve(Coupler coupler);
		Curve GetHFDirectionalFOGLimitOffCurve(Coupler coupler);
		Curve GetHFDirectionalOnFOGLimitOffCurve(Coupler coupler);
		Curve GetHFDirectionalOffFOGLimitOffCurve(Coupler coupler);

        /// <summary>
        /// This method gets the MSG Curve that is created with the FB with the highest Band under ADJMSG
        /// </summary>
        /// <returns>
        /// This would return the MSG curve that is just created when the FB Active Min and Active Max are valid.
        /// </returns>
        Curve GetMSGCurveWithMostFeedbackPotential(Coupler coupler);
		/// <summary>
		/// When no coupler is passed, the 2cc coupler is used.
		/// </summary>
		Curve GetMSGCurveForMode(MaxStableGainDirectionalityMode mode, Coupler coupler = Coupler.TwoCC);

		/// <summary>
		/// This gets initialized to a curve set to to 120db SPL and sets values to the TK Curve.  If the limiting curve is greater
		/// than the TK Curve this would set the ceiling to the limiting curve.
		/// </summary>
		Curve FilteredMSGCurveWithHighestFeedbackPotential { get; }
		/// <summary>
		/// Read this after MoveFeedbackBandsBelowMSG if the moved bands are wanted.
		/// </summary>
		List<FeedbackBand> BandsWithPotentialFeedback { get; }
		/// <summary>
		/// Whether HF directional is active.
		/// </summary>
		bool IsHFDirectionalActive { get; }
		/// <summary>
		/// These flags apply to CurrentMemoryIndex, so set that index before reading them.
		/// </summary>
		bool DoesFeedbackPotentialExistForCurrentMemory { get; }
		bool DoesAMidFrequencyManagementChangeReduceFeedbackPotentialForCurrentMemory { get; }
		bool DoesFeedbackPotentialOnlyExistInMidFrequenciesForCurrentMemory { get; }
		bool CanMidFrequencyManagementResolveAllFeedbackPotentialInMidFrequenciesForCurrentMemory { get; }
		/// <summary>
		/// Whether the memory is enabled.
		/// </summary>
		bool IsMemoryEnabled { get; }
		/// <summary>
		/// The template that supplies MSG data to this handler.
		/// </summary>
		IMaxStableGainDataProviderFeatureTemplate MaxStableGainDataProviderFeatureTemplate { get; }
		/// <summary>
		/// A null mode is allowed, which covers a memory with no directionality mode.
		/// </summary>
		bool IsOmniActive(DirectionalityMode? currentDirectionalityMode);
		bool IsDirectionalActive(DirectionalityMode? currentDirectionalityMode);
		/// <summary>
		/// Returns null when the memory has no directionality mode.
		/// </summary>
		DirectionalityMode? GetDirectionalityModeForMemory(int memoryIndex);

		/// <summary>
		/// Determines if GainMarginCurve Qualifies for Low Sensitivity
		/// </summary>
		/// <returns></returns>
		bool DoesGainMarginCurveQualifyForLowSensitivity();

		/// <summary>
		/// This is very important, this code would move the FB bands to be below the MSG which are needed if there are not enough FB bands which are not affected by 
		/// the MSG Curve.
		/// </summary>
		void MoveFeedbackBandsBelowMSG();
		/// <summary>
		/// Use these to clear cached state when inputs change; ResetConstrainedMSGCurves clears the
		/// constrained curves.
		/// </summary>
		void ResetFOGCurve();
		void ResetTKCurve();
		void ResetBandsWithPotentialFeedback();
		void ResetMaxStableGainDataProviderFeatureTemplate();
		void ResetConstrainedMSGCurves();
	}
}
