/*
 * Placeholder response that returns the ID and text it was built with and exposes a null execute
 * command.
 */
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.ExpertAssistant
{
    public class DummyResponseViewModel : ResponseViewModelBase
    {
        private readonly int _id;
        private readonly string _text;

        public override int ID => _id;
        public override string Text => _text;
        public override ICommand ExecuteResponseCommand => null;

        public DummyResponseViewModel(int id, string text)
            : base(false)

        {
            _id = id;
            _text = text;
        }
    }
}
