/*
 * Two-level task priority visible only inside this assembly, with High at zero.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    internal enum TaskPriority
    {
        High = 0,
        Normal
    }
}
