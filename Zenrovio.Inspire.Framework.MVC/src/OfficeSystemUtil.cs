/*
 * Prepares office-system items for saving as new copies, picks the save action and description
 * sizing, writes the items, and exposes the current client's associated items as session data.
 * SetToNew and CloneItems load an item before marking it new and detaching it from its parent. A
 * sided selection's fitting is re-parented to that item rather than cleared, so the copy keeps its
 * fitting link. GetSessionItems lazily fetches the current client and wraps each item the filter
 * does not reject in the private SessionDataAdapter. Fetch is the shared guard that loads only
 * those items that report NeedsFetch.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.OfficeSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Class OfficeSystemUtil.
    /// </summary>
    public static class OfficeSystemUtil
    {
        /// <summary>
        /// Sets the item to new.
        /// </summary>
        /// <param name="item">The item.</param>
        public static void SetToNew(IOfficeSystemItem item)
        {
            // The item is loaded before it is marked new, so its fetched data is in place when
            // SetToNew runs.
            if (item.NeedsFetch)
            {
                item.Fetch();
            }

            if (!item.IsNew)
            {
                item.SetToNew();
            }

            // The copy starts with no owner and no custom label. SaveItems assigns
            // CustomDescription again when the item is written.
            item.Parent = null;
            item.CustomDescription = null;

            if (item is OfficeSystemSidedSelectionWithFitting)
            {
                OfficeSystemSidedSelectionWithFitting hearingAid = (OfficeSystemSidedSelectionWithFitting)item;

                if (hearingAid.Fitting != null)
                {
                    if (hearingAid.Fitting.NeedsFetch)
                    {
                        hearingAid.Fitting.Fetch();
                    }

                    if (!hearingAid.Fitting.IsNew)
                    {
                        hearingAid.Fitting.SetToNew();
                    }

                    // The fitting's parent becomes the item itself, because the item's own Parent
                    // was just cleared. Its description is set to an empty string, while the
                    // item's is set to null.
                    hearingAid.Fitting.Parent = item;
                    hearingAid.Fitting.CustomDescription = string.Empty;
                }
            }
        }

        /// <summary>
        /// Clones the items.
        /// </summary>
        /// <param name="items">The items.</param>
        public static void CloneItems(params IOfficeSystemItem[] items)
        {
            // Null entries are skipped. For example, CloneItems(right, null) marks only the right
            // item as new.
            foreach (IOfficeSystemItem item in items)
            {
                if (item != null)
                {
                    SetToNew(item);
                }
            }
        }

        /// <summary>
        /// Serializes the fitting report for fast data.
        /// </summary>
        /// <param name="items">The items.</param>
        public static void SerializeFittingReportForFastData(params IOfficeSystemItem[] items)
        {
            IOfficeSystemFitting firstFitting = null;

            // Iterate through the list of items until we find one that derives from OfficeSystemSidedSelectionWithFitting.  If there are more
            // than one in the list, we are just going to take the first one.
            foreach (IOfficeSystemItem item in items)
            {
                if (item is OfficeSystemSidedSelectionWithFitting)
                {
                    OfficeSystemSidedSelectionWithFitting temp = (OfficeSystemSidedSelectionWithFitting)item;

                    if (temp.Fitting != null)
                    {
                        firstFitting = temp.Fitting;
                        break;
                    }
                }
            }

            // it is ok if firstFitting is null...
            // we can't serialize what we don't have
            if (firstFitting != null &&
                OfficeSystemRoot.Instance.SupportsFastData &&
                new GeneralTabUserPreferencesFacade().SaveFastData)
            {
                // The report comes from the root, not from the fitting that was found; the fitting
                // only stores the result. Nothing is written when no item has a fitting, when the
                // root lacks fast-data support, or when the SaveFastData preference is off. The
                // preference is read through a new facade on each call.
                firstFitting.FastViewData = OfficeSystemRoot.Instance.SerializeFittingReport();
            }
        }
        /// <summary>
        /// Saves the items.
        /// </summary>
        /// <param name="customDescription">The custom description.</param>
        /// <param name="actionGroup">The action group.</param>
        /// <param name="items">The items.</param>
        public static void SaveItems(string customDescription, DateTime actionGroup, params IOfficeSystemItem[] items)
        {
            // Every non-null item gets the same description and action-group value before Save, so
            // items saved in one call share one action group.
            foreach (IOfficeSystemItem item in items)
            {
                if (item != null)
                {
                    item.CustomDescription = customDescription;
                    item.ActionGroup = actionGroup;
                    item.Save();
                }
            }
        }

        /// <summary>
        /// Gets the session items.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>IEnumerable&lt;ISessionData&gt;.</returns>
        public static IEnumerable<ISessionData> GetSessionItems(FilterItem filter)
        {
            // Because this is an iterator, the client lookup and Fetch run only when the caller
            // starts enumerating, not when GetSessionItems is called. With no current client, the
            // sequence is empty.
            IOfficeSystemClient client = OfficeSystemRoot.Instance.CurrentClient;

            if (client != null)
            {
                client.Fetch();

                IOfficeSystemItems oItems = client.AssociatedItems;

                foreach (IOfficeSystemItem item in oItems)
                {
                    // Items for which the filter returns true are left out. Adapters created here
                    // always have IsSwapFittableItem set to false.
                    if (!filter(item))
                    {
                        yield return new SessionDataAdapter(item, false);
                    }
                }
            }

            yield break;
        }

        /// <summary>
        /// Enumeration is lazy, as in the single-filter overload, but here the filter also sees the
        /// right and left aids. Every yielded adapter carries the same isSwapFit flag.
        /// </summary>
        public static IEnumerable<ISessionData> GetSessionItems(FilterItemWithConnectedInstruments filter, IAid rightAid, IAid leftAid,
                                            bool isSwapFit)
        {
            IOfficeSystemClient client = OfficeSystemRoot.Instance.CurrentClient;

            if (client != null)
            {
                client.Fetch();

                IOfficeSystemItems oItems = client.AssociatedItems;

                foreach (IOfficeSystemItem item in oItems)
                {
                    if (!filter(item, rightAid, leftAid))
                    {
                        yield return new SessionDataAdapter(item, isSwapFit);
                    }
                }
            }

            yield break;
        }

        /// <summary>
        /// Checks if the live fitting and the serialized fitting are compatible (NBB-1135)
        /// </summary>
        /// <param name="sessionCompatibility"></param>
        /// <param name="fitting"></param>
        /// <returns>true if live and serialized fitting is compatible, false otherwise</returns>
        public static bool AreLiveAndSerializedFittingsCompatible(ICheckSessionCompatibility sessionCompatibility,
            IOfficeSystemFitting fitting)
        {
            // The delegate hands the stored fitting's deserialized identity and firmware
            // configuration to sessionCompatibility for the actual comparison.
            return AreLiveAndSerializedFittingsCompatible(fitting, serializedFitting => sessionCompatibility.IsCompatibleWith(
                serializedFitting.DeserializedIdentityMDA, serializedFitting.DeserializedFirmwareConfig));
        }

        /// <summary>
        /// Checks if the live fitting and the serialized fitting are compatible (NBB-1135)
        /// </summary>
        /// <param name="fitting"></param>
        /// <param name="compareFitting">anonymous function that returns whether the serialized fitting is compatible with the fitting</param>
        /// <returns>true if live and serialized fitting is compatible, false otherwise</returns>
        private static bool AreLiveAndSerializedFittingsCompatible(IOfficeSystemFitting fitting, Func<FittingStateSerializer, bool> compareFitting)
        {
            try
            {
                // The fitting is looked up again from the root by token ID, so the check runs on
                // the instance the root holds. Any exception, including one from a null lookup
                // result, is swallowed by the empty catch and reported as false.
                fitting = (IOfficeSystemFitting)OfficeSystemRoot.Instance.FindExistingItem(fitting.Token.TokenID);

                // A positive ProductFamily must equal a defined ProductFamily enum value; a value
                // missing from the enum returns false at once. Zero or negative values skip this
                // check.
                if (fitting.ProductFamily > 0)
                {
                    bool productFamilyIsSupported = Enum.GetValues(typeof(ProductFamily)).Cast<int>().Any(s => s == fitting.ProductFamily);
                    if (!productFamilyIsSupported)
                    {
                        return false;
                    }
                }

                if (fitting.NeedsFetch)
                {
                    fitting.Fetch();
                }

                // Only a fitting whose Fitting object is a FittingStateSerializer can be compared.
                // Anything else falls through to false.
                if (fitting.Fitting is FittingStateSerializer serializedFitting)
                {
                    if (compareFitting(serializedFitting))
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Determines the save action.
        /// </summary>
        /// <param name="clone">if set to <c>true</c> [clone].</param>
        /// <param name="items">The items.</param>
        /// <returns>ActionType.</returns>
        public static ActionType DetermineSaveActionType<T>(bool clone, IEnumerable<T> items) where T : IOfficeSystemItem
        {
            // Precedence is clone, then any new item (New), then any non-updatable item
            // (Previous), then Current. For example, one existing updatable item plus one existing
            // non-updatable item gives Previous. An empty list with clone false gives Current.
            // Items may be enumerated twice.
            if (clone)
            {
                return ActionType.New;
            }

            foreach (T item in items)
            {
                if (item.IsNew)
                {
                    return ActionType.New;
                }
            }

            foreach (T item in items)
            {
                if (!item.IsUpdatable)
                {
                    return ActionType.Previous;
                }
            }

            return ActionType.Current;
        }

        /// <summary>
        /// Gets the save parameters.
        /// </summary>
        /// <param name="clone"></param>
        /// <param name="items"></param>
        /// <param name="customDescription">The custom description.</param>
        /// <param name="descriptionLength">Length of the description.</param>
        internal static void GetSaveDescriptionParameters<T>(bool clone, IEnumerable<T> items, ref string customDescription, ref int descriptionLength) where T : IOfficeSystemItem
        {
            // Both ref values build on what the caller passes in. descriptionLength grows to the
            // longest Description among the items and their fittings and never drops below its
            // incoming value; for example, item length 12 with fitting length 20 gives 20.
            // customDescription takes the first item's value only while it is still null or empty.
            // Under clone each item's CustomDescription is cleared first, so an empty incoming
            // value ends up null.
            foreach (T item in items)
            {
                IOfficeSystemItem tempItem = item;

                if (clone)
                {
                    tempItem.CustomDescription = null;
                }

                int tempDescriptionLength = tempItem.Description.Length;

                if (tempItem is IOfficeSystemSelectionWithFitting selection)
                {
                    if (selection.Fitting != null)
                    {
                        tempDescriptionLength = Math.Max(tempDescriptionLength, selection.Fitting.Description.Length);
                    }
                }

                descriptionLength = Math.Max(descriptionLength, tempDescriptionLength);

                if (string.IsNullOrEmpty(customDescription))
                {
                    customDescription = tempItem.CustomDescription;
                }
            }
        }


        /// <summary>
        /// Gets the sibling.
        /// </summary>
        /// <param name="sidedSelection">The side selection.</param>
        /// <returns></returns>
        internal static IOfficeSystemSidedSelection GetSibling(IOfficeSystemSidedSelection sidedSelection)
        {
            // A sibling marked deleted is treated the same as having no sibling.
            if (sidedSelection.Sibling != null &&
                !sidedSelection.Sibling.IsDeleted)
            {
                return sidedSelection.Sibling;
            }

            return null;
        }

        /// <summary>
        /// Fetches all associated items.
        /// </summary>
        /// <param name="selection">The office system selection.</param>
        public static void FetchAllAssociatedItems(IOfficeSystemSelection selection)
        {
            // Fetch accepts null, so the selection itself needs no check here. The order is:
            // selection, parent, sibling, the sibling's fitting when the sibling is a hearing aid,
            // then the selection's own fitting and that fitting's sibling.
            Fetch(selection);

            if (selection != null)
            {
                Fetch(selection.Parent);
            }

            if (selection is IOfficeSystemSidedSelection sidedHearingAid)
            {
                IOfficeSystemSidedSelection sibling = sidedHearingAid.Sibling;

                Fetch(sibling);

                if (sibling is IOfficeSystemHearingAid hearingAid)
                {
                    Fetch(hearingAid.Fitting);
                }
            }

            if (selection is OfficeSystemSidedSelectionWithFitting hearingAidWithFit)
            {
                IOfficeSystemFitting fitting = hearingAidWithFit.Fitting;

                Fetch(fitting);

                if (fitting != null)
                {
                    Fetch(fitting.Sibling);
                }
            }
        }

        /// <summary>
        /// Loads the item only when it is non-null and reports NeedsFetch, so repeated calls do not
        /// fetch again.
        /// </summary>
        internal static void Fetch(IOfficeSystemBaseItem item)
        {
            if (item != null
                && item.NeedsFetch)
            {
                item.Fetch();
            }
        }

        /// <summary>
        /// Presents an office-system item as ISessionData. Side holds the only logic; the other
        /// properties read straight through to the wrapped item.
        /// </summary>
        private class SessionDataAdapter : ISessionData
        {
            #region Constructors
            /// <summary>
            /// Set once by the constructor. Side tolerates null here, but CreateDate and
            /// FullDescription read it without a check.
            /// </summary>
            private IOfficeSystemItem _OfficeSystemItem = null;

            public SessionDataAdapter(IOfficeSystemItem officeSystemItem, bool isSwapFittableItem)
            {
                _OfficeSystemItem = officeSystemItem;
                IsSwapFittableItem = isSwapFittableItem;
            }
            #endregion

            #region IHearingAidSessionData Members Implemented by Adapter

            public bool IsSwapFittableItem { get; private set; }

            public DateTime CreateDate { get { return _OfficeSystemItem.CreateDate; } }

            public string FullDescription { get { return _OfficeSystemItem.FullDescription; } }

            public object OfficeSystemObject { get { return _OfficeSystemItem; } }

            public Side Side
            {
                get
                {
                    // Only three-shape selections and fittings map to Right or Left. A null item,
                    // any other type, or any other OfficeSystemSide value gives Both.
                    if (_OfficeSystemItem == null)
                    {
                        return Side.Both;
                    }

                    if (_OfficeSystemItem is OfficeSystemThreeShape)
                    {
                        OfficeSystemThreeShape selection = (OfficeSystemThreeShape)_OfficeSystemItem;

                        if (selection.Side == global::Zenrovio.Inspire.OfficeSystem.OfficeSystemSide.Right)
                        {
                            return Side.Right;
                        }
                        if (selection.Side == global::Zenrovio.Inspire.OfficeSystem.OfficeSystemSide.Left)
                        {
                            return Side.Left;
                        }
                    }
                    else if (_OfficeSystemItem is IOfficeSystemFitting fitting)
                    {
                        if (fitting.Side == global::Zenrovio.Inspire.OfficeSystem.OfficeSystemSide.Right)
                        {
                            return Side.Right;
                        }
                        if (fitting.Side == global::Zenrovio.Inspire.OfficeSystem.OfficeSystemSide.Left)
                        {
                            return Side.Left;
                        }
                    }

                    return Side.Both;
                }
            }

            #endregion
        }
    }
}
