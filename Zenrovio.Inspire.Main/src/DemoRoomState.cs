namespace Zenrovio.Inspire.Main {
	/// <summary>
    /// This enum contains values for the demo room state.
	/// </summary>
    public enum DemoRoomState {
		/// <summary>
        /// The DemoRoom state is graph.
		/// </summary>
        Graph,
        /// <summary>
        /// The DemoRoom state is Active.
        /// </summary>
        DemoRoomActive,
        /// <summary>
        /// The DemoRoom state is Muted.
        /// </summary>
        DemoRoomMuted
    }
}
