using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.ExternalProviders;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    /// <summary>
    /// Reads the gain targets of the SoundPoint space from the preset folder of the product
    /// (config folder, <see cref="FolderRoot"/>, then the provider's preset folder), one "*.txt" file per target in
    /// name order. A line "Location,x,y" places the target on the map (x and y relative, between 0 and 1; the first
    /// location is the active one); every other line is "frequency,soft,average,loud" gain offsets in dB.
    /// </summary>
    public abstract class SoundPointGainTargetReaderBase : ISoundPointGainTargetProvider
    {
        private ObservableCollection<ISoundPointGainTargetView> _gainTargets;

        protected SoundPointGainTargetReaderBase(ISoundPointProvider soundPointProvider, IAudiologyProviderFactory providerFactory)
        {
            SoundPointProvider = soundPointProvider;
            ProviderFactory = providerFactory;
            FittingVariableProvider = soundPointProvider.GetProvider<ISoundPointCurrentFittingVariableProvider>();
        }

        protected ISoundPointProvider SoundPointProvider { get; private set; }

        protected IAudiologyProviderFactory ProviderFactory { get; private set; }

        protected ISoundPointCurrentFittingVariableProvider FittingVariableProvider { get; private set; }

        /// <summary>
        /// The product's folder of preset folders, below the config folder.
        /// </summary>
        protected abstract string FolderRoot { get; }

        /// <summary>
        /// The targets are read once, on first use.
        /// </summary>
        public ObservableCollection<ISoundPointGainTargetView> GainTargets
        {
            get { return _gainTargets ?? (_gainTargets = ReadGainTargets()); }
        }

        private ObservableCollection<ISoundPointGainTargetView> ReadGainTargets()
        {
            var gainTargets = new ObservableCollection<ISoundPointGainTargetView>();
            var folder = Path.Combine(Path.Combine(SDKAppSettings.ConfigPath, FolderRoot.Replace('\\', Path.DirectorySeparatorChar)), SoundPointProvider.GetPresetFolder());
            if (!Directory.Exists(folder))
            {
                return gainTargets;
            }
            foreach (var fileName in Directory.GetFiles(folder, "*.txt").OrderBy(name => name, StringComparer.OrdinalIgnoreCase))
            {
                gainTargets.Add(ReadGainTarget(fileName));
            }
            return gainTargets;
        }

        private SoundPointGainTargetData ReadGainTarget(string fileName)
        {
            var gainTarget = new SoundPointGainTargetData
            {
                FileName = fileName,
                SoftTargetGainOffsets = new Curve(),
                AverageTargetGainOffsets = new Curve(),
                LoudTargetGainOffsets = new Curve()
            };
            var width = FittingVariableProvider.CanvasWidth;
            var height = FittingVariableProvider.CanvasHeight;
            var hasLocation = false;
            foreach (var line in File.ReadAllLines(fileName).Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                var fields = line.Split(',').Select(f => f.Trim()).ToArray();
                if (string.Equals(fields[0], "Location", StringComparison.OrdinalIgnoreCase))
                {
                    gainTarget.AddSpaceLocation(width, height, Parse(fields[1]) * width, Parse(fields[2]) * height);
                    hasLocation = true;
                    continue;
                }
                var frequency = int.Parse(fields[0], CultureInfo.InvariantCulture);
                gainTarget.SoftTargetGainOffsets[frequency] = Parse(fields[1]);
                gainTarget.AverageTargetGainOffsets[frequency] = Parse(fields[2]);
                gainTarget.LoudTargetGainOffsets[frequency] = Parse(fields[3]);
            }
            if (!hasLocation)
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "The SoundPoint preset {0} has no location.", fileName));
            }
            gainTarget.SetActiveRelativePointIndex(0);
            return gainTarget;
        }

        private static double Parse(string value)
        {
            return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
