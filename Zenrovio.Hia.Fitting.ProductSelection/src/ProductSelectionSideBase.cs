using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Framework.Xml;
using Zenrovio.Translation;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
  [SuppressMessage("Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Dispose methods OK are as not callable.")]
  public abstract class ProductSelectionSideBase : IXmlTextSerializable, IDisposable, ISelectionSide, INotifyPropertyChanged
  {
    // Users of ProductSelection should reference these constants rather than
    // hard-coded numbers when using them in models and such.
    internal const int POWER_RATING_ID_STANDARD = 21;
    internal const int POWER_RATING_ID_POWER = 22;
    internal const int POWER_RATING_ID_ULTRAPOWER = 23;
    internal const int POWER_RATING_ID_ABSOLUTEPOWER = 143;

    // These values are defined in the SoundStorm databasee and represent a value
    // in the product_selection_group_list.product_selection_group_item_id column.
    // The specific group item IDs only applies to a specific product type (e.g.
    // Destiny vs. Eureka, LND, etc.)  So this just happens to be the value in
    // the database for the Destiny IDs.
    protected const int PRODUCTSELECTIONGROUPITEM_DESTINY1600 = 8;
    protected const int PRODUCTSELECTIONGROUPITEM_ESERIES3 = 38;

    // This is the catalog ID a device would have after being run through the catalog conversion UI 
    // (on the HiPro Audiometer)
    protected const int VELRADEX_CATALOG_ID = 711;

    #region Abstract Properties and Methods

    public abstract bool HasSelectedInstrument { get; }

    internal abstract void RefreshMatrixListDueToTargetChange();

    internal abstract void RefreshMatrixListDueToTargetChange(bool selectTheRecommended);

    internal abstract void RefreshMatrixListDueToPreferenceChange();

    internal abstract void ClearSelection(bool affectOppositeSideMatrix);

    public abstract void ChooseProductItem(int productItemID);

    public abstract event EventHandler<InstrumentChangedEventArgs> SelectedInstrumentChanged;

    public abstract event EventHandler StyleGroupsListChanged;

    public abstract event EventHandler StylesListChanged;

    public abstract event EventHandler VolumeControlsListChanged;

    public abstract event EventHandler CircuitOptionsListChanged;

    public abstract event EventHandler MemoryOptionsListChanged;

    public abstract event EventHandler MatricesListChanged;

    public abstract event EventHandler ReceiverTypeListChanged;

    public abstract AudiologyInstrumentConfig SelectedInstrumentConfig { get; }

    public abstract FittingRange SelectedInstrumentFittingRange { get; }

    public abstract SelectionMatrices Matrices { get; }
    
    #region IXmlTextSerializable Members

    public abstract void ReadXml(System.Xml.XmlReader reader);
    public abstract void WriteXml(XmlWriter writer);
    #endregion

    #region ISelectionSide Members

    public abstract bool HasSelection { get; }

    public abstract bool AttemptedDeserializationSuccessful { get; }
    
    public abstract bool OkayToChangeState();

    public abstract void DoneChangingState();

    public abstract event System.ComponentModel.CancelEventHandler StateChanging;

    public abstract event System.EventHandler StateChanged;

    public abstract void ClearSelection();

    public abstract bool RaiseStateChangedEvent { get; set; }

    #endregion

    #endregion

    #region Virtual Members

    public virtual WarrantyDuration StandardWarrantyDuration
    {
      get { return WarrantyDuration.OneYear; }
    }

    public virtual WarrantyDuration MaximumWarrantyDuration
    {
      get { return WarrantyDuration.FiveYears; }
    }

    public virtual string SelectedInstrumentCircuitDescription
    {
      get { return string.Empty; }
    }

    /// <summary>
    /// No-op, included to satisfy FxCop
    /// </summary>
    public virtual void Dispose() { }

    #endregion

    #region Helper class.
    public class InstrumentChangedEventArgs: EventArgs
    {
      public bool DueToMatrixChange { get; set; }
    }

    #endregion

    #region Parameter Model Changed Event handlers

    /// <summary>
    /// Occurs when any settable property of this object is changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Designated method for changing values and raising the PropertyChanged event.
    /// Returns true if the value is changed, false otherwise.
    /// </summary>
    /// <typeparam name="T">The type of the field to be set</typeparam>
    /// <param name="storage">Reference to the memory location where the value will be
    /// stored.</param>
    /// <param name="value"> Value to set the storage to.</param>
    /// <param name="propertyExpression">
    /// Expression representing the property to change. Used to extract the field name 
    /// for the event arguments.</param>
    /// <returns>True if the set was successful, otherwise false.</returns>
    protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> propertyExpression)
    {
      return SetProperty(ref storage, value, ExtractPropertyName(propertyExpression));
    }

    /// <summary>
    /// Designated method for changing values and raising the PropertyChanged event.
    /// Returns true if the value is changed, false otherwise.
    /// </summary>
    /// <typeparam name="T">The type of the field to be set</typeparam>
    /// <param name="storage">Reference to the memory location where the value will be
    /// stored.</param>
    /// <param name="value"> Value to set the storage to.</param>
    /// <param name="propertyName">Name of the property as it appears in the code</param>
    /// <returns>True if the set was successful, otherwise false.</returns>
    protected bool SetProperty<T>(ref T storage, T value, string propertyName)
    {
      var ret = false;

      if (!Equals(storage, value))
      {
        storage = value;

        OnPropertyChanged(propertyName);
        ret = true;
      }

      return ret;
    }


    /// <summary>
    /// Generates the PropertyChanged event
    /// </summary>
    /// <param name="propertyName">The property name to use for the raised event.</param>
    protected virtual void OnPropertyChanged(string propertyName)
    {
      var handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Force raise property changed for a specific property.  This one is virtual.  Generates the 
    /// PropertyChanged event with a single property name.
    /// </summary>
    /// <param name="propertyName">The property name to use for the raised event.</param>
    protected virtual void RaisePropertyChanged(string propertyName)
    {
      var handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Force raise property changed for a specific propery.
    /// Generates the PropertyChanged event for multiple property names.
    /// </summary>
    /// <param name="propertyNames">The property names to use for the raised events.</param>
    protected void RaisePropertyChanged(params string[] propertyNames)
    {
      foreach (var propertyName in propertyNames)
      {
        RaisePropertyChanged(propertyName);
      }
    }

    /// <summary>
    /// Force raise property changed for a specific propery.
    /// Generates the PropertyChanged event with a expression argument.
    /// </summary>
    /// <typeparam name="T">The type of the field to raise events for</typeparam>
    /// <param name="propertyExpresssion">
    /// The property expression to use for the raised event.
    /// This will be converted to a string.</param>
    protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpresssion)
    {
      var propertyName = ExtractPropertyName(propertyExpresssion);
      RaisePropertyChanged(propertyName);
    }


    /// <summary>
    /// Extracts the name of the property based on the type and expression provided.
    /// </summary>
    /// <typeparam name="T">The type of the object containing the property.</typeparam>
    /// <param name="propertyExpresssion">The property expression.</param>
    /// <returns>Name of the property, as a string</returns>
    /// <exception cref="ArgumentNullException">The expression was invalid</exception>
    /// <exception cref="ArgumentException">The expression was invalid</exception>
    protected string ExtractPropertyName<T>(Expression<Func<T>> propertyExpresssion)
    {
      if (propertyExpresssion == null)
      {
        throw new ArgumentNullException("propertyExpression");
      }

      var member = propertyExpresssion.Body as MemberExpression;
      if (member == null)
      {
        throw new ArgumentException("The expression is not a member access expression.", "propertyExpression");
      }

      var propInfo = member.Member as PropertyInfo;
      if (propInfo == null)
      {
        throw new ArgumentException("The member access expression does not access a property.", "propertyExpression");
      }

      var getMethod = propInfo.GetGetMethod(true);
      if (getMethod == null)
      {
        // this shouldn't happen - the expression would reject the property before reaching this stage
        throw new ArgumentException(
          "The referenced property does not have a get method.",
          "propertyExpression");
      }

      if (getMethod.IsStatic)
      {
        throw new ArgumentException("The referenced property is a static property.", "propertyExpression");
      }

      return member.Member.Name;
    }

    #endregion

    protected ProductSelectionSideBase()
    {
    }

    private static Tuple<int, int, FittingRange> _LastStandardFittingRangeRetrieved = new Tuple<int, int, FittingRange>(0, 0, null);

    /// <summary>
    /// Returns an empty fitting range when the gain is below the lowest step for its category, and
    /// otherwise a range read from the data layer or reused from the last call. Throws if the style
    /// has no category or if a Pelvitix bone product has a gain other than 64.
    /// </summary>
    public static FittingRange GetFittingRange(AudiologyInstrumentConfig config)
    {
      var startingPoint = GetFittingRangeRuleCategoryFromStyle(config.Style, config.RICReceiverType);
      var taperValue = TaperGainForFittingRangeRuleCategory(config.Matrix.Gain, startingPoint);
      // -1 means the gain sits below the first step of its category, so there is no standard range
      // to look up; both curves are returned empty.
      if (taperValue == -1)
      {
        return new FittingRange(new Curve(), new Curve());
      }

      // The cache holds only the last category and taper pair. A hit also needs both curves to be
      // non-null, so the initial (0, 0, null) entry can never match. For example, two calls in a
      // row for a Cat5 style with gain 52 both use taper 50, and the second call skips the
      // database.
      if (!config.ProductFamily.IsPelvitixMedBoneProductFamily() &&
        (int)startingPoint == _LastStandardFittingRangeRetrieved.Item1 &&
        taperValue == _LastStandardFittingRangeRetrieved.Item2 &&
        _LastStandardFittingRangeRetrieved.Item3.UpperCurve != null &&
        _LastStandardFittingRangeRetrieved.Item3.LowerCurve != null)
      {
        return _LastStandardFittingRangeRetrieved.Item3;
      }

      var fittingRangeDataReader = ProductSelectionManager.m_staticDataObject.GetStandardFittingRange(startingPoint, taperValue);
      var retVal = ReadDataReaderIntoFittingRange(fittingRangeDataReader);

      // The bone override runs after the lookup, and a bone range is returned without being
      // cached, so the cache only ever holds unmodified curves.
      var isMedBone = config.ProductFamily.IsPelvitixMedBoneProductFamily();

      if (isMedBone)
      {
        var gain = config.Matrix.Gain;

        // low gain matrix fitting range for medbone is defined as 
        // FR250=45, FR500=45,FR1000=45,FR2000=45,FR3000=45,FR4000=45
        if (gain == 64)
          retVal.UpperCurve.SetAllTo(45);
        else
          throw new Exception("Undefined matrix option for Pelvitix product");
        return retVal;
      }

      // The cache is a static field replaced with a fresh tuple and no lock. The returned
      // FittingRange is the same instance later callers get on a hit, so changing its curves also
      // changes the cached copy.
      _LastStandardFittingRangeRetrieved = new Tuple<int, int, FittingRange>((int)startingPoint, taperValue, retVal);
      return _LastStandardFittingRangeRetrieved.Item3;
    }

    /// <summary>
    /// Rows whose TYPE is "U" go to the upper curve and rows whose TYPE is "L" go to the lower
    /// curve, compared case-insensitively. Any other TYPE is ignored. The reader is closed even if
    /// a conversion throws.
    /// </summary>
    private static FittingRange ReadDataReaderIntoFittingRange(IDataReader fittingRangeDataReader)
    {
      var upperCurve = new Curve();
      var lowerCurve = new Curve();
      try
      {
        while (fittingRangeDataReader.Read())
        {
          switch (fittingRangeDataReader["TYPE"].ToString().ToUpper(CultureInfo.InvariantCulture))
          {
            case "U":
              // VALUE goes through decimal before float so a numeric or string column converts the
              // same way under the invariant culture.
              upperCurve.Add(Convert.ToInt32(fittingRangeDataReader["FREQUENCY"], CultureInfo.InvariantCulture),
                (float)Convert.ToDecimal(fittingRangeDataReader["VALUE"], CultureInfo.InvariantCulture));
              break;
            case "L":
              lowerCurve.Add(Convert.ToInt32(fittingRangeDataReader["FREQUENCY"], CultureInfo.InvariantCulture),
                (float)Convert.ToDecimal(fittingRangeDataReader["VALUE"], CultureInfo.InvariantCulture));
              break;
          }
        }
      }
      finally
      {
        fittingRangeDataReader.Close();
      }
      return new FittingRange(upperCurve, lowerCurve);
    }
    /// <summary>
    /// Rounds the gain down to the nearest step defined for the category, or returns -1 when it is
    /// below the first step. For example, Cat4 with gain 58 gives 57 and Cat3 with gain 75 gives
    /// 70. Any category not handled here returns 0.
    /// </summary>
    private static int TaperGainForFittingRangeRuleCategory(int gain,
      FittingRangeRuleCategory fittingRangeCategory)
    {
      var retVal = 0;
      if (fittingRangeCategory == FittingRangeRuleCategory.RIC_Earbud)
      {
        if (gain < 40)
        {
          retVal = -1;
        }
        else if (gain < 50)
        {
          retVal = 40;
        }
        else if (gain < 60)
        {
          retVal = 50;
        }
        else
        {
          retVal = 60;
        }
      }
      else if (fittingRangeCategory == FittingRangeRuleCategory.RIC_AP)
      {
        if (gain < 40)
        {
          retVal = -1;
        }
        else if (gain < 50)
        {
          retVal = 40;
        }
        else if (gain < 60)
        {
          retVal = 50;
        }
        else if (gain < 70)
        {
          retVal = 60;
        }
        else
        {
          retVal = 70;
        }
      }
      else if (fittingRangeCategory == FittingRangeRuleCategory.BTE)
      {
        // Cat4 steps are uneven: 49, 55, 57, 59, 65, 70, 80. The returned value must match a taper
        // stored in the data.
        if (gain < 49)
        {
          retVal = -1;
        }
        else if (gain < 55)
        {
          retVal = 49;
        }
        else if (gain < 57)
        {
          retVal = 55;
        }
        else if (gain < 59)
        {
          retVal = 57;
        }
        else if (gain < 65)
        {
          retVal = 59;
        }
        else if (gain < 70)
        {
          retVal = 65;
        }
        else if (gain < 80)
        {
          retVal = 70;
        }
        else
        {
          retVal = 80;
        }
      }
      else if (fittingRangeCategory == FittingRangeRuleCategory.Custom)
      {
        if (gain < 30)
        {
          retVal = -1;
        }
        else if (gain < 35)
        {
          retVal = 30;
        }
        else if (gain < 40)
        {
          retVal = 35;
        }
        else if (gain < 45)
        {
          retVal = 40;
        }
        else if (gain < 50)
        {
          retVal = 45;
        }
        else if (gain < 55)
        {
          retVal = 50;
        }
        else if (gain < 60)
        {
          retVal = 55;
        }
        else if (gain < 70)
        {
          retVal = 60;
        }
        else
        {
          retVal = 70;
        }
      }
      else if (fittingRangeCategory == FittingRangeRuleCategory.IIC)
      {
        if (gain < 35)
        {
          retVal = -1;
        }
        else if (gain < 40)
        {
          retVal = 35;
        }
        else if (gain < 50)
        {
          retVal = 40;
        }
        else
        {
          retVal = 50;
        }
      }
      return retVal;
    }
    /// <summary>
    /// Receiver type only matters for RIS, RITE and RICPower. A MicroDome receiver maps to Cat3 and
    /// every other receiver maps to Cat2. A style not listed here throws.
    /// </summary>
    private static FittingRangeRuleCategory GetFittingRangeRuleCategoryFromStyle(Style style,
      RICReceiverTypeEnum ricReceiverType = RICReceiverTypeEnum.None)
    {
      switch (style)
      {
        case Style.HalfShell:
        case Style.MiniCanal:
        case Style.ACIC:
        case Style.CIC:
        case Style.ITC:
          return FittingRangeRuleCategory.BTE;
        case Style.ED:
          return FittingRangeRuleCategory.IIC;
        case Style.BE:
        case Style.FR:
        case Style.Bte:
        case Style.DBTE:
        case Style.RIC:
        case Style.ITE:
        case Style.RICMicroFit:
        case Style.RICMicroDome:
          return FittingRangeRuleCategory.Custom;
        case Style.RIS:
        case Style.RITE:
        case Style.RICPower:
          switch (ricReceiverType)
          {
            case RICReceiverTypeEnum.MicroDome:
              return FittingRangeRuleCategory.RIC_AP;
            default:
              return FittingRangeRuleCategory.RIC_Earbud;
          }
      }
      throw new ArgumentException("Unable to determine FittingRangeRuleCategory, unknown Style.");
    }
  }
}
