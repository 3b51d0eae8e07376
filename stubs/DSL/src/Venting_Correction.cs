// Stand-in for the native DSL m[i/o] prescription library (commercial, native), which no registry serves: the vent the venting correction is for.
namespace DSL
{
    /// <summary>
    /// Holds the vent size. The correction itself belongs to the prescription, which this stand-in does not have.
    /// </summary>
    public struct Venting_Correction
    {
        int m_ventSize;

        public Venting_Correction(int ventSize)
        {
            m_ventSize = ventSize;
        }
    }
}
