/*
 * Loads XML from a file beside an assembly or from its embedded resources, optionally validating
 * it against an XSD found the same way. It returns either an XmlDocument with an
 * XmlNamespaceManager or an XDocument with an XNamespace. The overloads narrow down to the two
 * six-argument methods, filling in the calling assembly, a null schema and namespace, or the XML's
 * assembly as the schema's assembly. Each file is located through ResourceLoader.GetResource. The
 * two XPath helpers build case-insensitive comparison expressions for queries against the loaded
 * documents.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Zenrovio.Framework.IO
{
    public static class XmlLoader
    {
        public static XmlDocument LoadXmlFile(string xmlFilename, out XmlNamespaceManager nsMgr)
        {
            // GetCallingAssembly here yields the assembly that called this overload, so a bare
            // file name resolves against the caller's folder or embedded resources, not this
            // library's.
            return LoadXmlFile(Assembly.GetCallingAssembly(), xmlFilename, out nsMgr);
        }

        public static XDocument LoadXmlFile(string xmlFilename, out XNamespace nsMgr)
        {
            return LoadXmlFile(Assembly.GetCallingAssembly(), xmlFilename, out nsMgr);
        }

        public static XmlDocument LoadXmlFile(Assembly xmlContainingAssembly, string xmlFilename, out XmlNamespaceManager nsMgr)
        {
            // A null schema file and namespace mean the document is loaded without validation and
            // nsMgr comes back null.
            return LoadXmlFile(xmlContainingAssembly, xmlFilename, (string)null, (string)null, out nsMgr);
        }

        public static XDocument LoadXmlFile(Assembly xmlContainingAssembly, string xmlFilename, out XNamespace nsMgr)
        {
            return LoadXmlFile(xmlContainingAssembly, xmlFilename, (string)null, (string)null, out nsMgr);
        }

        public static XmlDocument LoadXmlFile(string xmlFilename, string schemaFilename, string schemaNamespace, out XmlNamespaceManager nsMgr)
        {
            return LoadXmlFile(Assembly.GetCallingAssembly(), xmlFilename, schemaFilename, schemaNamespace, out nsMgr);
        }

        public static XDocument LoadXmlFile(string xmlFilename, string schemaFilename, string schemaNamespace, out XNamespace nsMgr)
        {
            return LoadXmlFile(Assembly.GetCallingAssembly(), xmlFilename, schemaFilename, schemaNamespace, out nsMgr);
        }

        public static XmlDocument LoadXmlFile(Assembly containingAssembly, string xmlFilename, string schemaFilename, string schemaNamespace, out XmlNamespaceManager nsMgr)
        {
            // The schema is looked up in the same assembly as the XML.
            return LoadXmlFile(containingAssembly, xmlFilename, containingAssembly, schemaFilename, schemaNamespace, out nsMgr);
        }

        public static XDocument LoadXmlFile(Assembly containingAssembly, string xmlFilename, string schemaFilename, string schemaNamespace, out XNamespace nsMgr)
        {
            return LoadXmlFile(containingAssembly, xmlFilename, containingAssembly, schemaFilename, schemaNamespace, out nsMgr);
        }

        public static XmlDocument LoadXmlFile(Assembly xmlContainingAssembly, string xmlFilename, Assembly xsdContainingAssembly, string schemaFilename, string schemaNamespace, out XmlNamespaceManager nsMgr)
        {
            XmlDocument xmlDoc = new XmlDocument();

            using (Stream xmlFileStream = ResourceLoader.GetResource(xmlContainingAssembly, xmlFilename))
            using (XmlTextReader xmlFileReader = new XmlTextReader(xmlFileStream))
            {
                // Clearing the resolver stops the reader from fetching external resources such as
                // a DTD or external entities that the file refers to.
                xmlFileReader.XmlResolver = null;

                if (schemaFilename != null)
                {
                    using (Stream xsdSchemaStream = ResourceLoader.GetResource(xsdContainingAssembly, schemaFilename))
                    {
                        XmlReaderSettings settings = new XmlReaderSettings();
                        settings.ValidationType = ValidationType.Schema;

                        XmlSchemaSet schemaSet = new XmlSchemaSet();
                        // The base schema is read on its own; its import and include references
                        // are loaded by hand below through ResourceLoader rather than by a
                        // resolver.
                        XmlSchema schema = XmlSchema.Read(xsdSchemaStream, null);

                        // Iterate over each of the included schemas and make sure they are added to the schema set.
                        foreach (XmlSchemaObject includedObject in schema.Includes)
                        {
                            XmlSchemaImport importObject = includedObject as XmlSchemaImport;
                            XmlSchemaInclude includeObject = includedObject as XmlSchemaInclude;

                            if (importObject != null)
                            {
                                // Path.GetFileName drops any directory in the schemaLocation, so
                                // for example schemas/common.xsd is looked up as common.xsd beside
                                // the schema's assembly or as an embedded resource named after
                                // that assembly.
                                using (Stream importedStream = ResourceLoader.GetResource(xsdContainingAssembly, Path.GetFileName(importObject.SchemaLocation)))
                                {
                                    // GetManifestResourceStream yields null when no resource has
                                    // that name, so a missing referenced schema is reported here
                                    // instead of failing inside XmlSchema.Read.
                                    if (importedStream == null)
                                    {
                                        throw new NullReferenceException("Unable to load imported schema");
                                    }

                                    settings.Schemas.Add(XmlSchema.Read(importedStream, null));
                                }

                                // The referenced schema is already in the set from the stream
                                // above, so the location is blanked and the base schema no longer
                                // points at the original path.
                                importObject.SchemaLocation = string.Empty;
                            }
                            else if (includeObject != null)
                            {
                                using (Stream includedStream = ResourceLoader.GetResource(xsdContainingAssembly, Path.GetFileName(includeObject.SchemaLocation)))
                                {
                                    if (includedStream == null)
                                    {
                                        throw new NullReferenceException("Unable to load included schema");
                                    }

                                    settings.Schemas.Add(XmlSchema.Read(includedStream, null));
                                }

                                includeObject.SchemaLocation = string.Empty;
                            }
                        }

                        // Finally add the base schema to the set.
                        settings.Schemas.Add(schema);

                        // Validation happens while the document is read; with no
                        // ValidationEventHandler in the settings, a schema violation throws an
                        // XmlSchemaValidationException out of Load.
                        XmlReader schemaReader = XmlReader.Create(xmlFileReader, settings);
                        xmlDoc.Load(schemaReader);
                    }
                }
                else
                {
                    xmlDoc.Load(xmlFileReader);
                }
            }

            // The manager maps the prefix def to the schema namespace, so XPath queries against
            // the result write elements as def:Name; it stays null when no namespace is given.
            if (schemaNamespace != null)
            {
                nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
                nsMgr.AddNamespace("def", schemaNamespace);
            }
            else
            {
                nsMgr = null;
            }

            return xmlDoc;
        }

        public static XDocument LoadXmlFile(Assembly xmlContainingAssembly, string xmlFilename, Assembly xsdContainingAssembly, string schemaFilename, string schemaNamespace, out XNamespace nsMgr)
        {
            XDocument xDoc = new XDocument();

            using (Stream xmlFileStream = ResourceLoader.GetResource(xmlContainingAssembly, xmlFilename))
            using (XmlTextReader xmlFileReader = new XmlTextReader(xmlFileStream))
            {
                xmlFileReader.XmlResolver = null;

                if (schemaFilename != null)
                {
                    using (Stream xsdSchemaStream = ResourceLoader.GetResource(xsdContainingAssembly, schemaFilename))
                    {
                        // Unlike the XmlDocument path, the schemas are gathered in a separate set
                        // and compiled before being handed to the reader settings.
                        XmlSchemaSet schemaSet = new XmlSchemaSet();
                        XmlSchema schema = XmlSchema.Read(xsdSchemaStream, null);

                        // Iterate over each of the included schemas and make sure they are added to the schema set.
                        foreach (XmlSchemaObject includedObject in schema.Includes)
                        {
                            if (includedObject is XmlSchemaImport)
                            {
                                XmlSchemaImport importObject = includedObject as XmlSchemaImport;
                                using (Stream importedStream = ResourceLoader.GetResource(xsdContainingAssembly, Path.GetFileName(importObject.SchemaLocation)))
                                {
                                    if (importedStream == null)
                                    {
                                        throw new NullReferenceException("Unable to load imported schema");
                                    }

                                    schemaSet.Add(XmlSchema.Read(importedStream, null));
                                }

                                importObject.SchemaLocation = string.Empty;
                            }
                            else if (includedObject is XmlSchemaInclude)
                            {
                                XmlSchemaInclude includeObject = includedObject as XmlSchemaInclude;
                                using (Stream includedStream = ResourceLoader.GetResource(xsdContainingAssembly, Path.GetFileName(includeObject.SchemaLocation)))
                                {
                                    if (includedStream == null)
                                    {
                                        throw new NullReferenceException("Unable to load included schema");
                                    }

                                    schemaSet.Add(XmlSchema.Read(includedStream, null));
                                }

                                includeObject.SchemaLocation = string.Empty;
                            }
                        }

                        // Finally add the base schema to the set.
                        schemaSet.Add(schema);
                        // Compiling resolves types across the base and referenced schemas, so an
                        // inconsistent schema fails here before any XML is read.
                        schemaSet.Compile();

                        XmlReaderSettings settings = new XmlReaderSettings();
                        settings.ValidationType = ValidationType.Schema;
                        settings.Schemas.Add(schemaSet);

                        XmlReader schemaReader = XmlReader.Create(xmlFileReader, settings);
                        xDoc = XDocument.Load(schemaReader);
                    }
                }
                else
                {
                    xDoc = XDocument.Load(xmlFileReader);
                }
            }

            if (schemaNamespace != null)
            {
                // Explicit conversion from the string; callers combine it with local names, as in
                // ns + "Item", to query the XDocument.
                nsMgr = (XNamespace)schemaNamespace;
            }
            else
            {
                nsMgr = null;
            }

            return xDoc;
        }

        public static string XmlXPathCaseInsensitiveMatch(string xmlItemName, int formatIndex)
        {
            // The doubled braces leave a placeholder in the result: with formatIndex 2 the right
            // side reads translate("{2}",...), so the caller formats the returned string again to
            // put the value in. Only the ASCII letters a to z are folded; other characters must
            // match exactly.
            return string.Format(CultureInfo.InvariantCulture, "translate({0},\"abcdefghijklmnopqrstuvwxyz\",\"ABCDEFGHIJKLMNOPQRSTUVWXYZ\")=translate(\"{{{1}}}\",\"abcdefghijklmnopqrstuvwxyz\",\"ABCDEFGHIJKLMNOPQRSTUVWXYZ\")", xmlItemName, formatIndex);
        }

        public static string XmlXPathCaseInsensitiveMatch(string xmlItemName, string value)
        {
            // Here the value goes straight in, turned into an XPath literal, so quotes inside it
            // do not break the expression.
            return string.Format(CultureInfo.InvariantCulture, "translate({0},\"abcdefghijklmnopqrstuvwxyz\",\"ABCDEFGHIJKLMNOPQRSTUVWXYZ\")=translate({1},\"abcdefghijklmnopqrstuvwxyz\",\"ABCDEFGHIJKLMNOPQRSTUVWXYZ\")", xmlItemName, ToXPathLiteral(value));
        }

        // Builds an XPath string literal that holds the value as it is, whatever quotes it contains.
        private static string ToXPathLiteral(string value)
        {
            // A null value concatenates as empty, giving the literal "".
            if (value == null || value.IndexOf('"') < 0)
            {
                return "\"" + value + "\"";
            }

            // XPath 1.0 literals have no escape character, so a value with double but no single
            // quotes is wrapped in single quotes instead.
            if (value.IndexOf('\'') < 0)
            {
                return "'" + value + "'";
            }

            // With both kinds present, the value is split at each double quote and rejoined with
            // concat; for a"b'c this yields concat("a",'"',"b'c").
            return "concat(\"" + value.Replace("\"", "\",'\"',\"") + "\")";
        }
    }
}
