namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// How HiddenToCollapsedConverter combines several Visibility values: And needs all visible,
    /// Or needs one, AOrBAndCOrD takes four values as (A or B) and (C or D).
    /// </summary>
    public enum HiddenToCollapsedConverterExpression
    {
        And,
        Or,
        AOrBAndCOrD
    }
}
