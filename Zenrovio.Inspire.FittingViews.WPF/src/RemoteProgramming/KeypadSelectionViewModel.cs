/*
 * Supplies the keypad shown in the popup: it offers the twelve phone keys, flags which ones the
 * option adjustment has a choice for, and keeps at most one key selected. Selecting a key, either
 * by setting SelectedKey or by a key's own IsSelected turning true, writes the choice with the
 * same name back to the adjustment and raises SelectedKey.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IOptionAdjustmentViewModel = Zenrovio.Inspire.Controls.General.WPF.IOptionAdjustmentViewModel;

namespace Zenrovio.Inspire.FittingViews.WPF.RemoteProgramming
{
  public class KeypadSelectionViewModel : INotifyPropertyChanged
  {
    private readonly IOptionAdjustmentViewModel _AdjContext;
    /// <summary>
    /// Phone keypad order; with ColumnCount 3 the keys lay out as four rows of three.
    /// </summary>
    private readonly string[] _KeyNames = new[] {"1", "2", "3", "4", "5", "6", "7", "8", "9", "*", "0", "#"};

    public KeypadSelectionViewModel(IOptionAdjustmentViewModel adjContext)
    {
      _AdjContext = adjContext;

      var optionNames = adjContext.AvailableChoices.Select(c => c.Name);

      // For each key, passes whether a choice with the same name exists and whether it names the
      // adjustment's current choice.
      Keys = _KeyNames.Select(keyName => new PropertyInfo(keyName,
                                                          true,
                                                          optionNames.Contains(keyName),
                                                          keyName == adjContext.SelectedChoice.Name)).ToList();

      // SelectedKey is set before this key's handler is attached, so the initial selection only
      // writes back the choice that is already current.
      foreach (PropertyInfo key in Keys)
      {
        if (key.IsSelected)
          this.SelectedKey = key;

        key.PropertyChanged += Key_PropertyChanged;
      }

      this.ColumnCount = 3;
    }

    private void Key_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only a key turning selected matters; clearing the old key in the setter also raises
      // IsSelected and is ignored here.
      if (e.PropertyName == "IsSelected" && ((PropertyInfo)sender).IsSelected)
      {
        this.SelectedKey = (PropertyInfo)sender;
      }
    }

    private PropertyInfo _SelectedKey;
    public PropertyInfo SelectedKey
    {
      get { return _SelectedKey; }
      set
      {
        if (_SelectedKey != value)
        {
          // deselect old
          if (_SelectedKey != null)
          {
            _SelectedKey.IsSelected = false;
          }

          _SelectedKey = value;

          // The choice is matched by name, and First needs a choice with the key's name to exist.
          Zenrovio.Inspire.Controls.General.WPF.IOptionAdjustmentChoice newChoice =
            _AdjContext.AvailableChoices.Where(c => c.Name == _SelectedKey.Name).First();
          if (newChoice != null)
            _AdjContext.SelectedChoice = newChoice;

          // KeypadKeyGroupUserControl closes the popup on this notification.
          OnPropertyChanged("SelectedKey");
        }
      }
    }

    public IEnumerable<PropertyInfo> Keys { get; private set; }

    public int ColumnCount { get; private set; }

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string propertyName)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion
  }
}
