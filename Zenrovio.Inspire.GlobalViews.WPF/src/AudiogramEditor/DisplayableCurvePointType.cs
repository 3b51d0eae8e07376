namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    /// <summary>
    /// This enum is used as the Displayable curve point type for the audiogram curve selection.
    /// </summary>
    public enum DisplayableCurvePointType
    {
        /// <summary>
        /// Selects which kind of curve points the audiogram curve selection displays.
        /// </summary>
        StandardPoints,
        HiddenPoints,
        MaskedPoints,
        NoResponsePoints,
        MaskedAndNoResponse
    }
}
