using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Inspire.Main.Patterns;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
namespace Zenrovio.Inspire.Main {
	/// <summary>
	/// Interface of a GUI aggregation class. 
	/// </summary>
	public interface IDecorator {
		/// <summary>
		/// Constructs the GUI.
		/// </summary>
		void Decorate();

		/// <summary>
		/// Breaks down the GUI.
		/// </summary>
		void UnDecorate();
	}
}
