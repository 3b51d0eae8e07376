/*
 * Exposes a Noah Modules Action through the IAction interface by forwarding each member to the
 * wrapped action. The Noah objects it returns are wrapped in their own wrapper types on every
 * access: the data type, module, parent collection, fast view and converted action. Callers
 * therefore never handle Himsa types directly. In the other direction, a caller's IFastView or
 * IDataType is copied into Himsa objects before the action receives it.
 */
using System;
using Himsa.Noah.Modules;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
using Action = Himsa.Noah.Modules.Action;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    /// <summary>
    /// Wrapper class for Himsa IAction, which is not visible to HI. An HI client knows only IAction.
    /// </summary>
    public class HimsaActionWrapper : IAction
    {
        /// <summary>
        /// The wrapped Noah action, through which every member reads or writes. IsSet reports false
        /// only when a null action was passed to the first constructor.
        /// </summary>
        private Action _action;

        public HimsaActionWrapper(Action action)
        {
            _action = action;
        }

        /// <summary>
        /// Starts from a new empty Action, so IsSet is true for wrappers built this way.
        /// </summary>
        public HimsaActionWrapper()
        {
            _action = new Action();
        }

        public DateTime ActionGroup
        {
            get { return _action.ActionGroup; }
            set { _action.ActionGroup = value; }
        }

        public DateTime CreateDate
        {
            get { return _action.CreateDate; }
        }

        public IDataType DataType
        {
            // Builds a new HimsaDataTypeWrapper on each read, so two reads give different wrapper
            // objects over the same underlying data type.
            get { return new HimsaDataTypeWrapper(_action.DataType); }
            set
            {
                if (null != _action)
                {
                    // An action without a data type is given a fresh DataType holding only the
                    // code, with format and extension both zero; the action itself is kept.
                    if (null == _action.DataType)
                    {
                        _action.DataType = new DataType { Code = value.Code, Format = 0, FormatExt = 0 };
                    }
                    else
                    {
                        // When the action already has a data type, only its Code is overwritten.
                        // The existing Format and FormatExt stay as they were, and value.Format is
                        // not used.
                        _action.DataType.Code = value.Code;
                    }
                }
            }
        }

        public string Description
        {
            get { return _action.Description; }
            set { _action.Description = value; }
        }

        public Int32 Id
        {
            get { return _action.Id; }
        }

        public DateTime LastModifiedDate
        {
            get { return _action.LastModifiedDate; }
        }

        public IModule Module
        {
            get { return new HimsaModuleWrapper(_action.Module); }
        }

        public Int32 ModuleId
        {
            get { return _action.ModuleId; }
        }

        public IActions Parent
        {
            get { return new HimsaActionsWrapper(_action.Parent); }
        }

        public string UserInitials
        {
            get { return _action.UserInitials; }
        }

        public IAction ConvertData(short convertToFormat)
        {
            // The converted action is wrapped in a new HimsaActionWrapper, so callers keep working
            // against IAction.
            return new HimsaActionWrapper(_action.ConvertData(convertToFormat));
        }

        public Byte[] GetPrivateData()
        {
            return _action.GetPrivateData();
        }

        public Byte[] GetPublicData()
        {
            return _action.GetPublicData();
        }

        public bool IsSet()
        {
            return (null != _action);
        }

        public void SetPrivateData(Byte[] data)
        {
            _action.SetPrivateData(data);
        }

        public void SetPublicData(Byte[] data)
        {
            _action.SetPublicData(data);
        }

        public IFastView GetFastView()
        {
            return new HimsaFastViewWrapper(_action.GetFastView());
        }

        public void SetFastView(IFastView fastView)
        {
            // A fresh Himsa FastView is built from the caller's IFastView by copying the data
            // bytes and translating the format enum member by member.
            var himsaFastView = new FastView();
            himsaFastView.Data = fastView.Data;
            switch (fastView.Format)
            {
                case Noah4FastViewDataFormat.Unknown:
                    himsaFastView.Format = FastViewDataFormat.Unknown;
                    break;
                case Noah4FastViewDataFormat.Pdf:
                    himsaFastView.Format = FastViewDataFormat.Pdf;
                    break;
                case Noah4FastViewDataFormat.Rtf:
                    himsaFastView.Format = FastViewDataFormat.Rtf;
                    break;
                case Noah4FastViewDataFormat.Jpg:
                    himsaFastView.Format = FastViewDataFormat.Jpg;
                    break;
                // Any format value outside the four named members, such as a cast integer, is
                // stored as Unknown.
                default:
                    himsaFastView.Format = FastViewDataFormat.Unknown;
                    break;
            }

            _action.SetFastView(himsaFastView);
        }
    }
}
