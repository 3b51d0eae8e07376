namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary> Indicator Graph Image Type </summary>
    public enum IndicatorGraphImageType
    {
        /// <summary> Pure Tone</summary>
        PureTone,
        
        /// <summary> Pure Tone Button Down </summary>
        PureToneDown,

        /// <summary> Warble Tone </summary>
        WarbleTone,

        /// <summary> Warble Tone Button Down </summary>
        WarbleToneDown,
        
        /// <summary> Speech (EarHook) </summary>
        Speech,
        
        /// <summary> Speech (EarHook) Button Down </summary>
        SpeechDown,
        
        /// <summary> Disabled </summary>
        Disabled,
        
        /// <summary> Disabled Button Down </summary>
        DisabledDown,
        // Names that Zenrovio.Inspire.Main uses.
        Target,
        Target_Extended,
        Target_Narrow,
    }
}
