/*
 * Holds six audiogram curves, air, bone and UCL for each ear, and converts them between encoded
 * bytes and bindable point collections. The constructor creates empty curves with FormatType 200.
 * SetAudiogramData decodes bytes with the converter chosen by the format, refills each curve with
 * new AudiogramPoint collections, then raises change notifications. GetAudiogramData gathers each
 * curve's pure tone audiogram into a new SessionData and encodes it.
 */
using Zenrovio.AudiogramModule.Data;
using System.Collections;
using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    public class ReadonlyAudiogramViewModel : AudiogramViewModelBase
    {
        public ReadonlyAudiogramViewModel() :
            base()
        {
            InitDefaultCurveLists();
        }

        private void InitDefaultCurveLists()
        {
            // SetAudiogramData never replaces these curve objects, only their point collections,
            // so bindings to the curves stay attached across loads.
            FormatType = 200;
            LeftAcCurve = new AudiogramCurve() { Side = Side.Left, CurveType = PureToneAudiogramType.Air };
            LeftBcCurve = new AudiogramCurve() { Side = Side.Left, CurveType = PureToneAudiogramType.Bone };
            LeftUclCurve = new AudiogramCurve() { Side = Side.Left, CurveType = PureToneAudiogramType.UCL };
            RightAcCurve = new AudiogramCurve() { Side = Side.Right, CurveType = PureToneAudiogramType.Air };
            RightBcCurve = new AudiogramCurve() { Side = Side.Right, CurveType = PureToneAudiogramType.Bone };
            RightUclCurve = new AudiogramCurve() { Side = Side.Right, CurveType = PureToneAudiogramType.UCL };
        }

        public void SetAudiogramData(byte[] audiogramData, int format)
        {
            // The format is stored even when no data is given or decoding yields nothing. A format
            // of 200 selects DataConverter200 and any other value selects DataConverter100, so 100
            // and 150 decode alike.
            FormatType = format;
            SessionData session = null;
            if (audiogramData != null)
            {
                if (FormatType == 200)
                {
                    session = (new DataConverter200()).SetAudiogramData(audiogramData);
                }
                else
                {
                    session = (new DataConverter100()).SetAudiogramData(audiogramData);
                }
            }
            // If the data was null or the converter returned no session, every curve keeps its
            // previous points and no notification is raised.
            if (session != null)
            {
                ArrayList leftAc = session.GetPointsForToneCurve(PureToneAudiogramType.Air, Side.Left);
                LeftAcCurve.ObservableCurvePoints = CopyAudiogramPoints(leftAc);
                ArrayList rightAc = session.GetPointsForToneCurve(PureToneAudiogramType.Air, Side.Right);
                RightAcCurve.ObservableCurvePoints = CopyAudiogramPoints(rightAc);

                ArrayList leftBc = session.GetPointsForToneCurve(PureToneAudiogramType.Bone, Side.Left);
                LeftBcCurve.ObservableCurvePoints = CopyAudiogramPoints(leftBc);
                ArrayList rightBc = session.GetPointsForToneCurve(PureToneAudiogramType.Bone, Side.Right);
                RightBcCurve.ObservableCurvePoints = CopyAudiogramPoints(rightBc);

                ArrayList leftUcl = session.GetPointsForToneCurve(PureToneAudiogramType.UCL, Side.Left);
                LeftUclCurve.ObservableCurvePoints = CopyAudiogramPoints(leftUcl);
                ArrayList rightUcl = session.GetPointsForToneCurve(PureToneAudiogramType.UCL, Side.Right);
                RightUclCurve.ObservableCurvePoints = CopyAudiogramPoints(rightUcl);


                // The curve properties are announced even though the same curve objects remain.
                // Each curve then announces its new point collection, so views bound at either
                // level refresh.
                RaisePropertyChanged("LeftAcCurve");
                RaisePropertyChanged("RightAcCurve");
                RaisePropertyChanged("LeftBcCurve");
                RaisePropertyChanged("RightBcCurve");
                RaisePropertyChanged("LeftUclCurve");
                RaisePropertyChanged("RightUclCurve");

                LeftAcCurve.RaiseObservableCurvePointsChanged();
                RightAcCurve.RaiseObservableCurvePointsChanged();
                LeftBcCurve.RaiseObservableCurvePointsChanged();
                RightBcCurve.RaiseObservableCurvePointsChanged();
                LeftUclCurve.RaiseObservableCurvePointsChanged();
                RightUclCurve.RaiseObservableCurvePointsChanged();
            }
        }

        public byte[] GetAudiogramData()
        {
            var sessionData = new SessionData();

            var leftAcAudiogram = LeftAcCurve.GetPureToneAudiogram();
            var rightAcAudiogram = RightAcCurve.GetPureToneAudiogram();
            var leftBcAudiogram = LeftBcCurve.GetPureToneAudiogram();
            var rightBcAudiogram = RightBcCurve.GetPureToneAudiogram();
            var leftUclAudiogram = LeftUclCurve.GetPureToneAudiogram();
            var rightUclAudiogram = RightUclCurve.GetPureToneAudiogram();
            // Curves whose GetPureToneAudiogram returns null are left out of the session.
            if (leftAcAudiogram != null)
                sessionData.AddPureToneAudiogram(leftAcAudiogram);
            if (rightAcAudiogram != null)
                sessionData.AddPureToneAudiogram(rightAcAudiogram);
            if (leftBcAudiogram != null)
                sessionData.AddPureToneAudiogram(leftBcAudiogram);
            if (rightBcAudiogram != null)
                sessionData.AddPureToneAudiogram(rightBcAudiogram);
            if (leftUclAudiogram != null)
                sessionData.AddPureToneAudiogram(leftUclAudiogram);
            if (rightUclAudiogram != null)
                sessionData.AddPureToneAudiogram(rightUclAudiogram);
            // Encoding always uses DataConverter200 whatever FormatType holds, so data loaded in
            // another format comes back in the 200 format.
            return (new DataConverter200()).GetAudiogramData(sessionData);
        }

        public int FormatType { get; set; }
        public AudiogramCurve LeftAcCurve { get; set; }
        public AudiogramCurve RightAcCurve { get; set; }
        public AudiogramCurve LeftBcCurve { get; set; }
        public AudiogramCurve RightBcCurve { get; set; }
        public AudiogramCurve LeftUclCurve { get; set; }
        public AudiogramCurve RightUclCurve { get; set; }

        /// <summary>
        /// A null list gives an empty collection rather than null, so every curve gets a usable
        /// collection. The foreach casts each element to TonePoint, so an element of any other type
        /// throws InvalidCastException.
        /// </summary>
        private ObservableCollection<AudiogramPoint> CopyAudiogramPoints(ArrayList points)
        {
            var copy = new ObservableCollection<AudiogramPoint>();

            if (points != null)
            {
                foreach (TonePoint point in points)
                {
                    var item = new AudiogramPoint(point);
                    copy.Add(item);
                }
            }

            return copy;
        }
    }
}
