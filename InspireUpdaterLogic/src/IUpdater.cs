/*
 * Defines a one-method contract whose implementers start an update process and return an int.
 */
namespace InspireUpdaterLogic
{
    public interface IUpdater
    {
        int StartUpdateProcess();
    }
}
