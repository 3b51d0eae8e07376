/*
 * Backs the remote-programming start keys: it exposes two binaural option adjustment contexts, one
 * for the first and one for the second start-session key, and decides whether they are shown per
 * side. The constructor records which single sides have an instrument offering the first-key
 * adjustment, and that set drives IsKeypadKeyGroupVisible. Each refresh rebuilds both contexts,
 * moves the change handlers from the old contexts to the new ones and recomputes
 * IsDisplayedPerSide. While that flag is true, ShouldApplyChangesBinaurally returns false, so
 * edits are not applied to both sides.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.RemoteProgramming
{
  /// <summary>
  /// NonShared: MEF creates a new instance for each import.
  /// </summary>
  [Export]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class KeypadKeyGroupViewModel : AdjustmentFittingViewModel
  {
    bool _IsDisplayedPerSide;
    private readonly SideHelper _SupportedSide;

    [ImportingConstructor]
    public KeypadKeyGroupViewModel(IFittingViewModelContext context)
        : base(context)
    {
      _SupportedSide = new SideHelper();

      // A side is added only if its instrument has the first-key adjustment; the second key is not
      // checked here.
      foreach (Side side in new SideHelper(this.SupportedSide).SingleSideIterator)
      {
        FittingInstrument fittingInstrument = GetInstrument(side);
        if (fittingInstrument.Instrument != null &&
            fittingInstrument.Instrument.Adjustments.ContainsKey("DTMFRemoteProgrammingStartSessionFirstKey"))
        {
          _SupportedSide.Add(side);
        }
      }
    }

    /// <summary>
    /// Lets code in this assembly run the protected refresh.
    /// </summary>
    internal void ForceRefreshAdjustmentContexts()
    {
      RefreshAdjustmentViewModels();
    }

    protected override void RefreshAdjustmentViewModels()
    {
      base.RefreshAdjustmentViewModels();

      // Handlers come off the old contexts before they are replaced; otherwise the old side
      // adjustments would keep calling into this view model.
      UnbindFromSideAdjustments(TouchToneFirstKeyContext);
      UnbindFromSideAdjustments(TouchToneSecondKeyContext);

      TouchToneFirstKeyContext = RefreshAdjustmentViewModel(TouchToneFirstKeyContext,
                               new OptionAdjustmentViewModelFactory { AdjustmentName = "FirstKey" },
        side => GetInstrument(side).GetAdjustment("DTMFRemoteProgrammingStartSessionFirstKey"));

      TouchToneSecondKeyContext = RefreshAdjustmentViewModel(TouchToneSecondKeyContext,
                                       new OptionAdjustmentViewModelFactory { AdjustmentName = "FirstKey" },
        side => GetInstrument(side).GetAdjustment("DTMFRemoteProgrammingStartSessionSecondKey"));

      BindToSideAdjustments(TouchToneFirstKeyContext);
      BindToSideAdjustments(TouchToneSecondKeyContext);
      RefreshIsDisplayedPerSide();
      // The group is hidden when none of the supported sides is part of the current side.
      IsKeypadKeyGroupVisible = _SupportedSide.DoesSideIntersect(this.CurrentSide);
    }

    #region Binding

    void BindToSideAdjustments(BinauralOptionAdjustmentCompositeViewModel context)
    {
      if (context != null)
      {
        if (context.LeftAdjustment is INotifyPropertyChanged)
          ((INotifyPropertyChanged)context.LeftAdjustment).PropertyChanged += KeyAdjustmentContext_PropertyChanged;

        if (context.RightAdjustment is INotifyPropertyChanged)
          ((INotifyPropertyChanged)context.RightAdjustment).PropertyChanged += KeyAdjustmentContext_PropertyChanged;
      }
    }

    void UnbindFromSideAdjustments(BinauralOptionAdjustmentCompositeViewModel context)
    {
      if (context == null)
        return;

      if (context.LeftAdjustment is INotifyPropertyChanged)
        ((INotifyPropertyChanged)context.LeftAdjustment).PropertyChanged -= KeyAdjustmentContext_PropertyChanged;

      if (context.RightAdjustment is INotifyPropertyChanged)
        ((INotifyPropertyChanged)context.RightAdjustment).PropertyChanged -= KeyAdjustmentContext_PropertyChanged;
    }

    void KeyAdjustmentContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      bool oldIsDisplayedPerSide = this.IsDisplayedPerSide;
      RefreshIsDisplayedPerSide();
      // Only a switch from per-side to not per-side triggers a full rebuild; other changes only
      // update the flag.
      if (oldIsDisplayedPerSide != this.IsDisplayedPerSide && !this.IsDisplayedPerSide)
        RefreshAdjustmentViewModels();
    }

    #endregion

    void RefreshIsDisplayedPerSide()
    {
      // While inactive, the flag keeps its last value.
      if (this.IsActive)
        this.IsDisplayedPerSide = !IsSingleSideOrBinaurallyEqual(TouchToneFirstKeyContext) ||
                                 !IsSingleSideOrBinaurallyEqual(TouchToneSecondKeyContext);
    }

    /// <summary>
    /// Null counts as unequal, so a missing context makes the group display per side. A single side
    /// is always equal; Binaural is equal only when both sides hold the same choice, so left and
    /// right on different keys give false.
    /// </summary>
    static bool IsSingleSideOrBinaurallyEqual(BinauralOptionAdjustmentCompositeViewModel context)
    {
      if (context == null)
        return false;

      var currentSide = new SideHelper(context.CurrentSide);

      if (currentSide.IsSingleSide) return true;

      return context.CurrentSide == Side.Binaural && Equals(context.LeftAdjustment.SelectedChoice, context.RightAdjustment.SelectedChoice);
    }

    public bool IsDisplayedPerSide
    {
      get { return _IsDisplayedPerSide; }
      set
      {
        if (_IsDisplayedPerSide == value) return;
        _IsDisplayedPerSide = value;
        OnPropertyChanged("IsDisplayedPerSide");
      }
    }

    BinauralOptionAdjustmentCompositeViewModel _TouchToneFirstKeyContext;

    public BinauralOptionAdjustmentCompositeViewModel TouchToneFirstKeyContext
    {
      get { return _TouchToneFirstKeyContext; }
      private set
      {
        if (_TouchToneFirstKeyContext == value) return;
        _TouchToneFirstKeyContext = value;
        OnPropertyChanged("TouchToneFirstKeyContext");
      }
    }

    BinauralOptionAdjustmentCompositeViewModel _TouchToneSecondKeyContext;

    public BinauralOptionAdjustmentCompositeViewModel TouchToneSecondKeyContext
    {
      get { return _TouchToneSecondKeyContext; }
      private set
      {
        if (_TouchToneSecondKeyContext == value) return;
        _TouchToneSecondKeyContext = value;
        OnPropertyChanged("TouchToneSecondKeyContext");
      }
    }

    /// <summary>
    /// Changes go to both sides only when the base allows it and the keys are not shown per side.
    /// </summary>
    protected override bool ShouldApplyChangesBinaurally()
    {
      return base.ShouldApplyChangesBinaurally() && !this.IsDisplayedPerSide;
    }

    bool _IsKeypadKeyGroupVisible;
    public bool IsKeypadKeyGroupVisible
    {
      get { return _IsKeypadKeyGroupVisible; }
      private set
      {
        if (_IsKeypadKeyGroupVisible == value) return;
        _IsKeypadKeyGroupVisible = value;
        OnPropertyChanged("IsKeypadKeyGroupVisible");
      }
    }
  }
}
