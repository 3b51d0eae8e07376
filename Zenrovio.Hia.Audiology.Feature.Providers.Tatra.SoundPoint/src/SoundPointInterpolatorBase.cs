/*
 * Builds a parameter-value matrix _P with one column per gain-target preset and one row per
 * parameter/channel pair, then interpolates across it for a point on the map. Initialize sizes _P
 * from the current gain targets and channel count, clears the per-preset tables, applies the
 * firmware extension and passes itself to the preset generator's TrainPresets. It then
 * re-interpolates at each preset's own point in VerifyInterpolation. Per-preset values are
 * collected as dictionaries by AddToParameterValueInterpolationTable and copied into a column by
 * StoreParametersIntoP. DoSpaceInterpolation turns distances to every preset into interpolated
 * values through the interpolation strategy, passes them through the provider's rules, writes them
 * to register parameters and records them in the parameter tracker.
 */
using Zenrovio.Hia.Audiology.Feature.SoundPoint.ExternalProviders;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Matrix = MathNet.Numerics.LinearAlgebra.Matrix<double>;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    /// <summary>
    /// Flattens every gain-target preset's parameter values into the columns of _P and interpolates
    /// across them for a map position.
    /// </summary>
    public abstract class SoundPointInterpolatorBase : IParameterValueMatrixSerializer
    {
        public const int MAX_OUTPUT_INPUT_LEVEL = 200;
        /// <summary>
        /// Rows are parameter/channel pairs (_r) and columns are presets (_q). The strategy trains
        /// on and interpolates from this matrix.
        /// </summary>
        protected Matrix _P;
        protected int _q;
        protected int _r;
        protected HIAInstrument hiaInstrument;
        protected ISoundPointCurrentFittingVariableProvider fittingVariableProvider;
        protected IInterpolationStrategy _strategy;

        
        protected IInterpolationGenerator _presetGenerator;
        protected ISoundPointGainTargetProvider _gainTargetProvider;

        protected IAudiologyProviderFactory ProviderFactory { get; set; }
        protected ISoundPointProvider SoundPointProvider { get; set; }
        protected ISoundPointParameterTracker ParameterTracker;
        /// <summary>
        /// One dictionary per preset in the order AddToParameterValueInterpolationTable is called.
        /// A dictionary's position in this list is the Q that StoreParametersIntoP copies into
        /// column Q of _P.
        /// </summary>
        private List<Dictionary<ParamIdentifier, Dictionary<int, double>>> _parameterP = new List<Dictionary<ParamIdentifier, Dictionary<int, double>>>(10);

        /// <summary>
        /// GetProvider returns whatever the provider holds at this moment. In
        /// SoundPointProviderBase, Initialize sets the strategy, generator and gain-target fields
        /// before calling GetInterpolator, so an interpolator built there receives them. One built
        /// earlier would hold null.
        /// </summary>
        public SoundPointInterpolatorBase(HIAInstrument inHIAInstrument, IAudiologyProviderFactory providerFactory, ISoundPointProvider soundPointProvider)
        {
            SoundPointProvider = soundPointProvider;
            this.hiaInstrument = inHIAInstrument;
            ProviderFactory = providerFactory;

            fittingVariableProvider = soundPointProvider.GetProvider<ISoundPointCurrentFittingVariableProvider>();
            _strategy = soundPointProvider.GetProvider<IInterpolationStrategy>();
            _presetGenerator = soundPointProvider.GetProvider<IInterpolationGenerator>();
            _gainTargetProvider = soundPointProvider.GetProvider<ISoundPointGainTargetProvider>();
            ParameterTracker = soundPointProvider.GetProvider<ISoundPointParameterTracker>();
        }

        /// <summary>
        /// The order matters: _q must be known before _P is built, and _parameterP must be cleared
        /// before TrainPresets so that preset indices start again at 0.
        /// </summary>
        public void Initialize()
        {
            // This can change if the operator drags the map if we're using auto active loss
            _q = _gainTargetProvider.GainTargets.Count;
            _strategy.Init(_q);
            
            // This number is likely 16 every time we do interpolation. Unless they change the protocol to allow more channels.
            _r = SoundPointProvider.MaxChannels * _presetGenerator.ParameterIdentifierCount;

            // _r is the number of unique channel/parameter combinations. Each one will have a target value, for each 
            // Q (the number of presets to interpolate across. Q will grow big if auto active loss is enabled)
            _P = Matrix.Build.Dense(_r, _q);
            _parameterP.Clear();
            
            SoundPointProvider.ApplyFirmwareExtension();
            _presetGenerator.UpdateSubjectiveSpaceRegisterParametersInCurrentMemory();
            _presetGenerator.TrainPresets(this);
            // VerifyInterpolation runs after TrainPresets because it compares interpolations
            // against the _P columns filled during training.
            VerifyInterpolation();
        }

        // Q is the identifier for the preset to do the given-func with.
        public void AddToParameterValueInterpolationTable(HIAInstrument hiaInstrument, MemoryTypeID memoryTypeID,
            IEnumerable<RegisterMemoryParameterMap> parameterMaps, int numberOfChannels)
        {
            // This collection would be... 24(paramIds we want, both reg and mem) * 16(channel count - let's just assume 16 channels per paramID) * 2(preset count) 
            // = 768 entries should be good initial size.
            var parameterP = new Dictionary<ParamIdentifier, Dictionary<int, double>>(24);
                       
            foreach (var paramPair in parameterMaps)
            {              
                for (int channelIndex = 0; channelIndex < numberOfChannels; ++channelIndex)
                {                   
                    Dictionary<int, double> channelValueDict = null;
                    // Add a (channel i, p_i) pair in the parameterP dictionary for each channel
                    if(!parameterP.TryGetValue(paramPair.MemoryParameter, out channelValueDict))
                    {
                        channelValueDict = new Dictionary<int, double>(SoundPointProvider.MaxChannels);
                        parameterP.Add(paramPair.MemoryParameter, channelValueDict);
                    }
                    var paramValue = hiaInstrument.GetParamValue(memoryTypeID, paramPair.MemoryParameter, channelIndex);
                    channelValueDict.Add(channelIndex, paramValue);
                }
            }
            _parameterP.Add(parameterP);
        }

        public void StoreParametersIntoP(int Q)
        {
            // ElementAt throws when Q is not below the number of presets added since Initialize.
            var P = _parameterP.ElementAt(Q);
            var rIndex = 0;
            // Rows are filled parameter by parameter and channel by channel, in the dictionaries'
            // enumeration order. DoSpaceInterpolation and VerifyInterpolation read them back
            // assuming the HardCodedParameterIdentifiers order with MaxChannels values per
            // parameter, so the orders and counts must agree. A total above _r throws.
            foreach (ParamIdentifier paramId in P.Keys)
            {
                Dictionary<int, double> paramValues = P[paramId];
                foreach (var paramVal in paramValues.Values)
                {
                    _P[rIndex, Q] = paramVal;
                    ++rIndex;
                }
            }
        }

        /// <summary>
        /// Builds a column vector u with one absolute distance per gain target and lets the
        /// strategy turn it and _P into interpolated values. Row q of u pairs with column q of _P
        /// only while the gain-target list is unchanged since Initialize.
        /// </summary>
        protected Matrix GetInterpolationMatrix(double xMapPosition, double yMapPosition)
        {
            // q and r dimensions are a little strange, and actually should be swapped in that r should really be the row dimension, and q should be the col.
            // setup the distance vector 'u', where u[q] = distance from q to the target location
            var qIndex = 0;
            var u = Matrix.Build.Dense(_gainTargetProvider.GainTargets.Count, 1);
            var maxDistance = Double.MinValue;
            foreach (ISoundPointGainTargetView gainTarget in _gainTargetProvider.GainTargets)
            {
                var relativePoint = ((SoundPointGainTargetData)gainTarget).RelativePoint;
                var yDiff = yMapPosition - relativePoint.Y;
                var xDiff = xMapPosition - relativePoint.X;
                // This is a way to calculate the distance from one point to another if you don't have the endpoints, just the x,y difference.
                var distance = yDiff == 0 ? xDiff : xDiff == 0 ? yDiff : yDiff / (Math.Sin(Math.Atan(yDiff / xDiff)));
                u[qIndex, 0] = Math.Abs(distance);
                maxDistance = Math.Max(maxDistance, Math.Abs(distance));
                ++qIndex;
            }
            
            return _strategy.Interpolate(u, _P);
        }

        public virtual void DoSpaceInterpolation(double xMapPosition, double yMapPosition)
        {
            Matrix I = GetInterpolationMatrix(xMapPosition, yMapPosition);
            I = I.Transpose(); // MathNet.Numerics 5 returns the transpose; the older Matrix transposed in place

            // From the way VerifyInterpolation reads it, the interpolation is one column of _r
            // values, so after the transpose row 0 holds all of them in _P row order.
            var interpolatedValues = I.ToRowArrays()[0];
            var enforcedValues = SoundPointProvider.EnforceRules(interpolatedValues);

            // enforcedValues needs to map to the proper regParamIDs. There are maxchannels for each regParamID.
            // Preset description file writes all the values of a given regParamID one after the other before
            // moving to the next regParamID. So just keep a counter as we iterate through the values.
            var index = 0;
            foreach (RegisterMemoryParameterMap map in _presetGenerator.HardCodedParameterIdentifiers)
            {
                for (int channelIndex = 0; channelIndex < SoundPointProvider.MaxChannels; ++channelIndex)
                {
                    // The value written may differ from the interpolated one after EnforceRules.
                    // The tracker records the value read back after the set, with the first
                    // preset's _P entry as its default.
                    hiaInstrument.SetParamValue(_presetGenerator.RegisterMemoryTypeID, map.RegisterParameter, channelIndex,
                        enforcedValues[index], false);
                    AddTrackedParameter(map.RegisterParameter, channelIndex,
                        hiaInstrument.GetParamValue(_presetGenerator.RegisterMemoryTypeID, map.RegisterParameter, channelIndex),
                        Enum.GetName(typeof(ParamIdentifier), map.RegisterParameter), _P[index, 0]);
                    ++index;
                }
            }
        }

        /// <summary>
        /// Interpolates at each gain target's own point and clamps the result to the parameter
        /// definition's range. Every entry that differs exactly from the stored _P value is logged.
        /// The comparison runs even when logging is off; WriteParameterSpecificationData then
        /// returns at once.
        /// </summary>
        protected void VerifyInterpolation()
        {
            int memIndex = fittingVariableProvider.CurrentMemoryIndex;
            var fittingMem = hiaInstrument.FittingMDA;

            FileStream specFile = null;
            var enableVerifyInterpolationLog = false;

            // Logging is on only when the app setting parses as true. A missing or unparsable
            // value leaves specFile null. File.Create overwrites any existing file for the same
            // instrument side.
            if (Boolean.TryParse(ConfigurationManager.AppSettings["SubjectiveSpace_WriteVerifyInterpolationLog"], out enableVerifyInterpolationLog) && enableVerifyInterpolationLog)
            {
                specFile = File.Create(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), 
                    String.Format(CultureInfo.InvariantCulture, "CheckSubjectiveSpaceParameterSpec{0}.csv", hiaInstrument.Side)));
            }

            int Q = 0;
            foreach (SoundPointGainTargetData gainTargetData in _gainTargetProvider.GainTargets)
            {
                Matrix I = GetInterpolationMatrix(gainTargetData.RelativePointX, gainTargetData.RelativePointY);                
                // The definitions are rebuilt for each preset. A MemoryParameter repeated in
                // HardCodedParameterIdentifiers would make Add throw.
                var paramDefDict = new Dictionary<ParamIdentifier, IParamDefinition>(3);
                foreach (RegisterMemoryParameterMap map in _presetGenerator.HardCodedParameterIdentifiers)
                {
                    // The definition read at channel 0 supplies the min and max for every channel
                    // of that parameter.
                    paramDefDict.Add(map.MemoryParameter, hiaInstrument.FirmwareData.GetParamDefinition(_presetGenerator.GetFirmwareMemory(memIndex), map.MemoryParameter, 0));
                }
                
                var i = 0;
                foreach (RegisterMemoryParameterMap map in _presetGenerator.HardCodedParameterIdentifiers)
                {
                    for (int channelIndex = 0; channelIndex < SoundPointProvider.MaxChannels; ++channelIndex)
                    {
                        var interpolatedValue = I[i,0];
                        var paramDef = paramDefDict[map.MemoryParameter];
                        bool exceededMax = false, exceededMin = false;
                        if (interpolatedValue > paramDef.MaxValue)
                        {
                            interpolatedValue = paramDef.MaxValue;
                            exceededMax = true;
                        }
                        else if (interpolatedValue < paramDef.MinValue)
                        {
                            interpolatedValue = paramDef.MinValue;
                            exceededMin = true;
                        }
                        // Values are compared with exact equality, so any rounding difference from
                        // the strategy is written out.
                        if (_P[i,Q] != interpolatedValue)
                        {
                            WriteParameterSpecificationData(specFile, map.MemoryParameter, channelIndex, _P[i, Q], interpolatedValue, exceededMax, exceededMin, gainTargetData.Title);
                        }
                        ++i;
                    }
                }
                ++Q;
            }
            if (specFile != null)
                specFile.Close();
        }

        #region Brought in from EcoConvert
        
        /// <summary>
        /// Updates only ParamValue on an existing entry for the same parameter and channel. The
        /// name and default kept are the ones from when the entry was first added.
        /// </summary>
        protected void AddTrackedParameter(ParamIdentifier paramID, int channelIndex, double paramValue, String paramName, double defaultParamValue)
        {
            var matching = ParameterTracker.TrackedParameters.Where(trackedParameter => trackedParameter.ParamID == (int)paramID && trackedParameter.ChannelIndex == channelIndex);
            if (matching != null && matching.Count() > 0)
            {
                matching.First().ParamValue = paramValue;
                return;
            }
            ParameterTracker.TrackedParameters.Add(new SoundPointParameterView((int)paramID, channelIndex, paramValue, paramName, defaultParamValue));
        }

        /// <summary>
        /// Writes one CSV row with these columns: preset, parameter, channel, stored value,
        /// interpolated value, exceeded-max flag, exceeded-min flag and absolute difference. The
        /// row is flushed straight away, so rows written before an exception stay in the file.
        /// </summary>
        private void WriteParameterSpecificationData(FileStream paramSpecFile, ParamIdentifier paramID, int channelIndex, double actualParamValue, double interpolatedParamValue, bool exceededMax, bool exceddedMin, string presetName)
        {
            if (paramSpecFile == null)
                return;
            var diff = Math.Abs(actualParamValue - interpolatedParamValue);

            var sb = new StringBuilder(500);
            sb.Append(presetName);
            sb.Append(",");
            sb.Append(paramID);
            sb.Append(",");
            sb.Append(channelIndex);
            sb.Append(",");
            sb.Append(actualParamValue);
            sb.Append(",");
            sb.Append(interpolatedParamValue);
            sb.Append(",");
            sb.Append(exceededMax);
            sb.Append(",");
            sb.Append(exceddedMin);
            sb.Append(",");
            sb.Append(diff);
            sb.Append(Environment.NewLine);

            var msg = Encoding.UTF8.GetBytes(sb.ToString());
            paramSpecFile.Write(msg, 0, msg.Length);

            paramSpecFile.Flush();
        }

        /// <summary>
        /// Writes one row per frequency of the target curve that the model curve also contains. The
        /// columns are preset, curve name, frequency, target, model and absolute difference. A null
        /// file or curve writes nothing.
        /// </summary>
        public void WriteCurveSpecificationData(FileStream specFile, Curve targetCurve, Curve modelCurve, string curveName, string presetName)
        {
            if (specFile == null || targetCurve == null || modelCurve == null)
                return;
            foreach (var frequency in targetCurve.Keys)
            {
                if (modelCurve.ContainsKey(frequency) && targetCurve.ContainsKey(frequency))
                {
                    var diff = Math.Abs(modelCurve[frequency] - targetCurve[frequency]);

                    var sb = new StringBuilder(500);
                    sb.Append(presetName);
                    sb.Append(",");
                    sb.Append(curveName);
                    sb.Append(",");
                    sb.Append(frequency);
                    sb.Append(",");
                    sb.Append(targetCurve[frequency]);
                    sb.Append(",");
                    sb.Append(modelCurve[frequency]);
                    sb.Append(",");
                    sb.Append(diff);
                    sb.Append(Environment.NewLine);

                    var msg = Encoding.UTF8.GetBytes(sb.ToString());
                    specFile.Write(msg, 0, msg.Length);

                    specFile.Flush();
                }
            }
        }
        #endregion
        #region IParameterValueMatrixSerializer
        public void StoreWeights(int currentQ, int otherQ, double distance)
        {
            _strategy.StoreWeights(currentQ, otherQ, distance);
        }

        public void Train()
        {
            // The strategy receives the whole _P and the preset count fixed at Initialize.
            _strategy.Train(_P, _q);
        }

        public void DoInterpolation(double xMapPosition, double yMapPosition)
        {
            // Goes through the virtual DoSpaceInterpolation, so a derived override also applies
            // here.
            DoSpaceInterpolation(xMapPosition, yMapPosition);
        }
        public void UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory()
        {
            _presetGenerator.UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory();
        }
        #endregion

        public ObservableCollection<ISoundPointGainTargetView> GainTargets
        {
            // Returns the provider's live collection, not a copy, so its count can differ from the
            // _q fixed at Initialize.
            get { return _gainTargetProvider.GainTargets; }
        }
    }
}
