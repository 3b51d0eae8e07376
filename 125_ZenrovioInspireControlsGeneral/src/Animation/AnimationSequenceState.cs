namespace Zenrovio.Inspire.Controls.General.Animation
{
    /// <summary>
    /// Defines the sequences and the states they provide
    /// </summary>
    public enum AnimationSequenceState
    {
        /// <summary>
        /// The numeric values double as dictionary keys for the image cache.
        /// </summary>
        None = -1,
        Active = 0,
        ActiveSelect = 1,
        InActive = 2,
        InActiveSelect = 3,
        /// <summary>
        /// Disable the animation. Thus, nothing will display in its place
        /// </summary>
        Disabled = 4
    }
    
    /// <summary>
    /// Each value except None maps to a subfolder under Animation.
    /// </summary>
    public enum AnimationStyle
    {
        None = -1,
        Directional = 0,
        Machine = 1,
        Noise = 2,
        Other = 3,
        Quiet = 4,
        Speech = 5,
        Speech_In_Noise = 6,
        Wind = 7,
        Speech_Mapping_Center = 8,
        Speech_Mapping_Right = 9
    }
}
