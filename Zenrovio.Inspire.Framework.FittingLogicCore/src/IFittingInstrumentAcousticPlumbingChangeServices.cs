/*
 * Declares one parameterless method, returning nothing, that changes acoustic plumbing.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IFittingInstrumentAcousticPlumbingChangeServices
    {
        void ChangeAcousticPlumbing();
    }
}
