using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Memories
{
  /// <summary>
  /// The view model for a single memory selector. 
  /// </summary>
  public class MemorySelectorViewModel : PropertyChangedViewModel
  {
    private string label;
    private bool isEnabled = true;
    private bool isChecked;
    private int memoryIndex;
    private bool isAutoStreaming;
    private bool isCustomMemory;
    private Side side;
    private string toolTip;

    /// <summary>
    /// Gets or sets the IsChecked property.
    /// </summary>
    public bool IsChecked
    {
      get
      {
        return isChecked;
      }
      set
      {
        if (isChecked == value)
        {
          return;
        }

        isChecked = value;
        RaisePropertyChanged(() => IsChecked);
      }
    }

    /// <summary>
    /// Gets or sets the MemoryIndex property.
    /// </summary>
    public int MemoryIndex
    {
      get
      {
        return memoryIndex;
      }
      set
      {
        if (memoryIndex == value)
        {
          return;
        }

        memoryIndex = value;
        RaisePropertyChanged(() => MemoryIndex);
      }
    }

    /// <summary>
    /// Gets or sets the Label property.
    /// </summary>
    public string Label
    {
      get
      {
        return label;
      }
      set
      {
        if (string.Equals(label, value, StringComparison.InvariantCulture))
        {
          return;
        }

        label = value;
        RaisePropertyChanged(() => Label);
      }
    }

    /// <summary>
    /// Gets or sets the IsAutoStreaming property.
    /// </summary>
    public bool IsAutoStreaming
    {
      get
      {
        return isAutoStreaming;
      }
      set
      {
        if (isAutoStreaming == value)
        {
          return;
        }

        isAutoStreaming = value;
        RaisePropertyChanged(() => IsAutoStreaming);
      }
    }

    /// <summary>
    /// Gets or sets the IsCustomMemory property.
    /// </summary>
    public bool IsCustomMemory
    {
      get
      {
        return isCustomMemory;
      }
      set
      {
        if (isCustomMemory == value)
        {
          return;
        }

        isCustomMemory = value;
        RaisePropertyChanged(() => IsCustomMemory);
      }
    }

    /// <summary>
    /// Gets or sets the Side property.
    /// </summary>
    public Side Side
    {
      get
      {
        return side;
      }
      set
      {
        if (side == value)
        {
          return;
        }

        side = value;
        RaisePropertyChanged(() => Side);
      }
    }

    /// <summary>
    /// Gets or sets whether or not this button is enabled.
    /// </summary>
    public bool IsEnabled
    {
      get
      {
        return isEnabled;
      }
      set
      {
        if (isEnabled == value)
        {
          return;
        }

        isEnabled = value;
        RaisePropertyChanged(() => IsEnabled);
      }
    }

    /// <summary>
    /// Gets the ToolTip property.
    /// </summary>
    public string ToolTip
    {
      get
      {
        if (string.IsNullOrWhiteSpace(toolTip))
        {
          // An empty or whitespace tooltip falls back to the label, e.g. a memory with no
          // environment name shows "2".
          return Label;
        }

        return toolTip;
      }
      set
      {
        if (string.Equals(toolTip, value, StringComparison.InvariantCulture))
        {
          return;
        }

        toolTip = value;
        RaisePropertyChanged(() => ToolTip);
      }
    }
  }

  /// <summary>
  /// Factory class for memory view models. 
  /// </summary>
  [Export(typeof(IMemorySelectorViewModelFactory))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class MemorySelectorViewModelFactory : IMemorySelectorViewModelFactory
  {
    /// <summary>
    /// Gets or sets the fitting instrument for the right side.
    /// </summary>
    [Import("right")]
    public FittingInstrument RightFittingInstrument { get; set; }

    /// <summary>
    /// Gets or sets the fitting instrument for the left side.
    /// </summary>
    [Import("left")]
    public FittingInstrument LeftFittingInstrument { get; set; }

    /// <summary>
    /// Creates the memory view models based on the information from the instrument.
    /// </summary>
    /// <param name="currentMemoryIndex">Index of the current memory.</param>
    /// <param name="propertyChangedEventHandler">The event handler for the memory view models.</param>
    /// <param name="side">The side that this list of memories is for.</param>
    /// <param name="includeStreaming">Whether or not to include streaming memories.</param>
    /// <param name="includeAll">Whether or not to include the all memory button.</param>
    /// <param name="includeCustom">Whether or not to include custom memories.</param>
    /// <returns>The list of memory selector view models.</returns>
    public IEnumerable<MemorySelectorViewModel> CreateMemories(
      int currentMemoryIndex,
      PropertyChangedEventHandler propertyChangedEventHandler = null,
      Side side = Side.Binaural,
      bool includeStreaming = false,
      bool includeAll = false,
      bool includeCustom = false)
    {
      // With no instrument on either side an empty list is returned, and no handler is attached.
      var retVal = new List<MemorySelectorViewModel>();

      IAudiologyInstrument left = LeftFittingInstrument?.Instrument;
      IAudiologyInstrument right = RightFittingInstrument?.Instrument;

      if (left == null && right == null)
      {
        return retVal;
      }

      // The All entry always comes first, and its index comes from DataLogHelper rather than from
      // an instrument memory.
      if (includeAll)
      {
        int index = DataLogHelper.GetMemoryIndex(MemoryType.AllMemories);
        var memSVM = new MemorySelectorViewModel
        {
          Label = UITranslator.GetString(InspireStringKeys.Memories_All),
          MemoryIndex = index,
          Side = Side.Binaural,
          IsChecked = currentMemoryIndex == index,
        };
        retVal.Add(memSVM);
      }


      List<Int32> memoriesToAdd;
      // Custom memories are only added when streaming ones are too; includeCustom alone still uses
      // the base indices.
      if (includeStreaming && includeCustom)
      {
        memoriesToAdd = MemoriesUtils.GetAllEditableMemoryIndicesForAllInstruments(LeftFittingInstrument,
          RightFittingInstrument);
      }
      else if (includeStreaming)
      {
        memoriesToAdd = MemoriesUtils.GetVisibleMemoryIndicesForAllInstruments(left, right);
      }
      else
      {
        memoriesToAdd = MemoriesUtils.GetBaseMemoryIndicesForAllInstruments(left, right);
      }

      foreach (int i in memoriesToAdd)
      {
        // A memory counts as custom if either side marks it custom.
        bool isCustom = left?.GetMemory(i)?.IsCustomMemory == true || right?.GetMemory(i)?.IsCustomMemory == true;
        
        // Labels are 1-based, so index 0 shows as "1".
        string label = (i + 1).ToString(CultureInfo.InvariantCulture);
        var svm = new MemorySelectorViewModel
        {
          Label = label,
          MemoryIndex = i,
          Side = Side.Binaural,
          IsChecked = currentMemoryIndex == i,
          ToolTip = GetMemoryEnvironmentTooltip(LeftFittingInstrument, RightFittingInstrument, i)
        };

        // Flags are set only when requested, so a list without those kinds never marks them.
        if (includeStreaming)
        {
          svm.IsAutoStreaming = IsStreamingSupportedOnMemory(left, right, i);
        }

        if (includeCustom)
        {
          svm.IsCustomMemory = isCustom;
        }

        retVal.Add(svm);
      }

      // A null handler leaves the list unsubscribed, since adding null to an event changes
      // nothing.
      foreach (MemorySelectorViewModel memorySelectorViewModel in retVal)
      {
        memorySelectorViewModel.PropertyChanged += propertyChangedEventHandler;
      }

      return retVal;
    }

    private static string GetMemoryEnvironmentTooltip(FittingInstrument leftInstrument, FittingInstrument rightInstrument, int memoryIndex)
    {
      // With one side missing, that side's environment name is used alone, which can be null.
      if (leftInstrument?.Instrument == null)
      {
        return GetCurrentEnvironmentName(rightInstrument, memoryIndex);
      }
      
      if (rightInstrument?.Instrument == null)
      {
        return GetCurrentEnvironmentName(leftInstrument, memoryIndex);
      }

      string rightEnvironment = GetCurrentEnvironmentName(rightInstrument, memoryIndex);
      string leftEnvironment = GetCurrentEnvironmentName(leftInstrument, memoryIndex);

      // Names that match show once; otherwise the right name comes first, e.g. "Restaurant/Music".
      return string.Equals(rightEnvironment, leftEnvironment, StringComparison.CurrentCulture) 
        ? rightEnvironment 
        : rightEnvironment + "/" + leftEnvironment;
    }

    private static string GetCurrentEnvironmentName(FittingInstrument instrument, int memoryIndex)
    {
      if (instrument?.Instrument == null)
      {
        return null;
      }
      
      IMemory instrumentMemory = instrument?.Instrument.GetMemory(memoryIndex);
      
      if (instrumentMemory == null)
      {
        return null;
      }

      // For a custom memory the name comes from the instrument's cloud information instead of the
      // memory itself.
      return instrumentMemory.IsCustomMemory
        ? instrument.CloudInformation.CurrentlyLoadedCustomMemoryName
        : instrumentMemory.CurrentEnvironmentName;
    }

    private static bool IsStreamingSupportedOnMemory(IAudiologyInstrument leftInstrument, IAudiologyInstrument rightInstrument, int memoryIndex)
    {
      // A memory counts as streaming if either side supports it.
      return IsStreamingSupportedOnMemory(leftInstrument, memoryIndex) || IsStreamingSupportedOnMemory(rightInstrument, memoryIndex);
    }

    private static bool IsStreamingSupportedOnMemory(IAudiologyInstrument instrument, int memoryIndex)
    {
      if (instrument == null)
      {
        return false;
      }

      // Without telecoil streaming support no memory counts as streaming, whatever its own flag
      // says.
      if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TelecoilStreaming) == false)
      {
        return false;
      }

      IMemory instrumentMemory = instrument.GetMemory(memoryIndex);

      return instrumentMemory != null && instrumentMemory.IsAutoStreamingMemory;
    }
  }
}
