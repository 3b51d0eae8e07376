namespace Zenrovio.Inspire.Main.Directors
{
    /// <summary>
    /// Decorator hooks for context-menu actions; OtherSideDecorator reaches the opposite ear's
    /// decorator.
    /// </summary>
    public interface IContextMenuDecoratorHandles
    {
        /// <summary>
        /// Used to ensure that the graph is centered on the current curve.
        /// </summary>
        void AutoCenterGraph();

        /// <summary>
        /// Gets the other side's decorator.
        /// </summary>
        /// <value>
        /// The other side decorator.
        /// </value>
        GraphDecoratorBase OtherSideDecorator { get; }
    }
}
