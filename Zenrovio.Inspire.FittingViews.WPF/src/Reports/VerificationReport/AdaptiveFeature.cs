namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport
{
    /// <summary>
    /// One row of the verification report's adaptive-feature table: the feature's name and its setting.
    /// </summary>
    public struct AdaptiveFeature
    {
        public AdaptiveFeature(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }
}
