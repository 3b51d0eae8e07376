namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Enumeration to represent SysUI dialog buttons.
    /// </summary>
    public enum MessageButtons
    {
        /// <summary>
        /// Provide OK button.
        /// </summary>
        OK,

        /// <summary>
        /// Provide Yes, No buttons.
        /// </summary>
        YesNo
    }
}
