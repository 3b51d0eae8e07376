using System;
using System.Linq;
using System.ComponentModel;
using System.Diagnostics;
using Zenrovio.Translation;

namespace Inspire.Setup.ViewModel
{
    #region BaseViewModel (Abstract Class)
    /// <summary>
    /// You have to inherit from this class to create your own ViewModel classes
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Every instance subscribes to a static event, which keeps it alive until Dispose removes
        /// the handler.
        /// </summary>
        protected BaseViewModel()
        {
            // listen to the translation manager
            TranslationManager.ContextChanged += TranslationManager_ContextChanged;
        }

        private void TranslationManager_ContextChanged(object sender, EventArgs e)
        {
            LanguageChange();
        }

        /// <summary>
        /// Language has changed we need
        /// to update the classes
        /// </summary>
        protected virtual void LanguageChange()
        {
        }

        /// <summary>
        /// represents the displayname of the content
        /// </summary>
        public virtual string DisplayName { get; protected set; }

        /// <summary>
        /// Warns the developer if this Object does not have
        /// a public property with the specified name. This
        /// method does not exist in a Release build.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                // Without ThrowOnInvalidPropertyName the message is built and dropped, so a wrong
                // name passes silently.
                string msg = "Invalid property name: " + propertyName;

                if (this.ThrowOnInvalidPropertyName)
                    throw new Exception(msg);
            }
        }

        /// <summary>
        /// Returns whether an exception is thrown
        /// when an invalid property name is passed to the VerifyPropertyName method.
        /// The default value is false.
        /// </summary>
        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        /// <summary>
        /// Event trigger if values change
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fire this event if property changed
        /// </summary>
        /// <param name="info">Name of property</param>
        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// From IDisposable
        /// </summary>
        public void Dispose()
        {
            OnDispose();
        }

        /// <summary>
        /// Allow Overloading of method
        /// </summary>
        protected virtual void OnDispose()
        {
            TranslationManager.ContextChanged -= TranslationManager_ContextChanged;
        }
    }
    #endregion
}
