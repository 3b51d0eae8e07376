namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
	/// Summary description for CompositeUndoEventArgs.
	/// </summary>
	public class CompositeUndoEventArgs : System.EventArgs
	{
        /// <summary>
        /// Readonly fields can only be set by the constructors.
        /// </summary>
        public readonly string Description;
        /// <summary>
        /// Defaults to Both so that the single-argument constructor yields a change applying to
        /// both ears; the two-argument constructor overwrites it after chaining.
        /// </summary>
        public readonly Hia.Audiology.Side Side = Hia.Audiology.Side.Binaural;

        /// <summary>
        /// Composite undo event constructor.
        /// </summary>
        /// <param name="description">Description of the occurred change.</param>
        public CompositeUndoEventArgs(string description)
		{
            Description = description;  // Set description.
        }

        /// <summary>
        /// Composite undo event constructor.
        /// </summary>
        /// <param name="description">Description of the occurred change.</param>
        /// <param name="side">Side of fitting the change applies to.</param>
        public CompositeUndoEventArgs(string description, Hia.Audiology.Side side) : this(description)
        {
            // Runs after this(description) has set Description, so both fields end up assigned.
            Side = side; // Set desired side.
        }
    }
}
