/*
 * Holds one row of a two-sided value display: a right and a left value, plus the template names
 * and tooltips used to show each side. Each side's template name falls back to the shared
 * TemplateName until it is set. Each existence flag falls back to a null check until it is
 * overridden. AreValuesEqual is worked out again on every read, and only the existence-flag
 * setters raise change notifications.
 */
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Text;
using System.Windows;

namespace Zenrovio.Inspire.Controls.General.WPF
{
  public class BinauralValuesControlItem : PropertyChangedViewModel
  {
    public BinauralValuesControlItem()
    {
      // UnsetValue marks that no template data context was supplied; the indicator row built by
      // the view model sets it to that view model instead.
      TemplateDataContext = DependencyProperty.UnsetValue;
      this.IsSideIndicator = false;
    }

    public object RightValue { get; set; }
    public object LeftValue { get; set; }

    public string ColumnName { get; set; }
    public string TemplateName { get; set; }
    public object TemplateDataContext { get; set; }

    public bool IsSideIndicator { get; set; }

    private string rightTemplateName;
    public string RightTemplateName
    {
      get { return rightTemplateName ?? TemplateName; }
      set { rightTemplateName = value; }
    }
    private string leftTemplateName;
    public string LeftTemplateName
    {
      get { return leftTemplateName ?? TemplateName;  }
      set { leftTemplateName = value; }
    }

    public object AreValuesEqual
    {
      get
      {
        // Builds a new converter on each read and compares the two values with object equality;
        // the result comes back typed as object.
        return new EqualityToBoolConverter { UseObjectEquals = true }.Convert(new object[] { RightValue, LeftValue }, typeof(bool), null, System.Globalization.CultureInfo.CurrentCulture);
      }
    }
    
    private bool? rightValueExistsOverride;
    public bool RightValueExists
    {
      get { return rightValueExistsOverride ?? (RightValue != null); }
      set
      {
        // Comparing the nullable override with a bool gives false while the override is null, so
        // the first assignment always stores and notifies. Once stored, the override decides the
        // result and RightValue no longer matters.
        if (rightValueExistsOverride == value) return;
        rightValueExistsOverride = value;
        RaisePropertyChanged(() => RightValueExists);
      }
    }

    private bool? leftValueExistsOverride;
    public bool LeftValueExists
    {
      get { return leftValueExistsOverride ?? (LeftValue != null); }
      set
      {
        if (leftValueExistsOverride == value) return;
        leftValueExistsOverride = value;
        RaisePropertyChanged(() => LeftValueExists);
      }
    }

    public string RightToolTip { get; set; }
    public string LeftToolTip { get; set; }

    public bool RightToolTipEnabled { get; set; }
    public bool LeftToolTipEnabled { get; set; }
  }
}
