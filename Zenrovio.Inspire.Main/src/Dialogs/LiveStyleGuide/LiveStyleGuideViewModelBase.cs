/*
 * Defines the Apply and Reload contract for style-guide view models, with no-op defaults. A
 * collection of sections fans each call out to every section in order, and each section forwards
 * it to its inner ViewModel. An empty collection does nothing.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.Main.Dialogs.LiveStyleGuide
{
    public class LiveStyleGuideViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Subclasses override only the operations they support.
        /// </summary>
        public virtual void Apply() { }
        public virtual void Reload(ResourceDictionary manufacturerResources, string manufacturer) { }
    }
    
    public class StyleGuideSections : ObservableCollection<StyleGuideSectionViewModel>
    {
        public void Apply()
        {
            foreach (var styleGuideSection in this)
            {
                styleGuideSection.Apply();
            }
        }

        public void Reload(ResourceDictionary manufacturerResources, string manufacturer)
        {
            foreach (var styleGuideSection in this)
            {
                styleGuideSection.Reload(manufacturerResources, manufacturer);
            }
        }
    }

    public class StyleGuideSectionViewModel : LiveStyleGuideViewModelBase
    {
        public string Name { get; set; }
        public LiveStyleGuideViewModelBase ViewModel { get; set; }

        public override void Apply()
        {
            // A section whose ViewModel is unset throws NullReferenceException here.
            ViewModel.Apply();
        }

        public override void Reload(ResourceDictionary manufacturerResources, string manufacturer)
        {
            ViewModel.Reload(manufacturerResources, manufacturer);
        }
    }
}
