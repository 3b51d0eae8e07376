using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.IO
{
    /// <summary>
    /// A file that holds an image of instrument memory as memory blocks: Load reads the file and
    /// MemoryBlocks gives its blocks (an image that cannot be edited throws on set).
    /// </summary>
    public interface IFlashMemoryImage
    {
        MemoryBlockDefinition[] MemoryBlocks
        {
            get;
            set;
        }

        void Load();
    }
}
