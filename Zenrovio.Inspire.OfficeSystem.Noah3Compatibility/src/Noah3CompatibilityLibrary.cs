using System;
using System.IO;
using Zenrovio.Framework.Collections;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    public class NamespaceDoc
    {
    }

    /// <summary>
    /// This class handles the interaction between the Office System COM components and the Noah3Cl.dll
    /// to store and retrieve information to and from the data store. This is accomplished through the
    /// use of Action Wrappers that are created by the library in the case of saving, or provided by the
    /// client in the case of retrieving data.
    /// </summary>
    public abstract class Noah3CompatibilityLibrary : OfficeSystemLibrary
    {
        /// <summary>This delegate is called with each iteration of the actions. Return true to stop.</summary>
        public delegate bool ActionDelegate( IActionWrapper action, SerializationCacheContext cacheContext );

        private OfficeSystemItems _items;

        #region Helper methods

        public static Noah3CompatibilityLibrary Instance
        {
            // This throws InvalidCastException if the current library instance is a different
            // subclass.
            get { return (Noah3CompatibilityLibrary)OfficeSystemLibrary.Instance; }
        }

        public string UserPreferencesFileName => "UserPreferences.zip";

        public override void PreSave(OfficeSystemItem item)
        {
        }

        protected abstract bool IterateActions(ActionDelegate callback, SerializationCacheContext cacheContext);
        protected abstract bool IterateActions(ActionDelegate callback, Manufacturer manufacturer, SerializationCacheContext cacheContext);

        protected abstract bool IterateActions(ActionDelegate callback, Noah3DataTypeCode noah3DataTypeCode, SerializationCacheContext cacheContext);
         
        #endregion

        #region Save Methods

        public override void Save(OfficeSystemItem item)
        {
            OfficeSystemToken token = (OfficeSystemToken)item.Token;
            IActionWrapper action = null;

            try
            {
                // PreSave runs before any state checks, so it may change IsNew or IsDeleted before
                // they are read.
                item.PreSave();

                // An item that is new and also deleted was never stored, so nothing is written.
                if (item.IsNew)
                {
                    if (item.IsDeleted)
                    {
                        // We're in an undetermined state and trying to delete an item, the item never actually existed so just return
                        return;
                    }

                    // We are in a new->new state and have no data in the system; we need to create new action objects
                    action = this.CreateAction(item);
                }
                else
                {
                    // We can no longer trust the state, and MUST now actually check to see if we have create new actions, or update existing actions

                    try
                    {
                        // If we are in the new/new, or new/undetermined state, an exception will be thrown, since there are no existing actions
                        action = this.FindAction(token);
                    }
                    catch (OfficeSystemItemNotFoundException)
                    {
                        BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, "");

                        if (item.IsDeleted)
                        {
                            // We're in an undetermined state and trying to delete an item, the item never actually existed so just return
                            return;
                        }

                        // We are in a new->new state and have no data in the system; we need to create new action objects
                        item.SetNew();
                        action = this.CreateAction(item);
                    }

                    if (item.IsDeleted)
                    {
                        // Delete the item!
                        action.Delete();
                        return;
                    }

                    // Updates need their own custom handling so that we don't lose the other info while updating the status
                    if (item.NeedsFetch)
                    {
                        // Stored data is loaded first, so fields that were never fetched are not
                        // written back as empty.
                        DeserializeItem(action, item);
                    }
                }

                // serialization wrapper now takes a cache context, but saving doesnt need one since it doesnt check
                // userinitialscache. we could make the changes though to fix that, but with caching being disabled,
                // it would just be extra complexity.
                SerializationWrapper wrapper = new SerializationWrapper((SerializationCacheContext)null);
                // Serialize, save, then register in the session. The session only ever receives
                // actions that were saved.
                wrapper.Serialize(item, action);

                this.SaveAction(action);

                if (item.IsNew)
                {
                    this.AddToCurrentSession(action);
                }


            }
            finally
            {
                // The action is disposed on every path, including early returns and exceptions.
                action?.Dispose();
            }

            // Save an reference objects
            this.SaveReferencedAction(item);
        }

        public abstract void SaveAction( IActionWrapper action );

        /// <summary>
        /// This method adds the action to the current session.
        /// </summary>
        /// <param name="action">The action to add to the session.</param>
        public abstract void AddToCurrentSession(IActionWrapper action);

        /// <summary>
        /// Saves the item to the specified library.
        /// </summary>
        /// <param name="item"></param>
        public abstract void SaveReferencedAction(OfficeSystemItem item);

        public abstract IActionWrapper CreateAction( OfficeSystemItem item );

        #endregion

        #region Fetch Methods

        public abstract IActionWrapper FindAction(OfficeSystemToken token);

        public override OfficeSystemItem CreateItem(OfficeSystemToken token)
        {
            IActionWrapper action = null;
            OfficeSystemInfo info = null;

            try
            {
                // An item already in memory wins, which keeps one instance per token ID.
                OfficeSystemItem existingItem = OfficeSystemRoot.Instance.FindExistingItem(token.TokenID);

                if (existingItem != null)
                {
                    return existingItem;
                }

                action = this.FindAction(token);
                if (action == null)
                    return null;

                info = DeserializeInfo(action, token.CacheContext);

                if (info == null)
                {
                    return null;
                }

                return this.CreateItem(info);
            }
            catch (OfficeSystemItemNotFoundException)
            {
                BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, "");
                return null;
            }
            finally
            {
                action?.Dispose();
            }
        }

        public override void Fetch( OfficeSystemItem item )
        {
            IActionWrapper action = null;
            // New items have nothing stored, so there is nothing to fetch.
            if (item.IsNew)
            {
                return;
            }
            try
            {
                action = this.FindAction((OfficeSystemToken)item.Token);

                DeserializeItem(action, item);

            }
            catch (Exception)
            {
                // Remove any references to even the token so that it wont throw back up the exception if they check the item type for it again.
                BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, "");
                // Any failure while fetching deletes the in-memory item, so later checks do not
                // hit the same error.
                item.Delete();
            }
            finally
            {
                action?.Dispose();
            }
        }


        public override Int32 Fetch(OfficeSystemItem item, ref String infoString, ref String itemString)
        {
            Int32 length = 0;

            IActionWrapper action = null;

            try
            {
                // Only non-null strings are reset here. The not-found path below sets both to
                // empty even when null was passed.
                if (infoString != null)
                {
                    infoString = String.Empty;
                }
                if (itemString != null)
                {
                    itemString = String.Empty;
                }

                try
                {
                    action = this.FindAction((OfficeSystemToken)item.Token);

                    if (action == null)
                        return 0;

                    // Check for out of bounds data here, ie !(INSPIRE OF HDO), should not occur unless we are looking fo an object that does not exist.
                    Manufacturer manufacturer = action.GetManufacturerInfo().Manufacturer;
                    // This check is stricter than ManufacturerIsValid: Unknown and additional
                    // manufacturers also return 0 here.
                    if (manufacturer != ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer)
                    {
                        return 0;
                    }

                    SerializationWrapper wrapper = new SerializationWrapper(item);
                    wrapper.DeserializeItem(action, ref infoString, ref itemString, ref length);
                }
                catch (OfficeSystemItemNotFoundException)
                {
                    // In the case of a new item, we didnt actually find a network item.  That is to be expected for new items.
                    BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, "");

                    infoString = String.Empty;
                    itemString = String.Empty;

                    return 0;
                }
            }
            finally
            {
                action?.Dispose();
            }

            return length;
        }
        #endregion


        #region Static Methods
        public IOfficeSystemToken DeserializeToken(IActionWrapper action, SerializationCacheContext cacheContext = null)
        {
            if (action == null)
            {
                // A null action throws. Every other failure is logged at debug level and returns
                // null.
                throw new ArgumentNullException();
            }

            try
            {
                SerializationWrapper wrapper = new SerializationWrapper(cacheContext);
                return wrapper.DeserializeToken(action);
            }
            catch (Exception e)
            {
                BasicLogManager.GetLogger(typeof(Noah3CompatibilityLibrary)).Debug("Unable to deserialize action token", e);
                return null;
            }
        }

        internal static OfficeSystemInfo DeserializeInfo(IActionWrapper action, SerializationCacheContext cacheContext = null)
        {
            if (action == null)
            {
                throw new ArgumentNullException();
            }

            // Records from an unsupported manufacturer give null instead of an exception.
            if (!ManufacturerIsValid(action))
            {
                return null;
            }

            try
            {
                SerializationWrapper wrapper = new SerializationWrapper(cacheContext);
                return wrapper.DeserializeInfo(action);
            }
            catch (Exception e)
            {
                BasicLogManager.GetLogger(typeof(Noah3CompatibilityLibrary)).Debug("Unable to deserialize action info", e);

                return null;
            }
        }

        public static OfficeSystemItem DeserializeItem( IActionWrapper action )
        {
            return DeserializeItem(action, null);
        }

        public static OfficeSystemItem DeserializeItem(IActionWrapper action, OfficeSystemItem item)
        {
            SerializationWrapper wrapper = new SerializationWrapper(item);

            if (action == null)
            {
                throw new ArgumentNullException();
            }

            if (!ManufacturerIsValid(action))
            {
                return null;
            }

            item = wrapper.DeserializeItem(action);

            return item;
        }

        private static bool ManufacturerChanged(IActionWrapper action)
        {
            if (action.GetManufacturerInfo().Manufacturer != ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer)
            {
                return true;
            }

            return false;
        }

        private static bool ManufacturerIsValid(IActionWrapper action)
        {
            Manufacturer actionManufacturer = action.GetManufacturerInfo().Manufacturer;

            // if its a day zero item, we trust it
            if (actionManufacturer == Manufacturer.Unknown)
            {
                return true;
            }

            // if its something other than one of our manufacturers, we cant deserialize it
            if (actionManufacturer != ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer)
            {
                // Other manufacturers are accepted only when listed in AdditionalManufacturerInfo.
                if (ManufacturerInfos.Instance.AdditionalManufacturerInfo.Exists(mi => mi.Manufacturer == actionManufacturer))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            // its stored as one of our supported manufacturers
            return true;
        }
        #endregion

        #region CacheMethods
        public void BuildItemsCollection(OfficeSystemItems items)
        {
            // _items is set only for the length of the iteration. Calls to AddAssociation outside
            // it have no collection to add to.
            this._items = items;

            this.IterateActions(AddAssociation);

            this._items = null;
        }

        protected virtual bool AddAssociation(IActionWrapper action, SerializationCacheContext cacheContext)
        {
            if (action == null)
            {
                return false;
            }

            // Audiograms are skipped and never added to the collection.
            if (action.DataTypeCode == Noah3DataTypeCode.Audiogram)
            {
                return false;
            }

            OfficeSystemItem item = null;

            try
            {
                OfficeSystemInfo info = DeserializeInfo(action, cacheContext);
                if (info == null)
                {
                    return false;
                }
                item = this.CreateItem(info);
                if (item == null)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                BasicLogManager.GetLogger(this.GetType()).Info("Unable to deserialize action", e);
                return false;
            }

            item.SetUserInitials(action.UserInitials);
            item.SetCreateDate(action.CreateDate);
            item.SetLastModifiedDate(action.LastModifiedDate);
            // Only the info is loaded here. The item body waits until the first Fetch.
            item.SetNeedsFetch(true);

            // Clear out the dirty flag.
            item.SetDirty(false);
            this._items.Add(item);

            // This always returns false, so the iteration visits every action.
            return false;
        }
        #endregion

        #region File Attachments
        public override void AddFileAttachment(OfficeSystemElectronicOrder order, OfficeSystemFileAttachment attachment)
        {
            ITransactionWrapper action = null;

            try
            {
                // The order's action must be a transaction wrapper, or this cast throws
                // InvalidCastException.
                action = (ITransactionWrapper)this.FindAction((OfficeSystemToken)order.Token);
                action.AddFileAttachment(attachment);
            }
            finally
            {
                action?.Dispose();
            }
        }

        public override void RemoveFileAttachment(OfficeSystemElectronicOrder order, OfficeSystemFileAttachment file)
        {
            ITransactionWrapper action = null;

            try
            {
                action = (ITransactionWrapper)this.FindAction((OfficeSystemToken)order.Token);
                action.RemoveFileAttachment(file);
            }
            finally
            {
                action?.Dispose();
            }
        }

        public override bool IsFileAttached(OfficeSystemElectronicOrder order, OfficeSystemFileAttachment file)
        {
            ITransactionWrapper action = null;

            try
            {
                action = (ITransactionWrapper)this.FindAction((OfficeSystemToken)order.Token);
                return action.IsFileAttached(file);
            }
            finally
            {
                action?.Dispose();
            }
        }
        #endregion

        public static DateTime CorrectBirthDate(ref DateTime retrievedBirthDate)
        {
            // A stored birth date of 30 December 1899 is treated as no birth date and becomes
            // MinValue.
            if (retrievedBirthDate.Month == 12 && retrievedBirthDate.Day == 30 && retrievedBirthDate.Year == 1899)
            {
                retrievedBirthDate = DateTime.MinValue;
            }
            // Dates after the local current time are also reset to MinValue. The result is written
            // back through the ref argument and returned.
            if (retrievedBirthDate > DateTime.Now)
            {
                retrievedBirthDate = DateTime.MinValue;
            }

            return retrievedBirthDate;
        }

        public bool IterateActions(ActionDelegate callback)
        {
            // Each call gets its own cache context, which is disposed when iteration ends.
            // Callbacks must not keep it.
            using (SerializationCacheContext cacheContext = new SerializationCacheContext())
            {
                return this.IterateActions(callback, cacheContext);
            }
        }

        public bool IterateActions(ActionDelegate callback, Manufacturer manufacturer)
        {
            using (SerializationCacheContext cacheContext = new SerializationCacheContext())
            {
                return this.IterateActions(callback, manufacturer, cacheContext);
            }
        }

        public bool IterateActions(ActionDelegate callback, Noah3DataTypeCode noah3DataTypeCode)
        {
            using (SerializationCacheContext cacheContext = new SerializationCacheContext())
            {
                return this.IterateActions(callback, noah3DataTypeCode, cacheContext);
            }
        }
    }
}
