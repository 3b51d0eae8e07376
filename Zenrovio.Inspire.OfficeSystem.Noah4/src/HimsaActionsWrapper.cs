/*
 * Adapts a Noah Actions collection to the application's IActions interface. Add builds a new Noah
 * action from an application action by copying its group, description, data type, private and
 * public data, and an optional fast view, then appends it to the wrapped collection. GetAction
 * wraps the stored item at an index in a new HimsaActionWrapper. Count, GetAction and Remove pass
 * straight through to the wrapped collection.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Himsa.Noah.Modules;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    public class HimsaActionsWrapper : IActions
    {
        /// <summary>
        /// The wrapped Noah collection. IsSet is the only member that checks it for null.
        /// </summary>
        Himsa.Noah.Modules.Actions _actions;
        
        public HimsaActionsWrapper(Himsa.Noah.Modules.Actions actions)
        {
            _actions = actions;
        }

        public int Count
        {
            get
            {
                return this._actions.Count;
            }
        }

        /// <summary>
        /// Copies the action into a new Noah action and adds it to the stored collection. The fast
        /// view is copied only when the root supports fast data and the view is set.
        /// </summary>
        public void Add(IAction action)
        {
            Himsa.Noah.Modules.Action himsaAction = new Himsa.Noah.Modules.Action()
            {
                ActionGroup = action.ActionGroup,
                Description = action.Description
            };

            // Set fast view representation
            if (Noah4Root.Instance.SupportsFastData)
            {
                IFastView fastView = action.GetFastView();

                // When the fast view is not set, the Noah action is stored without one.
                if (fastView.IsSet())
                {
                    SetFastViewOnAction(himsaAction, fastView);
                }
            }
            
            Himsa.Noah.Modules.DataType dataType = new Himsa.Noah.Modules.DataType()
            {
                Code = action.DataType.Code,
                Format = action.DataType.Format
            };

            himsaAction.DataType = dataType;

            himsaAction.SetPrivateData(action.GetPrivateData());
            himsaAction.SetPublicData(action.GetPublicData());

            // The action is appended only after all its fields are set, so the collection never
            // holds a partly filled action from this method.
            _actions.Add(himsaAction);
        }

        /// <summary>
        /// Builds a Noah FastView with the same data and a format mapped case by case between the
        /// two enums, then attaches it to the action.
        /// </summary>
        private void SetFastViewOnAction(Himsa.Noah.Modules.Action item, IFastView noahFastView)
        {
            Himsa.Noah.Modules.FastView fastView = new Himsa.Noah.Modules.FastView();
            fastView.Data = noahFastView.Data;

            // Any format not listed is stored as Unknown.
            switch (noahFastView.Format)
            {
                case Noah4FastViewDataFormat.Unknown:
                    fastView.Format = Himsa.Noah.Modules.FastViewDataFormat.Unknown;
                    break;
                case Noah4FastViewDataFormat.Pdf:
                    fastView.Format = Himsa.Noah.Modules.FastViewDataFormat.Pdf;
                    break;
                case Noah4FastViewDataFormat.Rtf:
                    fastView.Format = Himsa.Noah.Modules.FastViewDataFormat.Rtf;
                    break;
                case Noah4FastViewDataFormat.Jpg:
                    fastView.Format = Himsa.Noah.Modules.FastViewDataFormat.Jpg;
                    break;
                default:
                    fastView.Format = Himsa.Noah.Modules.FastViewDataFormat.Unknown;
                    break;
            }

            item.SetFastView(fastView);
        }

        public IAction GetAction(int index)
        {
            // The stored item is cast to a Noah Action, and a new wrapper is made on each call, so
            // two calls for the same index return distinct wrapper objects.
            return new HimsaActionWrapper((Himsa.Noah.Modules.Action)(this._actions[index]));
        }

        public bool IsSet()
        {
            return this._actions != null;
        }

        public void Remove(int actionId)
        {
            this._actions.Remove(actionId);
        }
    }
}
