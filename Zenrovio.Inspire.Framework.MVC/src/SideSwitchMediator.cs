namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Base mediator. It handles no switches: IsMediationManaged is false and ManageSideSwitch
    /// returns null.
    /// </summary>
    public class SideSwitchMediator
    {
        protected SideSwitchMemento _Memento;

        public SideSwitchMediator(SideSwitchMemento memento)
        {
            _Memento = memento;
        }

        public SideSwitchMediator()
        {
        }

        public SideSwitchMemento Memento { get { return _Memento; } set { _Memento = value; } }
        public virtual bool IsMediationManaged { get { return false; } }

        /// <summary>
        ///     Manage the Context Switching algorithim when both sides are connected, or when 'Both' or 'None' is selected.
        /// </summary>
        public virtual SwitchResult ManageSideSwitch()
        {
            return null;
        }
    }
}
