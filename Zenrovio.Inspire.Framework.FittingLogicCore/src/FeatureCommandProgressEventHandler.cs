/*
 * Declares the handler signature for feature-command progress events, which carry
 * FeatureCommandProgressArgs.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public delegate void FeatureCommandProgressEventHandler(object sender, FeatureCommandProgressArgs e);
}
