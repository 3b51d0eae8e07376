namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Comparison the position comparison converters apply between the value and their
    /// Reference; Invalid, the default, makes them return OnFalse.
    /// </summary>
    public enum ComparisonConvterOperations
    {
        Invalid,
        Equal,
        NotEqual,
        GreaterThen,
        GreaterThenOrEqualTo,
        LessThen,
        LessThenOrEqualTo
    }
}
