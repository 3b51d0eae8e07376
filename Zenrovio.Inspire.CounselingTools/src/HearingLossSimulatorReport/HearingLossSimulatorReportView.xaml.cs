/*
 * Code-behind for the hearing loss simulator report view, which only loads its XAML. It also holds
 * a stand-alone view model implementation with fixed values.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.CounselingTools.HearingLossSimulatorReport
{
    /// <summary>
    /// Interaction logic for HearingLossSimulatorReportView.xaml
    /// </summary>
    public partial class HearingLossSimulatorReportView : UserControl
    {
        public HearingLossSimulatorReportView()
        { 
            InitializeComponent();
        }
    }

    /// <summary>
    /// Implements IHLSReportVM with constants only, so a designer can show sample captions, a
    /// binaural side and an unchecked normal audiogram without a real data source.
    /// </summary>
    public class HLSReportDesignTimeViewModel : IHLSReportVM
    {
        public string ArticulationIndexTextRight
        {
            get { return "Articulation Index + 20%"; }
        }

        public string ArticulationIndexTextLeft
        {
            get { return "Articulation Index + 20%"; }
        }

        public Hia.Audiology.Side CurrentSide
        {
            get { return Hia.Audiology.Side.Binaural; }
        }

        public string AudiogramTextLeft
        {
            get { return "Left Ear: Patient Audiogram"; }
        }

        public string AudiogramTextRight
        {
            get { return "Right Ear: Patient Audiogram"; }
        }

        public bool NormalAudiogramChecked
        {
            get { return false; }
        }
    }
}
