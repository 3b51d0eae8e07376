/*
 * Each property asks UITranslator for its key on every read and keeps no copy, so a XAML binding
 * gets whatever translation is current at the time it reads.
 */
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalResources
{
    /// <summary>
    /// Translated strings that the fitting screens' XAML reads with x:Static. Each property is the
    /// translation of the key of its own name.
    /// </summary>
    public static class InspireStrings
    {
        /// <summary>
        /// The key comes from nameof, so renaming any property changes the key it looks up, and a
        /// rename needs the matching key in the translation data.
        /// </summary>
        public static string AndroidDevice => UITranslator.GetString(nameof(AndroidDevice));
        public static string ComBineAlertTitle => UITranslator.GetString(nameof(ComBineAlertTitle));
        public static string IndividualMemoryPrograms => UITranslator.GetString(nameof(IndividualMemoryPrograms));
        public static string InformationButtonToolTip => UITranslator.GetString(nameof(InformationButtonToolTip));
        public static string IosDevice => UITranslator.GetString(nameof(IosDevice));
        public static string NoPhoneOrLoopMemories => UITranslator.GetString(nameof(NoPhoneOrLoopMemories));
        public static string OnlyOneMemoryEnabled => UITranslator.GetString(nameof(OnlyOneMemoryEnabled));
        public static string QuebecCrosSpeechLevelDescription => UITranslator.GetString(nameof(QuebecCrosSpeechLevelDescription));
        public static string Receiver => UITranslator.GetString(nameof(Receiver));
        /// <summary>
        /// The key keeps the property's exact spelling and casing, ReceiverInERTed, because nameof
        /// copies the identifier as written.
        /// </summary>
        public static string ReceiverInERTed => UITranslator.GetString(nameof(ReceiverInERTed));
        public static string ResonseReceiver => UITranslator.GetString(nameof(ResonseReceiver));
        public static string Response => UITranslator.GetString(nameof(Response));
        public static string SpeechLevel => UITranslator.GetString(nameof(SpeechLevel));
        public static string ToneLevel => UITranslator.GetString(nameof(ToneLevel));
        public static string UnableToUseCircuitSpecificMemories => UITranslator.GetString(nameof(UnableToUseCircuitSpecificMemories));
    }
}
