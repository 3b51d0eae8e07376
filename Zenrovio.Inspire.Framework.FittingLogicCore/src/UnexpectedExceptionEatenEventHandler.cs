/*
 * Event signature carrying UnexpectedExceptionEatenEventArgs, using the usual sender-and-arguments
 * pattern.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public delegate void UnexpectedExceptionEatenEventHandler(object sender, UnexpectedExceptionEatenEventArgs e);
}
