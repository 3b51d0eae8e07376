using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Graphing.GraphControl;
using System.Collections.Generic;

namespace Zenrovio.Inspire.Main.GraphDecorators
{
    /// <summary>
    /// Represents a graphical adjustment.  Something that can be adjusted via the graph.
    /// </summary>
    public interface IGraphicalAdjustmentInfo
    {
        /// <summary>
        /// Gets the adjustment's name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string AdjustmentName { get; }

        /// <summary>
        /// Gets the symbol styles for this adjustment
        /// </summary>
        /// <value>
        /// The symbol styles.
        /// </value>
        SymbolStyles SymbolStyles { get; }

        /// <summary>
        /// Gets the region in which this gain is active in regards to transtions and compression(non-linear processing).
        /// </summary>
        /// <value>
        /// The region.
        /// </value>
        Region Region { get; }

        /// <summary>
        /// Supports the graphical adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        bool SupportsGraphicalAdjustments(IAudiologyInstrument ai);

        /// <summary>
        /// Gets a value indicating whether curve interactivity is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if [enable curve interactiveness]; otherwise, <c>false</c>.
        /// </value>
        bool EnableCurveInteractiveness { get; }

        /// <summary>
        /// Gets a value indicating whether symbols should always be shown for this gain.
        /// </summary>
        /// <value>
        /// <c>true</c> if [always show symbols]; otherwise, <c>false</c>.
        /// </value>
        bool AlwaysShowSymbols { get; }

        /// <summary>
        /// Gets the curve input level.
        /// </summary>
        /// <value>
        /// The curve input level.
        /// </value>
        CurveInputLevel CurveInputLevel { get; }

        /// <summary>
        /// Gets the modeling level from the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        double GetModelingLevel(Model model);

        /// <summary>
        /// Gets the adjustment by memory and index.
        /// </summary>
        /// <param name="memory">The memory.</param>
        /// <param name="index">The index.</param>
        object GetAdjustmentByMemoryAndIndex(IMemory memory, int index);

        /// <summary>
        /// Determines whether the specified memory is adjustable frequency.
        /// </summary>
        /// <param name="memory">The memory.</param>
        /// <param name="frequency">The frequency.</param>
        /// <returns>
        ///   <c>true</c> if the specified memory is adjustable frequency; otherwise, <c>false</c>.
        /// </returns>
        bool IsAdjustableFrequency(IMemory memory, int frequency);

        /// <summary>
        /// Gets the frequency indices.
        /// </summary>
        /// <param name="memory">The memory.</param>
        /// <param name="frequency">The frequency.</param>
        IEnumerable<int> GetFrequencyIndices(IMemory memory, int frequency);

        /// <summary>
        /// Creates the adjustment tracker.
        /// </summary>
        CustomMultiAdjustmentTracker CreateAdjustmentTracker();

        /// <summary>
        /// Gets the adjustment curve.
        /// </summary>
        /// <param name="curveDecorator">The curve decorator.</param>
        InteractiveCurve GetAdjustmentCurve(GraphDecoratorBase curveDecorator);
    }
}
