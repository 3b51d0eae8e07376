namespace Zenrovio.Hia.Audiology.Communications
{
    public sealed partial class FeatureCommandAgent
    {
        /// <summary>
        /// Runs on the instrument before a new acoustic plumbing item (receiver, tube, dome, vent) is used:
        /// the feedback canceller initialization and the self-check baseline were measured with the old
        /// coupling, so both are cleared (the fitting logic calls this when either of them is affected).
        /// </summary>
        public void AcousticPlumbingItemChangePreActions()
        {
            ClearFBCInitialization();
            RunSelfDiagnosticsClear();
        }
    }
}
