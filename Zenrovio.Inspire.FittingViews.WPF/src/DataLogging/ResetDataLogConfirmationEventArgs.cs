/*
 * Handler signature for reset data log confirmation, taking the sender and the event args.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public delegate void ResetDataLogConfirmationEventHandler( object sender, ResetDataLogConfirmationEventArgs e );
}
