/*
 * Builds the item list for a two-sided value display, seeded with one side-indicator row that must
 * stay at index 0. When the collection changes, that row's existence flags are recomputed from the
 * rows after it. The indicator then reports a side as present only when some other row has data on
 * that side. Missing template names fall back to fixed default names, and the brushes passed in
 * are kept for the indicator.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace Zenrovio.Inspire.Controls.General.WPF
{
  public class BinauralValuesControlViewModel : System.ComponentModel.INotifyPropertyChanged
  {
    private const string EllipsesColumnName = "Ellipses";
    
    public BinauralValuesControlViewModel(Brush rightSideIndicatorBrush = null, Brush leftSideIndicatorBrush = null, string rightSideIndicatorTemplateName = null, string leftSideIndicatorTemplateName = null)
    {
      this.RightSideIndicatorBrush = rightSideIndicatorBrush;
      this.LeftSideIndicatorBrush = leftSideIndicatorBrush;

      Items = new ObservableCollection<BinauralValuesControlItem>
      {
        new BinauralValuesControlItem
        {
          ColumnName = EllipsesColumnName,
          RightValue = 1,
          LeftValue = 2,
          RightTemplateName = rightSideIndicatorTemplateName ?? "RightEllipseTemplate",
          LeftTemplateName = leftSideIndicatorTemplateName ?? "LeftEllipseTemplate",
          TemplateDataContext = this,
          IsSideIndicator = true
        }
      };

      ScopeSharedSizeGroup = true;

      Items.CollectionChanged += Items_CollectionChanged;
    }

    public bool AlwaysShowSideIndicators { get; set; }

    public object RightSideIndicatorBrush { get; }
    public object LeftSideIndicatorBrush { get; }

    public ObservableCollection<BinauralValuesControlItem> Items { get; }

    public bool ScopeSharedSizeGroup { get; set; }

    public string RowName { get; set; }

    #region IPropertyChanged NotifyMethods
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    private void OnPropertyChanged(string propertyName) { PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); }

    private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      // Writes to whatever sits at index 0, and Skip(1) leaves that row out. Any over an empty
      // rest is false, so with only the indicator left both flags become false. Changes to an
      // existing row's values do not raise this event.
      Items[0].RightValueExists = Items.Skip(1).Any(item => item.RightValueExists);
      Items[0].LeftValueExists = Items.Skip(1).Any(item => item.LeftValueExists);
    }
    #endregion IPropertyChanged NotifyMethods
  }
}
