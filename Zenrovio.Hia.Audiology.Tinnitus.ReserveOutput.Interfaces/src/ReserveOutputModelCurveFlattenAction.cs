namespace Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Interfaces
{
    /// <summary>
    /// What setting a tinnitus reserve output did to the model curve.
    /// </summary>
    public enum ReserveOutputModelCurveFlattenAction
    {
        NoAction,
        CurveFlatten
    }
}
