/*
 * Has one parameterless method that configures FBC initialization.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface ISideFBCConfigurationServices
    {
        void ConfigureFBCInitialization();
    }
}
