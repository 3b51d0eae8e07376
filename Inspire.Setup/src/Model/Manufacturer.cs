/*
 * Exposes installer settings for data binding. Name and Slides read and write straight through to
 * the shared ProgramArgumentMode.Instance, so every Manufacturer sees and changes the same two
 * values. TargetAudience and Skin are stored in each object.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Inspire.InstallProcess;

namespace Inspire.Setup.Model
{
    public class Manufacturer : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name, but only when a handler is attached.
        /// </summary>
        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        public string Name
        {
            get 
            {
                return ProgramArgumentMode.Instance.Name;
            }
            set 
            {
                ProgramArgumentMode.Instance.Name = value; 
            }
        }

        public string Slides
        {
            get
            {
                return ProgramArgumentMode.Instance.Slides;
            }
            set
            {
                ProgramArgumentMode.Instance.Slides = value;
            }
        }
        public string TargetAudience { get; set; }
        public string Skin { get; set; }
    }
}
