/*
 * Gives the canvas code its own names for a subset of InspireStringKeys, each constant equal to
 * the member of the same name. Because they are const, they can serve as switch case labels and
 * attribute arguments, and the compiler copies their values into each assembly that uses them.
 */
namespace InspireStringEnums
{
    /// <summary>
    /// Inspire string keys of the fitting canvas, named for use through this class.
    /// </summary>
    public static class CanvasStringKeys
    {
        /// <summary>
        /// A caller compiled in another assembly keeps the old value if an InspireStringKeys member
        /// is renumbered, until that caller is rebuilt.
        /// </summary>
        public const InspireStringKeys ButtonSetAllTitle = InspireStringKeys.ButtonSetAllTitle;
        public const InspireStringKeys ControlTitleCompressionTimeConstants = InspireStringKeys.ControlTitleCompressionTimeConstants;
        public const InspireStringKeys ControlTitleMachineNoise = InspireStringKeys.ControlTitleMachineNoise;
        public const InspireStringKeys ControlTitleNoise = InspireStringKeys.ControlTitleNoise;
        public const InspireStringKeys ControlTitleOtherSpeech = InspireStringKeys.ControlTitleOtherSpeech;
        public const InspireStringKeys ControlTitleSpeech = InspireStringKeys.ControlTitleSpeech;
        public const InspireStringKeys ControlTitleTransition = InspireStringKeys.ControlTitleTransition;
        public const InspireStringKeys ControlTitleWindNoise = InspireStringKeys.ControlTitleWindNoise;
        public const InspireStringKeys DynamicDirectionalSwitchingFullDirectionalLabel = InspireStringKeys.DynamicDirectionalSwitchingFullDirectionalLabel;
        public const InspireStringKeys DynamicDirectionalSwitchingOmniDirectionalLabel = InspireStringKeys.DynamicDirectionalSwitchingOmniDirectionalLabel;
        public const InspireStringKeys GroupDynamicDirectionalSwitching = InspireStringKeys.GroupDynamicDirectionalSwitching;
        public const InspireStringKeys GroupEnvironmentalDetection = InspireStringKeys.GroupEnvironmentalDetection;
        /// <summary>
        /// Adding a key here needs the same-named InspireStringKeys member; without it this class
        /// fails to compile.
        /// </summary>
        public const InspireStringKeys UndoActionCompressionButtonSetAll = InspireStringKeys.UndoActionCompressionButtonSetAll;
    }
}
