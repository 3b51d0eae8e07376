namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
	using System;

	public partial class Noah3Root
	{
		/// <summary>
		/// Attaches the module to the running NOAH 3 host's module server and listens to its
		/// notices, then marks the root initialized for the manufacturer of the module ID. Without
		/// a NOAH 3 host, attaching throws a COMException and the root stays uninitialized.
		/// </summary>
		private void Initialize(int moduleID, Guid machineUniqueGuid)
		{
			if (IsInitialized)
			{
				throw new OfficeSystemException(ALREADY_INITIALIZED);
			}

			_noah3 = new global::ModuleServer.ModuleServerClass();
			_noah3.SafeToClose += SafeToCloseHandler;
			_noah3.ActionAdded += ActionAddedHandler;
			_noah3.ActionRemoved += ActionRemovedHandler;
			_noah3.ActionUpdated += ActionUpdatedHandler;
			_noah3.SessionRemoved += SessionRemoved;

			SetInitialized(true);

			ManufacturerInfos.Instance.SetInspireManufacturerInfoByModuleID(moduleID);
			SetVersion(Noah3Library.GetDirectNOAH3ClientVersion());
			SetCurrentUser(new Noah3User());
			SetCurrentClient(new Noah3Client());
		}
	}
}
