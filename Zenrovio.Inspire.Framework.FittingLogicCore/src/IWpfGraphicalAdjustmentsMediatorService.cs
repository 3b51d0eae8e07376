namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    using System.Collections.Generic;
    using Zenrovio.Hia.Audiology;

    /// <summary>
    /// Interface to provide a mediator between graphical adjustment controls.
    /// This service's intended usage is in the SPEECH MAPPING tab spanning across: RT Output Curve, Measured Gain Curve, Noise Levels, (perhaps more).
    /// In Decibel Mode, measured gain is directly dependent on RT Output, whereas in Percentage Mode, they are independent - so the mediator will pass these sorts of events with the outside world (Mediator does not know ANYTHING about Graphical Adjustments, which could be anything in the future).
    /// </summary>
    public interface IWpfGraphicalAdjustmentsMediatorService
    {
        /// <summary>
        /// Attempts to set the given range of indices on a given curve. The separation between the two sides also means that we can't really return anything sober about the state.
        /// </summary>
        /// <param name="lvl">The level.</param>
        /// <param name="selectedIndices">The selected indices.</param>
        /// <param name="setFromSide">The side that the selection came from (eg. on RIChannel2, the user will specify the curve is from RIC - as the wearer would be wearing the RIC and not the BTE, which might be linked to another side). </param>
        /// <returns>true if the selected indices were accepted.</returns>
        bool SetSelectedIndices(CurveInputLevel lvl, List<int> selectedIndices, Side setFromSide);

        /// <summary>
        /// Called when the user's mouse enters a curve.
        /// </summary>
        /// <param name="setFromSide">The set from side.</param>
        /// <param name="lvl">The LVL.</param>
        void OnMouseEnterCurve(Side setFromSide, CurveInputLevel lvl);

        /// <summary>
        /// Called when the user's mouse exits a curve.
        /// </summary>
        /// <param name="setFromSide">The set from side.</param>
        /// <param name="lvl">The LVL.</param>
        void OnMouseLeaveCurve(Side setFromSide, CurveInputLevel lvl);

        /// <summary>
        /// Queries whether the given curve will clear all selection when a focus is lost on all other controls.
        /// </summary>
        /// <param name="lvl">The level.</param>
        /// <returns>true if all selection is cleared.</returns>
        bool DoesCurveClearSelectionWhenFocusLost(CurveInputLevel lvl);

        /// <summary>
        /// Queries whether a curve is fully highlightable. Some implementations feature partial selection, some do not. Although a call to #SetSelectedIndices will technically allow any index to be set, this query
        /// allows one to predetermine whether they need the SelectableArea to be the entire curve.
        /// </summary>
        /// <param name="lvl">The level.</param>
        /// <returns>true if curve is fully highlighted.</returns>
        bool IsCurveFullyHighlighted(CurveInputLevel lvl);
    }
}
