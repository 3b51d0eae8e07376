/*
 * Sealed session model that cannot be created from outside and has no members.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Framework;
namespace Zenrovio.Inspire.Framework.MVC
{
  public sealed class SessionModel
  {
    private SessionModel()
    {
    }
  }
}
