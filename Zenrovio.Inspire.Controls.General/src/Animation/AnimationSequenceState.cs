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
        Disabled = 4,
        // Names that Zenrovio.Inspire.Main uses.
        Idle = 5,
        MouseOverWhileActive = 6,
        MouseOverWhileIdle = 7,
        Transition = 8,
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
        Speech_Mapping_Right = 9,
        // Names that Zenrovio.Inspire.Main uses.
        DefaultAnimationStyle = 10,
        DialoguePriority = 11,
        DirectionalMicrophones = 12,
        MachineNoiseManager = 13,
        NoiseOnlyEnvironment = 14,
        QuietEnvironment = 15,
        SpeechInBabble = 16,
        SpeechMapperCenter = 17,
        SpeechMapperOffCenter = 18,
        SpeechOnlyEnvironment = 19,
        WindManager = 20,
    }
}
