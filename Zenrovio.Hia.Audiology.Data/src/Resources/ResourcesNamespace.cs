// The part's files import Zenrovio.Hia.Audiology.Resources, whose members came with none of them and
// none of them use; declaring the namespace lets those usings resolve.
namespace Zenrovio.Hia.Audiology.Resources
{
}
