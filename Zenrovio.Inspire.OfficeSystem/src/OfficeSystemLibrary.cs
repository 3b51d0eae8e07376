using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Ionic.Zip;

namespace Zenrovio.Inspire.OfficeSystem
{
    /// <summary>
    /// Base of the office system libraries: the one library created by the host loads, saves and
    /// sends the items of its office system. The library registers itself as Instance when it is
    /// constructed.
    /// </summary>
    public abstract partial class OfficeSystemLibrary
    {
        #region Constructors
        protected OfficeSystemLibrary()
        {
            Instance = this;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The library of the running office system; null until one is created.
        /// </summary>
        public static OfficeSystemLibrary Instance { get; private set; }

        /// <summary>
        /// Id of the database the electronic orders of this office system belong to.
        /// </summary>
        public abstract string ElectronicDatabaseID { get; }
        #endregion

        #region Items
        public abstract OfficeSystemItem CreateItem(OfficeSystemToken token);

        public abstract void Fetch(OfficeSystemItem item);

        /// <summary>
        /// Fills the info and item XML of the stored item and returns the length of its data; zero
        /// when nothing was fetched.
        /// </summary>
        public abstract int Fetch(OfficeSystemItem item, ref string infoString, ref string itemString);

        public abstract void PreSave(OfficeSystemItem item);

        public abstract void Save(OfficeSystemItem item);

        /// <summary>
        /// An item can be updated once it is stored and while it is not deleted.
        /// </summary>
        public virtual bool IsUpdatable(OfficeSystemItem item)
        {
            return !item.IsNew && !item.IsDeleted;
        }

        public abstract void GetLatestAudiogram(OfficeSystemAudiogram audiogram);
        #endregion

        #region Transactions
        public abstract void BeginTransaction();

        public abstract void CommitTransaction();

        public abstract void RollbackTransaction();
        #endregion

        #region User
        public abstract void GetUserInfo(ref string name, ref XmlDocument preferencesXml);

        public abstract void SetUserInfo(XmlDocument preferencesXml);
        #endregion

        #region Electronic orders
        /// <summary>
        /// An office system without electronic ordering cannot send.
        /// </summary>
        public virtual void SendElectronically(OfficeSystemElectronicOrder order)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// An office system without electronic ordering has no updates.
        /// </summary>
        public virtual IOfficeSystemElectronicUpdate GetCurrentUpdate(IOfficeSystemElectronicOrderItem item)
        {
            return null;
        }

        /// <summary>
        /// An office system without 3Shape scans holds none for the client.
        /// </summary>
        public virtual List<OfficeSystemThreeShape> GetThreeShapeItems(IOfficeSystemClient client)
        {
            return new List<OfficeSystemThreeShape>();
        }

        public abstract void AddFileAttachment(OfficeSystemElectronicOrder order, OfficeSystemFileAttachment attachment);

        public abstract void RemoveFileAttachment(OfficeSystemElectronicOrder order, OfficeSystemFileAttachment file);

        public abstract bool IsFileAttached(OfficeSystemElectronicOrder order, OfficeSystemFileAttachment file);
        #endregion

        #region Compression
        /// <summary>
        /// Packs the whole input stream, from its start, into a zip archive with one entry of the
        /// given name. maximumCompression trades time for a smaller archive.
        /// </summary>
        /// <returns>The archive, positioned at its start.</returns>
        public static MemoryStream CompressStream(Stream input, string entryName, bool maximumCompression)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            byte[] data;
            using (MemoryStream copy = new MemoryStream())
            {
                if (input.CanSeek)
                {
                    input.Seek(0, SeekOrigin.Begin);
                }
                input.CopyTo(copy);
                data = copy.ToArray();
            }

            MemoryStream output = new MemoryStream();
            using (ZipFile zip = new ZipFile())
            {
                zip.CompressionLevel = maximumCompression ? Ionic.Zlib.CompressionLevel.BestCompression : Ionic.Zlib.CompressionLevel.Default;
                zip.AddEntry(entryName, data);
                zip.Save(output);
            }
            output.Seek(0, SeekOrigin.Begin);
            return output;
        }

        /// <summary>
        /// Unpacks the entry of the given name from a zip archive made by CompressStream.
        /// </summary>
        /// <returns>The entry's data positioned at its start, or null when the archive holds no
        /// entry of that name.</returns>
        public static MemoryStream ExpandStream(Stream input, string entryName)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (input.CanSeek)
            {
                input.Seek(0, SeekOrigin.Begin);
            }

            using (ZipFile zip = ZipFile.Read(input))
            {
                ZipEntry entry = zip.Entries.FirstOrDefault(e => e.FileName == entryName);
                if (entry == null)
                {
                    return null;
                }

                MemoryStream output = new MemoryStream();
                entry.Extract(output);
                output.Seek(0, SeekOrigin.Begin);
                return output;
            }
        }
        #endregion
    }
}
