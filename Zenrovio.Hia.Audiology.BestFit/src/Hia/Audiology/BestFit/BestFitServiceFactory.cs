/*
 * Builds the IBestFit implementation for a product family from the class named in that family's
 * configuration entry. Create sets the ProductFamilyID key on a new BestFitConfigLoader, selects
 * the matching entry, instantiates the selected class and casts it to IBestFit. The selection has
 * to happen before CreateSelectedObject is called and before SelectedClassName or
 * SelectedAssemblyName are read for error text. Every failure along the way is rethrown as an
 * AudiologyException, wrapping the underlying exception where there is one.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Zenrovio.Hia.Audiology.BestFit
{
    public class BestFitServiceFactory
    {
        /// <summary>
        /// The key is formatted with the invariant culture, so the string matched in the config
        /// does not depend on the current locale.
        /// </summary>
        public static IBestFit Create(int BestFitKey)
        {
            BestFitConfigLoader config;

            try
            {
                config = new BestFitConfigLoader();
            }
            catch (System.Exception e)
            {
                throw new AudiologyException("Failed to create the ConfigLoader.", e);
            }

            // Set the ProductFamilyID that we are interested in
            config.Keys.Set("ProductFamilyID", BestFitKey.ToString(CultureInfo.InvariantCulture));

            // Find the selected node in the config file
            XmlElement selectedNode = config.SelectConfigEntry();
            // A null node means no entry matched the key, so creation stops here instead of
            // calling CreateSelectedObject with nothing selected.
            if (selectedNode == null)
            {
                throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "Could not create an BestFitService because ProductFamilyID {0} was not found in the BestFit.config file.", BestFitKey));
            }

            // Try to create an instance of the class identified in the node
            object newObject;
            try
            {
                newObject = config.CreateSelectedObject();
            }
            catch (System.Exception e)
            {
                throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "Cannot create an BetFitService for ProductFamilyID {0} because an instance of AudiologyInstrumentBuilder class '{1}' cannot be created from assembly '{2}'.  Double-check that the full namespace of the class is provided.", BestFitKey, config.SelectedClassName, config.SelectedAssemblyName), e);
            }

            // Cast the new object to make sure it supports the IBestFit interface
            IBestFit result;
            try
            {
                // A direct cast throws InvalidCastException when the object does not implement
                // IBestFit, and the catch below turns that into an AudiologyException.
                result = (IBestFit)newObject;
            }
            catch (System.Exception e)
            {
                throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "An instance of BestFitService class '{0}' was found and created, however it does NOT support the IBestFit interface which is required.", config.SelectedClassName), e);
            }
            return result;
        }
    }
}
