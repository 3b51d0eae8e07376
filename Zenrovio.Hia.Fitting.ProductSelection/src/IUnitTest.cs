/*
 * Declares one method that reports, as a bool, whether an item matches.
 */
using System.Xml.Serialization;


namespace Zenrovio.Hia.Fitting.ProductSelection
{
    public interface IUnitTest
    {
        bool ContainsMatch(object item);
    }
}
