using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using Zenrovio.Hia;

namespace Zenrovio.Hia.Engineering.Data
{
/// <summary>
/// Loads the engineering data config from the SDK config folder and keeps the AdditionalData
/// attribute of the most recently selected row.
/// </summary>
public class DataConfigLoader : LateBoundConfigLoader
{
    /// <summary>
    /// Only a file name; the constructors combine it with the SDK config path.
    /// </summary>
    public const string CONFIG_FILE = "EngineeringData.Config";                // File name and location for this schema's file
    /// <summary>
    /// Name of the schema resource used by the constructor that looks the schema up in this
    /// assembly.
    /// </summary>
    public const string CONFIG_SCHEMA = "EngineeringData.xsd";                     // would ordinarily be a URI instead of a string
    public const string CONFIG_ROOT_NAME = "EngineeringInterfaces";
    public const string CONFIG_INTERFACE_ROW = "InterfaceRow";                    // the actual unit of data entry in the config file
    public const string CONFIG_INTERFACENAME = "Name";                             // field containing proper name for extraction
    public const string CONFIG_OSNAME = "OSName";
    /// <summary>
    /// Optional attribute on an interface row; when a row lacks it, AdditionalData reads as an
    /// empty string.
    /// </summary>
    private const string CONFIG_DATA = "AdditionalData";

    /// <summary>
    /// Holds the value from the last SelectConfigEntry call, so reading it after a different lookup
    /// gives that lookup's value.
    /// </summary>
    private string m_sAdditionalData = String.Empty;


    /// <summary>
    /// ConfigName is resolved against the SDK config path, so pass a name relative to that folder,
    /// not a full path.
    /// </summary>
    public DataConfigLoader(string ConfigName, XmlSchema Schema) : base(Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), ConfigName), Schema)
    {
        m_sSDKPath = SDKAppSettings.EngineeringSDKConfigPath();
    }


    /// <summary>
    /// The schema is looked up among the resources of this assembly by SchemaName.
    /// </summary>
    public DataConfigLoader(string ConfigName, string SchemaName) : base(Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), ConfigName), LocateEmbeddedSchema(Assembly.GetExecutingAssembly(), SchemaName))
    {
        m_sSDKPath = SDKAppSettings.EngineeringSDKConfigPath();
    }

    /// <summary>
    /// Convenience method providing key lookup and appropriate error response
    /// </summary>
    /// <param name="baseGroup">The group to search for this item</param>
    /// <param name="baseItem">The item to retrieve</param>
    /// <param name="Keys">Key attributes used in the search for a specific class</param>
    /// <returns>If defined, the row of config data for the requested item</returns>
    public override XmlElement SelectConfigEntry(string baseGroup, string baseItem, NameValueCollection Keys)
    {
        // The attribute is read from whatever the base lookup returns, so AdditionalData changes
        // on every call.
        XmlElement element = base.SelectConfigEntry(baseGroup, baseItem, Keys);

        if (element != null && element.Attributes[CONFIG_DATA] != null)
        {
            m_sAdditionalData = element.Attributes[CONFIG_DATA].Value;
        }
        else
        {
            // Reset so a row without the attribute does not keep the value of an earlier row.
            m_sAdditionalData = String.Empty;
        }

        return element;
    }


    /// <summary>
    /// Valid only after SelectConfigEntry has run; until then it is an empty string.
    /// </summary>
    public string AdditionalData
    {
        get { return m_sAdditionalData; }
    }
}
}
