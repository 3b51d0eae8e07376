using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Main.Directors;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Base class for all sub decorator classes.
    /// </summary>
    public abstract class MainGraphSubDecorator : FittingDecoratorBase
    {
        /// <summary>Construction.</summary>
        public MainGraphSubDecorator(FittingDirector director)
            : base(director)
        {

        }

        /// <summary>
        /// For use in Unit Testing only!
        /// </summary>
        public MainGraphSubDecorator(InspireFittingController controller)
            : base(controller)
        {
            
        }
    }
}
