/*
 * Describes one language option by name and short code, with a Notify helper that raises
 * PropertyChanged only when a handler is attached.
 */
using System;
using System.ComponentModel;

namespace Inspire.Setup.Model
{
  class Language : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void Notify(string propName)
    {
      if (this.PropertyChanged != null)
      {
        PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propName));
      }
    }


    public String Name { get; set; }

    // need as short string for translations/arguments
    public String Local { get; set; }
  }
}
