namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// An entry of the toolbox combo boxes: the text the box shows and the number it stands for.
    /// </summary>
    public class ComboboxItem
    {
        private readonly string _text;

        public ComboboxItem(string text, int value)
        {
            _text = text;
            Value = value;
        }

        public int Value { get; }

        public override string ToString()
        {
            return _text;
        }
    }
}
