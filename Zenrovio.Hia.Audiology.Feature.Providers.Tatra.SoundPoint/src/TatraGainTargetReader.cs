/*
 * Gain-target reader that reads presets under the "SubjectiveSpace16\" root. It can insert a flat
 * "Default" gain target at the front of a collection when no target there is titled Default.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	public class TatraGainTargetReader : SoundPointGainTargetReaderBase
	{
		public TatraGainTargetReader(ISoundPointProvider soundPointProvider, IAudiologyProviderFactory providerFactory) : base(soundPointProvider, providerFactory) { }

		protected override string FolderRoot => @"SubjectiveSpace16\";

		private void AddDefaultPresetGainTarget(ObservableCollection<ISoundPointGainTargetView> GainTargets)
		{
			// Nothing is added if any existing target already has the title Default.
			if (GainTargets.Where(gainTarget => gainTarget.Title == "Default").Count() == 0)
			{
				// The flat curve has sixteen points, keyed from 200 to 7500 in steps, and every
				// offset is zero.
				var curve = new Curve(	new System.Collections.Generic.Dictionary<int, double>()
										{
											{200, 0}, 	{500, 0}, 	{1000, 0}, 	{1500, 0}, 
											{2000, 0}, 	{2500, 0}, 	{3000, 0}, 	{3500, 0}, 
											{4000, 0}, 	{4500, 0}, 	{5000, 0}, 	{5500, 0}, 
											{6000, 0}, 	{6500, 0}, 	{7000, 0}, 	{7500, 0}
										}
				);

				var defaultPointer = new SoundPointGainTargetData();
				// Each of the three levels gets its own copy of the curve rather than sharing one
				// instance.
				defaultPointer.SoftTargetGainOffsets = curve.CloneCurve();
				defaultPointer.AverageTargetGainOffsets = curve.CloneCurve();
				defaultPointer.LoudTargetGainOffsets = curve.CloneCurve();
				// The location is given from the canvas width and height, with both remaining
				// arguments zero.
				defaultPointer.AddSpaceLocation(FittingVariableProvider.CanvasWidth, FittingVariableProvider.CanvasHeight, 0, 0);
				defaultPointer.FileName = @"C:\Default.txt";
				defaultPointer.SetActiveRelativePointIndex(0);
				// Inserting at index 0 puts the default target first in the collection.
				GainTargets.Insert(0, defaultPointer);
			}
		}
	}
}
