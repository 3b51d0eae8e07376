namespace Zenrovio.Inspire.CounselingTools
{
    /// <summary>
    /// An enumeration of the different drawing modes.
    /// </summary>
    public enum DrawingMode
    {
        /// <summary>
        /// No drawing mode.
        /// </summary>
        None = 0,
        
        /// <summary>
        /// A freehand scribbling drawing mode.
        /// </summary>
        Freehand = 1,
        
        /// <summary>
        /// An elliptical drawing mode.
        /// </summary>
        Ellipse = 2,
        
        /// <summary>
        /// A rectangle drawing mode.
        /// </summary>
        Rectangle = 3,
        
        /// <summary>
        /// A straight line drawing mode.
        /// </summary>
        Line = 4,
        
        /// <summary>
        /// An arrow drawing mode.
        /// </summary>
        Arrow = 5,
    }
}
