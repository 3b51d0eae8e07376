/*
 * Checks how NOAH 3 actions are wrapped: ActionWrapper.Wrap picks a wrapper by the action's data
 * type code, and the eTONA wrappers read their fields from the action's public data as UTF-8 XML.
 * It also checks that clearing public data stores an empty array, that null change events compare
 * without throwing, and that Noah3Root stays uninitialized and names a cause when the host call
 * fails.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using ModuleServer;
using Xunit;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

namespace Zenrovio.Inspire.OfficeSystem.Noah3.Tests
{
    public class Noah3Tests
    {
        /// <summary>
        /// Builds a bare NOAH 3 action of the given type; with null XML its public data is never
        /// set, as in the audiogram case below.
        /// </summary>
        private static ActionClass NoahAction(Noah3DataTypeCode code, string publicXml)
        {
            var action = new ActionClass();
            action.DataType.Code = (short)code;
            if (publicXml != null)
            {
                action.PublicData = Encoding.UTF8.GetBytes(publicXml);
            }
            return action;
        }

        // The job: an eTONA status update that NOAH 3 stores as an action is read into the order's status.
        [Fact]
        public void StatusUpdateActionIsReadIntoItsOrderStatus()
        {
            // Each element feeds one wrapper property, and the status text Back_Order maps to
            // UpdateStatus.BackOrder.
            var action = NoahAction(Noah3DataTypeCode.eTONAStatusUpdate,
                "<StatusUpdateData><DatabaseID>DB-7</DatabaseID><TransactionID>12</TransactionID>" +
                "<TransactionItemID>3</TransactionItemID><Status_Update_ID>44</Status_Update_ID>" +
                "<Status_Update>Back_Order</Status_Update></StatusUpdateData>");

            var update = Assert.IsAssignableFrom<IStatusUpdateWrapper>(ActionWrapper.Wrap(action));

            Assert.Equal("DB-7", update.DatabaseID);
            Assert.Equal(12, update.TransactionID);
            Assert.Equal(3, update.TransactionItemID);
            Assert.Equal(44, update.StatusUpdateID);
            Assert.Equal(UpdateStatus.BackOrder, update.Status);
        }

        [Fact]
        public void WrapChoosesTheWrapperByDataTypeAndKeepsMissingValues()
        {
            // Only TransactionID is given, so the missing fields keep their defaults: status
            // Submitted, item ID -1 and an empty database ID.
            var bare = NoahAction(Noah3DataTypeCode.eTONAStatusUpdate, "<StatusUpdateData><TransactionID>5</TransactionID></StatusUpdateData>");
            var update = (IStatusUpdateWrapper)ActionWrapper.Wrap(bare);
            Assert.Equal(UpdateStatus.Submitted, update.Status);
            Assert.Equal(-1, update.TransactionItemID);
            Assert.Equal(string.Empty, update.DatabaseID);

            var item = ActionWrapper.Wrap(NoahAction(Noah3DataTypeCode.eTONAProductOrder,
                "<Product_Item><TransactionID>9</TransactionID><TransactionItemID>2</TransactionItemID></Product_Item>"));
            var orderItem = Assert.IsAssignableFrom<ITransactionItemWrapper>(item);
            Assert.Equal(2, orderItem.TransactionItemID);

            // A type with no eTONA wrapper gets the plain ActionWrapper, and an object that is not
            // an action gives null.
            var plain = ActionWrapper.Wrap(NoahAction(Noah3DataTypeCode.Audiogram, null));
            Assert.IsType<ActionWrapper>(plain);
            Assert.Null(plain.PrivateData);
            Assert.Null(ActionWrapper.Wrap("not a NOAH action"));
        }

        [Fact]
        public void ClearedPublicDataIsStoredAsEmptyData()
        {
            var action = NoahAction(Noah3DataTypeCode.OtherInformation, "<x/>");
            var wrapper = (ActionWrapper)ActionWrapper.Wrap(action);

            // Clearing through the wrapper writes an empty byte array into the action, not null.
            wrapper.PublicData = null;

            Assert.Equal(new byte[0], (byte[])action.PublicData);
        }

        [Fact]
        public void AMissingActionChangeComparesAsNullInsteadOfThrowing()
        {
            ActionChangedEventArgs none = null;

            // The operators on ActionChangedEventArgs accept a null operand on either side.
            Assert.True(none == null);
            Assert.True(none != new ActionChangedEventArgs(1, 2, ActionChangedType.Added));
        }

        [Fact]
        public void WithoutANoah3HostTheRootStaysUninitializedAndNamesTheCause()
        {
            Directory.SetCurrentDirectory("/");
            var root = Noah3Root.Instance;

            // The COM call fails; the root must not mark itself initialized, and it can still
            // describe the exception.
            var ex = Assert.Throws<COMException>(() => root.Initialize(new object[] { 1, Guid.NewGuid() }));

            Assert.False(root.IsInitialized);
            string cause;
            Assert.True(root.TryGetExceptionCause(ex, out cause));
            Assert.False(string.IsNullOrEmpty(cause));
            // The client version reads Unknown here.
            Assert.Equal("Unknown", Noah3Library.GetDirectNOAH3ClientVersion());
        }
    }
}
