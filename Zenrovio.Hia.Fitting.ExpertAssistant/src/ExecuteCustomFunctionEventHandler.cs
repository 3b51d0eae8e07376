using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.ExpertAssistant
{
    /// <summary>
    /// Delegate used to execute a custom function
    /// </summary>
    public delegate void ExecuteCustomFunctionEventHandler(object sender, ExecuteCustomFunctionEventArgs e);
}
