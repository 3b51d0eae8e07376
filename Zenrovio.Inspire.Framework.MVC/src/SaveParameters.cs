/*
 * Carries the settings that decide whether a save prompts the user and how its description is
 * limited. It also holds the cloud actions that accompany the save.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore.Cloud;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.MVC
{
    public struct SaveParameters
    {
        public bool Closing;
        public SaveType SaveType;
        public ActionType ActionType;
        public bool DescriptionRequired;
        public string CustomDescription;
        public int DescriptionLength;
        public bool AllowCancellation;
        public bool ProductsChangedSinceLastSave;
        public bool IsClosingToLaunchNewCloudRequest;
        public CloudSaveActionSummary CloudSaveActionSummary;

        public bool NeedsCloudSave
        {
            get { return CloudSaveActionSummary?.AnyActionsExist ?? false; }
        }

        public int MaxCustomDescriptionLength
        {
            // Leaves room for the generated part of the description plus one separator character.
            // For example, with a maximum of 100 and a DescriptionLength of 20, the custom text
            // may be 79 characters.
            get { return OfficeSystemManager.CurrentRoot.ItemDescriptionMaxLength - DescriptionLength - 1; }
        }

        /// <summary>
        /// When closing, only unsaved changes cause a prompt. Otherwise a prompt needs the
        /// description preference. It then follows when products changed, when the action is not
        /// Current, or when no custom description exists.
        /// </summary>
        public bool IsPromptRequired(bool isDirty)
        {
            if (Closing)
            {
                return isDirty;
            }
            if (!DescriptionRequired)
            {
                return false;
            }
            if (ProductsChangedSinceLastSave)
            {
                return true;
            }
            return ActionType != ActionType.Current || CustomDescription == null;
        }

        internal void TrimDescription()
        {
            // A null description is left as null, and only text over the limit is cut.
            if (CustomDescription != null && CustomDescription.Length > MaxCustomDescriptionLength)
            {
                CustomDescription = CustomDescription.Substring(0, MaxCustomDescriptionLength);
            }
        }
    }
}
