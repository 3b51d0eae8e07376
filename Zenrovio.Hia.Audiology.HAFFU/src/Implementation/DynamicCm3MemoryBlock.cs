/*
 * Chooses one of two memory types according to which CM3 image is active. The pair and the image
 * are fixed at construction. Active and Inactive therefore always return opposite members of the
 * pair. Both throw for any ActiveCM3 value other than Image1 or Image2.
 */
using System;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.HAFFU.Implementation
{
    public class DynamicCm3MemoryBlock
    {
        private readonly MemoryTypeID _block1;
        private readonly MemoryTypeID _block2;
        private readonly ActiveCM3 _activeCm3;

        /// <summary>
        /// block1 must be the memory type that belongs to Image1, and block2 the one that belongs
        /// to Image2. If they are swapped, the results of Active and Inactive are swapped too.
        /// </summary>
        public DynamicCm3MemoryBlock(ActiveCM3 activeCm3, MemoryTypeID block1,MemoryTypeID block2)
        {
            _activeCm3 = activeCm3;
            _block1 = block1;
            _block2 = block2;
        }

        public MemoryTypeID Active
        {
            get
            {
                switch (_activeCm3)
                {
                    case ActiveCM3.Image1:
                        return _block1;
                    case ActiveCM3.Image2:
                        return _block2;
                    default:
                        throw new System.Exception(string.Format(CultureInfo.CurrentCulture,
                            "Could not determine the active static section. {0} is an unexpected value.", _activeCm3));
                }
            }
        }

        /// <summary>
        /// Mirrors Active. With Image1 active, Active gives block1 and Inactive gives block2, and
        /// with Image2 active they swap.
        /// </summary>
        public MemoryTypeID Inactive
        {
            get
            {
                switch (_activeCm3)
                {
                    case ActiveCM3.Image1:
                        return _block2;
                    case ActiveCM3.Image2:
                        return _block1;
                    default:
                        throw new System.Exception(string.Format(CultureInfo.CurrentCulture,
                            "Could not determine the active static section. {0} is an unexpected value.", _activeCm3));
                }
            }
        }
    }
}
