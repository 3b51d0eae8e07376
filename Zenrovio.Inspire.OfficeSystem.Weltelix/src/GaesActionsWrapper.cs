using System;
using System.Collections.Generic;
using System.Linq;
using Gaes.GaesHub.IGaesService;
using IGaesService = Gaes.GaesHub.IGaesService;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// Wraps the native actions collection; Count and the lookups need IsSet true.
    /// </summary>
    public class GaesActionsWrapper : IActions
    {
        #region DataMembers
        private Actions _actions;
        #endregion

        #region Constuctors

        public GaesActionsWrapper(Actions actions) : base()
        {
            _actions = actions;
        }

        #endregion

        #region IActions Members

        public int Count
        {
            get
            {
                return _actions.Count;
            }
        }
        /// <summary>
        /// This completely does not work correctly, because nothing in the Gaes code prohibits multiple
        /// updates of an action, rather than just adding generic actions it sends in the IAction.
        /// Rightfully it should be adding IActions to the Action List, but that is not how Gaes works.
        /// </summary>
        /// <param name="action"></param>
        public void Add(IAction action)
        {
            // Add copies the description, data type fields and string data into a new native
            // action rather than storing the given one; ids and dates are not copied.
            IGaesService.Action newAction = new Service().CreateEmptyAction();
            newAction.Description = action.Description;
            DataType dataType = new DataType();
            dataType.Code = action.GaesDataType.Code;
            dataType.PublicFormat = action.GaesDataType.PublicFormat;
            dataType.PrivateFormat = action.GaesDataType.PrivateFormat;
            newAction.GaesDataType = dataType;
            newAction.PrivateData = action.PrivateData;
            newAction.PublicData = action.PublicData;
            _actions.Add(newAction);
        }

        public IAction GetAction(int index)
        {
            var actionList = _actions.Cast<IGaesService.Action>().ToList();
            
            return new GaesActionWrapper(actionList[index]);
        }

        public IAction GetActionById(int id)
        {
            // First match wins; returns null when no action has this id.
            foreach (IGaesService.Action action in _actions.Cast<IGaesService.Action>().ToList())
            {
                if (action.ActionId == id)
                {
                    return new GaesActionWrapper(action);
                }
            }
            return null;
        }

        #endregion

        #region IIsSet Members

        public bool IsSet()
        {
            return (_actions != null);
        }
        #endregion
    }
}
