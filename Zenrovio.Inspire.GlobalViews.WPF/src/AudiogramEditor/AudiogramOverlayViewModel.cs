/*
 * Backs a modal overlay with a title, an optional message and OK/Cancel buttons. The commands
 * forward to the onOk and onCancel callbacks given to the constructor. Button captions start as
 * translated defaults, and either message setter can replace them. The setters then raise
 * PropertyChanged with a null name so bound views refresh every property. Subclasses set the
 * protected fields directly, supply InnerContent, and override ExecuteOk or ExecuteCancel.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using InspireStringEnums;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
  public class AudiogramOverlayViewModel : INotifyPropertyChanged
  {
    protected string _title;
    protected string _acceptButtonText;
    protected string _cancelButtonText;
    protected Action OnOk;
    protected Action OnCancel;
    protected bool _showMessage;
    /// <summary>
    /// Both buttons are shown by default. Only SetOkMessage or a subclass turns Cancel off.
    /// </summary>
    protected bool _supportsOk = true;
    protected bool _supportsCancel = true;
    protected string _message = String.Empty;
    public AudiogramOverlayViewModel(Action onOk, Action onCancel)
    {
      OnOk = onOk;
      OnCancel = onCancel;

      CancelCommand = new DelegateCommand(ExecuteCancel);
      OkCommand = new DelegateCommand(ExecuteOk);

      _acceptButtonText = UITranslator.GetString(InspireStringKeys.AudiogramDataOverlay_Ok);
      _cancelButtonText = UITranslator.GetString(InspireStringKeys.AudiogramDataOverlay_Cancel);
    }


    public ICommand OkCommand { get; set; }
    public ICommand CancelCommand { get; set; }

    public UserControl InnerContent { get; set; }

    public string Title => _title;
    public string AcceptButtonText => _acceptButtonText;
    public string CancelButtonText => _cancelButtonText;
    public bool SupportsOk => _supportsOk;
    public bool SupportsCancel => _supportsCancel;
    public string Message => _message;
    public bool ShowMessage => _showMessage;

    /// <summary>
    /// The Simple message displays situations such as "No Data" or the stream of text from the Audiometer
    /// </summary>
    public void SetSimpleMessage(string title, string message, string acceptText, string cancelText)
    {
      // This does not reset _supportsCancel, so a Cancel button hidden by an earlier SetOkMessage
      // stays hidden.
      _title = title;
      _message = message;
      _showMessage = true;
      _acceptButtonText = acceptText;
      _cancelButtonText = cancelText;

      // A null property name tells WPF bindings that all properties changed.
      OnPropertyChanged(null);
    }

    public void SetOkMessage(string title, string message, string acceptText)
    {
      _title = title;
      _message = message;
      _showMessage = true;
      _acceptButtonText = acceptText;
      _supportsCancel = false;

      OnPropertyChanged(null);
    }

    protected virtual void ExecuteCancel(object parameter)
    {
      // The callbacks passed to the constructor must be non-null, or invoking the command throws
      // NullReferenceException.
      OnCancel();
    }

    protected virtual void ExecuteOk(object parameter)
    {
      OnOk();
    }
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
      // Copying the handler to a local keeps the call valid if the last subscriber detaches
      // between the null check and the invocation.
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
