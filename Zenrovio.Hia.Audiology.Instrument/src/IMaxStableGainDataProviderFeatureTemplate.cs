using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument {
	/// <summary>
	/// Disposable, so the owner has to dispose it when done.
	/// </summary>
	public interface IMaxStableGainDataProviderFeatureTemplate : IDisposable {
		/// <summary>
		/// The margin of error used in max stable gain checks.
		/// </summary>
		int MaxStableGainMarginOfError { get; }

		/// <summary>
		/// This Method Gets the TK Curve for the specific memory index for which it should be applied to.
		/// </summary>
		/// <param name="memoryIndex"></param>
		/// <returns></returns>
		Curve GetTKCurve(int memoryIndex);

		/// <summary>
		/// Checks the kneepoint in MSG region and applies a minuscule additional correction of .1dB when over kneepoint
		/// This is used specifically in the clinical setting because there is a Feedback Test
		/// otherwise, there will be feedback
		/// </summary>
		/// <param name="band">The band.</param>
		/// <param name="tkCurve">The tk curve.</param>
		/// <param name="memoryIndex">Index of the memory.</param> currently not being used in this method. 
		/// <param name="applicableMSGCurves">The applicable MSG curves.</param>
		/// <returns></returns>
		double CheckKneepointInMSGRegionWithAdditionalCorrection(Band band, Curve tkCurve, int memoryIndex, IEnumerable<Curve> applicableMSGCurves);

		/// <summary>
		/// Checks the kneepoint in MSG region.
		/// </summary>
		/// <param name="band">The band.</param>
		/// <param name="tkCurve">The tk curve.</param>
		/// <param name="memoryIndex">Index of the memory.</param> currently not being used in this method. 
		/// <param name="applicableMSGCurves">The applicable MSG curves.</param>
		/// <returns></returns>
		double CheckKneepointInMSGRegion(Band band, Curve tkCurve, int memoryIndex,  IEnumerable<Curve> applicableMSGCurves);

		/// <summary>
		/// Returns all the FeedbackPotential Curves calculated
		/// </summary>
		/// <param name="memoryIndex">Index of the memory.</param>Currently not being used in this method.
		/// <param name="tkCurve">The tk curve.</param>
		/// <param name="applicableMSGCurves">The applicable MSG curves.</param>
		/// <returns></returns>
		IDictionary<(MSGCurveIdentifer curveIdentifier, bool isDirectionalityActive), Curve> GetFeedbackPotentialCurves(int memoryIndex
																						  , Curve tkCurve
																						  , IDictionary<(MSGCurveIdentifer curveIdentifier, bool isDirectionalityActive), Curve> applicableMSGCurves);
		/// <summary>
		/// Clears the cached state; it is a separate call from Dispose.
		/// </summary>
		void Reset();
	}

}
