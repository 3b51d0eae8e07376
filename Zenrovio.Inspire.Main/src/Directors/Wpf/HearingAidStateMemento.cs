/*
 * Holds a hearing aid's mute flag and its linked memory indices.
 */
namespace Zenrovio.Inspire.Main.Directors.Wpf
{
	internal class HearingAidStateMemento
	{
		public bool Muted { get; set; }
		public int[] LinkedMemoryIndices { get; set; }
	}
}
