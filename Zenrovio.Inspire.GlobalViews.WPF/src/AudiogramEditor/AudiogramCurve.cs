/*
 * Models one editable audiogram curve for WPF binding and turns it into a data-layer audiogram.
 * Side, CurveType and the point collection raise PropertyChanged when they are assigned. Callers
 * that change the collection in place call RaiseObservableCurvePointsChanged so that bindings on
 * the property read it again. GetPureToneAudiogram picks the audiogram class from CurveType and
 * builds its MeasuringCondition through GetMeasuringCondition and GetSignalOutput, which depend on
 * CurveType and Side. It then copies each point in collection order.
 */
using Zenrovio.AudiogramModule.Data;
using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    public class AudiogramCurve : System.ComponentModel.INotifyPropertyChanged
    {
        private Side _side;
        private PureToneAudiogramType _curveType;
        private ObservableCollection<AudiogramPoint> _observableCurvePoints;

        public Side Side
        {
            get { return _side; }
            set { _side = value; OnPropertyChanged("Side"); }
        }

        public PureToneAudiogramType CurveType
        {
            get { return _curveType; }
            set { _curveType = value; OnPropertyChanged("CurveType"); }
        }

        /// <summary>
        /// The collection of AudiogramPoints that consists of each curve.
        /// </summary>
        public ObservableCollection<AudiogramPoint> ObservableCurvePoints
        {
            get
            {
                // Created on first read so readers never get null, even after the setter was given
                // null; creating it here raises no PropertyChanged.
                if (_observableCurvePoints == null)
                {
                    _observableCurvePoints = new ObservableCollection<AudiogramPoint>();
                }
                return _observableCurvePoints;
            }
            set
            {
                _observableCurvePoints = value;
                OnPropertyChanged("ObservableCurvePoints");
            }
        }

        /// <summary>
        /// Builds a PureTone Audiogram from current values on this Curve.
        /// </summary>
        public PureToneAudiogram GetPureToneAudiogram()
        {
            // An empty curve yields null rather than an audiogram with no points, so callers must
            // handle a null result.
            if(ObservableCurvePoints.Count > 0)
            {
                // THR is the fallback for every type except UCL and MCL; for those two the THR
                // instance is replaced, so a measuring condition is built a second time.
                PureToneAudiogram audiogram = new ToneTHRAudiogram(GetMeasuringCondition());
                if (CurveType == PureToneAudiogramType.UCL)
                {
                    audiogram = new ToneUCLAudiogram(GetMeasuringCondition());
                }
                else if(CurveType == PureToneAudiogramType.MCL)
                {
                    audiogram = new ToneMCLAudiogram(GetMeasuringCondition());
                }
                audiogram.Side = Side;
                audiogram.CurveType = CurveType;
                // Each point is converted with GetTonePoint and added in the order it appears in
                // the collection.
                foreach(AudiogramPoint point in ObservableCurvePoints)
                    audiogram.AddPoint(point.GetTonePoint());
                return audiogram;
            }
            return null;
        }

        private MeasuringCondition GetMeasuringCondition()
        {
            MeasuringCondition measuringCondition = new MeasuringCondition();
            // For example, a Bone curve on the Left side gives SignalOutput1 BCL and Condition1
            // Masked, plus the fixed second-channel values Headphones, Unmasked and Pulsed.
            measuringCondition.SignalOutput1 = GetSignalOutput();
            measuringCondition.SignalOutput2 = SignalOutput.Headphones;
            // Only Air and Bone curves mark the first channel as masked; UCL, MCL and any other
            // type get Unmasked.
            if(CurveType == PureToneAudiogramType.Air || CurveType == PureToneAudiogramType.Bone)
            {
                measuringCondition.Condition1 = Condition.Masked;
            }
            else
            {
                measuringCondition.Condition1 = Condition.Unmasked;
            }
            measuringCondition.Condition2 = Condition.Unmasked;
            measuringCondition.SignalType1 = Signal.Continuous;
            measuringCondition.SignalType2 = Signal.Pulsed;
            return measuringCondition;
        }

        private SignalOutput GetSignalOutput()
        {
            SignalOutput output;
            // Binaural maps to the binaural output, and any side other than Left or Binaural falls
            // to the right-ear output; the default branch repeats the Air mapping, so a UCL curve
            // on the Right gives ACR.
            switch(CurveType)
            {
                case PureToneAudiogramType.Air:
                    if(Side == Side.Left)
                    {
                        output = SignalOutput.ACL;
                    }
                    else if (Side == Side.Binaural)
                    {
                        output = SignalOutput.HeadphoneBinaural;
                    }
                    else
                    {
                        output = SignalOutput.ACR;
                    }
                    break;
                case PureToneAudiogramType.Bone:
                    if(Side == Side.Left)
                    {
                        output = SignalOutput.BCL;
                    }
                    else if(Side == Side.Binaural)
                    {
                        output = SignalOutput.BoneConductorBinaural;
                    }
                    else
                    {
                        output = SignalOutput.BCR;
                    }
                    break;
                default:
                    if(Side == Side.Left)
                    {
                        output = SignalOutput.ACL;
                    }
                    else if (Side == Side.Binaural)
                    {
                        output = SignalOutput.HeadphoneBinaural;
                    }
                    else
                    {
                        output = SignalOutput.ACR;
                    }
                    break;
            }
            return output;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Needed after an in-place Add or Remove on the collection, which raises CollectionChanged
        /// on the collection but not PropertyChanged for this property.
        /// </summary>
        public void RaiseObservableCurvePointsChanged() { OnPropertyChanged("ObservableCurvePoints"); }
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null dereference.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
