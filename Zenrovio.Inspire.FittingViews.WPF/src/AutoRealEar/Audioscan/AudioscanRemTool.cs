/*
 * Connects the application to a real-ear measurement unit through the Audioscan fitting-system and
 * Speechmap libraries, or to a simulator when the equipment's serial matches the simulated serial.
 * It also turns the session's instruments, formula and audiograms into a prescription and fetches
 * per-side targets. Launch must run first: it builds FittingSystem, Speechmap and
 * SpeechmapConfigurations, which the later calls read. Each library request goes through
 * ExecuteSynchronousCommand, which blocks until the library's completion event fires, an error
 * event sets the shared ErrorSignal, or an optional stop signal fires. Errors from either library
 * go through HandleError to the running operation or to the tool.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using Audioscan.Audiometry;
using Audioscan.Common;
using Audioscan.Exceptions;
using Audioscan.FittingSimulator;
using Audioscan.FittingSystem;
using Audioscan.Speechmap;
using InspireStringEnums;
using Newtonsoft.Json;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using ApplicationException = Audioscan.Exceptions.ApplicationException;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.Audioscan
{
    /// <summary>
    /// Adapts the library's event-based API to the RemTool contract, holding the library objects
    /// and a background ping loop that keeps the connection status up to date.
    /// </summary>
    public class AudioscanRemTool : RemTool
    {
        /// <summary>
        /// Model labels are compared with Equipment.model.label to choose the input levels and
        /// stimuli offered.
        /// </summary>
        public const string VF1_Model = "Verifit";
        public const string VF2_Model = "Verifit2";

        /// <summary>
        /// An equipment serial equal to this makes IsSimulated true, so Launch builds a
        /// FittingSimulator instead of a network connection.
        /// </summary>
        public const string VF_SimulatedSN = "0000";

        /// <summary>
        /// Keys for formulas, stimuli, modes, sides and other options. They are matched
        /// case-insensitively against the key fields of the configuration objects the device
        /// returns, so they must match the device's keys.
        /// </summary>
        public const string VF_Formula_Key_NALNL2 = "nal-nl2";
        public const string VF_Formula_Key_NALNL1 = "nal-nl1";
        public const string VF_Formula_Key_DSLAdult = "dsladult";
        public const string VF_Formula_Key_DSLChild = "dslchild";

        /// <summary>
        /// The ISTS key is offered by both model branches of SupportedStimuli and is the default
        /// stimulus that InitializeParameters picks.
        /// </summary>
        public const string VF_Stimulus_Key_ISTS = "speech-ists";
        public const string VF1_Stimulus_Key_STD1 = "speech-carrots";
        public const string VF1_Stimulus_Key_STD2 = "speech-ear";
        public const string VF2_Stimulus_Key_STDF = "speech-wbcarrots";
        public const string VF2_Stimulus_Key_STDM = "speech-wbear";

        /// <summary>
        /// Key of the on-ear mode; ModeOnEar, SetClient and GetAudiometry all read instruments,
        /// targets and stimuli from this mode only.
        /// </summary>
        public const string VF_Mode_Key_OnEar = "rem";

        public const string VF_LanguageType_Key_NonTonal = "nontonal";

        public const string VF_Transducer_Key_Headphone = "headphone";

        public const string VF_Binaural_Key_Yes = "yes";
        public const string VF_Binaural_Key_No = "no";

        /// <summary>
        /// Instrument keys that GetAudiometry maps the hearing aid's ShellCode onto; shell codes
        /// not listed leave the instrument unset.
        /// </summary>
        public const string VF_Instrument_Key_RITE = "rite";
        public const string VF_Instrument_Key_BTE = "bte";
        public const string VF_Instrument_Key_ITE = "ite";
        public const string VF_Instrument_Key_ITC = "itc";
        public const string VF_Instrument_Key_CIC = "cic";

        /// <summary>
        /// GetAudiometry prefers the open venting when the acoustic option is open and falls back
        /// to occluding.
        /// </summary>
        public const string VF_Venting_Key_Open = "open";
        public const string VF_Venting_Key_Occluding = "occluding";

        /// <summary>
        /// ConvertSide maps Side.Left, Right and Binaural onto these side keys.
        /// </summary>
        public const string VF_Side_Key_Left = "left";
        public const string VF_Side_Key_Right = "right";
        public const string VF_Side_Key_Both = "both";

        public const string VF_MaxTMSPL_Key_NoLimit = "150";

        public const string VF_Zenrovio_Key = "YOUR_AUDIOSCAN_API_KEY";

        /// <summary>
        /// Optional name given to the constructor; when null or whitespace, DisplayName builds one
        /// from the model label and serial.
        /// </summary>
        private string _displayName;
        /// <summary>
        /// Model label plus serial, e.g. label "X" and serial "123" give "X:123".
        /// </summary>
        public override string Id => Equipment.model.label + ":" + Equipment.serial;
        public override string DisplayName => string.IsNullOrWhiteSpace(_displayName) ? Equipment.model.label + " (" + Equipment.serial + ")" : _displayName;
        public override string DisplayDetails => Equipment.model.label + " (" + Equipment.serial + ") [" + Equipment.ipaddress + "]";
        public override string ModelName => VF1_Model;
        /// <summary>
        /// Only the serial decides simulation, so a real unit reporting that serial would also be
        /// treated as simulated.
        /// </summary>
        public override bool IsSimulated => Equipment.serial == VF_SimulatedSN;
        public override RemToolCalibrationCapability CalibrationCapability => RemToolCalibrationCapability.Verification;
        public override bool SupportsUnaidedMeasurement => false;
        public override IEnumerable<int> SupportedInputLevels
        {
            get
            {
                // Models with the first model label stop at 75 dB; every other label adds 80 dB.
                if (Equipment.model.label == VF1_Model)
                    return new[] { 50, 55, 60, 65, 70, 75 };
                return new[] { 50, 55, 60, 65, 70, 75, 80 };
            }
        }

        /// <summary>
        /// Each pair is a device formula key and its translated display text; the two DSL entries
        /// share the DSL text with an adult or child suffix.
        /// </summary>
        public override IEnumerable<KeyValuePair<string, string>> SupportedFittingFormulas => new[]
        {
            new KeyValuePair<string, string>(VF_Formula_Key_NALNL2, UITranslator.GetString(InspireStringKeys.RealEarMeasurement_AutoRealEarForm_NALNL2)),
            new KeyValuePair<string, string>(VF_Formula_Key_NALNL1, UITranslator.GetString(InspireStringKeys.RealEarMeasurement_AutoRealEarForm_NALNL1)),
            new KeyValuePair<string, string>(VF_Formula_Key_DSLAdult, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", UITranslator.GetString(InspireStringKeys.RealEarMeasurement_AutoRealEarForm_DSL), UITranslator.GetString(InspireStringKeys.RealEarMeasurement_AutoRealEarForm_Adult))),
            new KeyValuePair<string, string>(VF_Formula_Key_DSLChild, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", UITranslator.GetString(InspireStringKeys.RealEarMeasurement_AutoRealEarForm_DSL), UITranslator.GetString(InspireStringKeys.RealEarMeasurement_AutoRealEarForm_Child)))
        };

        public override IEnumerable<KeyValuePair<string, string>> SupportedStimuli
        {
            get
            {
                // The first model gets the narrower speech stimulus keys; every other label gets
                // the wide-band keys, with ISTS in both.
                if (Equipment.model.label == VF1_Model)
                    return new[]
                    {
                        new KeyValuePair<string, string>(VF_Stimulus_Key_ISTS, UITranslator.GetString(InspireStringKeys.RealEarMeasurement_AutoRealEarForm_ISTS)),
                        new KeyValuePair<string, string>(VF1_Stimulus_Key_STD1, UITranslator.GetString(InspireStringKeys.RealEarMeasurement_AutoRealEarForm_STD1)),
                        new KeyValuePair<string, string>(VF1_Stimulus_Key_STD2, UITranslator.GetString(InspireStringKeys.RealEarMeasurement_AutoRealEarForm_STD2))
                    };
                return new[]
                {
                    new KeyValuePair<string, string>(VF_Stimulus_Key_ISTS, UITranslator.GetString(InspireStringKeys.RealEarMeasurement_AutoRealEarForm_ISTS)),
                    new KeyValuePair<string, string>(VF2_Stimulus_Key_STDF, UITranslator.GetString(InspireStringKeys.RealEarMeasurement_AutoRealEarForm_STDF)),
                    new KeyValuePair<string, string>(VF2_Stimulus_Key_STDM, UITranslator.GetString(InspireStringKeys.RealEarMeasurement_AutoRealEarForm_STDM))
                };
            }
        }

        public IEquipment Equipment { get; private set; }
        public IFittingSystem FittingSystem { get; private set; }
        public ISpeechmap Speechmap { get; private set; }

        /// <summary>
        /// HandleError takes this lock so that picking the current operation, reporting the error
        /// and setting ErrorSignal happen as one step.
        /// </summary>
        public object LockOperationStateChanges { get; } = new object();

        /// <summary>
        /// Filled in Launch from the configuration's maxtmspl list; when that list is empty,
        /// SupportsMaxSoundLevel is false.
        /// </summary>
        public List<IMaxTMSPL> MaxSoundLevels { get; set; }
        /// <summary>
        /// Guards FittingSystem, Speechmap and _ping across Launch, Disconnect and the ping
        /// callbacks, which run on other threads.
        /// </summary>
        private object _lockFittingSystem = new object();

        /// <summary>
        /// Shared by every synchronous command: ExecuteSynchronousCommand resets it before each
        /// command and HandleError sets it, so an error event from either library ends whichever
        /// command is waiting.
        /// </summary>
        private ManualResetEvent ErrorSignal { get; } = new ManualResetEvent(false);

        /// <summary>
        /// Set by Launch; ModeOnEar, ConvertSide and SetClient all read it.
        /// </summary>
        public ISpeechmapConfigs SpeechmapConfigurations { get; set; }

        /// <summary>
        /// Null before Launch has set the configurations; afterwards First throws if the device
        /// reports no mode with the on-ear key.
        /// </summary>
        public IMode ModeOnEar => SpeechmapConfigurations?.modes.First(m => m.key.Equals(VF_Mode_Key_OnEar, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The first of the launch, calibration and aided operations that is executing or stopping,
        /// in that order; null when none is, or when it is not an AudioscanRemOperation.
        /// </summary>
        private AudioscanRemOperation CurrentOperation =>
            new IRemOperation[] { LaunchOperation, CalibrationOperation, AidedOperation }
            .FirstOrDefault(op => op.State == RemOperationState.Executing || op.State == RemOperationState.Stopping)
            as AudioscanRemOperation;

        /// <summary>
        /// Stores the equipment only; nothing connects until Launch is called.
        /// </summary>
        public AudioscanRemTool(IEquipment equipment, string displayName = null)
        {
            _displayName = displayName;
            Equipment = equipment;
        }

        /// <summary>
        /// Maps the application's fitting formula onto a device formula key and sets a default
        /// stimulus. For a binaural fitting whose two instruments use different formulas, it flags
        /// an initialization problem and clears both formula and stimulus instead.
        /// </summary>
        public override void InitializeParameters(Side side, FittingInstrument leftInstrument, FittingInstrument rightInstrument, int softInputLevel, int mediumInputLevel, int loudInputLevel, string fittingFormula = null, string stimulus = null)
        {
            base.InitializeParameters(side, leftInstrument, rightInstrument, softInputLevel, mediumInputLevel, loudInputLevel, fittingFormula, stimulus);

            // Side here is the value the base call has just stored.
            if (Side == Side.Binaural && leftInstrument.ModelAndTargetParameters.FittingFormula != rightInstrument.ModelAndTargetParameters.FittingFormula)
            {
                HasInitializationProblem = true;
                InitializationProblem = UITranslator.GetString(InspireStringKeys.RealEarMeasurement_AutoRealEarForm_FormulaMismatch);

                Stimulus = null;
                FittingFormula = null;
            }
            else
            {
                // Keeps a stimulus the caller passed in and falls back to ISTS only when none was
                // given.
                if (Stimulus == null)
                    Stimulus = VF_Stimulus_Key_ISTS;

                // Only a left-side fitting reads the left instrument's formula; right and binaural
                // read the right one, which in the binaural case equals the left.
                switch ((side == Side.Left ? leftInstrument.ModelAndTargetParameters.FittingFormula : rightInstrument.ModelAndTargetParameters.FittingFormula))
                {
                    case Zenrovio.Hia.Audiology.FittingFormula.DSL:
                        // Client type comes from the left instrument when present, otherwise from
                        // the right.
                        var clientType = (leftInstrument ?? rightInstrument).ModelAndTargetParameters.ClientType;
                        // An unknown client type is decided by age: 20 years or more counts as
                        // adult, so a 19.9-year-old gets the child DSL key.
                        if (clientType == Client_Type.Unknown)
                            clientType = BirthDateManager.GetClientAgeInYears() >= 20
                                ? Client_Type.Adult
                                : Client_Type.Pediatric;
                        switch (clientType)
                        {
                            case Client_Type.Pediatric:
                                FittingFormula = VF_Formula_Key_DSLChild;
                                break;
                            case Client_Type.Adult:
                                FittingFormula = VF_Formula_Key_DSLAdult;
                                break;
                        }
                        break;
                    case Zenrovio.Hia.Audiology.FittingFormula.NALNonlinear:
                        FittingFormula = VF_Formula_Key_NALNL1;
                        break;
                    case Zenrovio.Hia.Audiology.FittingFormula.NAL_NL2:
                        FittingFormula = VF_Formula_Key_NALNL2;
                        break;
                }
                // Reached when the formula was not one of the three handled cases, or when it was
                // DSL with a client type that is neither pediatric nor adult.
                if (FittingFormula == null)
                    FittingFormula = VF_Formula_Key_NALNL2; // default
            }
        }

        /// <summary>
        /// Each operation gets this tool, so it can run the same synchronous commands and receive
        /// errors through HandleError.
        /// </summary>
        protected override void OnInitializeOperations()
        {
            LaunchOperation = new AudioscanRemLaunchOperation(this);
            CalibrationOperation = new AudioscanRemCalibrationOperation(this);
            AidedOperation = new AudioscanRemAidedOperation(this);
        }

        /// <summary>
        /// Runs under the same lock as Launch and the ping callbacks. After FittingSystem is set to
        /// null, any ping completion that is already queued sees null and schedules no further
        /// ping.
        /// </summary>
        public override void Disconnect()
        {
            lock (_lockFittingSystem)
            {
                AutoRealEarHelper.LogMessage("AudioscanRemTool.Disconnect: Disconnecting");

                // detach fitting system events
                if (FittingSystem != null)
                {
                    FittingSystem.onApplicationException -= OnApplicationException;
                    FittingSystem.onServerException -= OnServerException;
                    FittingSystem.onUnknownException -= OnUnknownException;
                    FittingSystem = null;
                }

                // detach speechmap events
                if (Speechmap != null)
                {
                    Speechmap.onApplicationException -= OnApplicationException;
                    Speechmap.onServerException -= OnServerException;
                    Speechmap.onUnknownException -= OnUnknownException;
                    Speechmap = null;
                }

                // detach ping events
                _ping?.SendAsyncCancel();
                // Cancelling first makes a pending completion report Cancelled, and the handler
                // returns without touching status.
                _ping?.Dispose();
                _ping = null;

                // The base class is called last, after the library references are cleared.
                base.Disconnect();
            }
        }

        /// <summary>
        /// Connects and reads device state in a fixed order: server info, configuration (maximum
        /// sound levels), the Speechmap handle, then app configurations. Each step blocks until its
        /// completion event or an error arrives. Exception handlers are attached before the first
        /// command so that a failure during any step sets ErrorSignal and the step throws. Any
        /// exception propagates out of Launch, and the status is not set to Connected.
        /// </summary>
        public void Launch()
        {
            lock (_lockFittingSystem)
            {
                // The simulator is built from the model label, so it reports the same model as the
                // selected equipment.
                FittingSystem = IsSimulated
                    ? new FittingSimulator(Equipment.model.label) as IFittingSystem
                    : global::Audioscan.FittingSystem.FittingSystem.getFittingSystem(Equipment.ipaddress, Equipment.service.port, VF_Zenrovio_Key);

                // attach fitting system events
                FittingSystem.onApplicationException += OnApplicationException;
                FittingSystem.onServerException += OnServerException;
                FittingSystem.onUnknownException += OnUnknownException;

                // The server info result is not kept; this step only confirms that the device
                // answers before configuration is requested.
                this.ExecuteSynchronousCommand<IEquipment>(
                    "Getting server info.",
                    () => FittingSystem.getServerInfo(),
                    (cmd) => FittingSystem.onServerInfo += cmd.OnComplete,
                    (cmd) => FittingSystem.onServerInfo -= cmd.OnComplete);

                MaxSoundLevels = this.ExecuteSynchronousCommand<IConfigurations>(
                    "Getting configuration.",
                    () => FittingSystem.GetConfiguration(),
                   (cmd) => FittingSystem.onGetConfiguration += cmd.OnComplete,
                   (cmd) => FittingSystem.onGetConfiguration -= cmd.OnComplete).maxtmspl;

                // An empty maxtmspl list turns off max-level handling, which also changes how
                // OnApplicationException classifies OUT_OF_RANGE.
                SupportsMaxSoundLevel = MaxSoundLevels.Any();

                // The Speechmap handle comes from the fitting system just connected, so it cannot
                // be created before the steps above.
                Speechmap = FittingSystem.getSpeechmap();

                // attach speechmap events
                Speechmap.onApplicationException += OnApplicationException;
                Speechmap.onServerException += OnServerException;
                Speechmap.onUnknownException += OnUnknownException;

                // Passing false to getAppConfigurations is kept as the call has it; the result
                // supplies the modes and sides that the rest of the class looks up by key.
                SpeechmapConfigurations = this.ExecuteSynchronousCommand<ISpeechmapConfigs>(
                    "Getting app configurations.",
                    () => Speechmap.getAppConfigurations(false),
                   (cmd) => Speechmap.onSpeechmapConfigs += cmd.OnComplete,
                   (cmd) => Speechmap.onSpeechmapConfigs -= cmd.OnComplete);

                UpdateConnectionStatus(RemToolConnectionStatus.Connected);

                // Only one ping loop is created per tool; a second Launch without a Disconnect
                // reuses the running loop.
                if (_ping == null)
                {
                    _ping = new Ping();
                    _ping.PingCompleted += (sender, eventArgs) =>
                    {
                        // Cancelled completions come from Disconnect, which has already dropped
                        // the connection, so status is left alone.
                        if (eventArgs.Cancelled)
                            return;

                        // Taking the lock and checking FittingSystem stops a late reply from
                        // overwriting status after Disconnect.
                        lock (_lockFittingSystem)
                        {
                            if (FittingSystem != null)
                            {
                                // Any ping error or non-success reply sets status to Unknown
                                // rather than Disconnected; the next success sets it back to
                                // Connected.
                                if (eventArgs.Error != null)
                                {
                                    AutoRealEarHelper.LogMessage("AudioscanRemTool: Ping error; setting status Unknown - " + eventArgs.Error);
                                    UpdateConnectionStatus(RemToolConnectionStatus.Unknown);
                                }
                                else
                                {
                                    if (eventArgs.Reply.Status == IPStatus.Success)
                                    {
                                        AutoRealEarHelper.LogMessage("AudioscanRemTool: Ping succeeded; setting status Connected");
                                        UpdateConnectionStatus(RemToolConnectionStatus.Connected);
                                    }
                                    else
                                    {
                                        AutoRealEarHelper.LogMessage("AudioscanRemTool: Ping failed (" + eventArgs.Reply.Status + "); setting status Unknown");
                                        UpdateConnectionStatus(RemToolConnectionStatus.Unknown);
                                    }
                                }

                                // This waits about five seconds between pings without holding the
                                // lock, and the next ping is scheduled from within the completion
                                // handler.
                                System.Threading.Tasks.Task.Delay(5000).ContinueWith(t =>
                                {
                                    lock (_lockFittingSystem)
                                    {
                                        // The sender check stops the loop of a Ping that
                                        // Disconnect has replaced, so two loops never run at once.
                                        if (FittingSystem != null && ReferenceEquals(_ping, sender))
                                        {
                                            AutoRealEarHelper.LogMessage("AudioscanRemTool: Pinging verifit at " + Equipment.ipaddress);
                                            _ping.SendAsync(Equipment.ipaddress, null);
                                        }
                                    }
                                });
                            }
                        }
                    };

                    AutoRealEarHelper.LogMessage("AudioscanRemTool.Launch: Pinging verifit at " + Equipment.ipaddress);
                    // The first ping starts the loop; every later one is sent from the completion
                    // handler after the delay.
                    _ping.SendAsync(Equipment.ipaddress, null);
                }
            }
        }
        /// <summary>
        /// Created in Launch and disposed in Disconnect; it is also the sender that the delayed
        /// ping compares against.
        /// </summary>
        private Ping _ping;

        /// <summary>
        /// Builds a prescription from the on-ear mode, age, audiograms and instruments, sends it to
        /// the device, then fetches soft, average and loud targets for the chosen stimulus. It
        /// needs Launch and InitializeParameters first. First throws when the formula, the
        /// non-tonal language type or the stimulus key is missing from the device configuration.
        /// The binaural entry is "yes" only when both instruments exist and the formula is not DSL
        /// child, otherwise "no".
        /// </summary>
        public void SetClient()
        {
            var mode = ModeOnEar;
            // FittingFormula must be one of the device's target keys for this mode; a null formula
            // after a mismatch makes Equals throw.
            var formulation = mode.targets.First(t => t.key.Equals(FittingFormula, StringComparison.OrdinalIgnoreCase));
            AutoRealEarHelper.LogMessage("AudioscanRemTool.SetClient: Formula = " + formulation.key);

            // age
            Assessment.Age age;
            // With the default birthdate the real age is unknown, so a fixed adult age of 40 years
            // is sent.
            if (BirthDateManager.IsUsingDefaultBirthdate)
            {
                age = Assessment.Age.Years(40);
            }
            else
            {
                double ageMonths = BirthDateManager.GetClientAgeInYears();
                // Six years or older is sent in whole years, truncated, so 7.9 becomes 7. Younger
                // ages go in months: 3.5 becomes 42 months.
                if (ageMonths >= 6)
                {
                    age = Assessment.Age.Years((int)ageMonths);
                }
                else
                {
                    age = Assessment.Age.Months((int)(ageMonths * 12));
                }
            }
            AutoRealEarHelper.LogMessage("AudioscanRemTool.SetClient: Age = " + JsonConvert.SerializeObject(age, Formatting.None));

            // language type
            var languageType = formulation.languagetypes.First(lt => lt.key.Equals(VF_LanguageType_Key_NonTonal, StringComparison.OrdinalIgnoreCase));
            AutoRealEarHelper.LogMessage("AudioscanRemTool.SetClient: Language Type = " + languageType.key);

            // transducer
            var transducer = formulation.transducers.FirstOrDefault(td => td.key.Equals(VF_Transducer_Key_Headphone, StringComparison.OrdinalIgnoreCase));
            AutoRealEarHelper.LogMessage("AudioscanRemTool.SetClient: Transducer = " + (transducer != null ? transducer.key : "null"));

            // binaural
            var binaural = ((LeftInstrument != null && RightInstrument != null) && (formulation.key != VF_Formula_Key_DSLChild) ? formulation.binaural.FirstOrDefault(b => b.key.Equals(VF_Binaural_Key_Yes, StringComparison.OrdinalIgnoreCase)) : formulation.binaural.FirstOrDefault(b => b.key.Equals(VF_Binaural_Key_No, StringComparison.OrdinalIgnoreCase)));
            // Either branch yields null when the formula lists no matching binaural key.
            AutoRealEarHelper.LogMessage("AudioscanRemTool.SetClient: Binaural = " + (binaural != null ? binaural.key : "null"));

            // audiometry, instruments, ventings
            IInstrument instrumentLeft;
            // These out values stay null for a side without an instrument, so the Fitting below
            // describes only the fitted sides.
            IInstrument instrumentRight;
            IVenting ventingLeft;
            IVenting ventingRight;
            // GetAudiometry works out the side by comparing with LeftInstrument, so these two
            // calls must pass LeftInstrument and RightInstrument themselves.
            var audiometryLeft = GetAudiometry(LeftInstrument, out instrumentLeft, out ventingLeft);
            var audiometryRight = GetAudiometry(RightInstrument, out instrumentRight, out ventingRight);

            var fitting = new global::Audioscan.Speechmap.Fitting(transducer, instrumentLeft, ventingLeft, instrumentRight, ventingRight, binaural);
            var assessment = Prescription.Assessment(age, audiometryLeft, audiometryRight);
            // The full side list from the configuration is passed, not just the fitted sides.
            var prescription = new Prescription(formulation, languageType, fitting, assessment, SpeechmapConfigurations.sides);

            // Targets are calculated from this client data, so the command must complete before
            // CalculateTargets runs.
            this.ExecuteSynchronousCommand<bool>(
                "Setting client.",
                () => Speechmap.setClientData(mode, prescription),
               (cmd) => Speechmap.onSetClientData += cmd.OnComplete,
               (cmd) => Speechmap.onSetClientData -= cmd.OnComplete);

            var stimulus = mode.stimuli.First(s => s.key.Equals(Stimulus, StringComparison.OrdinalIgnoreCase));
            AutoRealEarHelper.LogMessage("AudioscanRemTool.SetClient: Stimulus = " + stimulus.key);

            // Fills _targets for all three input levels in this order; the first failing level
            // throws and leaves the later ones unset.
            CalculateTargets(stimulus, InputLevel.Soft);
            CalculateTargets(stimulus, InputLevel.Average);
            CalculateTargets(stimulus, InputLevel.Loud);
        }

        /// <summary>
        /// Chooses the device instrument and venting for one ear and builds its assessment from the
        /// air-conduction, bone-conduction and uncomfortable-level curves. A null instrument gives
        /// null for all three results.
        /// </summary>
        private global::Audioscan.Speechmap.Audiometry GetAudiometry(FittingInstrument fittingInstrument, out IInstrument instrument, out IVenting venting)
        {
            // Anything that is not LeftInstrument is treated as the right side, including the null
            // case when LeftInstrument is set.
            var side = fittingInstrument == LeftInstrument ? Side.Left : Side.Right;

            instrument = null;
            if (fittingInstrument == null)
            {
                venting = null;
                AutoRealEarHelper.LogMessage("AudioscanRemTool.GetAudiometry: " + side + " Instrument = null");
                AutoRealEarHelper.LogMessage("AudioscanRemTool.GetAudiometry: " + side + " Venting = null");
                return null;
            }

            // Shell codes outside the five handled ones leave instrument null, so venting stays
            // null too, and the audiometry is still built.
            switch (fittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.ShellCode)
            {
                case ShellCode.RITE:
                    instrument = ModeOnEar.instruments.FirstOrDefault(i => i.key.Equals(VF_Instrument_Key_RITE, StringComparison.OrdinalIgnoreCase));
                    break;
                case ShellCode.BTE:
                    instrument = ModeOnEar.instruments.FirstOrDefault(i => i.key.Equals(VF_Instrument_Key_BTE, StringComparison.OrdinalIgnoreCase));
                    break;
                case ShellCode.ITE:
                    instrument = ModeOnEar.instruments.FirstOrDefault(i => i.key.Equals(VF_Instrument_Key_ITE, StringComparison.OrdinalIgnoreCase));
                    break;
                case ShellCode.ITC:
                    instrument = ModeOnEar.instruments.FirstOrDefault(i => i.key.Equals(VF_Instrument_Key_ITC, StringComparison.OrdinalIgnoreCase));
                    break;
                case ShellCode.CIC:
                    instrument = ModeOnEar.instruments.FirstOrDefault(i => i.key.Equals(VF_Instrument_Key_CIC, StringComparison.OrdinalIgnoreCase));
                    break;
            }
            AutoRealEarHelper.LogMessage("AudioscanRemTool.GetAudiometry: " + side + " Instrument = " + (instrument != null ? instrument.key : "null"));

            venting = null;
            if (instrument != null)
            {
                // Open venting is tried only for an open acoustic option; if the instrument has no
                // open venting, or the option is closed, occluding is used.
                if (fittingInstrument.AcousticOptionSideManager.InstrumentAcousticOption.IsOpen)
                    venting = instrument.ventings.FirstOrDefault(v => v.key.Equals(VF_Venting_Key_Open, StringComparison.OrdinalIgnoreCase));
                if (venting == null)
                    venting = instrument.ventings.FirstOrDefault(v => v.key.Equals(VF_Venting_Key_Occluding, StringComparison.OrdinalIgnoreCase));
            }
            AutoRealEarHelper.LogMessage("AudioscanRemTool.GetAudiometry: " + side + " Venting = " + (venting != null ? venting.key : "null"));

            var audiometryValsHL = new List<IPoint>();
            var audiometryValsBCT = new List<IPoint>();
            var audiometryValsUCL = new List<IPoint>();

            var curveHL = fittingInstrument.Audiogram.GetATLCurve(side);
            var curveBCT = fittingInstrument.Audiogram.GetBoneThresholdCurve(side);
            var curveUCL = fittingInstrument.Audiogram.GetUCLCurve(side);
            // Walks the library's fixed frequency list, taking a curve value only when the curve
            // has an entry at the frequency rounded down to a whole Hz and the point is not
            // Unmasked. A curve frequency absent from the library list is ignored.
            foreach (var frequency in global::Audioscan.Audiometry.Audiogram.FREQUENCIES)
            {
                if (curveHL != null && curveHL.ContainsKey((int)frequency.hz) && curveHL[(int)frequency.hz].AudiogramPointType != AudiogramPointType.Unmasked)
                    audiometryValsHL.Add(new Point(frequency, (float)curveHL[(int)frequency.hz].Value));
                if (curveBCT != null && curveBCT.ContainsKey((int)frequency.hz) && curveBCT[(int)frequency.hz].AudiogramPointType != AudiogramPointType.Unmasked)
                    audiometryValsBCT.Add(new Point(frequency, (float)curveBCT[(int)frequency.hz].Value));
                if (curveUCL != null && curveUCL.ContainsKey((int)frequency.hz) && curveUCL[(int)frequency.hz].AudiogramPointType != AudiogramPointType.Unmasked)
                    audiometryValsUCL.Add(new Point(frequency, (float)curveUCL[(int)frequency.hz].Value));
            }
            // The threshold audiogram is always built, even from an empty list; bone conduction
            // and UCL become null when their source curve is null or empty.
            var audiogramHL = new global::Audioscan.Audiometry.Audiogram(audiometryValsHL);
            AutoRealEarHelper.LogMessage("AudioscanRemTool.GetAudiometry: " + side + " HL Threshold = " + JsonConvert.SerializeObject(audiometryValsHL, Formatting.None));
            // A non-empty curve whose points were all filtered out still gives an empty audiogram
            // rather than null.
            var audiogramBCT = curveBCT != null && curveBCT.Any() ? new global::Audioscan.Audiometry.Audiogram(audiometryValsBCT) : null;
            AutoRealEarHelper.LogMessage("AudioscanRemTool.GetAudiometry: " + side + " BCT = " + JsonConvert.SerializeObject(curveBCT, Formatting.None));
            var audiogramUCL = curveUCL != null && curveUCL.Any() ? new global::Audioscan.Audiometry.Audiogram(audiometryValsUCL) : null;
            AutoRealEarHelper.LogMessage("AudioscanRemTool.GetAudiometry: " + side + " UCL = " + JsonConvert.SerializeObject(curveUCL, Formatting.None));

            // The three audiograms are joined into the per-ear audiometry that SetClient passes to
            // Prescription.Assessment.
            return Assessment.Audiometry(audiogramHL, audiogramBCT, audiogramUCL);
        }

        /// <summary>
        /// Asks the device for one input level's targets for each fitted ear and stores them in
        /// _targets by level and side.
        /// </summary>
        private void CalculateTargets(IStimulus stimulus, InputLevel inputLevel)
        {
            // The device level is the first whose key contains the configured dB value as text;
            // e.g. an average level of 65 picks the first key containing "65". First throws if
            // none does.
            var level = stimulus.levels.First(l => l.key.Contains(InputLevels[inputLevel].ToString(CultureInfo.InvariantCulture)));

            // Creates the per-side map once per level; a later call for the same level overwrites
            // single sides without clearing the others.
            if (!_targets.ContainsKey(inputLevel))
                _targets[inputLevel] = new Dictionary<Side, SortedList<int, double>>();
            // Targets are requested whenever an instrument exists, but an empty result only fails
            // when Side includes that ear.
            if (LeftInstrument != null)
            {
                var result = this.ExecuteSynchronousCommand<IMeasurementResults>(
                    "Calculating left " + level.key + " targets.",
                    () => Speechmap.calculateTargets(stimulus, level, ConvertSide(Side.Left)),
                    (cmd) => Speechmap.onCalculateTargets += cmd.OnComplete,
                    (cmd) => Speechmap.onCalculateTargets -= cmd.OnComplete);

                // Reports the error so the running operation or tool sees it, then throws so
                // SetClient stops before further levels.
                if (Side.IsSideIncluded(Side.Left) && (result.left_targets == null || !result.left_targets.points.Any()))
                {
                    var errorMessage = UITranslator.GetString(InspireStringKeys.RealEarMeasurement_AutoRealEarForm_CalibrationCalculateError);
                    HandleError(new RemToolError(RemToolErrorType.General, errorMessage));
                    throw new Exception(errorMessage);
                }

                // A null result for an ear not being fitted is skipped, so no entry is stored for
                // that side.
                if (result.left_targets != null)
                    _targets[inputLevel][Side.Left] = ConvertPoints(result.left_targets);
            }

            // Same steps as the left ear, using the right side key and right_targets.
            if (RightInstrument != null)
            {
                var result = this.ExecuteSynchronousCommand<IMeasurementResults>(
                    "Calculating right " + level.key + " targets.",
                    () => Speechmap.calculateTargets(stimulus, level, ConvertSide(Side.Right)),
                    (cmd) => Speechmap.onCalculateTargets += cmd.OnComplete,
                    (cmd) => Speechmap.onCalculateTargets -= cmd.OnComplete);

                if (Side.IsSideIncluded(Side.Right) && (result.right_targets == null || !result.right_targets.points.Any()))
                {
                    var errorMessage = UITranslator.GetString(InspireStringKeys.RealEarMeasurement_AutoRealEarForm_CalibrationCalculateError);
                    HandleError(new RemToolError(RemToolErrorType.General, errorMessage));
                    throw new Exception(errorMessage);
                }

                if (result.right_targets != null)
                    _targets[inputLevel][Side.Right] = ConvertPoints(result.right_targets);
            }
        }

        /// <summary>
        /// Turns a device curve into a map from whole-Hz frequency to dB, sorted by frequency.
        /// </summary>
        public SortedList<int, double> ConvertPoints(ICurve curve)
        {
            var sortedList = new SortedList<int, double>();
            // Frequencies are rounded half away from zero, so 2500.5 Hz becomes 2501; two points
            // rounding to the same Hz make SortedList.Add throw.
            foreach (var point in curve.points)
                sortedList.Add((int)Math.Round(point.frequency.hz, 0, MidpointRounding.AwayFromZero), point.dB);
            return sortedList;
        }

        /// <summary>
        /// Asks the device whether each ear is calibrated for the on-ear mode, one after the other,
        /// and records the result in SidesCalibrated.
        /// </summary>
        public void CheckCalibration()
        {
            var calibratedLeft = this.ExecuteSynchronousCommand<bool>(
                "Checking left calibration.",
                () => Speechmap.isCalibrated(ModeOnEar, ConvertSide(Side.Left)),
                (cmd) => Speechmap.onCalibrated += cmd.OnComplete,
                (cmd) => Speechmap.onCalibrated -= cmd.OnComplete);
            var calibratedRight = this.ExecuteSynchronousCommand<bool>(
                "Checking right calibration.",
                () => Speechmap.isCalibrated(ModeOnEar, ConvertSide(Side.Right)),
                (cmd) => Speechmap.onCalibrated += cmd.OnComplete,
                (cmd) => Speechmap.onCalibrated -= cmd.OnComplete);
            // Both true gives Binaural, one true gives that side, and neither gives Undefined.
            if (calibratedLeft && calibratedRight)
            {
                SidesCalibrated = Side.Binaural;
            }
            else if (calibratedLeft)
            {
                SidesCalibrated = Side.Left;
            }
            else if (calibratedRight)
            {
                SidesCalibrated = Side.Right;
            }
            else
            {
                SidesCalibrated = Side.Undefined;
            }
        }

        /// <summary>
        /// Looks up the device side object for Left, Right or Binaural by key; it needs
        /// SpeechmapConfigurations from Launch.
        /// </summary>
        public ISide ConvertSide(Side side)
        {
            if (side == Side.Left)
                return SpeechmapConfigurations.sides.First(s => s.key.Equals(VF_Side_Key_Left, StringComparison.OrdinalIgnoreCase));
            if (side == Side.Right)
                return SpeechmapConfigurations.sides.First(s => s.key.Equals(VF_Side_Key_Right, StringComparison.OrdinalIgnoreCase));
            if (side == Side.Binaural)
                return SpeechmapConfigurations.sides.First(s => s.key.Equals(VF_Side_Key_Both, StringComparison.OrdinalIgnoreCase));
            // Any other value, such as Undefined, has no device side and throws.
            throw new Exception("AudioscanRemTool unable to convert side " + side);
        }

        /// <summary>
        /// Every unknown-exception event counts as critical.
        /// </summary>
        private void OnUnknownException(object sender, UnknownException e)
        {
            AutoRealEarHelper.LogMessage("AudioscanRemTool.OnUnknownException: Error = " + e.Error + ", Command = " + e.Command + ", Method = " + e.Method + " -- " + e);
            HandleError(new RemToolError(RemToolErrorType.Critical, e));
        }

        private void OnServerException(object sender, ServerException e)
        {
            AutoRealEarHelper.LogMessage("AudioscanRemTool.OnServerException: Error = " + e.Error + ", Command = " + e.Command + ", Method = " + e.Method + " -- " + e);
            HandleError(new RemToolError(RemToolErrorType.Critical, e));
        }

        /// <summary>
        /// Sorts device application errors into critical errors, max-level errors or general
        /// errors, then passes them to HandleError.
        /// </summary>
        private void OnApplicationException(object sender, ApplicationException e)
        {
            AutoRealEarHelper.LogMessage("AudioscanRemTool.OnApplicationException: Error = " + e.Error + ", Command = " + e.Command + ", Method = " + e.Method + " -- " + e);
            RemToolError error;
            // Microphone, maximum-output, learning, missing-client and already-initialised errors
            // are all critical.
            if (e.Error == ErrorEnum.MEASUREMENT_MAX_OUTPUT_EXCEEDED ||
               e.Error == ErrorEnum.MIC ||
               e.Error == ErrorEnum.MIC_NOT_FOUND ||
               e.Error == ErrorEnum.MIC_BLOCKED ||
               e.Error == ErrorEnum.LEARNING_ERROR ||
               e.Error == ErrorEnum.NO_CLIENT_DATA ||
               e.Error == ErrorEnum.ALREADY_INITIALISED)
            {
                error = new RemToolError(RemToolErrorType.Critical, e);
            }
            else if (e.Error == ErrorEnum.OUT_OF_RANGE && SupportsMaxSoundLevel)
            {
                // OUT_OF_RANGE counts as a max-level error only when the device reported max sound
                // levels; otherwise it falls through to a general error.
                error = new RemToolError(RemToolErrorType.MaxLevelExceeded, e, AidedOperation.MaxSoundLevel);
            }
            else
            {
                // General errors carry the exception's own message as their text.
                error = new RemToolError(RemToolErrorType.General, e.Message, e);
            }

            HandleError(error);            
        }

        /// <summary>
        /// Sends the error to whichever operation is executing or stopping, or raises it on the
        /// tool when none is, and always sets ErrorSignal.
        /// </summary>
        private void HandleError(RemToolError error)
        {
            lock (LockOperationStateChanges)
            {
                var operation = CurrentOperation;
                if (operation != null)
                    operation.OnError(error);
                else
                    RaiseError(error);

                // Setting the signal wakes any command waiting in Execute, which then throws, so
                // one error event aborts the command in progress.
                ErrorSignal.Set();
            }
        }

        /// <summary>
        /// Runs one library request and blocks until it completes. ErrorSignal is reset first so
        /// that an error left over from an earlier command does not end this one at once.
        /// stopSignal, when given, lets the caller cancel the wait.
        /// </summary>
        public TResult ExecuteSynchronousCommand<TResult>(string logMessage, Func<bool> commandAction, Action<SynchronousCommand<TResult>> attachCompleteAction, Action<SynchronousCommand<TResult>> detachCompleteAction, ManualResetEvent stopSignal = null)
        {
            // An error event that fires between this reset and the wait is kept, since the signal
            // stays set until the next reset.
            ErrorSignal.Reset();
            var command = new SynchronousCommand<TResult>(logMessage, commandAction, attachCompleteAction, detachCompleteAction, ErrorSignal, stopSignal);
            return command.Execute();
        }

        /// <summary>
        /// Turns a request method plus a completion event into a blocking call: the attach and
        /// detach delegates hook OnComplete onto the event, and the result is whatever the event
        /// delivered.
        /// </summary>
        public class SynchronousCommand<TResult>
        {
            /// <summary>
            /// The tool's shared error signal, passed in rather than owned, so HandleError can wake
            /// this command.
            /// </summary>
            private ManualResetEvent ErrorSignal { get; set; }
            private ManualResetEvent StoppedSignal { get; set; }
            private TResult Result { get; set; }
            /// <summary>
            /// Owned by this command and set only by OnComplete.
            /// </summary>
            private ManualResetEvent CompleteSignal { get; } = new ManualResetEvent(false);

            private string LogMessage { get; }
            private Func<bool> CommandAction { get; }
            private Action<SynchronousCommand<TResult>> AttachCompleteAction { get; }
            private Action<SynchronousCommand<TResult>> DetachCompleteAction { get; }

            public SynchronousCommand(string logMessage, Func<bool> commandAction, Action<SynchronousCommand<TResult>> attachCompleteAction, Action<SynchronousCommand<TResult>> detachCompleteAction, ManualResetEvent errorSignal, ManualResetEvent stoppedSignal = null)
            {
                LogMessage = logMessage;
                CommandAction = commandAction;
                AttachCompleteAction = attachCompleteAction;
                DetachCompleteAction = detachCompleteAction;
                ErrorSignal = errorSignal;
                StoppedSignal = stoppedSignal;
            }

            /// <summary>
            /// Subscribes, sends the request, waits for completion, error or stop, unsubscribes,
            /// then throws if stopped or errored. A stop takes precedence over an error when both
            /// are set. Otherwise it returns the result the completion event delivered.
            /// </summary>
            public TResult Execute()
            {
                AutoRealEarHelper.LogMessage("SynchronousCommand.Execute: " + LogMessage);

                // With no completion event, the result stays at the default value of TResult.
                Result = default(TResult);

                // The handler is attached before the request is sent, so a completion that fires
                // during the request call is not lost.
                AttachCompleteAction(this);

                AutoRealEarHelper.LogMessage("SynchronousCommand.Execute: Executing command.");
                // The request method returns false when it could not send; this throws before any
                // wait.
                if (!CommandAction())
                    throw new Exception("Aborting operation: command failed to execute (returned false)");

                AutoRealEarHelper.LogMessage("SynchronousCommand.Execute: Waiting for command.");
                // There is no timeout, so the wait lasts until one of the signals is set.
                if (StoppedSignal != null)
                    WaitHandle.WaitAny(new[] { ErrorSignal, StoppedSignal, CompleteSignal });
                else
                    WaitHandle.WaitAny(new[] { ErrorSignal, CompleteSignal });

                // The finally block checks stop and error even if detaching throws.
                try
                {
                    DetachCompleteAction(this);
                }
                finally
                {
                    // WaitOne(0) only tests the signal without blocking, so a set signal is seen
                    // here even when another handle ended the wait.
                    if (StoppedSignal != null && StoppedSignal.WaitOne(0))
                    {
                        AutoRealEarHelper.LogMessage("SynchronousCommand.Execute: Operation stopped during command execution.");
                        throw new Exception("Aborting operation: operation stopped by user");
                    }

                    if (ErrorSignal.WaitOne(0))
                    {
                        AutoRealEarHelper.LogMessage("SynchronousCommand.Execute: Error during command execution.");
                        throw new Exception("Aborting operation: error during command execution");
                    }
                }

                // The IP converters let results that hold IP addresses or endpoints be written to
                // the log as JSON.
                var jsonSettings = new JsonSerializerSettings();
                jsonSettings.Converters.Add(new IPAddressConverter());
                jsonSettings.Converters.Add(new IPEndPointConverter());
                jsonSettings.Formatting = Formatting.None;
                AutoRealEarHelper.LogMessage("SynchronousCommand.Execute: Command complete; result = " + JsonConvert.SerializeObject(Result, jsonSettings));
                return Result;
            }

            /// <summary>
            /// Matches the library's completion event signature so it can be attached directly as a
            /// handler.
            /// </summary>
            public void OnComplete(object sender, TResult arg)
            {
                Result = arg;
                // The result is stored before the signal is set, so Execute reads the new value
                // once it wakes.
                CompleteSignal.Set();
            }
        }
    }
}
