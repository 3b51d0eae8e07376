/*
 * Concrete sided selection with a fitting, adding no members of its own. Each constructor
 * registers the instance with the root and then runs Initialize. Create(info) reuses the root's
 * existing item with the same token ID and constructs a new one only when none is found.
 */
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
    public class OfficeSystemDummySelection : OfficeSystemSidedSelectionWithFitting, IOfficeSystemDummySelection
    {
        #region Constructors
        protected OfficeSystemDummySelection() : this(new OfficeSystemInfo(OfficeSystemType.DummySelection))
        { }

        protected OfficeSystemDummySelection(OfficeSystemInfo info) : base(info)
        {
            OfficeSystemRoot.Instance.RegisterItem(this);

            Initialize();
        }

        public static OfficeSystemDummySelection Create()
        {
            return new OfficeSystemDummySelection();
        }

        public static OfficeSystemDummySelection Create(OfficeSystemInfo info)
        {
            var root = OfficeSystemRoot.Instance;
            // The cast throws InvalidCastException if the item registered under this token ID is
            // of another type.
            var selection = (OfficeSystemDummySelection)root.FindExistingItem(info.Token.TokenID);

            if (selection == null)
            {
                selection = new OfficeSystemDummySelection(info);
            }

            return selection;
        }
        #endregion
    }
}
