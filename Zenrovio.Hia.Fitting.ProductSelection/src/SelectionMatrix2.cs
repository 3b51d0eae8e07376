/*
 * Wraps one DataRow of instrument data as a gain matrix choice. PEAKOUTPUT, GAIN and SLOPE are
 * read once in the constructor and stay read-only. The parent ProductSelectionSideBase gates every
 * change of Selected through OkayToChangeState and DoneChangingState, while Recommended is set
 * only from inside the assembly through SetRecommended. Dispose drops the row and the two change
 * events.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
  [SuppressMessage("Design", "CA1063:ImplementIDisposableCorrectly", Justification= "Incorect results on Dispose pattern violation")]
  public class SelectionMatrix2 : IDisposable, INotifyPropertyChanged
  {
    private readonly int m_gain;
    private readonly string m_matrixFull;

    private readonly ProductSelectionSideBase m_parent;
    private readonly int m_peakOutput;
    private readonly string m_slope;
    private readonly string m_textDisplay;
    private DataRow m_instrumentDataThisMatrixRepresents;
    private bool m_recommended;
    //*********************************************************************************************************************
    //*********************************************************************************************************************

    #region Fields And Constructor

    private bool m_selected;

    internal SelectionMatrix2(ProductSelectionSideBase parent, DataRow instrumentDataThisMatrixRepresents)
    {
      m_parent = parent;
      m_instrumentDataThisMatrixRepresents = instrumentDataThisMatrixRepresents;
      //
      //  Parse the matrix components out of the data row from the database.
      //
      m_peakOutput = Convert.ToInt32(instrumentDataThisMatrixRepresents["PEAKOUTPUT"], CultureInfo.InvariantCulture);
      // GAIN, like PEAKOUTPUT above, must be numeric. A DBNull makes Convert.ToInt32 throw, so
      // that row cannot become a matrix.
      m_gain = Convert.ToInt32(instrumentDataThisMatrixRepresents["GAIN"], CultureInfo.InvariantCulture);
      //
      //  SLOPE sometimes contains NULL, we need to convert this to an empty string.
      //
      if (instrumentDataThisMatrixRepresents["SLOPE"] != DBNull.Value && instrumentDataThisMatrixRepresents["SLOPE"].ToString() != "")
        m_slope = instrumentDataThisMatrixRepresents["SLOPE"].ToString();
      else
        m_slope = "";
      OnNotifyPropertyChanged("Slope");
      //
      //  Put the full matrix together as "PeakOutput/Gain/Slope"
      //
      string fullMatrix = m_peakOutput.ToString(CultureInfo.InvariantCulture) + "/" +
                          m_gain.ToString(CultureInfo.InvariantCulture);
      // Example: PEAKOUTPUT 110, GAIN 50 and SLOPE H give MatrixFull 110/50/H and TextDisplay
      // 110/50. With no slope, both are 110/50.
      m_matrixFull = fullMatrix;

      if (!String.IsNullOrEmpty(m_slope))
      {
        m_matrixFull = m_matrixFull + "/" + m_slope;
        OnNotifyPropertyChanged("MatrixFull");
      }

      // TextDisplay uses the value saved before the slope was appended, so it never includes the
      // slope.
      m_textDisplay = fullMatrix;
      OnNotifyPropertyChanged("TextDisplay");

      m_recommended = false;
      m_selected = false;
    }

    internal String MatrixFull
    {
      get { return m_matrixFull; }
    }
    public String TextDisplay
    {
      get { return m_textDisplay; }
    }

    /// <summary>
    /// The source row stays reachable inside the assembly so other columns can still be read. It is
    /// null after Dispose.
    /// </summary>
    internal DataRow InstrumentDataThisMatrixRepresents
    {
      get { return m_instrumentDataThisMatrixRepresents; }
    }

    public int PeakOutput
    {
      get { return m_peakOutput; }
    }

    public int Gain
    {
      get { return m_gain; }
    }

    public String Slope
    {
      get { return m_slope; }
    }

    public bool Recommended
    {
      get { return m_recommended; }
    }

    public bool Selected
    {
      get
      {
        return m_selected;
      }
      set
      {
        if (m_selected != value)
        {
          // If the parent refuses, m_selected keeps its value and no event is raised.
          if (m_parent.OkayToChangeState())
          {
            try
            {
              m_selected = value;
              if (SelectedChanged != null)
              {
                SelectedChanged(this, System.EventArgs.Empty);
              }
              // SelectedChanged handlers run before PropertyChanged subscribers, and both see the
              // new value.
              OnNotifyPropertyChanged("Selected");
            }
            finally
            {
              // Runs even when a handler throws, so each approved OkayToChangeState is matched by
              // a DoneChangingState.
              m_parent.DoneChangingState();
            }
          }
        }
      }
    }
    #endregion

    //*********************************************************************************************************************
    //*********************************************************************************************************************

    #region IDisposable Members

    public void Dispose()
    {
      // Only the row reference and the Recommended and Selected handlers are cleared here.
      // PropertyChanged subscribers stay attached.
      m_instrumentDataThisMatrixRepresents = null;
      RecommendedChanged = null;
      SelectedChanged = null;
    }

    #endregion

    #region Change Notifications

    public event System.EventHandler RecommendedChanged;
    public event System.EventHandler SelectedChanged;
    #endregion

    /// <summary>
    /// Raises only RecommendedChanged, not PropertyChanged, so code that watches Recommended must
    /// subscribe to that event. No parent approval is asked.
    /// </summary>
    internal void SetRecommended(bool recommended)
    {
      if (m_recommended != recommended)
      {
        m_recommended = recommended;
        if (RecommendedChanged != null)
        {
          RecommendedChanged(this, System.EventArgs.Empty);
        }
      }
    }

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    void OnNotifyPropertyChanged(string propertName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertName));
      }
    }
    #endregion
  }
}
