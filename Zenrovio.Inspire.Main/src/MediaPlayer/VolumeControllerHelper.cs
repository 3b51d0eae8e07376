/*
 * Sets and reads system-wide and per-application volume as percentages through one of two platform
 * backends. VolumeController picks the backend once, in its constructor, from the OS major
 * version: up to 5 uses VolumeControllerXP, which drives the winmm mixer directly, and 6 or higher
 * uses VolumeControllerVista, which passes each call to a native helper library. Each backend is a
 * lazily created singleton that caches its sound-card check after the first query. The XP backend
 * opens mixer device 0, looks up a volume control, reads or writes it and closes the handle within
 * each call, converting between 0–100 and the control's own raw range. The wrapper logs a missing
 * backend or a failed set through Logger.
 */
using System;

namespace Zenrovio.Inspire.Main.MediaPlayer
{
    /// <summary>
    ///  Volume controller for Windows Vista and later, backed by a native helper library.
    /// </summary>
    public sealed class VolumeControllerVista : Zenrovio.Inspire.Main.MediaPlayer.IVolumeController
    {
        /// <summary>
        /// Becomes true once the native check has run; after that IsSoundCardValid returns
        /// _cachedSoundCardValidity without calling the library again, so a device change later in
        /// the process is not seen.
        /// </summary>
        bool _soundCardValidityCached = false;
        bool _cachedSoundCardValidity = false;

        private static Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerVista _instance;
        /// <summary>
        /// Private so the object is obtained through Instance, which is what performs the native
        /// Initialize call.
        /// </summary>
        private VolumeControllerVista() { }
        /// <summary>
        /// Creates the object on first access and calls the native Initialize once at that moment;
        /// later accesses return the same object without initializing again, even after
        /// ReleaseVolumeControl has called Shutdown.
        /// </summary>
        public static VolumeControllerVista Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerVista();
                    _instance.Initialize();
                    return _instance;
                }
                return _instance;
            }
        }

        #region IVolumeController Members

        public bool IsSoundCardValid
        {
            get
            {
                // The two fields form the cache: the first records whether the native query has
                // run and the second holds its answer.
                if (false == _soundCardValidityCached)
                {
                    _cachedSoundCardValidity = Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerVista.Vista.IsSoundCardValid();
                    _soundCardValidityCached = true;
                }
                return _cachedSoundCardValidity;
            }
        }

        /// <summary>
        /// Public, but Instance already calls it when it creates the object; a second call goes
        /// straight to the native Initialize.
        /// </summary>
        public void Initialize()
        {
            Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerVista.Vista.Initialize();
        }

        public int GetMasterVolume()
        {
            return Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerVista.Vista.GetMasterVolume();
        }

        public int GetAppVolume()
        {
            return Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerVista.Vista.GetAppVolume();
        }

        /// <summary>
        /// No clamping to 0–100 happens on this side; the integer goes to the native
        /// SetMasterVolume unchanged and its result is returned as is.
        /// </summary>
        public bool SetMasterVolume(int volume)
        {
            return Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerVista.Vista.SetMasterVolume(volume);
        }

        public bool SetAppVolume(int volume)
        {
            return Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerVista.Vista.SetAppVolume(volume);
        }

        /// <summary>
        /// Calls the native Shutdown; the singleton and its cached sound-card answer stay in place.
        /// </summary>
        public void ReleaseVolumeControl()
        {
            Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerVista.Vista.Shutdown();
        }
        #endregion

        /// <summary>
        /// Holds the entry points of the native helper library. Each is resolved when first called,
        /// so a missing library shows up as a DllNotFoundException at the first call, which for
        /// this backend is the Initialize made by Instance.
        /// </summary>
        class Vista
        {
            [System.Runtime.InteropServices.DllImport("VistaVolumeController.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
            public static extern void Initialize();

            [System.Runtime.InteropServices.DllImport("VistaVolumeController.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
            public static extern void Shutdown();

            /// <summary>
            /// The bool return uses the default 4-byte Win32 BOOL marshalling, where any nonzero
            /// value reads as true.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("VistaVolumeController.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
            public static extern bool IsSoundCardValid();

            [System.Runtime.InteropServices.DllImport("VistaVolumeController.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
            public static extern int GetAppVolume();

            [System.Runtime.InteropServices.DllImport("VistaVolumeController.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
            public static extern int GetMasterVolume();

            [System.Runtime.InteropServices.DllImport("VistaVolumeController.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
            public static extern bool SetAppVolume(int volume);

            [System.Runtime.InteropServices.DllImport("VistaVolumeController.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
            public static extern bool SetMasterVolume(int volume);
        }
    };

    /// <summary>
    ///  Volume controller for Windows XP and earlier, backed by the winmm mixer API.
    /// </summary>
    public sealed class VolumeControllerXP : Zenrovio.Inspire.Main.MediaPlayer.IVolumeController
    {
        /// <summary>
        /// Same caching pair as the other backend: a flag that the mixer check has run and the
        /// answer it gave.
        /// </summary>
        bool _soundCardValidityCached = false;
        bool _cachedSoundCardValidity = false;

        private static Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP _instance;
        /// <summary>
        /// Status the winmm mixer calls return on success; each mixer result below is compared with
        /// it.
        /// </summary>
        private const int MMSYSERR_NOERROR = 0;
        /// <summary>
        /// Character counts that size the inline ByValTStr name fields of the marshalled structs,
        /// so each managed layout has the same byte size as its native counterpart.
        /// </summary>
        private const int MAXPNAMELEN = 32;
        private const int MIXER_LONG_NAME_CHARS = 64;
        private const int MIXER_SHORT_NAME_CHARS = 16;
        /// <summary>
        /// Tells mixerGetLineInfoA to find the line whose dwComponentType matches the value set in
        /// MIXERLINE.
        /// </summary>
        private const int MIXER_GETLINEINFOF_COMPONENTTYPE = 0x3;
        private const int MIXER_GETCONTROLDETAILSF_VALUE = 0x0;
        /// <summary>
        /// Tells mixerGetLineControlsA to return one control whose type equals
        /// MIXERLINECONTROLS.dwControl.
        /// </summary>
        private const int MIXER_GETLINECONTROLSF_ONEBYTYPE = 0x2;
        private const int MIXER_SETCONTROLDETAILSF_VALUE = 0x0;
        private const int MIXERLINE_COMPONENTTYPE_DST_FIRST = 0x0;
        private const int MIXERLINE_COMPONENTTYPE_SRC_FIRST = 0x1000;
        /// <summary>
        /// Speaker destination is 0 + 4 = 4 and wave-out source is 0x1000 + 8 = 0x1008; master
        /// volume works on the speaker line and application volume on the wave-out line.
        /// </summary>
        private const int MIXERLINE_COMPONENTTYPE_DST_SPEAKERS = (MIXERLINE_COMPONENTTYPE_DST_FIRST + 4);
        private const int MIXERLINE_COMPONENTTYPE_SRC_MICROPHONE = (MIXERLINE_COMPONENTTYPE_SRC_FIRST + 3);
        private const int MIXERLINE_COMPONENTTYPE_SRC_LINE = (MIXERLINE_COMPONENTTYPE_SRC_FIRST + 2);
        private const int MIXERLINE_COMPONENTTYPE_SRC_WAVEOUT = (MIXERLINE_COMPONENTTYPE_SRC_FIRST + 8);
        private const int MIXERCONTROL_CT_CLASS_FADER = 0x50000000;
        private const int MIXERCONTROL_CT_UNITS_UNSIGNED = 0x30000;
        /// <summary>
        /// Class and unit bits combine as 0x50000000 | 0x30000 = 0x50030000, and the volume type
        /// adds 1, giving 0x50030001.
        /// </summary>
        private const int MIXERCONTROL_CONTROLTYPE_FADER = (MIXERCONTROL_CT_CLASS_FADER | MIXERCONTROL_CT_UNITS_UNSIGNED);
        private const int MIXERCONTROL_CONTROLTYPE_VOLUME = (MIXERCONTROL_CONTROLTYPE_FADER + 1);

        /* ----------------------------------------------------------
             Native mixer functions exposed through DllImport
          ---------------------------------------------------------- */
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        private static extern int mixerClose(int hmx);
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        private static extern int mixerGetControlDetailsA(int hmxobj, ref MIXERCONTROLDETAILS pmxcd, int fdwDetails);
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        private static extern int mixerGetDevCapsA(int uMxId, MIXERCAPS pmxcaps, int cbmxcaps);
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        private static extern int mixerGetID(int hmxobj, int pumxID, int fdwId);
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        private static extern int mixerGetLineControlsA(int hmxobj, ref MIXERLINECONTROLS pmxlc, int fdwControls);
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        private static extern int mixerGetLineInfoA(int hmxobj, ref MIXERLINE pmxl, int fdwInfo);
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        private static extern int mixerGetNumDevs();
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        private static extern int mixerMessage(int hmx, int uMsg, int dwParam1, int dwParam2);
        /// <summary>
        /// Every public operation below calls this with device id 0, no callback and flags 0, and
        /// closes the handle with mixerClose before it returns.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        private static extern int mixerOpen(out int phmx, int uMxId, int dwCallback, int dwInstance, int fdwOpen);
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        private static extern int mixerSetControlDetails(int hmxobj, ref MIXERCONTROLDETAILS pmxcd, int fdwDetails);

        private VolumeControllerXP() { }
        /// <summary>
        /// Created on first access with no native setup, because each mixer operation opens its own
        /// handle.
        /// </summary>
        public static VolumeControllerXP Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new VolumeControllerXP();
                }
                return _instance;
            }
        }

        /*-------------------------------------------------------------------------
         * Call is wrapper for mixer calls
         *-------------------------------------------------------------------------
         * Purpose:
         *  Retrieves the control of the given type on the given mixer line,
         *  together with its current value.
         *
         * Returns:
         *  bool	- true if the control was found
         */
        private static bool GetVolumeControl(int hmixer, int componentType, int ctrlType, out MIXERCONTROL mxc, out int vCurrentVol)
        {
            // Finds the line by component type, then one control of ctrlType on that line, then
            // the control's current value. bResult reflects only whether the control was found,
            // not whether the value read succeeded.
            bool bResult;			// Keep track of return value
            int mmr;
            MIXERLINECONTROLS mxlctrl = new MIXERLINECONTROLS();
            MIXERLINE mxl = new MIXERLINE();
            MIXERCONTROLDETAILS mxcd = new MIXERCONTROLDETAILS();
            MIXERCONTROLDETAILS_UNSIGNED du = new MIXERCONTROLDETAILS_UNSIGNED();

            // Set initialize return params
            mxc = new MIXERCONTROL();
            // A default MIXERCONTROL (all fields zero, so lMinimum and lMaximum are 0) and -1 are
            // what callers receive when the line lookup fails.
            vCurrentVol = -1;

            // Get information about the mixer component
            mxl.cbStruct = System.Runtime.InteropServices.Marshal.SizeOf(mxl);
            mxl.dwComponentType = componentType; // Source line

            // On success the driver fills mxl, including dwLineID, which addresses the line in the
            // control query below.
            mmr = mixerGetLineInfoA(hmixer, ref mxl, MIXER_GETLINEINFOF_COMPONENTTYPE);
            if (mmr == MMSYSERR_NOERROR)
            {
                // Retrieve all controls associated with the line
                int controlSize = 152; //Marshal.SizeOf(typeof(MIXERCONTROL))
                // The same byte count sizes this unmanaged buffer, is given as cbmxctrl and is set
                // in mxc.cbStruct, so the driver writes exactly one MIXERCONTROL into pamxctrl.
                mxlctrl.pamxctrl = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(controlSize);
                mxlctrl.cbStruct = System.Runtime.InteropServices.Marshal.SizeOf(mxlctrl);
                mxlctrl.dwLineID = mxl.dwLineID;
                mxlctrl.dwControl = ctrlType;
                // One control is asked for, matching the ONEBYTYPE flag, which returns the first
                // control of type dwControl on the line.
                mxlctrl.cControls = 1;
                mxlctrl.cbmxctrl = controlSize;

                // Initialize MIXERCONTROL struct to retrieve object
                mxc.cbStruct = controlSize;

                mmr = mixerGetLineControlsA(hmixer, ref mxlctrl, MIXER_GETLINECONTROLSF_ONEBYTYPE);
                if (mmr == MMSYSERR_NOERROR)
                {
                    // The control is then copied out of the unmanaged buffer into mxc, which gives
                    // dwControlID and the lMinimum/lMaximum range that callers use for scaling.
                    bResult = true;

                    // Retrieve control
                    mxc = (MIXERCONTROL)System.Runtime.InteropServices.Marshal.PtrToStructure(mxlctrl.pamxctrl, typeof(MIXERCONTROL));
                }
                else
                    bResult = false;

                /* Retrieve device's current setting */
                int cdSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(MIXERCONTROLDETAILS));
                int uSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(MIXERCONTROLDETAILS_UNSIGNED));

                mxcd.cbStruct = cdSize;
                // This read runs even when the control lookup failed; mxc then still holds the
                // default control, whose dwControlID is 0.
                mxcd.dwControlID = mxc.dwControlID;
                mxcd.paDetails = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(uSize);
                // One channel and item 0 read a single uniform value for the control rather than
                // one per channel, so paDetails holds exactly one MIXERCONTROLDETAILS_UNSIGNED.
                mxcd.cChannels = 1;
                mxcd.item = 0;
                mxcd.cbDetails = uSize;

                // vCurrentVol is taken from whatever the buffer holds after this call; mmr is not
                // compared with MMSYSERR_NOERROR here.
                mmr = mixerGetControlDetailsA(hmixer, ref mxcd, MIXER_GETCONTROLDETAILSF_VALUE);
                du = (MIXERCONTROLDETAILS_UNSIGNED)System.Runtime.InteropServices.Marshal.PtrToStructure(mxcd.paDetails, typeof(MIXERCONTROLDETAILS_UNSIGNED));
                vCurrentVol = du.dwValue;
                return bResult;
            }
            // Reached only when the line itself was not found, with mxc and vCurrentVol left at
            // their defaults.
            return false;
        }

        /*-------------------------------------------------------------------------
         * Call is wrapper for setting mixer
         *-------------------------------------------------------------------------
         * Purpose:
         *  Writes a new value to the given mixer control.
         *
         * Returns:
         *  bool	- true if the value was set
         */
        private static bool SetVolumeControl(int hmixer, MIXERCONTROL mxc, int volume)
        {
            // Writes one unsigned value to the control named by mxc.dwControlID; no other field of
            // mxc is read, and success means mixerSetControlDetails returned MMSYSERR_NOERROR.
            bool bResult;
            int mmr;
            MIXERCONTROLDETAILS mxcd = new MIXERCONTROLDETAILS();
            MIXERCONTROLDETAILS_UNSIGNED du = new MIXERCONTROLDETAILS_UNSIGNED();

            mxcd.item = 0;
            mxcd.dwControlID = mxc.dwControlID;
            mxcd.cbStruct = System.Runtime.InteropServices.Marshal.SizeOf(mxcd);
            mxcd.cbDetails = System.Runtime.InteropServices.Marshal.SizeOf(du);
            // One channel, as in GetVolumeControl, so a single value is applied to the whole
            // control.
            mxcd.cChannels = 1;
            du.dwValue = volume;
            mxcd.paDetails = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(System.Runtime.InteropServices.Marshal.SizeOf(typeof(MIXERCONTROLDETAILS_UNSIGNED)));
            // Copies du into the newly allocated buffer; false is passed because that buffer holds
            // no earlier structure to free.
            System.Runtime.InteropServices.Marshal.StructureToPtr(du, mxcd.paDetails, false);
            mmr = mixerSetControlDetails(hmixer, ref mxcd, MIXER_SETCONTROLDETAILSF_VALUE);
            if (mmr == MMSYSERR_NOERROR)
                bResult = true;
            else
                bResult = false;
            return bResult;
        }

        /*-------------------------------------------------------------------------
         *   Data and structures
         *-------------------------------------------------------------------------
         * Purpose:
         *  These structures are used by calls to the mixer interface.
         *
         * Fields:
         *  All fields are declared as public, because it would be tedious to wrap
         *  each in its own set/get method.  Access to any of these methods without
         *  full knowledge of their effect on the internal operation of the device
         *  could be disasterous.
         *
         * Methods:
         *  No methods - just fields
         */
        public struct MIXERCAPS
        {
            public int wMid;
            public int wPid;
            public int vDriverVersion;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = MAXPNAMELEN)]
            public string szPname;
            public int fdwSupport;
            public int cDestinations;
        };

        public struct MIXERCONTROL
        {
            /// <summary>
            /// C# structs are laid out sequentially by default, so field order here must follow the
            /// native structure the mixer functions fill.
            /// </summary>
            public int cbStruct;
            public int dwControlID;
            public int dwControlType;
            public int fdwControl;
            public int cMultipleItems;
            /// <summary>
            /// ByValTStr with SizeConst embeds the name as a fixed run of characters inside the
            /// struct; with the default ANSI charset that is one byte per character, matching the
            /// A-suffixed mixer functions.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = MIXER_SHORT_NAME_CHARS)]
            public string szShortName;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = MIXER_LONG_NAME_CHARS)]
            public string szName;
            /// <summary>
            /// Bounds of the control's raw value; the percentage conversions map lMinimum to 0 and
            /// lMaximum to 100.
            /// </summary>
            public int lMinimum;
            public int lMaximum;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
            public int reserved;
        };

        public struct MIXERCONTROLDETAILS
        {
            public int cbStruct;
            public int dwControlID;
            public int cChannels;
            public int item;
            public int cbDetails;
            /// <summary>
            /// Points to unmanaged memory for the value records; both the get and the set path ask
            /// for one channel and item 0, so it holds one MIXERCONTROLDETAILS_UNSIGNED.
            /// </summary>
            public IntPtr paDetails;
        };

        public struct MIXERCONTROLDETAILS_UNSIGNED
        {
            /// <summary>
            /// Raw control value, expected within lMinimum..lMaximum of the owning MIXERCONTROL.
            /// </summary>
            public int dwValue;
        };

        public struct MIXERLINE
        {
            public int cbStruct;
            public int dwDestination;
            public int dwSource;
            /// <summary>
            /// Output of mixerGetLineInfoA; copied into MIXERLINECONTROLS.dwLineID to address the
            /// line's controls.
            /// </summary>
            public int dwLineID;
            public int fdwLine;
            public int dwUser;
            /// <summary>
            /// Input to the lookup: set before mixerGetLineInfoA to choose the line by type, such
            /// as speakers or wave-out.
            /// </summary>
            public int dwComponentType;
            public int cChannels;
            public int cConnections;
            public int cControls;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = MIXER_SHORT_NAME_CHARS)]
            public string szShortName;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = MIXER_LONG_NAME_CHARS)]
            public string szName;
            public int dwType;
            public int dwDeviceID;
            public int wMid;
            public int wPid;
            public int vDriverVersion;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = MAXPNAMELEN)]
            public string szPname;
        };

        public struct MIXERLINECONTROLS
        {
            public int cbStruct;
            public int dwLineID;
            /// <summary>
            /// With the ONEBYTYPE flag this holds the control type to search for rather than a
            /// control id.
            /// </summary>
            public int dwControl;
            public int cControls;
            public int cbmxctrl;
            /// <summary>
            /// Unmanaged buffer that receives cControls records of cbmxctrl bytes each.
            /// </summary>
            public IntPtr pamxctrl;
        };

        #region IVolumeController Members

        public bool IsSoundCardValid
        {
            get
            {
                // On first access opens mixer device 0 and reports whether its speaker destination
                // line has a volume control; the answer is cached for the life of the instance.
                if (false == _soundCardValidityCached)
                {
                    int hmixer;
                    MIXERCONTROL volControl = new MIXERCONTROL();
                    int currentVol = -1;
                    bool valid = false;
                    int mmr;
                    mmr = Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.mixerOpen(out hmixer, 0, 0, 0, 0);

                    int volumeControlType = MIXERCONTROL_CONTROLTYPE_VOLUME;
                    valid = Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.GetVolumeControl(
                                                                    hmixer, MIXERLINE_COMPONENTTYPE_DST_SPEAKERS,
                                                                    volumeControlType, out volControl,
                                                                    out currentVol);

                    // The handle is closed before the answer is cached, so no mixer handle
                    // outlives this property.
                    mmr = Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.mixerClose(hmixer);
                    _cachedSoundCardValidity = valid;
                    _soundCardValidityCached = true;
                    return valid;
                }
                else
                    return _cachedSoundCardValidity;
            }
        }

        /// <summary>
        /// Reads the speaker line's volume control and scales its raw value to a percentage. With
        /// lMinimum 0, lMaximum 65535 and a raw value of 32768: 32768*100 = 3276800 in integer
        /// arithmetic, divided by 65535.0 is about 50.0008, which rounds to 50.
        /// </summary>
        public int GetMasterVolume()
        {
            int hmixer;
            MIXERCONTROL volControl = new MIXERCONTROL();
            int mmr;
            mmr = Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.mixerOpen(out hmixer, 0, 0, 0, 0);
            var currentVol = -1;
            var volumeControlType = MIXERCONTROL_CONTROLTYPE_VOLUME;
            Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.GetVolumeControl(
                                                            hmixer, MIXERLINE_COMPONENTTYPE_DST_SPEAKERS,
                                                            volumeControlType, out volControl,
                                                            out currentVol);

            mmr = Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.mixerClose(hmixer);
            // range is a double, so the division below is floating point; only the subtraction and
            // the multiply by 100 are done in int arithmetic.
            double range = volControl.lMaximum - volControl.lMinimum;
            // AwayFromZero makes an exact half round up for positive values, so 12.5 becomes 13
            // rather than 12.
            return (int)System.Math.Round(((currentVol - volControl.lMinimum) * 100) / range, System.MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Same steps as GetMasterVolume but on the wave-out source line, using that line's own
        /// range.
        /// </summary>
        public int GetAppVolume()
        {
            int hmixer;
            MIXERCONTROL volControl = new MIXERCONTROL();

            int mmr;
            mmr = Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.mixerOpen(out hmixer, 0, 0, 0, 0);
            var currentVol = -1;
            var volumeControlType = MIXERCONTROL_CONTROLTYPE_VOLUME;
            Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.GetVolumeControl(
                                                            hmixer, MIXERLINE_COMPONENTTYPE_SRC_WAVEOUT,
                                                            volumeControlType, out volControl,
                                                            out currentVol);
            mmr = Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.mixerClose(hmixer);

            double range = volControl.lMaximum - volControl.lMinimum;
            return (int)System.Math.Round(((currentVol - volControl.lMinimum) * 100) / range, System.MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Clamps the request to 0..100, maps it onto the control's raw range, writes only when the
        /// raw value differs, then reads the control back and reports whether the read-back equals
        /// the target.
        /// </summary>
        public bool SetMasterVolume(int volume)
        {
            if (volume > 100)
                volume = 100;
            if (volume < 0)
                volume = 0;

            int hmixer;
            MIXERCONTROL volControl = new MIXERCONTROL();
            int mmr;
            mmr = Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.mixerOpen(out hmixer, 0, 0, 0, 0);

            var currentVol = -1;
            var volumeControlType = MIXERCONTROL_CONTROLTYPE_VOLUME;
            Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.GetVolumeControl(
                                                            hmixer, MIXERLINE_COMPONENTTYPE_DST_SPEAKERS,
                                                            volumeControlType, out volControl,
                                                            out currentVol);
            double range = volControl.lMaximum - volControl.lMinimum;
            // With volume 50 and a 0..65535 range, 50*65535/100 = 32767.5, rounded away from zero
            // to 32768, plus lMinimum 0 gives 32768; reading that back yields 50 percent again.
            var newVol = System.Math.Round((volume * range / 100) + volControl.lMinimum, System.MidpointRounding.AwayFromZero);

            // Compares the int current value with the double newVol; when they are equal the write
            // and read-back are skipped and the method returns true.
            if (currentVol != newVol)
            {
                // The return of SetVolumeControl is not used; success is judged by the read-back
                // below, so a driver that stores a different value than asked makes the method
                // return false.
                Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.SetVolumeControl(hmixer, volControl, (int)newVol);
                Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.GetVolumeControl(
                                                                    hmixer, MIXERLINE_COMPONENTTYPE_DST_SPEAKERS,
                                                                    volumeControlType, out volControl,
                                                                    out currentVol);
            }
            // Closed on every path, after both the write and the read-back have used the handle.
            mmr = Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.mixerClose(hmixer);

            return currentVol == newVol;
        }

        /// <summary>
        /// Same clamp, scale, write and read-back steps as SetMasterVolume, applied to the wave-out
        /// source line.
        /// </summary>
        public bool SetAppVolume(int volume)
        {
            if (volume > 100)
                volume = 100;
            if (volume < 0)
                volume = 0;

            int hmixer;
            MIXERCONTROL volControl = new MIXERCONTROL();

            int mmr;
            mmr = Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.mixerOpen(out hmixer, 0, 0, 0, 0);
            var currentVol = -1;
            var volumeControlType = MIXERCONTROL_CONTROLTYPE_VOLUME;

            Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.GetVolumeControl(
                                                            hmixer, MIXERLINE_COMPONENTTYPE_SRC_WAVEOUT,
                                                            volumeControlType, out volControl,
                                                            out currentVol);
            // Uses the wave-out control's own lMinimum/lMaximum, which can differ from the speaker
            // control's range, so the same percentage can map to a different raw value.
            double range = volControl.lMaximum - volControl.lMinimum;
            var newVol = System.Math.Round((volume * range / 100) + volControl.lMinimum, System.MidpointRounding.AwayFromZero);
            // <Summary>
            // See if we don't need to change anything
            // 
            // Set new value and read it back in
            // <Summary>
            if (currentVol != newVol)
            {
                Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.SetVolumeControl(hmixer, volControl, (int)newVol);
                Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.GetVolumeControl(
                                                                hmixer, MIXERLINE_COMPONENTTYPE_SRC_WAVEOUT,
                                                                volumeControlType, out volControl,
                                                                out currentVol);
            }
            mmr = Zenrovio.Inspire.Main.MediaPlayer.VolumeControllerXP.mixerClose(hmixer);

            return (newVol == currentVol);
        }

        /// <summary>
        /// Nothing to release: each XP operation opens and closes its own mixer handle.
        /// </summary>
        public void ReleaseVolumeControl()
        {
            return;
        }
        #endregion
    };

    /// <summary>
    /// Process-wide entry point that forwards volume calls to the platform backend chosen at
    /// construction and logs when no backend is set or a set call reports failure.
    /// </summary>
    public sealed class VolumeController
    {
        private static VolumeController _Instance;
        /// <summary>
        /// Assigned once in the constructor and never replaced; every instance method forwards to
        /// it.
        /// </summary>
        private Zenrovio.Inspire.Main.MediaPlayer.IVolumeController _volumeController;

        private VolumeController()
        {
            // Major version 5 or lower selects the winmm backend and 6 or higher the native helper
            // backend; the two branches cover every integer, so this field is always assigned. For
            // example 5.1 gives the XP backend and 6.1 the other one.
            int major = System.Environment.OSVersion.Version.Major;
            if (major <= 5)
            {
                _volumeController = VolumeControllerXP.Instance;
            }
            else
                if (major >= 6)
                {
                    _volumeController = VolumeControllerVista.Instance;
                }
        }

        /*-------------------------------------------------------------------------
         * Instance
         *-------------------------------------------------------------------------
         * Purpose:
         *  This gets a handle to class instance of VolumeController
         */
        public static Zenrovio.Inspire.Main.MediaPlayer.VolumeController Instance
        {
            get
            {
                // The constructor runs here on first access, and for the native helper backend its
                // own Instance performs Initialize at the same moment.
                if (_Instance == null)
                    _Instance = new Zenrovio.Inspire.Main.MediaPlayer.VolumeController();
                return _Instance;
            }
        }

        /*-------------------------------------------------------------------------
         * DisposeInstanceIfNecessary
         *-------------------------------------------------------------------------
         * Purpose:
         *  This will dispose of the class instance if one is set
         *
         * Calls Used:
         *  this->ReleaseVolumeControl
         */
        public static void DisposeInstanceIfNecessary()
        {
            // Releases the backend but leaves _Instance set, so Instance keeps returning this same
            // object afterwards.
            if (_Instance != null)
            {
                _Instance.ReleaseVolumeControl();
            }
        } //DisposeInstanceIfNecessary

        /*-------------------------------------------------------------------------
         * ReleaseVolumeControl
         *-------------------------------------------------------------------------
         * Purpose:
         *  This releases any system resources that were used by the class
         */
        private void ReleaseVolumeControl()
        {
            // Logs the missing-backend case; execution then continues to the forwarding call
            // below.
            if (_volumeController == null)
                UnknownMixerError();
            _volumeController.ReleaseVolumeControl();
        } //ReleaseVolumeControl

        /*-------------------------------------------------------------------------
         * IsSoundCardValid
         *-------------------------------------------------------------------------
         * Purpose:
         *  This sees if the current sound card control supports Windows volume
         *  controls.  Some sound cards don't support these controls, and this
         *  give us a way to determine if we should use them or not.
         *
         * Parameters:
         *  void
         *
         * Returns:
         *  bool	- a boolean that is true if the sound card supports
         *			  Windows volume controls (no guarantee on how well they
         *			  work, but at least they're supported), and is false
         *			  if they are not supported.
         */
        public static bool IsSoundCardValid
        {
            get
            {
                // Answers from the sound event system's IsUsingNullDriver flag rather than from
                // either backend's own IsSoundCardValid, so it needs no Instance and creates no
                // backend.
                return !SoundEnvironmentManager.FMODEventSystem.IsUsingNullDriver;
            }
        }//IsSoundCardValid

        /*-------------------------------------------------------------------------
         * GetMasterVolume
         *-------------------------------------------------------------------------
         * Purpose:
         *  This method gets the current volume level for whole system.
         *
         * Parameters:
         *  void
         *
         * Returns:
         *  int		- the volume level in percent
         */
        public int GetMasterVolume()
        {
            if (_volumeController == null)
                UnknownMixerError();

            // The backend returns a percentage; on the winmm path it is scaled from the speaker
            // control's raw range.
            int volume = _volumeController.GetMasterVolume();

            return (volume);
        }//GetMasterVolume

        /*-------------------------------------------------------------------------
         * GetAppVolume
         *-------------------------------------------------------------------------
         * Purpose:
         *  This method gets the current volume level for the application.
         *
         * Returns:
         *  int		- the volume level in percent
         */
        public int GetAppVolume()
        {
            if (_volumeController == null)
                UnknownMixerError();

            int volume = _volumeController.GetAppVolume();

            return (volume);
        }//GetAppVolume

        /*-------------------------------------------------------------------------
         * SetMasterVolume
         *-------------------------------------------------------------------------
         * Purpose:
         *  This method sets the current volume level for whole system.
         *
         * Parameters:
         *  int		vVolume	    - the volume level in percent expressed as an
         *                        int of 1-100, inclusive
         *
         * Returns:
         *  <void>
         */
        public void SetMasterVolume(int vVolume)
        {
            if (_volumeController == null)
                UnknownMixerError();

            // Out-of-range values reach the backend as given, and the winmm backend clamps them to
            // 0..100. A false result, such as a read-back that differs from the target, is logged
            // by VolumeSettingError and not passed on to the caller.
            if (!_volumeController.SetMasterVolume(vVolume))
                VolumeSettingError();
        }//SetMasterVolume

        /*-------------------------------------------------------------------------
         * SetAppVolume
         *-------------------------------------------------------------------------
         * Purpose:
         *  This method sets the current volume level for the application.
         *
         * Parameters:
         *  int		vVolume	    - the volume level in percent
         *
         * Returns:
         *  <void>
         */
        public void SetAppVolume(int vVolume)
        {
            if (_volumeController == null)
                UnknownMixerError();

            // Same forwarding as SetMasterVolume; on the winmm path this targets the wave-out
            // line, and a false result is only logged.
            if (!_volumeController.SetAppVolume(vVolume))
                VolumeSettingError();
        }//SetAppVolume

        /// <summary>
        /// Writes an info-level log entry and returns; callers continue after it.
        /// </summary>
        private static void UnknownMixerError()
        {
            Zenrovio.Inspire.Main.Logger.LogInfoEntry("VolumeController - No volume controller has been supplied for the current platform.");
        }

        /// <summary>
        /// Writes an info-level log entry for a set call whose backend returned false; nothing is
        /// thrown.
        /// </summary>
        private static void VolumeSettingError()
        {
            Zenrovio.Inspire.Main.Logger.LogInfoEntry("VolumeController - An error has occurred setting to volume.");
        }

    }//VolumeController
}
