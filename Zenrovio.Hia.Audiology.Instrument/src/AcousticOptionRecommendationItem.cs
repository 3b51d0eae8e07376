namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// One recommended value for an acoustic option, and whether the value is a real
    /// recommendation or only a placeholder.
    /// </summary>
    public class AcousticOptionRecommendationItem<T>
    {
        public AcousticOptionRecommendationItem(T value, bool isRecommended)
        {
            Value = value;
            IsRecommended = isRecommended;
        }

        public T Value { get; private set; }

        public bool IsRecommended { get; private set; }
    }
}
