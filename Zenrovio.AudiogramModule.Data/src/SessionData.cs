/*
 * Holds one session's audiogram data: pure-tone curves in a table keyed by curve type and side,
 * and speech audiometry audiograms in four lists, one per speech type. Callers send tone points
 * through UpdateThresholdCurve, which finds or creates the matching curve and then adds or removes
 * the point. Speech audiograms are added, read and deleted by type and index. Each stored
 * audiogram's change events are hooked and raised again from this object, so a listener needs only
 * this one source. Storage is created on first use, which is why several getters can return null,
 * and the XML methods gather the stored curves under one Audiogram root element.
 */
using System;
using System.Collections;
using System.Xml;

namespace Zenrovio.AudiogramModule.Data
{
    /// <summary>
    /// Summary description for SessionData.
    /// </summary>
    public class SessionData
    {
        #region Constants
        
        //error messages
        private const string m_tooManySpeechAudiometryAudiograms = "The maximum allowable number of speech audiograms has been exceeded.";

        #endregion Constants

        #region Fields

        /// <summary>
        /// Tone curves keyed by the curve type name joined to the side name; for example
        /// PureToneAudiogramType.Air with Side.Left gives "AirLeft". Stays null until the first
        /// audiogram is added. Hashtable enumeration does not follow insertion order, so lists and
        /// XML built from this table come out in no set order.
        /// </summary>
        private Hashtable m_toneAudiograms;

        /// <summary>
        /// One list per speech type. Each is created on the first add of that type and is capped at
        /// 12 entries by AddSpeechAudiometryAudiogram, so a null list means none of that type was
        /// ever added.
        /// </summary>
        private SpeechAudiometryAudiogramCollection m_speechSRTAudiograms;
        private SpeechAudiometryAudiogramCollection m_speechMCLAudiograms;
        private SpeechAudiometryAudiogramCollection m_speechUCLAudiograms;
        private SpeechAudiometryAudiogramCollection m_speechWRAudiograms;

        private PrivateData m_privateData;
        private Patient m_patientInfo;
        #endregion Fields

        #region Events

        /// <summary>
        /// Raised with this object as sender whenever a stored tone audiogram reports a change, so
        /// listeners need not subscribe to each curve.
        /// </summary>
        public event PureToneAudiogramChangedEventHandler PureToneAudiogramChanged;
        /// <summary>
        /// Relayed only from ToneTHRAudiogram curves, since only those are hooked for it in
        /// AddPureToneAudiogram.
        /// </summary>
        public event PureToneAverageChangedEventHandler PureToneAverageChanged;

        /// <summary>
        /// Raised when a speech audiogram is added or deleted, and relayed when a stored one
        /// reports a change to its point or measuring condition.
        /// </summary>
        public event SpeechAudiogramChangedEventHandler SpeechAudiogramChanged;

        #endregion Events

        #region Constructor

        /// <summary>
        /// Tone and speech storage is not created here, so the getters on a fresh session return
        /// null rather than empty lists.
        /// </summary>
        public SessionData()
        {
            m_privateData = new PrivateData();
            m_patientInfo = new Patient();
        }

        #endregion Constructor

        #region Properties

        public Patient PatientInfo
        {
            get { return m_patientInfo; }
            set { m_patientInfo = value; }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Formats a stored result for display. -32767, the value the code treats as no result,
        /// gives an empty string, and any other value such as 25 gives its digits, "25".
        /// </summary>
        public static string TestResultAsString(short testResult)
        {
            string sResult = string.Empty;
            if (
                testResult != -32767
                )
            {
                sResult = testResult.ToString();
            }

            return sResult;
        }

        #region General Tone Threshold methods

        /// <summary>
        /// Stores the audiogram under its AudiogramKey unless that key is already present, in which
        /// case the audiogram stored earlier stays in the table. It then hooks the change event,
        /// and for threshold curves also the average-changed event, so both reach this object's
        /// listeners. A null argument fails when AudiogramKey is read.
        /// </summary>
        public void AddPureToneAudiogram(PureToneAudiogram audiogram)
        {
            if (m_toneAudiograms == null)
            {
                m_toneAudiograms = new Hashtable();
            }

            if (!m_toneAudiograms.ContainsKey(audiogram.AudiogramKey))
            {
                m_toneAudiograms.Add(audiogram.AudiogramKey, audiogram);
            }

            audiogram.PureToneAudiogramChanged += new PureToneAudiogramChangedEventHandler(audiogram_PureToneAudiogramChanged);

            if (audiogram is ToneTHRAudiogram)
            {
                ((ToneTHRAudiogram)audiogram).PureToneAverageChanged += new PureToneAverageChangedEventHandler(audiogram_PureToneAverageChanged);
            }
        }

        /// <summary>
        /// Filters the tone table by runtime type and returns a new list of the threshold curves.
        /// It returns null if no tone audiogram was ever added, and an empty list if some were but
        /// none is a threshold curve. Changing the returned list does not change the table.
        /// </summary>
        public ArrayList GetToneTHRAudiograms()
        {
            ArrayList thrAudiograms = null;

            if (m_toneAudiograms != null)
            {
                thrAudiograms = new ArrayList();

                foreach (PureToneAudiogram audiogram in m_toneAudiograms.Values)
                {
                    if (audiogram is ToneTHRAudiogram)
                    {
                        thrAudiograms.Add(audiogram);
                    }
                }
            }

            return thrAudiograms;
        }

        /// <summary>
        /// Same filtering as GetToneTHRAudiograms, keeping only ToneMCLAudiogram entries, with the
        /// same null and empty results.
        /// </summary>
        public ArrayList GetToneMCLAudiograms()
        {
            ArrayList mclAudiograms = null;

            if (m_toneAudiograms != null)
            {
                mclAudiograms = new ArrayList();

                foreach (PureToneAudiogram audiogram in m_toneAudiograms.Values)
                {
                    if (audiogram is ToneMCLAudiogram)
                    {
                        mclAudiograms.Add(audiogram);
                    }
                }
            }

            return mclAudiograms;
        }

        /// <summary>
        /// Same filtering as GetToneTHRAudiograms, keeping only ToneUCLAudiogram entries, with the
        /// same null and empty results.
        /// </summary>
        public ArrayList GetToneUCLAudiograms()
        {
            ArrayList uclAudiograms = null;

            if (m_toneAudiograms != null)
            {
                uclAudiograms = new ArrayList();

                foreach (PureToneAudiogram audiogram in m_toneAudiograms.Values)
                {
                    if (audiogram is ToneUCLAudiogram)
                    {
                        uclAudiograms.Add(audiogram);
                    }
                }
            }

            return uclAudiograms;
        }

        public ArrayList GetPointsForToneCurve(PureToneAudiogramType curveType, Side side)
        {
            ArrayList points = null;

            // This key has the same type-plus-side form the Update methods build, so a curve
            // created by UpdateThresholdCurve for Air and Left is found here under "AirLeft".
            string sKey = curveType.ToString() + side.ToString();
            // Returns null when the table or the curve is missing; otherwise it returns whatever
            // GetPoints on that curve yields.
            if (
                (m_toneAudiograms != null) &&
                (m_toneAudiograms.Contains(sKey))
                )
            {
                points = ((PureToneAudiogram)m_toneAudiograms[sKey]).GetPoints();
            }

            return points;
        }

        /// <summary>
        /// Entry point for editing tone curves. Air, Bone, SF and SFA go to the threshold path,
        /// while MCL and UCL each have their own path, and any other curve type is ignored. Each
        /// path creates its curve on first use, so callers never create tone audiograms themselves.
        /// </summary>
        public void UpdateThresholdCurve(PureToneAudiogramType curveType, Side side, TonePoint point)
        {
            switch (curveType)
            {
                case PureToneAudiogramType.Air:
                case PureToneAudiogramType.Bone:
                case PureToneAudiogramType.SF:
                case PureToneAudiogramType.SFA:

                    UpdateToneTHRAudiogram(curveType, side, point);

                    break;

                case PureToneAudiogramType.MCL:

                    UpdateToneMCLAudiogram(curveType, side, point);

                    break;

                case PureToneAudiogramType.UCL:

                    UpdateToneUCLAudiogram(curveType, side, point);      
                    
                    break;
            }
        }

        /// <summary>
        /// Returns 0 both when the curve does not exist and when it exists with no points.
        /// </summary>
        public int GetPointCountForCurve(PureToneAudiogramType curveType, Side side)
        {
            int pointCount = 0;

            ArrayList points = GetPointsForToneCurve(curveType, side);
            if (points != null)
            {
                pointCount = points.Count;
            }

            return pointCount;
        }

        /// <summary>
        /// Wraps only the tone curves in a fresh Audiogram root; AudiogramAsXml adds the speech
        /// audiograms as well.
        /// </summary>
        public XmlDocument ToneAugiogramsAsXml()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Audiogram/>");
            GetThresholdAudiogramsAsXml(doc);

            return doc;
        }

        /// <summary>
        /// Appends one element per tone curve, built by the curve's own CurveAsXml against this
        /// document so the nodes belong to it. Adds nothing when no tone curve exists.
        /// </summary>
        private void GetThresholdAudiogramsAsXml(XmlDocument doc)
        {
            if (m_toneAudiograms != null)
            {
                foreach (PureToneAudiogram audiogram in m_toneAudiograms.Values)
                {
                    doc.DocumentElement.AppendChild(audiogram.CurveAsXml(doc));
                }
            }
        }

        /// <summary>
        /// Builds a threshold curve's measuring condition, then registers the new curve before
        /// returning it. Output 1 is the transducer on the requested side and output 2 the one on
        /// the opposite side; for example Bone with Side.Right gives BCR, then BCL. Any side other
        /// than Left takes the right-side branch.
        /// </summary>
        private ToneTHRAudiogram CreateToneTHRAudiogram(PureToneAudiogramType audiogramType, Side side)
        {
            MeasuringCondition measCond = new MeasuringCondition();
            ToneTHRAudiogram audiogram = null;

            measCond.SignalType1 = Signal.Tone;
            measCond.Condition1 = Condition.UnAided;

            switch (audiogramType)
            {
                case PureToneAudiogramType.Air:

                    if (side == Side.Left)
                    {
                        measCond.SignalOutput1 = SignalOutput.ACL;
                        measCond.SignalOutput2 = SignalOutput.ACR;
                    }
                    else
                    {
                        measCond.SignalOutput1 = SignalOutput.ACR;
                        measCond.SignalOutput2 = SignalOutput.ACL;
                    }

                    break;

                case PureToneAudiogramType.Bone:

                    if (side == Side.Left)
                    {
                        measCond.SignalOutput1 = SignalOutput.BCL;
                        measCond.SignalOutput2 = SignalOutput.BCR;
                    }
                    else
                    {
                        measCond.SignalOutput1 = SignalOutput.BCR;
                        measCond.SignalOutput2 = SignalOutput.BCL;
                    }

                    break;

                case PureToneAudiogramType.SF:
                case PureToneAudiogramType.SFA:

                    if (side == Side.Left)
                    {
                        measCond.SignalOutput1 = SignalOutput.FFL;
                        measCond.SignalOutput2 = SignalOutput.FFR;  
                    }
                    else
                    {
                        measCond.SignalOutput1 = SignalOutput.FFR;
                        measCond.SignalOutput2 = SignalOutput.FFL;
                    }

                    // SFA differs from SF only in this Condition1 setting; both use the free-field
                    // outputs.
                    if (audiogramType == PureToneAudiogramType.SFA)
                    {
                        measCond.Condition1 = Condition.Aided;
                    }
                    
                    break;
            }

            // Both weightings are HTL whatever the curve type.
            measCond.dBWeighting1 = dbWeighting.HTL;
            measCond.dBWeighting2 = dbWeighting.HTL;

            audiogram = new ToneTHRAudiogram(measCond);
            // Registering makes the curve findable by the Update methods and hooks its events, so
            // the curve is live in the session before this method returns.
            AddPureToneAudiogram(audiogram);

            return audiogram;
        }

        /// <summary>
        /// Whatever curve type is passed, this uses the air-conduction outputs. The order of the
        /// outputs matters, because ToneMCLAudiogram takes its Side from whether SignalOutput1 is
        /// ACL.
        /// </summary>
        private ToneMCLAudiogram CreateToneMCLAudiogram(PureToneAudiogramType audiogramType, Side side)
        {
            MeasuringCondition measCond = new MeasuringCondition();
            ToneMCLAudiogram audiogram = null;

            measCond.SignalType1 = Signal.Tone;

            if (side == Side.Left)
            {
                measCond.SignalOutput1 = SignalOutput.ACL;
                measCond.SignalOutput2 = SignalOutput.ACR;
            }
            else
            {
                measCond.SignalOutput1 = SignalOutput.ACR;
                measCond.SignalOutput2 = SignalOutput.ACL;
            }

            measCond.dBWeighting1 = dbWeighting.HTL;
            measCond.dBWeighting2 = dbWeighting.HTL;
            measCond.Condition1 = Condition.UnAided;

            audiogram = new ToneMCLAudiogram(measCond);
            AddPureToneAudiogram(audiogram);

            return audiogram;
        }

        /// <summary>
        /// Builds the same measuring condition as CreateToneMCLAudiogram, then creates and
        /// registers a ToneUCLAudiogram.
        /// </summary>
        private ToneUCLAudiogram CreateToneUCLAudiogram(PureToneAudiogramType audiogramType, Side side)
        {
            MeasuringCondition measCond = new MeasuringCondition();
            ToneUCLAudiogram audiogram = null;

            measCond.SignalType1 = Signal.Tone;

            if (side == Side.Left)
            {
                measCond.SignalOutput1 = SignalOutput.ACL;
                measCond.SignalOutput2 = SignalOutput.ACR;
            }
            else
            {
                measCond.SignalOutput1 = SignalOutput.ACR;
                measCond.SignalOutput2 = SignalOutput.ACL;
            }

            measCond.dBWeighting1 = dbWeighting.HTL;
            measCond.dBWeighting2 = dbWeighting.HTL;
            measCond.Condition1 = Condition.UnAided;

            audiogram = new ToneUCLAudiogram(measCond);
            AddPureToneAudiogram(audiogram);

            return audiogram;
        }

        /// <summary>
        /// Finds the threshold curve for this type and side, creating and registering it if absent.
        /// It then removes the point when Intensity1 is -32767 and adds it otherwise. A removal
        /// request for a curve that does not exist yet still leaves a new, empty curve in the
        /// table. The cast assumes the entry under this key is a ToneTHRAudiogram.
        /// </summary>
        private void UpdateToneTHRAudiogram(PureToneAudiogramType curveType, Side side, TonePoint point)
        {
            ToneTHRAudiogram audiogram = null;

            //find the audiogram
            string sKey = curveType.ToString() + side.ToString();
            if (
                (m_toneAudiograms == null) ||
                (!m_toneAudiograms.Contains(sKey))
                )
            {
                //didn't find an existing audiogram, so create a new one
                audiogram = CreateToneTHRAudiogram(curveType, side);
            }
            else
            {
                audiogram = (ToneTHRAudiogram)m_toneAudiograms[sKey];
            }

            if (audiogram != null)
            {
                //don't want to remove if it doesn't exist
                if (point.Intensity1 == -32767)
                {
                    audiogram.RemovePoint(point);
                }
                else
                {
                    audiogram.AddPoint(point);
                }
            }
        }

        /// <summary>
        /// Same find-or-create and add-or-remove steps as UpdateToneTHRAudiogram, for
        /// ToneMCLAudiogram. On the add path, ToneMCLAudiogram.AddPoint also sets the point's
        /// Intensity2 to -32767.
        /// </summary>
        private void UpdateToneMCLAudiogram(PureToneAudiogramType curveType, Side side, TonePoint point)
        {
            ToneMCLAudiogram audiogram = null;

            //find the audiogram
            string sKey = curveType.ToString() + side.ToString();
            if (
                (m_toneAudiograms == null) ||
                (!m_toneAudiograms.Contains(sKey))
                )
            {
                //didn't find an existing audiogram, so create a new one
                audiogram = CreateToneMCLAudiogram(curveType, side);
            }
            else
            {
                audiogram = (ToneMCLAudiogram)m_toneAudiograms[sKey];
            }

            if (audiogram != null)
            {
                //don't want to remove if it doesn't exist
                if (point.Intensity1 == -32767)
                {
                    audiogram.RemovePoint(point);
                }
                else
                {
                    audiogram.AddPoint(point);
                }
            }
        }

        /// <summary>
        /// Same find-or-create and add-or-remove steps as UpdateToneTHRAudiogram, for
        /// ToneUCLAudiogram.
        /// </summary>
        private void UpdateToneUCLAudiogram(PureToneAudiogramType curveType, Side side, TonePoint point)
        {
            ToneUCLAudiogram audiogram = null;

            //find the audiogram
            string sKey = curveType.ToString() + side.ToString();
            if (
                (m_toneAudiograms == null) ||
                (!m_toneAudiograms.Contains(sKey))
                )
            {
                //didn't find an existing audiogram, so create a new one
                audiogram = CreateToneUCLAudiogram(curveType, side);
            }
            else
            {
                audiogram = (ToneUCLAudiogram)m_toneAudiograms[sKey];
            }

            if (audiogram != null)
            {
                //don't want to remove if it doesn't exist
                if (point.Intensity1 == -32767)
                {
                    audiogram.RemovePoint(point);
                }
                else
                {
                    audiogram.AddPoint(point);
                }
            }
        }

        #endregion General Tone Threshold methods

        #region Tone Event handlers

        /// <summary>
        /// Relays a curve's change to this object's listeners, with this object as sender and the
        /// original arguments passed on unchanged.
        /// </summary>
        private void audiogram_PureToneAudiogramChanged(object sender, PureToneAudiogramChangedEventArgs e)
        {
            OnPureToneAudiogramChanged(e);
        }

        /// <summary>
        /// Relays a threshold curve's average change the same way.
        /// </summary>
        private void audiogram_PureToneAverageChanged(object sender, PureToneAverageEventArgs e)
        {
            OnPureToneAverageChanged(e);
        }

        protected virtual void OnPureToneAverageChanged(PureToneAverageEventArgs e)
        {
            if (PureToneAverageChanged != null)
            {
                PureToneAverageChanged(this, e);
            }
        }

        protected virtual void OnPureToneAudiogramChanged(PureToneAudiogramChangedEventArgs e)
        {
            if (PureToneAudiogramChanged != null)
            {
                PureToneAudiogramChanged(this, e);
            }
        }

        #endregion Tone Event handlers

        /// <summary>
        /// Returns a copy made by the collection's explicit ArrayList conversion. Adding to or
        /// removing from the result leaves the session unchanged, but the audiogram objects are
        /// shared. Returns null if none of that type was ever added. Once every audiogram of a type
        /// has been deleted, it returns an empty list, because the collection stays.
        /// </summary>
        public ArrayList GetSpeechAudiometryAudiograms(SpeechAudiogramType audiogramType)
        {
            ArrayList audiograms = null;

            switch (audiogramType)
            {
                case SpeechAudiogramType.SRT:

                    if (m_speechSRTAudiograms != null)
                    {
                        audiograms = (ArrayList)m_speechSRTAudiograms;
                    }

                    break;

                case SpeechAudiogramType.MCL:

                    if (m_speechMCLAudiograms != null)
                    {
                        audiograms = (ArrayList)m_speechMCLAudiograms;
                    }

                    break;

                case SpeechAudiogramType.UCL:

                    if (m_speechUCLAudiograms != null)
                    {
                        audiograms = (ArrayList)m_speechUCLAudiograms;
                    }

                    break;

                case SpeechAudiogramType.WR:

                    if (m_speechWRAudiograms != null)
                    {
                        audiograms = (ArrayList)m_speechWRAudiograms;
                    }

                    break;
            }

            return audiograms;
        }

        /// <summary>
        /// Returns the number stored for the type: 0 when the list was never created or when the
        /// type is not one of the four.
        /// </summary>
        private int GetSpeechAudiometryAudiogramCount(SpeechAudiogramType audiogramType)
        {
            int count = 0;

            switch (audiogramType)
            {
                case SpeechAudiogramType.SRT:

                    count = GetSpeechAudiogramCount(m_speechSRTAudiograms);

                    break;

                case SpeechAudiogramType.MCL:

                    count = GetSpeechAudiogramCount(m_speechMCLAudiograms);

                    break;

                case SpeechAudiogramType.UCL:

                    count = GetSpeechAudiogramCount(m_speechUCLAudiograms);

                    break;


                case SpeechAudiogramType.WR:

                    count = GetSpeechAudiogramCount(m_speechWRAudiograms);

                    break;
            }

            return count;
        }

        private int GetSpeechAudiogramCount(SpeechAudiometryAudiogramCollection audiograms)
        {
            int count = 0;

            if (audiograms != null)
            {
                count = audiograms.Count;
            }

            return count;
        }

        /// <summary>
        /// Returns true while fewer than the maximum are stored; with 11 SRT audiograms it returns
        /// true, and with 12 false. An unrecognized type has maximum 0 and so always gives false.
        /// Checking here first lets a caller avoid the exception that AddSpeechAudiometryAudiogram
        /// throws at the limit.
        /// </summary>
        public bool CanAddSpeechAudiometryAudiogram(SpeechAudiogramType audiogramType)
        {
            bool canAdd = false;

            if (GetSpeechAudiometryAudiogramCount(audiogramType) < GetMaxSpeechAudiometryAudiogramCount(audiogramType))
            {
                canAdd = true;
            }

            return canAdd;
        }

        /// <summary>
        /// Each of the four types allows 12, matching the literal checks in
        /// AddSpeechAudiometryAudiogram, so changing a limit here alone does not change what that
        /// method accepts.
        /// </summary>
        private int GetMaxSpeechAudiometryAudiogramCount(SpeechAudiogramType audiogramType)
        {
            int maxCount = 0;

            switch (audiogramType)
            {
                case SpeechAudiogramType.SRT:

                    maxCount = 12;

                    break;

                case SpeechAudiogramType.MCL:

                    maxCount = 12;

                    break;

                case SpeechAudiogramType.UCL:

                    maxCount = 12;

                    break;

                case SpeechAudiogramType.WR:

                    maxCount = 12;

                    break;

                default:

                    maxCount = 0;
                    break;
            }

            return maxCount;
        }

        /// <summary>
        /// Picks the list from the audiogram's own AudiogramType and creates it if needed, then
        /// throws AudiogramDataException when it already holds 12. The list is created before the
        /// check, so it exists even when the add fails. An audiogram of any other type is not
        /// stored and raises no event.
        /// </summary>
        public void AddSpeechAudiometryAudiogram(SpeechAudiometryAudiogram audiogram)
        {
            switch (audiogram.AudiogramType)
            {
                case SpeechAudiogramType.SRT:

                    if (m_speechSRTAudiograms == null)
                    {
                        m_speechSRTAudiograms = new SpeechAudiometryAudiogramCollection();
                    }

                    //maximum 12 srt audiograms
                    if (m_speechSRTAudiograms.Count == 12)
                    {
                        throw new AudiogramDataException(m_tooManySpeechAudiometryAudiograms);
                    }

                    AddSpeechAudiometryAudiogram(m_speechSRTAudiograms, audiogram);

                    break;

                case SpeechAudiogramType.MCL:

                    if (m_speechMCLAudiograms == null)
                    {
                        m_speechMCLAudiograms = new SpeechAudiometryAudiogramCollection();
                    }

                    //maximum 12 mcl audiograms
                    if (m_speechMCLAudiograms.Count == 12)
                    {
                        throw new AudiogramDataException(m_tooManySpeechAudiometryAudiograms);
                    }

                    AddSpeechAudiometryAudiogram(m_speechMCLAudiograms, audiogram);

                    break;

                case SpeechAudiogramType.UCL:

                    if (m_speechUCLAudiograms == null)
                    {
                        m_speechUCLAudiograms = new SpeechAudiometryAudiogramCollection();
                    }

                    //maximum 12 ucl audiograms
                    if (m_speechUCLAudiograms.Count == 12)
                    {
                        throw new AudiogramDataException(m_tooManySpeechAudiometryAudiograms);
                    }

                    AddSpeechAudiometryAudiogram(m_speechUCLAudiograms, audiogram);

                    break;


                case SpeechAudiogramType.WR:

                    if (m_speechWRAudiograms == null)
                    {
                        m_speechWRAudiograms = new SpeechAudiometryAudiogramCollection();
                    }

                    //maximum 12 WR audiograms
                    if (m_speechWRAudiograms.Count == 12)
                    {
                        throw new AudiogramDataException(m_tooManySpeechAudiometryAudiograms);
                    }

                    AddSpeechAudiometryAudiogram(m_speechWRAudiograms, audiogram);

                    break;
            }

        }

        /// <summary>
        /// Adds the audiogram, hooks its change event so later edits to it are relayed, then raises
        /// SpeechAudiogramChanged once for the addition itself.
        /// </summary>
        private void AddSpeechAudiometryAudiogram(SpeechAudiometryAudiogramCollection audiograms, SpeechAudiometryAudiogram audiogram)
        {
            audiograms.Add(audiogram);
            audiogram.SpeechAudiogramChanged += new SpeechAudiogramChangedEventHandler(SpeechAudiogram_Changed);

            OnSpeechAudiogramChanged(new SpeechAudiogramChangedEventArgs(audiogram));
        }

        /// <summary>
        /// Returns null, rather than throwing, for a list that was never created, an index at or
        /// past the end, or a type that is not one of the four.
        /// </summary>
        public SpeechAudiometryAudiogram GetSpeechAudiometryAudiogram(SpeechAudiogramType audiogramType, int index)
        {
            SpeechAudiometryAudiogram audiogram = null;

            switch (audiogramType)
            {
                case SpeechAudiogramType.SRT:

                    audiogram = GetSpeechAudiogram(m_speechSRTAudiograms, index);

                    break;

                case SpeechAudiogramType.MCL:

                    audiogram = GetSpeechAudiogram(m_speechMCLAudiograms, index);

                    break;

                case SpeechAudiogramType.UCL:

                    audiogram = GetSpeechAudiogram(m_speechUCLAudiograms, index);

                    break;


                case SpeechAudiogramType.WR:

                    audiogram = GetSpeechAudiogram(m_speechWRAudiograms, index);

                    break;
            }

            return audiogram;
        }

        /// <summary>
        /// Returns the stored audiogram itself, not a copy, so changes to it raise events through
        /// this session.
        /// </summary>
        private SpeechAudiometryAudiogram GetSpeechAudiogram(SpeechAudiometryAudiogramCollection audiograms, int index)
        {
            SpeechAudiometryAudiogram audiogram = null;

            if (
                (audiograms != null) &&
                (index < audiograms.Count)
                )
            {
                audiogram = audiograms[index];
            }

            return audiogram;
        }

        /// <summary>
        /// Deletes by position within the type's list. Later entries shift down by one, so any
        /// index a caller holds for that type now points elsewhere. A missing list or an index at
        /// or past the end does nothing.
        /// </summary>
        public void DeleteSpeechAudiometryAudiogram(SpeechAudiogramType audiogramType, int index)
        {
            switch (audiogramType)
            {
                case SpeechAudiogramType.SRT:

                    DeleteSpeechAudiometryAudiogram(m_speechSRTAudiograms, index);

                    break;

                case SpeechAudiogramType.MCL:

                    DeleteSpeechAudiometryAudiogram(m_speechMCLAudiograms, index);

                    break;

                case SpeechAudiogramType.UCL:

                    DeleteSpeechAudiometryAudiogram(m_speechUCLAudiograms, index);

                    break;


                case SpeechAudiogramType.WR:

                    DeleteSpeechAudiometryAudiogram(m_speechWRAudiograms, index);

                    break;
            }
        }

        /// <summary>
        /// Disposes the audiogram first, which in SpeechAudiogramBase unhooks its point. It then
        /// unhooks this object's handler; a new delegate instance works for removal because
        /// delegates compare by target and method. Finally it removes the audiogram and raises
        /// SpeechAudiogramChanged with it, so listeners know which one went.
        /// </summary>
        private void DeleteSpeechAudiometryAudiogram(SpeechAudiometryAudiogramCollection audiograms, int index)
        {
            SpeechAudiometryAudiogram audiogram = null;

            if (
                (audiograms != null) &&
                (index < audiograms.Count)
                )
            {
                audiogram = audiograms[index];

                audiogram.Dispose();

                audiogram.SpeechAudiogramChanged -= new SpeechAudiogramChangedEventHandler(SpeechAudiogram_Changed);

                audiograms.Remove(audiogram);

                OnSpeechAudiogramChanged(new SpeechAudiogramChangedEventArgs(audiogram));
            }
        }

        protected virtual void OnSpeechAudiogramChanged(SpeechAudiogramChangedEventArgs e)
        {
            if (SpeechAudiogramChanged != null)
            {
                SpeechAudiogramChanged(this, e);
            }
        }

        private void SpeechAudiogram_Changed(object sender, SpeechAudiogramChangedEventArgs e)
        {
            OnSpeechAudiogramChanged(e);
        }

        #region Xml writing

        /// <summary>
        /// Builds one document with the tone curves first and the speech audiograms after them, all
        /// under a single Audiogram root.
        /// </summary>
        public XmlDocument AudiogramAsXml()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Audiogram/>");
            GetThresholdAudiogramsAsXml(doc);
            GetSpeechAudiogramsAsXml(doc);


            return doc;
        }

        /// <summary>
        /// Same root element as AudiogramAsXml, holding only the speech audiograms.
        /// </summary>
        public XmlDocument SpeechAudiogramsAsXml()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Audiogram/>");
            GetSpeechAudiogramsAsXml(doc);

            return doc;
        }

        /// <summary>
        /// Writes speech audiograms in the fixed order WR, SRT, MCL, UCL, each list in its stored
        /// order, and skips any list that was never created.
        /// </summary>
        private void GetSpeechAudiogramsAsXml(XmlDocument doc)
        {
            //speech wr
            if (m_speechWRAudiograms != null)
            {
                foreach (SpeechAudiometryAudiogram audiogram in m_speechWRAudiograms)
                {
                    doc.DocumentElement.AppendChild(audiogram.CurveAsXml(doc));
                }
            }

            //speech srt
            if (m_speechSRTAudiograms != null)
            {
                foreach (SpeechAudiometryAudiogram audiogram in m_speechSRTAudiograms)
                {
                    doc.DocumentElement.AppendChild(audiogram.CurveAsXml(doc));
                }
            }

            //speech mcl
            if (m_speechMCLAudiograms != null)
            {
                foreach (SpeechAudiometryAudiogram audiogram in m_speechMCLAudiograms)
                {
                    doc.DocumentElement.AppendChild(audiogram.CurveAsXml(doc));
                }
            }

            //speech ucl
            if (m_speechUCLAudiograms != null)
            {
                foreach (SpeechAudiometryAudiogram audiogram in m_speechUCLAudiograms)
                {
                    doc.DocumentElement.AppendChild(audiogram.CurveAsXml(doc));
                }
            }
        }

        #endregion

        #endregion Public Methods
    }
}
