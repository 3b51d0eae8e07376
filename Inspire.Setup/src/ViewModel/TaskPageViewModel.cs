/*
 * Tracks the three installer stages shown on the task page: welcome, setup and install. Each
 * Activate call marks its own stage active and the previous one completed, so callers step through
 * welcome, setup and install in that order. IsWelcome, IsSetup and IsInstalling come from the
 * items' Active flags, and each Activate call raises change notices for the flags it affects. Item
 * text is looked up from its string key on every read and refreshed when the translation context
 * changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using InspireStringEnums;

namespace Inspire.Setup.ViewModel
{
    public class TaskPageViewModel : INotifyPropertyChanged
    {
        public List<TaskPageItemViewModel> TaskPageItems { get; private set; }

        private TaskPageItemViewModel TaskPageItemWelcome { get; set; }
        private TaskPageItemViewModel TaskPageItemSetup { get; set; }
        private TaskPageItemViewModel TaskPageItemInstall { get; set; }

        public TaskPageViewModel()
        {
            TaskPageItems = new List<TaskPageItemViewModel>();
            // Items are added in display order and also kept in named properties for the Activate
            // methods.
            TaskPageItems.Add(TaskPageItemWelcome = new TaskPageItemViewModel(InspireInstallerStringKeys.TaskPageNItemWelcome));
            TaskPageItems.Add(TaskPageItemSetup = new TaskPageItemViewModel(InspireInstallerStringKeys.TaskPageNItemSetup));
            TaskPageItems.Add(TaskPageItemInstall = new TaskPageItemViewModel(InspireInstallerStringKeys.TaskPageNItemInstall));
        }

        public void ActivateWelcome()
        {
            TaskPageItemWelcome.Activate();
            NotifyPropertyChanged("IsWelcome");
        }

        public void ActivateSetup()
        {
            TaskPageItemSetup.Activate();
            // Setup becomes active before welcome completes. IsWelcome is false from this point
            // either way, because setup is active.
            TaskPageItemWelcome.Complete();
            NotifyPropertyChanged("IsSetup");
            NotifyPropertyChanged("IsWelcome");
        }

        public void ActivateInstall()
        {
            TaskPageItemInstall.Activate();
            TaskPageItemSetup.Complete();
            // IsWelcome is not raised again here; it already turned false at ActivateSetup.
            NotifyPropertyChanged("IsInstalling");
            NotifyPropertyChanged("IsSetup");
        }
        public bool IsInstalling
        {
            get { return TaskPageItemInstall.Active; }
        }

        public bool IsWelcome
        {
            // Welcome counts only until setup becomes active, even if Complete was never called on
            // it.
            get { return TaskPageItemWelcome.Active && !TaskPageItemSetup.Active;}
        }

        public bool IsSetup
        {
            get { return TaskPageItemSetup.Active && !TaskPageItemInstall.Active; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }

    /// <summary>
    /// Inherits the translation subscription from BaseViewModel, so LanguageChange raises Text
    /// again when the language changes. Dispose removes the subscription.
    /// </summary>
    public class TaskPageItemViewModel : BaseViewModel
    {
        InspireStringEnums.InspireInstallerStringKeys CatId { get; set; }

        public TaskPageItemViewModel(InspireInstallerStringKeys catId)
        {
            CatId = catId;
        }

        protected override void LanguageChange()
        {
            NotifyPropertyChanged("Text");
        }

        public void Activate()
        {
            Active = true;
            NotifyPropertyChanged("Active");
            NotifyPropertyChanged("Text");
        }

        public void Complete()
        {
            Active = false;
            Completed = true;
            NotifyPropertyChanged("Active");
            NotifyPropertyChanged("Completed");
        }

        /// <summary>
        /// Setting Active or Completed directly raises no notification; Activate and Complete do.
        /// </summary>
        public bool Active { get; set; }

        public bool Completed { get; set; }

        /// <summary>
        /// Looked up on each read, so it follows the current language; the setter discards any
        /// value.
        /// </summary>
        public string Text
        {
            get 
            {
                return Inspire.Setup.Translation.UITranslator.GetString(CatId);
            }
            set { }
        }
    }
}
