using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
  /// <summary>
  /// Core adjustment contract: a position with its value, display strings, enabled state and change
  /// events.
  /// </summary>
  public interface IAdjustment : IMinMaxMeasurableAdjustment, IPositionAdjustment, IUpDownAdjustment, IToolTipAdjustment
  {
    event EventHandler PerformanceStringChanged;
    event EventHandler EnabledChanged;
    event EventHandler TaperChanged;

    AdjustmentType AdjustmentType { get; }
    double Value { get; }
    string Name { get; }
    string PerformanceString { get; }
    string[] PerformanceStringList { get; }
    string[] ToolTipList { get; }
    bool Enabled { get; }

    /// <summary>
    /// Clinician definable behavior mapping of.  Indicates how algorithms behave when
    /// the Adjustment's memory's volume control is soft, average, or loud.
    /// </summary>
    Taper Taper { get; }

    /// <summary>
    /// The minimum value of a position which is enabled, typically, 0.
    /// </summary>
    int MinEnabledPosition { get; }

    /// <summary>
    /// The maximum value of a position which is enabled, typically, 0.
    /// </summary>
    int MaxEnabledPosition { get; }

    /// <summary>
    /// Method to increment to the next enabled position
    /// </summary>
    void IncrementToNextEnabled();

    /// <summary>
    /// Method to decrement to the next enabled position
    /// </summary>
    void DecrementToNextEnabled();

    /// <summary>
    /// Method to return the value of the next enabled increment position
    /// </summary>
    int GetNextEnabledIncrementPosition();

    /// <summary>
    /// Method to return the value of the next enabled decrement position
    /// </summary>
    int GetNextEnabledDecrementPosition();

    /// <summary>
    /// Enumerates the enabled positions of this adjustment.
    /// </summary>
    IEnumerable<int> EnabledPositions { get; }

    /// <summary>
    /// Empties PerformanceStringList.
    /// </summary>
    void ClearPerformanceStringList();

    /// <summary>
    /// Chooses the wording used for undo entries.
    /// </summary>
    UndoTextType UndoTextType { get; }

    /// <summary>
    /// Event to indicate if the current attempted adjustment should be cancelled by an observer.
    /// </summary>
    event EventHandler<AdjustmentPositionChangeWithCancelEventArgs> ShouldCancelAdjustment;

    /// <summary>
    /// Fires a <see cref="PerformanceStringChanged"/> event to force a refresh.
    /// </summary>
    void MatrixChangeRefresh();
  }
}
