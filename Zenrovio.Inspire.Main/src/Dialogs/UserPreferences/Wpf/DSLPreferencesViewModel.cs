/*
 * Drives a WPF preferences dialog over a preferences facade: a transducer combo built from the
 * facade's option table, ABR and nHL/eHL flags, and eighteen right and left conversion cells that
 * read and write the facade directly. The constructor loads the combo before restoring the stored
 * transducer, because the restore looks the stored type up among the loaded options. Flag setters
 * cascade into one another and into TableEnabled, and a change to nHL or eHL re-raises every cell.
 * OK folds the combo and ABR choice back into one transducer type, validates both sides, and
 * accepts pending conversion changes; Cancel rejects them; both then close.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf {
    public class DSLPreferencesViewModel : PropertyChangedViewModel {

        private DSLv5UserPreferencesFacade _preferencesFacade;
        private IWPFDialog _wpfDialog;
        /// <summary>
        /// Facade properties by name, used by UpdateTableProperty so that one setter path serves
        /// all eighteen cells; ToDictionary throws if two properties share a name.
        /// </summary>
        private Dictionary<string, PropertyDescriptor> _preferencesProperties;

        private ObservableCollection<AudiometryItem> _audiometryOptions;
        private AudiometryItem _selectedAudiometrtyOption;
        private bool _abrSelected;
        private bool _ABREnabled;

        private bool _nHLSelected;
        private bool _eHLSelected;

        private DelegateCommand _okCommand;
        private DelegateCommand _cancelCommand;

        /// <summary>
        /// Option names starting with this prefix are treated as translation keys in
        /// LoadAudiometryCombo.
        /// </summary>
        private const string CatPrefix = "PFS_UI_Shell_UserPreferencesXML_";

        /// <summary>
        /// Wires the two commands and creates its own facade, which the combo, the flags and the
        /// cells all read from construction on.
        /// </summary>
        public DSLPreferencesViewModel(IWPFDialog dialog) {
            _wpfDialog = dialog;
            OKCommand = new DelegateCommand(ExecuteOKCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
            _preferencesFacade = new DSLv5UserPreferencesFacade();
            // Built from the facade instance's runtime type, so properties beyond the declared
            // field type are included.
            _preferencesProperties = TypeDescriptor.GetProperties(_preferencesFacade).Cast<PropertyDescriptor>().ToDictionary(pr => pr.Name);
            // Must run before InitializeTransducerType, which calls First over AudiometryOptions
            // and would throw on an empty list.
            LoadAudiometryCombo();
            InitializeTransducerType();
            
        }


        public System.Collections.ObjectModel.ObservableCollection<AudiometryItem> AudiometryOptions {
            get { return _audiometryOptions; }
            set { SetProperty(ref _audiometryOptions, value); }
        }

        public AudiometryItem SelectedAudiometryOption {
            get { return _selectedAudiometrtyOption; }
            set {
                // Reacts only when the value actually changes; the value is a struct, so it is
                // never null here.
                if (SetProperty(ref _selectedAudiometrtyOption, value)) {
                    // Keys whose integer value is 0 or 1 make ABR available and leave ABRSelected
                    // as it is; any other key clears ABRSelected, which through its setter also
                    // forces nHLSelected to true, and then disables ABR.
                    switch ((int)value.Key) {
                        case 0: //Tip, set enable and disable ABR settings
                        case 1: //Earmold
                            ABREnabled = true;
                            break;
                        default:
                            ABRSelected = false;
                            ABREnabled = false;
                            break;
                    }
                    // TableEnabled depends on ABRSelected, which the default branch may just have
                    // cleared.
                    RaisePropertyChanged(() => TableEnabled);
                }
            }
        }

        public bool ABRSelected {
            get { return _abrSelected; }
            set {
                SetProperty(ref _abrSelected, value);
                // Raised even when SetProperty saw no change, since its result is not checked
                // here.
                RaisePropertyChanged(() => TableEnabled);
                // Only nHLSelected is set here; eHLSelected keeps its current value.
                if (!value) {
                    nHLSelected = true;
                }
            }
        }
        
        public bool ABREnabled {
            get { return _ABREnabled; }
            set { SetProperty(ref _ABREnabled, value); }
        }


        public bool ApplyChangesBinaurally {
            // Reads and writes the facade's binaural flag directly; UpdateTableProperty checks it
            // to decide whether to refresh the opposite ear's cell too.
            get { return ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).ApplyConversionBinaurally; }
            set { ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).ApplyConversionBinaurally = value; RaisePropertyChanged(() => ApplyChangesBinaurally); }
        }

        public bool nHLSelected {
            get { return _nHLSelected; }
            set {
                if (SetProperty(ref _nHLSelected, value)) {
                    // The cells read as empty while eHLSelected is true, so a change to either
                    // unit flag has to re-raise all of them.
                    RefreshTable();
                    RaisePropertyChanged(() => TableEnabled);
                }
            }
        }



        public bool eHLSelected {
            get { return _eHLSelected; }
            set {
                if (SetProperty(ref _eHLSelected, value)) {
                    RefreshTable();
                    RaisePropertyChanged(() => TableEnabled);
                }
            }
        }

        //R Table
        public string Right250 {
            // Shows an empty cell while eHLSelected is true; otherwise it shows the facade's
            // stored string, which may itself be blank.
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionRight250; }
            // The arguments are this property, its opposite-ear twin, the new text and the facade
            // property the text is written to; every other cell setter follows the same pattern.
            set { UpdateTableProperty("Right250", "Left250", value, "nHLeHLConversionRight250"); }

        }

        public string Right500 {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionRight500; }
            set { UpdateTableProperty("Right500", "Left500", value, "nHLeHLConversionRight500"); }
        }

        public string Right750 {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionRight750; }
            set { UpdateTableProperty("Right750", "Left750", value, "nHLeHLConversionRight750"); }
        }

        public string Right1k {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionRight1K; }
            set { UpdateTableProperty("Right1k", "Left1k", value, "nHLeHLConversionRight1K"); }

        }

        public string Right1_5k {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionRight1K5; }
            set { UpdateTableProperty("Right1_5k", "Left1_5k", value, "nHLeHLConversionRight1K5"); }
        }

        public string Right2k {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionRight2K; }
            set { UpdateTableProperty("Right2k", "Left2k", value, "nHLeHLConversionRight2K"); }
        }

        public string Right3k {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionRight3K; }
            set { UpdateTableProperty("Right3k", "Left3k", value, "nHLeHLConversionRight3K"); }
        }

        public string Right4k {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionRight4K; }
            set { UpdateTableProperty("Right4k", "Left4k", value, "nHLeHLConversionRight4K"); }
        }

        public string Right6k {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionRight6K; }
            set { UpdateTableProperty("Right6k", "Left6k", value, "nHLeHLConversionRight6K"); }
        }


        //L Table
        public string Left250 {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionLeft250; }
            set { UpdateTableProperty("Left250", "Right250", value, "nHLeHLConversionLeft250"); }
        }

        public string Left500 {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionLeft500; }
            set { UpdateTableProperty("Left500", "Right500", value, "nHLeHLConversionLeft500"); }
        }

        public string Left750 {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionLeft750; }
            set { UpdateTableProperty("Left750", "Right750", value, "nHLeHLConversionLeft750"); }
        }

        public string Left1k {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionLeft1K; }
            set { UpdateTableProperty("Left1k", "Right1k", value, "nHLeHLConversionLeft1K"); }
        }

        public string Left1_5k {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionLeft1K5; }
            set { UpdateTableProperty("Left1_5k", "Right1_5k", value, "nHLeHLConversionLeft1K5"); }
        }

        public string Left2k {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionLeft2K; }
            set { UpdateTableProperty("Left2k", "Right2k", value, "nHLeHLConversionLeft2K"); }
        }

        public string Left3k {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionLeft3K; }
            set { UpdateTableProperty("Left3k", "Right3k", value, "nHLeHLConversionLeft3K"); }
        }

        public string Left4k {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionLeft4K; }
            set { UpdateTableProperty("Left4k", "Right4k", value, "nHLeHLConversionLeft4K"); }
        }

        public string Left6k {
            get { return eHLSelected ? string.Empty : ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).nHLeHLConversionLeft6K; }
            set { UpdateTableProperty("Left6k", "Right6k", value, "nHLeHLConversionLeft6K"); }
        }

        /// <summary>
        /// Stores the raw text, not the parsed number. Blank text, or an integer parsed with
        /// invariant culture, is accepted: "-5" and " 40 " pass, while "7.5" or "40dB" is dropped
        /// without notice and the facade keeps its old value.
        /// </summary>
        void UpdateTableProperty(string property, string otherSideProperty, string value, string facadeProperty) {
            int dBLevel;
            if (string.IsNullOrWhiteSpace(value) || int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out dBLevel)) {
                // Writes through the PropertyDescriptor map; a facadeProperty name missing from it
                // throws KeyNotFoundException.
                _preferencesProperties[facadeProperty].SetValue(_preferencesFacade, value);
                RaisePropertyChanged(property);
                // With binaural editing on, the opposite ear's cell is re-raised so that it
                // rereads the facade.
                if (ApplyChangesBinaurally) RaisePropertyChanged(otherSideProperty);
            }
        }

        /// <summary>
        /// Raises all nine right and nine left cells so that bindings reread them after a unit
        /// switch.
        /// </summary>
        void RefreshTable() {
            RaisePropertyChanged(() => Right250);
            RaisePropertyChanged(() => Right500);
            RaisePropertyChanged(() => Right750);
            RaisePropertyChanged(() => Right1k);
            RaisePropertyChanged(() => Right1_5k);
            RaisePropertyChanged(() => Right2k);
            RaisePropertyChanged(() => Right3k);
            RaisePropertyChanged(() => Right4k);
            RaisePropertyChanged(() => Right6k);

            RaisePropertyChanged(() => Left250);
            RaisePropertyChanged(() => Left500);
            RaisePropertyChanged(() => Left750);
            RaisePropertyChanged(() => Left1k);
            RaisePropertyChanged(() => Left1_5k);
            RaisePropertyChanged(() => Left2k);
            RaisePropertyChanged(() => Left3k);
            RaisePropertyChanged(() => Left4k);
            RaisePropertyChanged(() => Left6k);
        }


        public bool TableEnabled {
            // The grid is editable only when both nHL and ABR are chosen; for example, any combo
            // key other than 0 or 1 clears ABR and so disables the grid.
            get { return nHLSelected && ABRSelected; }
        }

        public DelegateCommand OKCommand {
            get { return _okCommand; }
            set { SetProperty(ref _okCommand, value); }
        }

        public DelegateCommand CancelCommand {
            get { return _cancelCommand; }
            set { SetProperty(ref _cancelCommand, value); }
        }

        #region Cancel Command
        private void ExecuteCancelCommand(object obj) {
            ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).RejectnHLeHLConversionChanges();
            Close();
        }
        #endregion
        #region Ok Command
        private void ExecuteOKCommand(object obj) {
            // Writes the transducer and unit choice before validation, so they stay in the facade
            // even when the dialog then refuses to close.
            UpdateFacade();

            // If either side's conversion is invalid, an error box is shown and the dialog stays
            // open for correction.
            if (!((DSLv5AccessUserPreferencesFacade)_preferencesFacade).GetIsRightConversionValid()
                || !((DSLv5AccessUserPreferencesFacade)_preferencesFacade).GetIsLeftConversionValid()) {
                SimpleCustomWpfMessageBox.Show(UITranslator.GetString((InspireStringKeys)1643998), UITranslator.GetString((InspireStringKeys)1639782),
                        MessageBoxButtons.OK, CustomMessageBoxIcon.Error);
                return;
            }

            // Pending conversion edits are committed only when the facade reports changes.
            if (((DSLv5AccessUserPreferencesFacade)_preferencesFacade).IsDirty()) {
                ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).AcceptnHLeHLConversionChanges();
            }

            Close();
        }
        #endregion
        private void Close() {
            // A null dialog makes Close do nothing, so the commands still run without a host
            // window.
            if (_wpfDialog != null)
                _wpfDialog.PerformClose();
        }



        protected void LoadAudiometryCombo() {
            AudiometryOptions = new ObservableCollection<AudiometryItem>();
            // Each row supplies a numeric value column, parsed with invariant culture (int.Parse
            // throws on non-numeric text), and a name column.
            DataTable _transducerTypes = ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).TransducerTypeOptions;

            foreach (DataRow row in _transducerTypes.Rows) {
                int transducerNumber = int.Parse(row["value"].ToString(), NumberFormatInfo.InvariantInfo);

                // filter out the ABR transducers; ABR is chosen through its own option.
                if (transducerNumber == 2 || transducerNumber == 3)
                    continue;

                string rowName = row["name"].ToString();

                // A translated name is written back into the facade's table row, so later reads of
                // that row get the translated text; a null translation leaves the key in place.
                if (rowName.StartsWith(CatPrefix)) {
                    string result = UITranslator.GetString(rowName);
                    if (result != null)
                        row["name"] = result;
                }

                string transducerName = row["name"].ToString();

                // The parsed number is cast straight to Transducer_Type and becomes the item's
                // key.
                AudiometryOptions.Add(new AudiometryItem(transducerName, (Transducer_Type)transducerNumber));

            }


        }

        private void InitializeTransducerType() {
            Transducer_Type transducerType = ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).TransducerTypeEnum;
            // This local shadows the ABRSelected property; the property itself is assigned through
            // this.ABRSelected below.
            bool ABRSelected = false;

            //Convert to non-ABR if ABRs
            if (transducerType == Transducer_Type.DIRECT_ABR_TIP) {
                transducerType = Transducer_Type.DIRECT_EARPHONE_TIP;
                ABRSelected = true;
            } else if (transducerType == Transducer_Type.DIRECT_ABR_EARMOLD) {
                transducerType = Transducer_Type.DIRECT_EARPHONE_EARMOLD;
                ABRSelected = true;
            }

            // First throws InvalidOperationException if no option has the mapped type. The option
            // must be set first, because its setter may clear ABRSelected, which the next line
            // then overrides.
            SelectedAudiometryOption = AudiometryOptions.First(x => x.Key == transducerType);
            // When false, the setter also forces nHLSelected to true before the facade's value
            // below replaces it.
            this.ABRSelected = ABRSelected;

            // Both unit flags are set as complements from the one facade boolean, and each setter
            // re-raises the table when its value changes.
            this.nHLSelected = ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).ABR_Use_nHL;
            this.eHLSelected = !((DSLv5AccessUserPreferencesFacade)_preferencesFacade).ABR_Use_nHL;

        }

        private void UpdateFacade() {
            Transducer_Type transducerType = SelectedAudiometryOption.Key;
            //Convert to ABR type
            if (ABRSelected) {
                if (transducerType == Transducer_Type.DIRECT_EARPHONE_TIP) {
                    transducerType = Transducer_Type.DIRECT_ABR_TIP;
                } else if (transducerType == Transducer_Type.DIRECT_EARPHONE_EARMOLD) {
                    transducerType = Transducer_Type.DIRECT_ABR_EARMOLD;
                }
            }
            ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).TransducerTypeEnum = transducerType;
            ((DSLv5AccessUserPreferencesFacade)_preferencesFacade).ABR_Use_nHL = this.nHLSelected;
        }
    }

    /// <summary>
    /// Sample data for the XAML designer. It mirrors the runtime model's bindable names but holds
    /// fixed options, plain int cells and auto-properties with no facade.
    /// </summary>
    public class DSLPreferencesDesignTimeViewModel : PropertyChangedViewModel {

        private System.Collections.ObjectModel.ObservableCollection<AudiometryItem> _audiometryOptions;
        private AudiometryItem _selectedAudiometrtyOption;
        private bool _ABRSelected;
        private bool _ABREnabled;

        private bool _nHLSelected;
        private bool _eHLSelected;

        public DSLPreferencesDesignTimeViewModel() {
            AudiometryOptions = new ObservableCollection<AudiometryItem>();
            AudiometryOptions.Add(new AudiometryItem("ABR Earmold", Hia.Audiology.Transducer_Type.DIRECT_ABR_EARMOLD));
            AudiometryOptions.Add(new AudiometryItem("ABR Tip", Hia.Audiology.Transducer_Type.DIRECT_ABR_TIP));
            AudiometryOptions.Add(new AudiometryItem("Earphone Earmold", Hia.Audiology.Transducer_Type.DIRECT_EARPHONE_EARMOLD));
            AudiometryOptions.Add(new AudiometryItem("Earphone tip", Hia.Audiology.Transducer_Type.DIRECT_EARPHONE_TIP));
            AudiometryOptions.Add(new AudiometryItem("Soundfield 0", Hia.Audiology.Transducer_Type.SOUNDFIELD_0));
            AudiometryOptions.Add(new AudiometryItem("Soundfield 45", Hia.Audiology.Transducer_Type.SOUNDFIELD_45));
            AudiometryOptions.Add(new AudiometryItem("Soundfield 90", Hia.Audiology.Transducer_Type.SOUNDFIELD_90));
            AudiometryOptions.Add(new AudiometryItem("direct real ear", Hia.Audiology.Transducer_Type.DIRECT_REAL_EAR));
            AudiometryOptions.Add(new AudiometryItem("Insert Headphone", Hia.Audiology.Transducer_Type.DIRECT_INSERT_PHONE));
            // Starts on the second sample, an ABR type, so the designer shows the ABR controls
            // enabled.
            SelectedAudiometryOption = AudiometryOptions[1];
        }


        public System.Collections.ObjectModel.ObservableCollection<AudiometryItem> AudiometryOptions {
            get { return _audiometryOptions; }
            set { SetProperty(ref _audiometryOptions, value); }
        }

        public AudiometryItem SelectedAudiometryOption {
            get { return _selectedAudiometrtyOption; }
            set {
                SetProperty(ref _selectedAudiometrtyOption, value);
                // Unlike the runtime model, ABR types appear in this list, and selecting one sets
                // both ABR flags; any other type clears both.
                if (value.Key == Hia.Audiology.Transducer_Type.DIRECT_ABR_EARMOLD
                        || value.Key == Hia.Audiology.Transducer_Type.DIRECT_ABR_TIP) {
                    ABRSelected = true;
                    ABREnabled = true;
                } else {
                    ABRSelected = false;
                    ABREnabled = false;
                }
            }
        }

        public bool ABRSelected {
            get { return _ABRSelected; }
            set { SetProperty(ref _ABRSelected, value); }
        }

        public bool ABREnabled {
            get { return _ABREnabled; }
            set { SetProperty(ref _ABREnabled, value); }
        }


        public bool ApplyChangesBinaurally { get; set; }

        public bool TableEnabled { get; set; }

        public int Right250 { get; set; }
        public int Right500 { get; set; }
        public int Right750 { get; set; }
        public int Right1k { get; set; }
        public int Right1_5k { get; set; }
        public int Right2k { get; set; }
        public int Right3k { get; set; }
        public int Right4k { get; set; }
        public int Right6k { get; set; }

        public int Left250 { get; set; }
        public int Left500 { get; set; }
        public int Left750 { get; set; }
        public int Left1k { get; set; }
        public int Left1_5k { get; set; }
        public int Left2k { get; set; }
        public int Left3k { get; set; }
        public int Left4k { get; set; }
        public int Left6k { get; set; }

        public bool nHLSelected {
            get { return _nHLSelected; }
            set { SetProperty(ref _nHLSelected, value); }
        }



        public bool eHLSelected {
            get { return _eHLSelected; }
            set { SetProperty(ref _eHLSelected, value); }
        }
    }

    /// <summary>
    /// Combo entry that pairs display text with a transducer type; ToString returns Text, which a
    /// combo shows when no display member is set.
    /// </summary>
    public struct AudiometryItem {
        public string Text;
        public Transducer_Type Key;

        public AudiometryItem(string text, Transducer_Type key) {
            Text = text;
            Key = key;
        }

        public override string ToString() {
            return Text;
        }
    }
}
