namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable;

    /// <summary>
    /// Push button attributes.
    /// </summary>
    public struct UserControlAttributes
    {
        #region Properties

        /// <summary>
        /// Gets/Sets the ear
        /// </summary>
        public Zenrovio.Hia.Audiology.Side Side;

        /// <summary>
        /// Gets/Sets the function
        /// </summary>
        public Zenrovio.Hia.Audiology.Instrument.UserControlFunction Function;

        /// <summary>
        /// Gets/sets the gesture
        /// </summary>
        public Zenrovio.Hia.Audiology.Instrument.UserControlGesture Gesture;

        #endregion Properties    

        /// <summary>
        /// Determines whether two separate userControlAttributes have similar enough gestures and functions that they can be considered equivalent
        /// for the purposes of UI defaults.
        /// </summary>
        /// <param name="other">The user control attributes we are comparing against.</param>
        /// <returns>True if the user controls are equivalent enough (eg, both ear volume controls) despite differences (eg, one device has clear
        /// gesture the other has press) to merit being displayed in the same column.</returns>
        public bool AreGesturesEquivalent(UserControlAttributes other)
        {
            // Two different functions still count as the same when both are sprinkler functions.
            var sameFunction = (other.Function == Function || 
                                    (Function.IsSprinkler() && other.Function.IsSprinkler())); 
            // Gestures match when IsGestureSimilar says so, or when both are rotate gestures, even
            // if they differ in other ways.
            var sameGesture = other.Gesture.IsGestureSimilar(Gesture) || (Gesture.IsRotate() && other.Gesture.IsRotate());
            
            // Both the function and the gesture must match for the two controls to share a column.
            return sameFunction && sameGesture;
        }
    }
}
