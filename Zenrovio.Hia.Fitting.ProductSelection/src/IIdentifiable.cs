/*
 * Declares a single method through which implementers return a name.
 */
namespace Zenrovio.Hia.Fitting.ProductSelection
{
    public interface IIdentifiable
    {
        string GetIdentifiableName();
    }
}
