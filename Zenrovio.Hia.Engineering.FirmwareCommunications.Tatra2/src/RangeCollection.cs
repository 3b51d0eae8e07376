/*
 * A List of ObjectFileRange with no added members, under its own type name.
 */
namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    using System.Collections.Generic;

    public class RangeCollection : List<ObjectFileRange>
    {
    }
}
