/*
 * Backs a toolbar with left and right fitting-formula dropdowns and a button for formula options,
 * all bound to a fitting director's state. SetDirector subscribes to state, per-side formula and
 * audiogram events, picks each side's starting selection and calls Refresh, which re-raises every
 * bound property. A user choice goes through a selected-choice setter: it may show a real-ear
 * warning, copies the choice to the other side in binaural mode, then applies it in
 * CurrentFittingFormulaChanged inside an event transaction and may best-fit. Choice lists are
 * rebuilt each time they are read, and reading one can reset a side whose formula is not
 * supported. ClearDirector removes the director subscriptions; while no director is set, most
 * members return empty, false or Side.None.
 */
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.ListBoxBalloonWindow;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;
using InspireStringEnums;

#nullable disable
namespace Zenrovio.Inspire.Main.Toolbars
{
  public class FittingFormulaToolbarViewModel : PropertyChangedViewModel
  {
    private FittingDirector _director;
    /// <summary>
    /// Makes the list manager subscription in Initialize happen once, even when SetDirector is
    /// called again for a later director.
    /// </summary>
    private bool _initialized;
    /// <summary>
    /// Holds the display string of a FittingFormulaItem, the same text as the entries in the choice
    /// lists, so setters and lookups compare by that text.
    /// </summary>
    private string _leftFittingFormulaSelectedChoice;
    private string _rightFittingFormulaSelectedChoice;
    /// <summary>
    /// Static, so every instance shares it. In binaural mode, a cancelled real-ear prompt sets it,
    /// and the next setter call that would need the prompt returns at once and clears it, so the
    /// user is not asked twice.
    /// </summary>
    private static bool _suppressBinauralMessage;
    private bool _isDropDownOpen;
    /// <summary>
    /// True only while GetFittingFormulaChoicesForSide writes a fallback formula;
    /// CurrentFittingFormulaChanged returns before applying anything while it is set.
    /// </summary>
    private bool _restoringToDefault;

    public FittingFormulaToolbarViewModel()
    {
      // Refresh fires CanExecuteChanged on this command, so its enabled state follows changes to
      // the director and to cloud fitting.
      this.FittingFormulaOptionsCommand = (ICommand) new DelegateCommand(new Action<object>(this.ExecuteFittingFormulaOptionsCommand), new Func<object, bool>(this.CanExecuteFittingFormulaOptionsCommand));
    }

    /// <summary>
    /// CurrentSide decides which sides IsCurrentMemoryMusic checks and which sides the options flag
    /// iterates, so all three are raised together.
    /// </summary>
    private void State_SideChanged(object sender, EventArgs e)
    {
      this.RaisePropertyChanged<Side>((System.Linq.Expressions.Expression<Func<Side>>) (() => this.CurrentSide));
      this.RaisePropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.FittingFormulaOptionsIsAvailable));
      this.RaisePropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsCurrentMemoryMusic));
    }

    /// <summary>
    /// The choice getters rebuild their lists on every read, so raising them through Refresh is
    /// enough to show the new default list.
    /// </summary>
    private void FittingFormulaListManager_DefaultFittingFormulaListChanged(
      object sender,
      EventArgs e)
    {
      this.Refresh();
    }

    /// <summary>
    /// Attached to both instruments' ModelAndTargetParameters. The formula is read again from each
    /// side's context rather than from the event args, and it is written straight to the backing
    /// field so that no prompt, tracking or new apply runs for a change made elsewhere.
    /// </summary>
    private void SideFittingFormulaChanged(
      object sender,
      FittingFormulaChangedEventArgs e)
    {
      // Events from any other kind of sender are ignored.
      if (sender is ModelAndTargetParameters)
      {
        ModelAndTargetParameters targetParameters = sender as ModelAndTargetParameters;
        // A sender whose Side includes both sides updates both fields.
        if (targetParameters.Side.IsSideIncluded(Side.Right) && this._director != null && this._director.State.GetSideContext(Side.Right) != null)
        {
          this._rightFittingFormulaSelectedChoice = FittingFormulaListManager.Instance.GetFittingFormulaItem(this._director.State.GetSideContext(Side.Right).CurrentFittingFormula).ToString();
          this.RaisePropertyChanged<string>((System.Linq.Expressions.Expression<Func<string>>) (() => this.RightFittingFormulaSelectedChoice));
        }
        if (targetParameters.Side.IsSideIncluded(Side.Left) && this._director != null && this._director.State.GetSideContext(Side.Left) != null)
        {
          this._leftFittingFormulaSelectedChoice = FittingFormulaListManager.Instance.GetFittingFormulaItem(this._director.State.GetSideContext(Side.Left).CurrentFittingFormula).ToString();
          this.RaisePropertyChanged<string>((System.Linq.Expressions.Expression<Func<string>>) (() => this.LeftFittingFormulaSelectedChoice));
        }
        this.RaisePropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.FittingFormulaOptionsIsAvailable));
      }
    }

    /// <summary>
    /// Refresh re-raises the bound properties and the command state after an audiogram change.
    /// </summary>
    private void FittingDataManager_AudiogramChanged(object sender, EventArgs e) => this.Refresh();

    /// <summary>
    /// The &amp;&amp; chains bind tighter than ||, so the result is true when any included side has
    /// an instrument that supports the music program and is on a PermanentMusic memory. For
    /// example, with CurrentSide Binaural, no left instrument and a right instrument on such a
    /// memory, the result is true.
    /// </summary>
    public bool IsCurrentMemoryMusic
    {
      get
      {
        return this._director != null && this._director.State != null && (this.CurrentSide.IsSideIncluded(Side.Left) && this._director.State.LeftFittingInstrument != null && this._director.State.LeftFittingInstrument.Instrument != null && this._director.State.LeftFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicProgram) && this._director.State.LeftFittingInstrument.CurrentMemory.MemoryEnvironment == MemoryEnvironment.PermanentMusic || this.CurrentSide.IsSideIncluded(Side.Right) && this._director.State.RightFittingInstrument != null && this._director.State.RightFittingInstrument.Instrument != null && this._director.State.RightFittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicProgram) && this._director.State.RightFittingInstrument.CurrentMemory.MemoryEnvironment == MemoryEnvironment.PermanentMusic);
      }
    }

    /// <summary>
    /// Side.None stands for the state with no director, which the other members also treat as
    /// unavailable.
    /// </summary>
    public Side CurrentSide => this._director != null ? this._director.State.CurrentSide : Side.None;

    /// <summary>
    /// Changed only by SetVisible, which raises it together with the options flag that depends on
    /// it.
    /// </summary>
    public bool FittingFormulaComboIsAvailable { get; private set; }

    /// <summary>
    /// True only when the combo is visible, the formula feature is available, the instruments
    /// report read-complete for CanBestFit, and some single side of the current side uses NAL_NL2
    /// on a non-music memory with an audiogram that is valid for that side. For example, binaural
    /// with left on NAL_NL2 and a valid left audiogram gives true, whatever the right side uses.
    /// </summary>
    public bool FittingFormulaOptionsIsAvailable
    {
      get
      {
        if (this._director == null || !this.FittingFormulaComboIsAvailable)
          return false;
        bool nalNl2OptionsAvailable = false;
        // Without the feature or complete reads, the loop is skipped and the result stays false.
        if (this._director.IsFeatureAvailable(FittingFeatures.FittingFormula) && this._director.State.AreInstrumentsReadComplete((Func<ReadCompleteState, bool>) (rc => rc.CanBestFit)))
        {
          SideHelper sideHelper = new SideHelper(this._director.State.CurrentSide);
          foreach (Side side in sideHelper.SingleSideIterator)
          {
            FittingFormula currentFittingFormula = this._director.State.GetSideContext(side).CurrentFittingFormula;
            // IsCurrentMemoryMusic does not depend on the loop side, so a music memory on either
            // included side blocks every side.
            if (!nalNl2OptionsAvailable && currentFittingFormula == FittingFormula.NAL_NL2 && !this.IsCurrentMemoryMusic && CommonFittingDataFunctions.IsAudiogramValid(side, this._director.State.FittingDataManager.Audiogram, currentFittingFormula))
              nalNl2OptionsAvailable = true;
          }
        }
        return nalNl2OptionsAvailable;
      }
    }

    /// <summary>
    /// Cloud fittings that allow only memory changes keep the combo visible but disable it.
    /// </summary>
    public bool FittingFormulaComboEnabled => this._director != null && this._director.IsFeatureAvailable(FittingFeatures.FittingFormula) && !this._director.State.IsCloudFittingThatAllowsOnlyMemoryChanges;

    /// <summary>
    /// Each read returns a new collection and can change a side's formula (see
    /// GetFittingFormulaChoicesForSide), so bindings re-read it only when Refresh raises it.
    /// </summary>
    public ObservableCollection<string> LeftFittingFormulaChoices => this.GetFittingFormulaChoicesForSide(Side.Left);

    public ObservableCollection<string> RightFittingFormulaChoices => this.GetFittingFormulaChoicesForSide(Side.Right);

    /// <summary>
    /// The setter order is: prompt check, tracking, store, binaural copy to the other side, notify,
    /// apply to the model, then Refresh.
    /// </summary>
    public string LeftFittingFormulaSelectedChoice
    {
      get => this._leftFittingFormulaSelectedChoice;
      set
      {
        // Returns when the value is unchanged, so a binding that pushes the same text back does
        // not prompt or apply again.
        if (this._leftFittingFormulaSelectedChoice == value)
          return;
        if (this.ChangeRequiresRealEarPrompt(Side.Left, value))
        {
          if (this.CurrentSide == Side.Binaural && FittingFormulaToolbarViewModel._suppressBinauralMessage)
          {
            FittingFormulaToolbarViewModel._suppressBinauralMessage = false;
            return;
          }
          // On cancel nothing is stored or raised, and the side keeps its previous formula.
          if (!this.ShowRealEarPrompt(Side.Left))
          {
            if (this.CurrentSide == Side.Binaural)
              FittingFormulaToolbarViewModel._suppressBinauralMessage = true;
            return;
          }
        }
        TrackData.ToolbarItemClicked("Fitting Formula (Dropdown)");
        this._leftFittingFormulaSelectedChoice = value;
        // Copied only when the other side offers the same text. For example, if the right side
        // dropped a formula because of its firmware, picking it on the left leaves the right
        // selection as it was.
        if (this.CurrentSide == Side.Binaural && this.RightFittingFormulaChoices.Contains(value))
        {
          this._rightFittingFormulaSelectedChoice = value;
          this.RaisePropertyChanged<string>((System.Linq.Expressions.Expression<Func<string>>) (() => this.RightFittingFormulaSelectedChoice));
        }
        this.RaisePropertyChanged<string>((System.Linq.Expressions.Expression<Func<string>>) (() => this.LeftFittingFormulaSelectedChoice));
        // Applies to the model before Refresh, so the lists that are raised next reflect the new
        // current formula.
        this.CurrentFittingFormulaChanged(Side.Left, value);
        this.Refresh();
      }
    }

    /// <summary>
    /// Same flow as the left setter, with the sides swapped.
    /// </summary>
    public string RightFittingFormulaSelectedChoice
    {
      get => this._rightFittingFormulaSelectedChoice;
      set
      {
        if (this._rightFittingFormulaSelectedChoice == value)
          return;
        if (this.ChangeRequiresRealEarPrompt(Side.Right, value))
        {
          if (this.CurrentSide == Side.Binaural && FittingFormulaToolbarViewModel._suppressBinauralMessage)
          {
            FittingFormulaToolbarViewModel._suppressBinauralMessage = false;
            return;
          }
          if (!this.ShowRealEarPrompt(Side.Right))
          {
            if (this.CurrentSide == Side.Binaural)
              FittingFormulaToolbarViewModel._suppressBinauralMessage = true;
            return;
          }
        }
        TrackData.ToolbarItemClicked("Fitting Formula (Dropdown)");
        this._rightFittingFormulaSelectedChoice = value;
        if (this.CurrentSide == Side.Binaural && this.LeftFittingFormulaChoices.Contains(value))
        {
          this._leftFittingFormulaSelectedChoice = value;
          this.RaisePropertyChanged<string>((System.Linq.Expressions.Expression<Func<string>>) (() => this.LeftFittingFormulaSelectedChoice));
        }
        this.RaisePropertyChanged<string>((System.Linq.Expressions.Expression<Func<string>>) (() => this.RightFittingFormulaSelectedChoice));
        this.CurrentFittingFormulaChanged(Side.Right, value);
        this.Refresh();
      }
    }

    /// <summary>
    /// Raises a change on every set, even when the value is the same.
    /// </summary>
    public bool IsDropDownOpen
    {
      get => this._isDropDownOpen;
      set
      {
        this._isDropDownOpen = value;
        this.RaisePropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsDropDownOpen));
      }
    }

    /// <summary>
    /// Handlers are added on every call and removed only in ClearDirector, so ClearDirector should
    /// run before a different director is set.
    /// </summary>
    public void SetDirector(FittingDirector fittingDirector)
    {
      this._director = fittingDirector;
      if (!this._initialized)
        this.Initialize();
      this._director.State.MemoryChanged += new FittingModel.MemoryChangedEventHandler(this.State_MemoryChanged);
      this._director.State.CurrentMemoryEnvironmentChanged += new EventHandler(this.State_CurrentMemoryEnvironmentChanged);
      this._director.State.SideChanged += new EventHandler(this.State_SideChanged);
      this._director.State.FittingDataManager.GetInstrument(Side.Right).ModelAndTargetParameters.FittingFormulaChanged += new EventHandler<FittingFormulaChangedEventArgs>(this.SideFittingFormulaChanged);
      this._director.State.FittingDataManager.GetInstrument(Side.Left).ModelAndTargetParameters.FittingFormulaChanged += new EventHandler<FittingFormulaChangedEventArgs>(this.SideFittingFormulaChanged);
      this._director.State.FittingDataManager.AudiogramChanged += new EventHandler(this.FittingDataManager_AudiogramChanged);
      // Seeds the right selection. An Undefined formula is replaced by the integer
      // FormulaRegularized preference cast to FittingFormula, written back to the context, and the
      // undo stacks are cleared so the seeding cannot be undone.
      if (this._director != null && this._director.State.GetSideContext(Side.Right).Instrument != null)
      {
        FittingFormula formula = this._director.State.GetSideContext(Side.Right).CurrentFittingFormula;
        if (formula == FittingFormula.Undefined)
        {
          formula = (FittingFormula) UserPreferencesManagerProxy.Manager.GetIntPreference(UserPreference.FormulaRegularized);
          this._director.State.GetSideContext(Side.Right).CurrentFittingFormula = formula;
          GlobalFittingData.Instance.UndoMgr.ClearStacks();
        }
        // When the formula has no list item, the text of index 0 in AllFittingFormulas is shown
        // instead.
        this._rightFittingFormulaSelectedChoice = FittingFormulaListManager.Instance.GetFittingFormulaItem(formula) != null ? FittingFormulaListManager.Instance.GetFittingFormulaItem(formula).ToString() : ((FittingFormulaItem) FittingFormulaListManager.Instance.AllFittingFormulas.GetByIndex(0)).ToString();
      }
      // Same seeding for the left side.
      if (this._director != null && this._director.State.GetSideContext(Side.Left).Instrument != null)
      {
        FittingFormula formula = this._director.State.GetSideContext(Side.Left).CurrentFittingFormula;
        if (formula == FittingFormula.Undefined)
        {
          formula = (FittingFormula) UserPreferencesManagerProxy.Manager.GetIntPreference(UserPreference.FormulaRegularized);
          this._director.State.GetSideContext(Side.Left).CurrentFittingFormula = formula;
          GlobalFittingData.Instance.UndoMgr.ClearStacks();
        }
        this._leftFittingFormulaSelectedChoice = FittingFormulaListManager.Instance.GetFittingFormulaItem(formula) != null ? FittingFormulaListManager.Instance.GetFittingFormulaItem(formula).ToString() : ((FittingFormulaItem) FittingFormulaListManager.Instance.AllFittingFormulas.GetByIndex(0)).ToString();
      }
      this.Refresh();
    }

    /// <summary>
    /// A change of memory environment can switch a side into or out of a music memory, which both
    /// raised properties read.
    /// </summary>
    private void State_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
    {
      this.OnPropertyChanged("IsCurrentMemoryMusic");
      this.OnPropertyChanged("FittingFormulaOptionsIsAvailable");
    }

    /// <summary>
    /// The memory index and side are not used; any memory change re-raises the same two properties
    /// as an environment change.
    /// </summary>
    private void State_MemoryChanged(int memoryIndex, Side side)
    {
      this.OnPropertyChanged("IsCurrentMemoryMusic");
      this.OnPropertyChanged("FittingFormulaOptionsIsAvailable");
    }

    /// <summary>
    /// Removing with a new delegate works because delegate equality compares target and method. The
    /// list manager subscription from Initialize stays in place.
    /// </summary>
    public void ClearDirector()
    {
      if (this._director != null && this._director.State != null)
      {
        this._director.State.MemoryChanged -= new FittingModel.MemoryChangedEventHandler(this.State_MemoryChanged);
        this._director.State.CurrentMemoryEnvironmentChanged -= new EventHandler(this.State_CurrentMemoryEnvironmentChanged);
        this._director.State.SideChanged -= new EventHandler(this.State_SideChanged);
        this._director.State.FittingDataManager.GetInstrument(Side.Right).ModelAndTargetParameters.FittingFormulaChanged -= new EventHandler<FittingFormulaChangedEventArgs>(this.SideFittingFormulaChanged);
        this._director.State.FittingDataManager.GetInstrument(Side.Left).ModelAndTargetParameters.FittingFormulaChanged -= new EventHandler<FittingFormulaChangedEventArgs>(this.SideFittingFormulaChanged);
        this._director.State.FittingDataManager.AudiogramChanged -= new EventHandler(this.FittingDataManager_AudiogramChanged);
      }
      this._director = (FittingDirector) null;
    }

    /// <summary>
    /// Called from SetDirector only while _initialized is false.
    /// </summary>
    private void Initialize()
    {
      FittingFormulaListManager.Instance.DefaultFittingFormulaListChanged += new EventHandler(this.FittingFormulaListManager_DefaultFittingFormulaListChanged);
      this._initialized = true;
    }

    /// <summary>
    /// Raises the options flag as well, because that flag returns false while the combo is hidden.
    /// </summary>
    public void SetVisible(bool visible)
    {
      this.FittingFormulaComboIsAvailable = visible;
      this.RaisePropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.FittingFormulaComboIsAvailable));
      this.RaisePropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.FittingFormulaOptionsIsAvailable));
    }

    /// <summary>
    /// True only when the combo is both visible and enabled; ShowDropDown relies on this check.
    /// </summary>
    public bool CanDropDownBeShown() => this.FittingFormulaComboIsAvailable && this.FittingFormulaComboEnabled;

    public void ShowDropDown()
    {
      if (!this.CanDropDownBeShown())
        return;
      this.IsDropDownOpen = true;
    }

    /// <summary>
    /// Requires a director. Starts from the manager's available formulas and appends any current
    /// side formula that is not already in the list and not Undefined, so a side's formula can
    /// still be found. For example, if A and B are available and the left side is on C, a Left or
    /// Binaural call returns A, B, C.
    /// </summary>
    private ObservableCollection<FittingFormula> GetAllFittingFormulas(Side side)
    {
      ObservableCollection<FittingFormula> fittingFormulas = new ObservableCollection<FittingFormula>();
      foreach (object entry in FittingFormulaListManager.Instance.AvailableFittingFormulas.Values)
      {
        FittingFormulaItem fittingFormulaItem = entry as FittingFormulaItem;
        fittingFormulas.Add(fittingFormulaItem.FittingFormula);
      }
      // For one side, only that side's formula is added, and only when the director supports that
      // side.
      if (side.IsSingleSide())
      {
        if (this._director.State.SupportedSide.IsSideIncluded(side))
        {
          FittingFormula currentFittingFormula = this._director.State.GetSideContext(side).CurrentFittingFormula;
          if (currentFittingFormula != FittingFormula.Undefined && !fittingFormulas.Contains(currentFittingFormula) && currentFittingFormula != FittingFormula.Undefined)
            fittingFormulas.Add(currentFittingFormula);
        }
      }
      else if (side == Side.Binaural)
      {
        if (this._director.State.SupportedSide.IsSideIncluded(Side.Left))
        {
          FittingFormula currentFittingFormula = this._director.State.GetSideContext(Side.Left).CurrentFittingFormula;
          if (currentFittingFormula != FittingFormula.Undefined && !fittingFormulas.Contains(currentFittingFormula))
            fittingFormulas.Add(currentFittingFormula);
        }
        if (this._director.State.SupportedSide.IsSideIncluded(Side.Right))
        {
          FittingFormula currentFittingFormula = this._director.State.GetSideContext(Side.Right).CurrentFittingFormula;
          if (currentFittingFormula != FittingFormula.Undefined && !fittingFormulas.Contains(currentFittingFormula))
            fittingFormulas.Add(currentFittingFormula);
        }
      }
      return fittingFormulas;
    }

    /// <summary>
    /// Filters the formulas by instrument features and firmware, turns each into display text and
    /// inserts "-" where a non-linear run is followed by a linear item. For example, non-linear N1
    /// and N2 followed by linear L1 and L2 give N1, N2, -, L1, L2. A list that starts with linear
    /// items gets no leading "-".
    /// </summary>
    private ObservableCollection<string> GetFittingFormulaChoicesForSide(Side side)
    {
      if (this._director == null)
        return new ObservableCollection<string>();
      ObservableCollection<FittingFormula> allFittingFormulas = this.GetAllFittingFormulas(side);
      ObservableCollection<string> formulaChoicesForSide = new ObservableCollection<string>();
      bool previousWasLinear = true;
      bool currentFormulaUnsupported = false;
      foreach (FittingFormula fittingFormula in allFittingFormulas)
      {
        FittingFormulaItem fittingFormulaItem = FittingFormulaListManager.Instance.GetFittingFormulaItem(fittingFormula);
        if (fittingFormulaItem != null)
        {
          // Any side other than Left, Binaural included, uses the right instrument.
          FittingInstrument fittingInstrument = side == Side.Left ? this._director.State.LeftFittingInstrument : this._director.State.RightFittingInstrument;
          // RachelleS is kept when there is no instrument, when the instrument has
          // TwoFloatingVents, or when its FittingMDA is an IFittingMdaV1 that already holds
          // RachelleS.
          if (fittingFormulaItem.FittingFormula == FittingFormula.RachelleS && fittingInstrument.Instrument != null && !fittingInstrument.Instrument.Has(AudiologyFeature.TwoFloatingVents))
          {
            IFittingMdaV1 instrument = fittingInstrument.Instrument.FittingMDA as IFittingMdaV1;
            if (instrument == null || instrument.FittingFormula != FittingFormula.RachelleS)
              continue;
          }
          if (fittingFormulaItem.RequiresSpecificFirmware)
          {
            bool firmwareSupported = true;
            // A null instrument leaves firmwareSupported true, so firmware-specific formulas stay listed until
            // an instrument is present.
            if (fittingInstrument != null && fittingInstrument.Instrument != null && !fittingFormulaItem.FirmwaresSupported.Contains(fittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.Firmware))
            {
              firmwareSupported = false;
              // Dropping the formula the side currently uses marks it for the reset below.
              if (this._director.State.GetSideContext(side).CurrentFittingFormula == fittingFormulaItem.FittingFormula)
                currentFormulaUnsupported = true;
            }
            if (!firmwareSupported)
              continue;
          }
          // previousWasLinear starts true and the Count check is needed, so the separator only
          // goes after an earlier non-linear item.
          if (formulaChoicesForSide.Count > 0 && !previousWasLinear && fittingFormulaItem.IsFormulaLinear)
            formulaChoicesForSide.Add("-");
          formulaChoicesForSide.Add(fittingFormulaItem.ToString());
          previousWasLinear = fittingFormulaItem.IsFormulaLinear;
        }
      }
      // Sets the side to the default preference when its text is among the choices, or else to
      // Regularized. The comparison uses defaultFormula.ToString() against item display text.
      // Binaural writes to RightContext, the same side whose instrument was used for filtering.
      if (currentFormulaUnsupported)
      {
        // finally clears the flag even when the context setter throws, so later user changes are
        // not blocked.
        try
        {
          this._restoringToDefault = true;
          FittingFormula defaultFormula = (FittingFormula) UserPreferencesManagerProxy.Manager.GetIntPreference(UserPreference.FormulaRegularized);
          SideContext sideContext = side == Side.Left ? this._director.State.LeftContext : this._director.State.RightContext;
          sideContext.CurrentFittingFormula = formulaChoicesForSide.Contains(defaultFormula.ToString()) ? defaultFormula : FittingFormula.Regularized;
        }
        finally
        {
          this._restoringToDefault = false;
        }
      }
      return formulaChoicesForSide;
    }

    /// <summary>
    /// The side argument is not used. Any supported side whose instrument model reports an
    /// AdvancedRealEarModelError makes every change to a resolvable name need the prompt.
    /// </summary>
    private bool ChangeRequiresRealEarPrompt(Side side, string fittingFormulaName)
    {
      if (this.GetFittingFormulaFromName(fittingFormulaName) != null)
      {
        SideHelper sideHelper = new SideHelper(this._director.State.SupportedSide);
        foreach (Side supportedSide in sideHelper.SingleSideIterator)
        {
          IAudiologyInstrument instrument = this._director.State.FittingDataManager.GetInstrument(supportedSide).Instrument;
          if (instrument != null && instrument.Model.AdvancedRealEarModelError != null)
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Returns true to continue. The RealEarRowDisabled preference controls whether the prompt is
    /// shown: when it is false, the method returns true without asking.
    /// </summary>
    private bool ShowRealEarPrompt(Side side)
    {
      bool showPrompt = UserPreferencesManagerProxy.Manager.GetBoolPreference(UserPreference.RealEarRowDisabled);
      if (showPrompt)
      {
        CustomMessageBoxButton[] buttons = new CustomMessageBoxButton[2]
        {
          new CustomMessageBoxButton(UITranslator.GetString(InspireStringKeys.ButtonLabels_Continue), CustomMessageBoxResult.Continue),
          new CustomMessageBoxButton(UITranslator.GetString(InspireStringKeys.ButtonLabels_Cancel), CustomMessageBoxResult.Cancel)
        };
        CustomMessageBox messageBox = new CustomMessageBox(UITranslator.GetString(InspireStringKeys.CE_FittingFomulaWarning), string.Empty, buttons, CustomMessageBoxIcon.Warning);
        messageBox.SaveResponseText = UITranslator.GetString(InspireStringKeys.CM_ContinueHideThisMessage);
        messageBox.AllowSaveResponse = true;
        // showPrompt is always true here, so the "hide this message" box starts unchecked.
        messageBox.IsSaveResponseChecked = !showPrompt;
        string message = messageBox.Show();
        if (message == CustomMessageBoxResult.Cancel)
          return false;
        // Stores the opposite of the checkbox, so checking "hide" writes false and later calls
        // skip the prompt. The preference is committed only on Continue.
        UserPreferencesManagerProxy.Manager.SetPendingBoolPreference(UserPreference.RealEarRowDisabled, !messageBox.IsSaveResponseChecked);
        UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);
      }
      return true;
    }

    /// <summary>
    /// Shows a wait cursor that finally restores on every path, early returns included.
    /// </summary>
    private void CurrentFittingFormulaChanged(Side side, string fittingFormulaName)
    {
      InspireController.Instance.View.SetCursor(CursorType.AppWait);
      TrackData.ToolbarItemClicked("Fitting Formula (Changed)");
      try
      {
        FittingFormulaItem formulaFromName = this.GetFittingFormulaFromName(fittingFormulaName);
        if (formulaFromName == null)
          return;
        // The undo text starts with the best-fit undo text when the BestFitFormulaChange
        // preference is on, because a best fit then runs inside the same transaction.
        string undoCompleteText = ((TargetAccessUserPreferencesFacade) this._director.State.TargetUserPreferences).BestFitFormulaChange ? BestFitter.BestFitUndoText + " - " + CommonFittingDataFunctions.GetFittingFormulaUndoText(formulaFromName.FittingFormula) : CommonFittingDataFunctions.GetFittingFormulaUndoText(formulaFromName.FittingFormula);
        // Exits while a reset from GetFittingFormulaChoicesForSide is writing a side formula.
        if (this._restoringToDefault)
          return;
        Side targetSide = this._director.State.CurrentSide;
        // In binaural mode a single-side change is narrowed to that side when the other side does
        // not offer the name or already uses that formula. For example, if right is already on X
        // and the user picks X on the left, only the left is set.
        if (targetSide == Side.Binaural && side.IsSingleSide())
        {
          ObservableCollection<string> otherSideChoices = side == Side.Left ? this.RightFittingFormulaChoices : this.LeftFittingFormulaChoices;
          FittingFormula currentFittingFormula = this._director.State.FittingDataManager.GetInstrument(side.GetOppositeSide()).ModelAndTargetParameters.FittingFormula;
          if (!otherSideChoices.Contains(fittingFormulaName) || currentFittingFormula == formulaFromName.FittingFormula)
            targetSide = side;
        }
        switch (targetSide)
        {
          case Side.Right:
          case Side.Left:
            FittingInstrument fittingInstrument = this._director.State.FittingDataManager.GetInstrument(targetSide);
            // The transaction is disposed after the best fit, so the formula change and the best
            // fit share the same undo text.
            using (fittingInstrument.CreateEventTransaction(undoCompleteText))
            {
              fittingInstrument.ModelAndTargetParameters.FittingFormula = formulaFromName.FittingFormula;
              // NAL_NL2 always triggers a best fit; other formulas do so only with the preference
              // on.
              if (((TargetAccessUserPreferencesFacade) this._director.State.TargetUserPreferences).BestFitFormulaChange || formulaFromName.FittingFormula == FittingFormula.NAL_NL2)
                this._director.State.DoBestFit(targetSide, BestFitMode.UserScenario);
              break;
            }
          case Side.Binaural:
            // Both sides are set inside one binaural transaction, the right side first and then
            // the left.
            using (this._director.State.FittingDataManager.CreateBinauralEventTransaction(undoCompleteText))
            {
              this._director.State.FittingDataManager.GetInstrument(Side.Right).ModelAndTargetParameters.FittingFormula = formulaFromName.FittingFormula;
              this._director.State.FittingDataManager.GetInstrument(Side.Left).ModelAndTargetParameters.FittingFormula = formulaFromName.FittingFormula;
              if (((TargetAccessUserPreferencesFacade) this._director.State.TargetUserPreferences).BestFitFormulaChange || formulaFromName.FittingFormula == FittingFormula.NAL_NL2)
                this._director.State.DoBestFit(this._director.State.CurrentSide, BestFitMode.UserScenario);
              break;
            }
        }
      }
      finally
      {
        InspireController.Instance.View.RestoreCursor(CursorType.AppWait);
      }
    }

    /// <summary>
    /// Searches the binaural list, which has no firmware or feature filtering, so the text of a
    /// formula that was filtered out still resolves. Returns null when no item's text matches
    /// exactly.
    /// </summary>
    private FittingFormulaItem GetFittingFormulaFromName(string name)
    {
      foreach (FittingFormula formula in this.GetAllFittingFormulas(Side.Binaural))
      {
        FittingFormulaItem fittingFormulaItem = FittingFormulaListManager.Instance.GetFittingFormulaItem(formula);
        if (fittingFormulaItem.ToString().Equals(name))
          return fittingFormulaItem;
      }
      return (FittingFormulaItem) null;
    }

    /// <summary>
    /// Bindings that re-read the choice lists after this get rebuilt lists, which can start the
    /// reset in GetFittingFormulaChoicesForSide.
    /// </summary>
    private void Refresh()
    {
      this.RaisePropertyChanged<Side>((System.Linq.Expressions.Expression<Func<Side>>) (() => this.CurrentSide));
      this.RaisePropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.FittingFormulaComboIsAvailable));
      this.RaisePropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.FittingFormulaComboEnabled));
      this.RaisePropertyChanged<string>((System.Linq.Expressions.Expression<Func<string>>) (() => this.LeftFittingFormulaSelectedChoice));
      this.RaisePropertyChanged<string>((System.Linq.Expressions.Expression<Func<string>>) (() => this.RightFittingFormulaSelectedChoice));
      this.RaisePropertyChanged<ObservableCollection<string>>((System.Linq.Expressions.Expression<Func<ObservableCollection<string>>>) (() => this.LeftFittingFormulaChoices));
      this.RaisePropertyChanged<ObservableCollection<string>>((System.Linq.Expressions.Expression<Func<ObservableCollection<string>>>) (() => this.RightFittingFormulaChoices));
      this.RaisePropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.IsCurrentMemoryMusic));
      ((DelegateCommandBase) (DelegateCommand) this.FittingFormulaOptionsCommand).FireCanExecuteChanged();
    }

    /// <summary>
    /// Lets other code re-raise only the enabled flag, for example after cloud-fitting state
    /// changes, without a full Refresh.
    /// </summary>
    internal void UpdateEnabledState() => this.RaisePropertyChanged<bool>((System.Linq.Expressions.Expression<Func<bool>>) (() => this.FittingFormulaComboEnabled));

    public ICommand FittingFormulaOptionsCommand { get; private set; }

    /// <summary>
    /// Records the click and opens the fitting system preferences view, where the formula options
    /// are shown.
    /// </summary>
    private void ExecuteFittingFormulaOptionsCommand(object parameter)
    {
      TrackData.ToolbarItemClicked("Fitting Formula Options");
      AppController.Instance.NavigateToFitting(FittingViewType.FittingSystemPreferencesView);
    }

    /// <summary>
    /// Uses the same cloud-fitting rule as FittingFormulaComboEnabled, but does not check the
    /// feature or visibility.
    /// </summary>
    private bool CanExecuteFittingFormulaOptionsCommand(object parameter) => this._director != null && !this._director.State.IsCloudFittingThatAllowsOnlyMemoryChanges;
  }
}
