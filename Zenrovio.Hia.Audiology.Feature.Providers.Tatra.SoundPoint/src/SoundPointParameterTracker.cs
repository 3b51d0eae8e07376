/*
 * A MEF export of a parameter tracker holds a lazily created observable collection of parameter
 * views, and each import gets its own instance because of the NonShared policy.
 * SoundPointParameterView holds one parameter's ID, channel, name, default and current value. It
 * raises PropertyChanged whenever the value is set.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	[Export(typeof(ISoundPointParameterTracker))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	class SoundPointParameterTracker : ISoundPointParameterTracker
	{
		private ObservableCollection<ISoundPointParameterView> _trackedParameters;
		public ObservableCollection<ISoundPointParameterView> TrackedParameters
		{
			get
			{
				// Creates the collection on first access, so callers never see null.
				if (_trackedParameters == null)
				{
					_trackedParameters = new ObservableCollection<ISoundPointParameterView>();
				}
				return _trackedParameters;
			}
		}
	}

	class SoundPointParameterView : INotifyPropertyChanged, ISoundPointParameterView
	{
		double _paramValue;

		public SoundPointParameterView(int paramID, int channelIndex, double paramValue, string paramName, double defaultParamValue) 
		{
			// Assigned through the property, which raises PropertyChanged, although nothing can be
			// subscribed yet while the constructor runs.
			ParamValue = paramValue; 
			ParamID = paramID;
			ChannelIndex = channelIndex;
			ParamName = paramName;
			DefaultParamValue = defaultParamValue;
		}

		public string ParamName { get; private set; }
		public int ParamID { get; private set; }
		public int ChannelIndex { get; private set; }
		public double DefaultParamValue { get; private set; }

		public double ParamValue
		{
			get { return _paramValue; }
			set
			{
				// Notifies on every assignment, even when the value is unchanged.
				_paramValue = value; 
				OnNotifyPropertyChanged("ParamValue");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnNotifyPropertyChanged(string propertyName)
		{
			// The null check skips raising the event when there are no subscribers.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
