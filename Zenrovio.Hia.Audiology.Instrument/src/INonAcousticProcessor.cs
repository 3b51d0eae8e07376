namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Interface which will be implemented in all components which would like to do processing on a non acoustic basis.  Each of these components
    /// need to be processed only once.
    /// </summary>
    public interface INonAcousticProcessor
    {
        #region Methods
        /// <summary>
        /// Does all the necessary none acuostic processing
        /// </summary>
        void DoNonAcousticProcessing(IMemory masterMemory);

        #endregion Methods
    }
}
