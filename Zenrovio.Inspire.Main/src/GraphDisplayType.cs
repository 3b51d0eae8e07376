namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// This enum contains values for the graph display type.
	/// </summary>
	public enum GraphDisplayType
	{
		/// <summary>
		/// The graph displays frequency versus output.
		/// </summary>
		FrequencyOutput,
		/// <summary>
		/// The graph displays frequency versus gain.
		/// </summary>
		FrequencyGain
	}
}
