using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Translation;
using System;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Exception thrown when an electronic ordering action is requested while the current instance of the application
    /// is not configured to allow electronic orders.
    /// </summary>
    public class ElectronicOrderingDisabledException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ElectronicOrderingDisabledException"/> class.
        /// </summary>
        public ElectronicOrderingDisabledException()
        {
        }
    }

    /// <summary>
    /// Class with helper methods for managing eTONA order related actions.
    /// </summary>
    public static class EtonaUtil
    {
        /// <summary>
        /// Method to get the parent electronic order for a specified item.  If the specified item is an electronic update, it is first replaced by
        /// its parent electronic order item using <see cref="GetElectronicOrderItem"/>.  The electronic order is then retrieved using
        /// <see cref="GetElectronicOrder"/>.
        /// </summary>
        /// <param name="item">Item to retrieve the parent electronic order for.</param>
        /// <returns>Parent electronic order for the indicated item.</returns>
        internal static IOfficeSystemElectronicOrder GetParentElectronicOrder(IOfficeSystemItem item)
        {
            // An electronic update first resolves to the order item above it, so the order is two
            // parents up from an update and one up from an order item.
            if (item is IOfficeSystemElectronicUpdate)
            {
                item = GetElectronicOrderItem((IOfficeSystemElectronicUpdate)item);
            }

            // The cast throws InvalidCastException when the item is neither an update nor an order
            // item.
            return GetElectronicOrder((IOfficeSystemElectronicOrderItem)item);
        }

        /// <summary>
        /// Method to get the parent electronic order item for an electronic update.  An exception is thrown if electronic ordering is not enabled.
        /// </summary>
        /// <param name="item">Item to retrieve the parent electronic order item for.</param>
        /// <returns>Parent electronic order item for the indicated item.</returns>
        private static IOfficeSystemElectronicOrderItem GetElectronicOrderItem(IOfficeSystemElectronicUpdate item)
        {
            // Both lookups check the flag, so a disabled state is reported before the cast is
            // made.
            if (!OfficeSystemRoot.Instance.ElectronicOrderingEnabled)
            {
                throw new ElectronicOrderingDisabledException();
            }

            return (IOfficeSystemElectronicOrderItem)item.Parent;
        }

        /// <summary>
        /// Method to get the parent electronic order for an electronic order item.  An exception is thrown if electronic ordering is not enabled.
        /// </summary>
        /// <param name="item">Item to retrieve the parent electronic order for.</param>
        /// <returns>Parent electronic order for the indicated item.</returns>
        private static IOfficeSystemElectronicOrder GetElectronicOrder(IOfficeSystemElectronicOrderItem item)
        {
            if (!OfficeSystemRoot.Instance.ElectronicOrderingEnabled)
            {
                throw new ElectronicOrderingDisabledException();
            }

            return (IOfficeSystemElectronicOrder)item.Parent;
        }

        /// <summary>
        /// Sets the eTONA enabled state of the root based on the current manufacturer, target audience and locale, and logs the result.
        /// </summary>
        /// <param name="root">The office system root to set the eTONA enabled state for.</param>
        public static void SetEtonaEnabledState(IOfficeSystemRoot root)
        {
            // It stays disabled for any manufacturer that is not listed below.
            bool eTonaEnabled = false;

            // The log is made under the OfficeSystemUtil type, not under EtonaUtil.
            IBasicLog log = BasicLogManager.GetLogger(typeof(OfficeSystemUtil));
            Manufacturer currentManufacturer = ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer;

            // okay, we will first check for the only ONE implemented so far - English - Default
            if (currentManufacturer == Manufacturer.Zenrovio)
            {
                // The default manufacturer needs both the "Default" audience and the "en" locale.
                // The listed manufacturers below need only "en".
                eTonaEnabled = (TranslationManager.TargetAudience == "Default") && (TranslationManager.Locale == "en");
            }
            else if (currentManufacturer == Manufacturer.Individual ||
                currentManufacturer == Manufacturer.Siemens ||
                currentManufacturer == Manufacturer.Widex ||
                currentManufacturer == Manufacturer.Elroto ||
                currentManufacturer == Manufacturer.AllSet500C
            )
            {
                eTonaEnabled = TranslationManager.Locale == "en";
            }

            // The log uses the invariant culture so the message reads the same whatever the
            // machine's culture is.
            log.Info(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                     "eTONA {0} for Manufacturer={1}, TargetAudience={2}, Locale={3}",
                     eTonaEnabled ? "enabled" : "disabled",
                     ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer.ToString(),
                     TranslationManager.TargetAudience,
                     TranslationManager.Locale));

            // The result is set on the root passed in, even if the flag was already enabled.
            root.ElectronicOrderingEnabled = eTonaEnabled;
        }
    }
}
