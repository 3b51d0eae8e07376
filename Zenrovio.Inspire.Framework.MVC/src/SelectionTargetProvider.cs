/*
 * Supplies the audiogram being fit and a TargetManager configured from the user's target
 * preferences. The settings are re-applied whenever the audiogram watcher or the preferences
 * facade raises a change. The manager is created lazily on first access, and every refresh writes
 * all of its settings between StartTransaction and EndTransaction. Dispose unhooks both handlers
 * and disposes the watcher.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class SelectionTargetProvider : IDisposable
    {
        private Audiogram _SelectionAudiogram;
        private TargetManager _TargetManager;

        private readonly FittingTargetUserPreferencesFacade _TargetUserPrefs = new FittingTargetUserPreferencesFacade();
        private readonly AudiogramChangeWatcher _AudiogramChangeWatcher = new AudiogramChangeWatcher();

        public SelectionTargetProvider()
        {
            // Global fitting data is initialized first, ahead of the audiogram read and the event
            // hookups below.
            GlobalFittingData.Instance.ForceInit();
            
            _SelectionAudiogram = AudiogramManager.Instance.CurrentAudiogram;

            _AudiogramChangeWatcher.AudiogramChanged += SelectionTargetProvider_AudiogramChanged;
            _TargetUserPrefs.FittingTargetsChanged += _targetUserPrefs_FittingTargetsChanged;
        }

        public void Dispose()
        {
            _AudiogramChangeWatcher.AudiogramChanged -= SelectionTargetProvider_AudiogramChanged;
            _TargetUserPrefs.FittingTargetsChanged -= _targetUserPrefs_FittingTargetsChanged;
            // The watcher is disposed only after its handler has been removed.
            _AudiogramChangeWatcher.Dispose();
        }

        private void SelectionTargetProvider_AudiogramChanged(object sender, AudiogramEventArgs e)
        {
            // The new audiogram is stored before the refresh, because RefreshTargetManager reads
            // SelectionAudiogram.
            _SelectionAudiogram = e.NewAudiogram;

            RefreshTargetManager();
        }

        /// <summary>
        /// Provides access to the audiogram to be fit.
        /// </summary>
        public Audiogram SelectionAudiogram
        {
            get { return _SelectionAudiogram; }
        }

        /// <summary>
        /// Provides access to the internal target manager.
        /// </summary>
        public TargetManager TargetManager
        {
            get
            {
                // The field is assigned before RefreshTargetManager runs, so the refresh's own
                // TargetManager reads return this instance rather than recursing. A refresh
                // triggered by an event before any access also creates the manager through this
                // path.
                if (_TargetManager == null)
                {
                    _TargetManager = new TargetManager(false);
                    RefreshTargetManager();
                }

                return _TargetManager;
            }
        }

        /// <summary>
        /// Updates the target manager settings.  Call this if the audiogram or any target user preferences have changed.
        /// </summary>
        private void RefreshTargetManager()
        {
            // Every setting below is applied inside one transaction that ends at EndTransaction.
            TargetManager.StartTransaction();

            TargetManager.AirBoneGapPercent = _TargetUserPrefs.TargetPrefs.AirboneGapCorrection;
            TargetManager.Audiogram = SelectionAudiogram;
            // Falls back to 70 when the medium level fails IsValidInputLevel. For example, an
            // invalid preference yields AverageInputLevel 70.
            TargetManager.AverageInputLevel = CommonFittingDataFunctions.IsValidInputLevel(_TargetUserPrefs.TargetPrefs.TargetLevelMedium ) ? _TargetUserPrefs.TargetPrefs.TargetLevelMedium : 70;
            TargetManager.BinauralCorrection = _TargetUserPrefs.TargetPrefs.BinauralCorrection;
            TargetManager.InputStimulus = _TargetUserPrefs.TargetPrefs.TargetInputStimulus;
            // The loud level is cast to short before validation and falls back to 90, while the
            // soft level on the next line falls back to 50.
            TargetManager.LoudInputLevel = CommonFittingDataFunctions.IsValidInputLevel((short)_TargetUserPrefs.TargetPrefs.TargetLevelLoud) ? (short)_TargetUserPrefs.TargetPrefs.TargetLevelLoud : 90;
            TargetManager.SoftInputLevel = CommonFittingDataFunctions.IsValidInputLevel((short)_TargetUserPrefs.TargetPrefs.TargetLevelSoft) ? (short)_TargetUserPrefs.TargetPrefs.TargetLevelSoft : 50;
            
            // calling is done so that future binaural fittings use the correct fitting formula.  
            TargetManager.SetFittingFormula(Side.Binaural, ModelAndTargetParameters.GetDefaultFittingFormula(BirthDateManager.OfficeSystemPediatricGroup, null));
            // Right gets the same default formula as Binaural, taken from the office-system
            // pediatric group with a null second argument.
            TargetManager.SetFittingFormula(Side.Right, ModelAndTargetParameters.GetDefaultFittingFormula(BirthDateManager.OfficeSystemPediatricGroup, null));
            
            TargetManager.EndTransaction();
        }

        private void _targetUserPrefs_FittingTargetsChanged()
        {
            RefreshTargetManager();
        }
    }
}
