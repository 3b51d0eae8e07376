/*
 * Holds AudiogramPreset entries in an observable collection and fills it from a plain list,
 * raising one Add notification per preset.
 */
namespace Zenrovio.Inspire.CounselingTools.HearingLossSimulator
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Zenrovio.Inspire.Framework.MVC;

    #region AudiogramPresetList Class

    /// <summary>
    /// A collection of AudiogramPresets.
    /// </summary>
    internal class AudiogramPresetList : ObservableCollection<Zenrovio.Inspire.Framework.MVC.AudiogramPreset>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AudiogramPresetList class.
        /// </summary>
        public AudiogramPresetList()
            : base()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Appends without clearing, so calling it twice duplicates every preset. A null list
        /// throws from the foreach.
        /// </summary>
        public void PopulateAudiogramPresets(List<AudiogramPreset> presetData)
        {
            foreach (AudiogramPreset preset in presetData)
            {
                this.Add(preset);
            }
        }

        #endregion
    }

    #endregion
}
