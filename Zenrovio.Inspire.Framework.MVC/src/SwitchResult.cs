/*
 * Holds a switch outcome: the new side and each side's new memory index, all taken from the
 * constructor, which replaces the -1 defaults.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class SwitchResult
    {
        public Side _NewSide;
        public int _NewRightMemoryIndex = -1;
        public int _NewLeftMemoryIndex = -1;

        public SwitchResult(Side newSide, int newRightMemoryIndex, int newLeftMemoryIndex)
        {
            _NewSide = newSide;
            _NewRightMemoryIndex = newRightMemoryIndex;
            _NewLeftMemoryIndex = newLeftMemoryIndex;
        }
    }
}
