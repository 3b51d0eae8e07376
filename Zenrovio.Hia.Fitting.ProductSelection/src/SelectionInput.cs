/*
 * Represents one selectable option that belongs to an ISelectionSide, with a key, display text,
 * numeric ID, tooltip, optional image, and checked and enabled flags; Tag is left free for caller
 * data. All values are set once through FillLocalizedVariables. After that, only Checked, Tag and
 * Image can be set publicly, and Enabled changes only through the internal SetEnabled. A change to
 * Checked asks the parent side for permission through OkayToChangeState, and every approved change
 * is closed with DoneChangingState.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
  public class SelectionInput : IIdentifiable, INotifyPropertyChanged
  {
    /// <summary>
    /// An ID of -1 marks inputs built by the public constructor, which takes no ID.
    /// </summary>
    private const int EmptyID = -1;

    private bool m_checked;
    private bool m_enabled;
    private Image m_image;
    private int m_id = EmptyID;

    private string m_key = "";

    //*********************************************************************************************************************
    //*********************************************************************************************************************

    #region Constructor

    public SelectionInput(ISelectionSide parent, string key, string text, bool initChecked, bool enabled, string tooltip)
    {
      FillLocalizedVariables(EmptyID, parent, key, text, initChecked, enabled, tooltip, null);
    }

    /// <summary>
    /// The internal constructors let the assembly supply a real ID. The image stays null unless the
    /// eight-argument form is used.
    /// </summary>
    internal SelectionInput(int id, ISelectionSide parent, string key, string text, bool initChecked, bool enabled, string tooltip)
    {
      FillLocalizedVariables(id, parent, key, text, initChecked, enabled, tooltip, null);
    }

    internal SelectionInput(int id, ISelectionSide parent, string key, string text, bool initChecked, bool enabled, string tooltip, Image image)
    {
      FillLocalizedVariables(id, parent, key, text, initChecked, enabled, tooltip, image);
    }

    #endregion

    //*********************************************************************************************************************
    //*********************************************************************************************************************

    #region Property Edit Functions

    private object m_tag;

    public string Key
    {
      get { return m_key; }
    }

    public object Tag
    {
      get { return m_tag; }

      // Raises PropertyChanged on every set, even when the same object is assigned again.
      set
      {
        m_tag = value;
        OnNotifyPropertyChanged("Tag");
      }
    }

    private string m_text = "";

    public string Text
    {
      get { return m_text; }
    }

    public int ID
    {
      get { return m_id; }
    }

    public Image Image
    {
      get { return m_image; }

      set
      {
        m_image = value;
        OnNotifyPropertyChanged("Image");
      }
    }

    private ISelectionSide m_parent;

    public ISelectionSide Parent
    {
      get { return m_parent; }
    }

    public bool Checked
    {
      get { return m_checked; }

      set
      {
        // Nothing happens when the value already matches, so a repeated set raises no
        // CheckedChanged and does not ask the parent.
        if (m_checked != value)
        {
          OnNotifyPropertyChanged("Checked");
          // If the parent refuses, m_checked keeps its old value and CheckedChanged is not raised.
          if (m_parent.OkayToChangeState())
          {
            try
            {
              m_checked = value;
              if (CheckedChanged != null)
              {
                CheckedChanged(this, System.EventArgs.Empty);
              }
            }
            finally
            {
              // This sits in finally so that the parent's state change is closed even when a
              // CheckedChanged handler throws.
              m_parent.DoneChangingState();
            }
          }
        }
      }
    }

    /// <remarks>
    /// A practice of pulling a handful of products, checking the enabled status, then changing
    /// bool values (like checked) based one what is enabled or checked.  This was not doing
    /// anything here, as there was no event that called the code called when the enabled state
    /// was set.  Depending upon where it is called, we can have unexpected results.
    /// </remarks>
    public bool Enabled
    {
      get
      {
        return m_enabled;
      }
    }

    private string m_tooltip = "";

    public string Tooltip
    {
      get { return m_tooltip; }
    }

    #endregion

    //*********************************************************************************************************************
    //*********************************************************************************************************************

    #region Notify Events

    public event EventHandler EnabledChanged;

    public event EventHandler CheckedChanged;

    #endregion

    //*********************************************************************************************************************
    //*********************************************************************************************************************

    #region Private Functions

    private void FillLocalizedVariables(int id, ISelectionSide parent, string key, string text, bool initChecked, bool enabled, string tooltip, Image image)
    {
      // The parent is only stored here. It is first used when Checked is set, through
      // OkayToChangeState.
      m_id = id;
      m_parent = parent;
      m_key = key;
      m_text = text;
      m_checked = initChecked;
      m_enabled = enabled;
      m_tooltip = tooltip;
      m_image = image;
    }

    /// <summary>
    /// Internal, so only this assembly can enable or disable an input. PropertyChanged for Enabled
    /// is raised before EnabledChanged, and neither fires when the flag is unchanged.
    /// </summary>
    internal void SetEnabled(bool enabled)
    {
      if (m_enabled != enabled)
      {
        m_enabled = enabled;
        OnNotifyPropertyChanged("Enabled");
        if (EnabledChanged != null)
        {
          EnabledChanged(this, System.EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// For example, Text Standard with ID 5 gives "Standard - 5". An input from the public
    /// constructor gives "Standard - -1".
    /// </summary>
    public string GetIdentifiableName()
    {
      return String.Format(CultureInfo.InvariantCulture, "{0} - {1}",
        this.Text, this.ID.ToString(CultureInfo.InvariantCulture));
    }

    #endregion

    //*********************************************************************************************************************
    //*********************************************************************************************************************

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
