using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Zenrovio.Hia
{
    /// <summary>
    /// This is an XmlDocument class that checks for a unique XmlElement called "Import".  If it sees that
    /// element it attempts to import the file that is its value.  The import is recursive, the
    /// import element is removed and replaced with the newly imported XmlElements.
    /// </summary>
    public class XmlDocument2 : XmlDocument
    {
        private readonly HashSet<string> loadingFiles = new HashSet<string>();

        public XmlDocument2()
            : base()
        {
        }

        /// <summary>
        /// Imports are expanded right after parsing, relative to the given file name.
        /// </summary>
        public void Load(XmlReader reader, string filename)
        {
            base.Load(reader);
            LoadImports(filename);
        }

        public override void Load(string filename)
        {
            base.Load(filename);
            LoadImports(filename);
        }

        private static FileInfo[] GetFileInfoList(string importFilename)
        {
            // A "*" anywhere in the directory part means search the parent of the part before the
            // "*" and all its subdirectories.
            string importDirectory = Path.GetDirectoryName(importFilename);
            FileInfo[] fileInfos = null;

            //Look for special wildcard char...
            string importFileWithoutPreDirectory = Path.GetFileName(importFilename);
            if (importDirectory.Contains("*"))
            {
                int index = importDirectory.IndexOf("*");
                string directoryWithoutWild = importDirectory.Substring(0, index);
                DirectoryInfo dInfo = new DirectoryInfo(directoryWithoutWild);
                DirectoryInfo parentDir = dInfo.Parent;
                fileInfos = parentDir.GetFiles(importFileWithoutPreDirectory, SearchOption.AllDirectories);
            }
            else
            {
                DirectoryInfo dInfo = new DirectoryInfo(importDirectory.Length > 0 ? importDirectory : ".");
                fileInfos = dInfo.GetFiles(importFileWithoutPreDirectory, SearchOption.TopDirectoryOnly);
            }


            return fileInfos;
        }

        private void ImportFile(string targetPath, XmlElement importElement, XmlElement parentElement)
        {
            //This can have three cases:
            //1. Filename string properly includes path ending in '/'
            //2. Filename string includes path ending in '*'
            //3. Filename string is only the filename and the path is the
            //   same as the file's we're reading normally...
            string importFilename = importElement.GetAttribute("file");
            // An absolute file attribute replaces targetPath entirely in Path.Combine.
            importFilename = Path.Combine(targetPath, importFilename);

            FileInfo[] fileInfos = GetFileInfoList(importFilename);

            foreach (FileInfo fi in fileInfos)
            {
                if (fi.Exists && !loadingFiles.Contains(fi.FullName))
                {
                    XmlDocument2 dynDoc = new XmlDocument2();
                    // Loading through this class expands imports inside the imported file too;
                    // a file already being loaded further up the chain is skipped.
                    dynDoc.loadingFiles.UnionWith(loadingFiles);
                    dynDoc.Load(fi.FullName);
                    if (dynDoc.DocumentElement.ChildNodes.Count > 0)
                    {
                        foreach (XmlNode node in dynDoc.DocumentElement.ChildNodes)
                        {
                            // Children of the imported root are copied into this document and
                            // placed where the Import element stood, keeping their order.
                            XmlNode importedNode = base.ImportNode(node, true);
                            parentElement.InsertBefore(importedNode, importElement);
                        }
                    }
                }
            }

            // The Import element is removed even when no files matched, so a missing import is
            // silent.
            parentElement.RemoveChild(importElement);
        }

        /// <summary>
        /// The 'Import' feature allows us to defer the population of this class so that multiple
        /// instances of this class may be created from the initial import path and pointing
        /// to multiple files...
        /// </summary>
        /// <param name="filename"></param>
        private void LoadImports(string filename)
        {
            //Look for 'Import' token and load additional files as necessary...
            XmlNodeList importNodes = DocumentElement.SelectNodes("//Import");

            if (importNodes.Count > 0)
            {
                string targetPath = Path.GetDirectoryName(filename);
                loadingFiles.Add(Path.GetFullPath(filename));

                foreach (XmlNode node in importNodes)
                {
                    if (node is XmlElement importElement)
                    {
                        if (importElement.HasAttribute("file"))
                        {
                            if (importElement.ParentNode is XmlElement parentElement)
                            {
                                ImportFile(targetPath, importElement, parentElement);
                            }
                        }
                    }
                }
            }
        }

    }
}
