namespace Zenrovio.Inspire.Framework.MVC
{
    // The view interfaces the welcome, TeleHear, latest-news and online controllers create through
    // the view factory; the controllers call nothing beyond IView.

    /// <summary>The welcome screen view.</summary>
    public interface IWelcomeView : IView<WelcomeModel, WelcomeController, WelcomeViewType>
    {
    }

    /// <summary>The TeleHear (remote fitting) view.</summary>
    public interface ITeleHearView : IView<TeleHearModel, TeleHearController, TeleHearViewType>
    {
    }

    /// <summary>The latest news view.</summary>
    public interface ILatestNewsView : IView<LatestNewsModel, LatestNewsController, LatestNewsViewType>
    {
    }

    /// <summary>The Inspire Online view.</summary>
    public interface IInspireOnlineView : IView<InspireOnlineModel, InspireOnlineController, InspireOnlineViewType>
    {
    }
}
