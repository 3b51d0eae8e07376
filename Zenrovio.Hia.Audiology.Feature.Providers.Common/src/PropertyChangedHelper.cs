using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Common
{
    /// <summary>
    /// Base class for feature controllers that tell their views about changed properties, named by an
    /// expression such as <c>() =&gt; SelectedOption</c>: the program's <see cref="NotifyPropertyChanged"/>
    /// under the name the controllers use.
    /// </summary>
    public abstract class PropertyChangedHelper : NotifyPropertyChanged
    {
    }
}
