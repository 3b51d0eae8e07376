/*
 * Names three sweep speeds that take implicit values 0, 1 and 2, so reordering the members changes
 * their numeric values.
 */
namespace Zenrovio.Hia.Fitting.Communications
{
    public enum SweepSpeed
    {
        Slow,
        Medium,
        Fast
    }
}
