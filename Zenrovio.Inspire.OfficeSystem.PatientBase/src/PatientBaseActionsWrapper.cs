/*
 * Presents a list of PatientBase actions as Common.IActions and hands out each entry as a
 * PatientBaseActionWrapper by index. The constructor copies the source with ToList, so Add and
 * Remove change only this wrapper's list, not the sequence it was built from. Add stores a new
 * action built through the shared API, not the given object.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using System.Collections.Generic;
    using System.Linq;

    public class PatientBaseActionsWrapper : Common.IActions
    {
        #region private fields
        private IList<Common.IPatientBaseAction> _actions;
        #endregion

        #region public constructors

        public PatientBaseActionsWrapper(IEnumerable<Common.IPatientBaseAction> actions)
        {
            // ToList throws on a null sequence, so IsSet is true for any constructed instance.
            _actions = actions.ToList();
        }
        #endregion

        #region public properties
        public int Count
        {
            get { return _actions.Count; }
        }

        public void Add(Common.IAction action)
        {
            // Group, description, code, format and both data blocks are copied, and the format
            // extension is set to zero. The new action is not saved here.
            Common.IPatientBaseAction newAction = PatientBaseOfficeSystemWrapper.PatientBaseAPI.CreateAction();
            newAction.ActionGroup = action.ActionGroup;
            newAction.Description = action.Description;
            Common.IPatientBaseDataType dataType = PatientBaseOfficeSystemWrapper.PatientBaseAPI.CreateDataType(action.DataType.Code, action.DataType.Format, 0);
            newAction.DataType = dataType;
            newAction.SetPrivateData(action.GetPrivateData());
            newAction.SetPublicData(action.GetPublicData());
            _actions.Add(newAction);
        }

        public Common.IAction GetAction(int index)
        {
            return new PatientBaseActionWrapper(_actions[index]);
        }
        #endregion

        public bool IsSet()
        {
            return _actions != null;
        }

        public void Remove(string actionId)
        {
            // When no action has that persistence ID, null is passed and nothing is removed unless
            // the list holds a null entry.
            _actions.Remove(FindActionFromActionID(actionId));
        }

        private Common.IPatientBaseAction FindActionFromActionID(string actionId)
        {
            foreach (Common.IPatientBaseAction patientBaseAction in _actions)
            {
                if (patientBaseAction.PersistenceID == actionId)
                {
                    return patientBaseAction;
                }
            }
            return null;
        }
    }
}
