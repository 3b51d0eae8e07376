/*
 * Subscriber contract; the center calls Signal on each live subscriber for every broadcast.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
   public interface IFeatureNotification<T> where T: INotification
    {
        void Signal(T notification);
    }
}
