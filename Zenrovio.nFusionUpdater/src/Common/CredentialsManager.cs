/*
 * Stores and retrieves user names and passwords per signed-in Windows account and per host,
 * keeping them in one AES-encrypted XML file. CredentialsManager reloads the whole store from disk
 * on every lookup. It returns the saved credential, or asks through an ICredentialsPrompt when no
 * entry exists or a prompt is forced, and writes the file again after each change. The store is a
 * tree: CredentialsStore, then UserCredentialsStore per Windows account, then HostCredential per
 * host. Each level is found by a linear, case-sensitive name search. The collection classes and
 * property descriptors let that tree show as expandable read-only nodes in a property browser, and
 * the trailing EventArgs types carry data for updater events.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Serves both host credentials and proxy credentials from the same store, so a proxy entry is
    /// simply a host entry keyed by the proxy's host name.
    /// </summary>
    public class CredentialsManager : ICredentialsManager, IProxyCredentialsManager
    {
        /// <summary>
        /// Account key for the first level of the store; entries saved under one value are
        /// invisible to lookups made under another.
        /// </summary>
        private string windowsUserName;
        /// <summary>
        /// The same key and IV are passed to every load and save, so the file can only be read back
        /// with the pair it was written with.
        /// </summary>
        private byte[] key;
        private byte[] iv;
        private String fileName;
        private ICredentialsPrompt prompt;
        /// <summary>
        /// Replaced on each GetCredentials call by a fresh load, so changes another process saved
        /// are picked up before deciding whether to prompt.
        /// </summary>
        private CredentialsStore credentialsStore;
        
        #region Constructors

        /// <summary>
        /// Keys the store by the account running the process, as produced by GetWindowsUserName.
        /// </summary>
        public CredentialsManager(string fileName, byte[] key, byte[] iv, ICredentialsPrompt prompt)
            : this(fileName, key, iv, prompt, GetWindowsUserName())
        {
        }

        /// <summary>
        /// The explicit account name lets a caller read or write entries for an account other than
        /// the current one.
        /// </summary>
        public CredentialsManager(string fileName, byte[] key, byte[] iv, ICredentialsPrompt prompt,
            string windowsUserName)
        {
            this.key = key;
            this.iv = iv;
            this.fileName = fileName;
            this.prompt = prompt;
            this.WindowsUserName = windowsUserName;
        }

        #endregion

        #region Properties

        public string WindowsUserName
        {
            get { return this.windowsUserName; }
            set { this.windowsUserName = value; }
        }

        #endregion

        /// <summary>
        /// Joins domain and user with a backslash, e.g. domain "ALPHA" and user "builder" give
        /// "ALPHA\builder"; stored names are compared with this exact casing.
        /// </summary>
        public static string GetWindowsUserName()
        {
            return String.Format(CultureInfo.InvariantCulture, "{0}\\{1}", Environment.UserDomainName, Environment.UserName);
        }

        #region ICredentialsManager Members

        /// <summary>
        /// The interface puts the out parameter before showPasswordError; the private overload
        /// takes it last, so the arguments are reordered here.
        /// </summary>
        ICredentials ICredentialsManager.GetCredentials(string hostName, bool forcePrompt, out bool canceled, bool showPasswordError)
        {
            return this.GetCredentials(hostName, forcePrompt, showPasswordError, out canceled);
        }

        #endregion

        #region IProxyCredentialsManager Members

        /// <summary>
        /// Delegates to the private overload, which resolves the proxy host and then goes through
        /// the host-credential path.
        /// </summary>
        ICredentials IProxyCredentialsManager.GetProxyCredentials(Uri destination, bool forcePrompt, out bool canceled, bool showPasswordError)
        {
            return this.GetProxyCredentials(destination, forcePrompt, showPasswordError, out canceled);
        }

        IWebProxy IProxyCredentialsManager.GetProxyWithCredentials(Uri destination, bool forcePrompt, out bool canceled, bool showPasswordError)
        {
            return this.GetProxyWithCredentials(destination, forcePrompt, showPasswordError, out canceled);
        }

        #endregion

        
        #region Private Methods

        /// <summary>
        /// Returns null with canceled set when the prompt is declined; returns null with canceled
        /// false is not possible, because both branches that leave canceled false build a
        /// credential.
        /// </summary>
        private ICredentials GetCredentials(string hostName, bool forcePrompt, bool showPasswordError, out bool canceled)
        {
            // Reloading first means the existence check below reflects the file as it is now, not
            // as this instance last saw it.
            this.LoadCredentialsStore();
            ICredentials creds = null;
            canceled = false;
            // A forced prompt is used after a rejected password, so the user can correct an entry
            // that exists but no longer works.
            if ((!this.DoesEntryExist(this.windowsUserName, hostName)) || forcePrompt)
            {
                // Pre-fills the dialog with any stored values; with no entry both lookups return
                // null and the dialog starts empty.
                String userNameForPrompt = this.GetUsernameFromStorage(this.windowsUserName, hostName) ?? "";
                String passwordForPrompt = this.GetPasswordFromStorage(this.windowsUserName, hostName) ?? "";
                // Only an accepted prompt is saved; the stored entry stays as it was when the user
                // cancels.
                if (this.prompt.PromptForCredentials(ref userNameForPrompt, ref passwordForPrompt, hostName, showPasswordError))
                {
                    creds = new NetworkCredential(userNameForPrompt, passwordForPrompt);
                    // Each setter saves the file itself, so an accepted prompt writes the file
                    // twice, first with the new user name and then with the new password.
                    this.SetUsernameToStorage(this.windowsUserName, hostName, userNameForPrompt);
                    this.SetPasswordToStorage(this.windowsUserName, hostName, passwordForPrompt);
                    
                }
                else
                {
                    // Lets callers tell a cancelled or non-interactive prompt apart from a
                    // credential that was found.
                    canceled = true;
                }
            }
            else
            {
                // No prompt is shown here; the stored pair is returned even if its password is
                // empty.
                creds = new NetworkCredential(
                    this.GetUsernameFromStorage(this.windowsUserName, hostName),
                    this.GetPasswordFromStorage(this.windowsUserName, hostName));
            }

            return creds;
        }

        /// <summary>
        /// Asks the default proxy which proxy serves the destination and keys the credential by
        /// that proxy's host name rather than the destination's.
        /// </summary>
        private ICredentials GetProxyCredentials(Uri destination, bool forcePrompt, bool showPasswordError, out bool canceled)
        {
            String proxyHost = WebRequest.DefaultWebProxy.GetProxy(destination).Host;
            return ((ICredentialsManager)this).GetCredentials(proxyHost, forcePrompt, out canceled, showPasswordError);
        }

        /// <summary>
        /// Returns null when the user cancels; otherwise it returns the default proxy object after
        /// giving it the credential obtained.
        /// </summary>
        private IWebProxy GetProxyWithCredentials(Uri destination, bool forcePrompt, bool showPasswordError, out bool canceled)
        {
            IWebProxy proxy = null;
            ICredentials proxyCreds = 
                ((IProxyCredentialsManager)this).GetProxyCredentials(destination, forcePrompt, out canceled, showPasswordError);
            if (!canceled)
            {
                proxy = WebRequest.DefaultWebProxy;
                proxy.Credentials = proxyCreds;
            }
            return proxy;
        }

        /// <summary>
        /// Load returns an empty store when the file is missing and rethrows on failure, so the
        /// field is only null here if Load itself throws.
        /// </summary>
        private void LoadCredentialsStore()
        {
            this.credentialsStore = CredentialsStore.Load(this.fileName, this.key, this.iv);
        }

        private void SaveCredentialsStore()
        {
            this.credentialsStore.Save(this.fileName, this.key, this.iv);
        }

        /// <summary>
        /// Checks each level in turn because the indexers return null for an unknown user, and
        /// indexing a missing user would otherwise fail.
        /// </summary>
        private Boolean DoesEntryExist(string windowsUserName, string hostName)
        {
            return (this.credentialsStore != null) &&
                this.credentialsStore.ContainsUser(windowsUserName) &&
                this.credentialsStore[windowsUserName].ContainsHost(hostName);
        }

        /// <summary>
        /// Creates the user and host levels only where they are missing, so repeated calls never
        /// add duplicates.
        /// </summary>
        private void EnsureEntryExists(string windowsUserName, string hostName)
        {
            if (this.credentialsStore == null)
            {
                this.credentialsStore = new CredentialsStore();
            }
            credentialsStore.EnsureContainsUser(windowsUserName);
            credentialsStore[windowsUserName].EnsureContainsHost(hostName);
        }

        /// <summary>
        /// Returns null rather than an empty string when there is no entry, so callers can tell
        /// 'absent' from 'stored as empty'.
        /// </summary>
        private String GetUsernameFromStorage(string windowsUserName, string hostName)
        {
            if (this.DoesEntryExist(windowsUserName, hostName))
            {
                return this.credentialsStore[windowsUserName][hostName].NetworkCredential.UserName;
            }
            return null;
        }

        /// <summary>
        /// Creates the entry if needed before writing, then persists the whole store immediately.
        /// </summary>
        private void SetUsernameToStorage(string windowsUserName, string hostName, string username)
        {
            EnsureEntryExists(windowsUserName, hostName);
            credentialsStore[windowsUserName][hostName].NetworkCredential.UserName = username;
            SaveCredentialsStore();
        }

        private String GetPasswordFromStorage(string windowsUserName, string hostName)
        {
            if (this.DoesEntryExist(windowsUserName, hostName))
            {
                return this.credentialsStore[windowsUserName][hostName].NetworkCredential.Password;
            }
            return null;
        }

        private void SetPasswordToStorage(string windowsUserName, string hostName, string password)
        {
            EnsureEntryExists(windowsUserName, hostName);
            credentialsStore[windowsUserName][hostName].NetworkCredential.Password = password;
            SaveCredentialsStore();
        }

        #endregion
    }

    /// <summary>
    /// The expandable converter lets a property browser open the store to show its users.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class CredentialsStore
    {
        private UserCredentialsStoreCollection userCredentialsStores;

        public CredentialsStore()
        {
            this.UserCredentialsStores = new UserCredentialsStoreCollection();
        }

        /// <summary>
        /// Serialized as a Users element holding one User element per account.
        /// </summary>
        [XmlArray("Users"), XmlArrayItem("User")]
        public UserCredentialsStoreCollection UserCredentialsStores
        {
            get { return this.userCredentialsStores; }
            set { this.userCredentialsStores = value; }
        }

        /// <summary>
        /// Returns null for an unknown account instead of throwing.
        /// </summary>
        public UserCredentialsStore this[string windowsUserName]
        {
            get { return GetUserCredentialsStore(windowsUserName); }
        }

        /// <summary>
        /// Uses ordinal, case-sensitive equality and returns the first match, so "ALPHA\builder"
        /// and "alpha\builder" are separate entries.
        /// </summary>
        private UserCredentialsStore GetUserCredentialsStore(string windowsUserName)
        {
            foreach (UserCredentialsStore uc in this.UserCredentialsStores)
            {
                if (uc.UserName == windowsUserName)
                {
                    return uc;
                }
            }
            return null;
        }

        public Boolean ContainsUser(string windowsUserName)
        {
            return GetUserCredentialsStore(windowsUserName) != null;
        }

        /// <summary>
        /// Adds a new empty account entry only when no entry with exactly this name exists.
        /// </summary>
        public void EnsureContainsUser(string windowsUserName)
        {
            if (GetUserCredentialsStore(windowsUserName) == null)
            {
                this.UserCredentialsStores.Add(new UserCredentialsStore(windowsUserName));
            }
        }

        /// <summary>
        /// Returns an empty store when the file does not exist, so a first run works without any
        /// saved file.
        /// </summary>
        public static CredentialsStore Load(string fileName, byte[] key, byte[] iv)
        {
            CredentialsStore creds = null;
            if (File.Exists(fileName))
            {
                DateTime start = DateTime.Now;
                Boolean gotCredentialsStore = false;
                // Loops until a read succeeds, leaving only by success or by an exception being
                // rethrown.
                do
                {
                    try
                    {
                        // This FileStream constructor asks for read and write access, so another
                        // open handle on the file, such as a save in progress, raises an
                        // IOException that is retried below.
                        using (FileStream fs = new FileStream(fileName, FileMode.Open))
                        {
                            using (Aes algorithm = Aes.Create())
                            {
                                using (CryptoStream cs = new CryptoStream(fs, algorithm.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                                {
                                    XmlSerializer serializer = new XmlSerializer(typeof(CredentialsStore));
                                    creds = (CredentialsStore)serializer.Deserialize(cs);
                                    gotCredentialsStore = true;
                                }
                            }
                        }
                    }
                    catch (IOException ex)
                    {
                        // IO errors are retried every 100 ms for up to 20 seconds from the first
                        // attempt, for roughly 200 tries, then logged and rethrown.
                        if ((DateTime.Now - start) < TimeSpan.FromSeconds(20))
                        {
                            Thread.Sleep(100);
                        }
                        else
                        {
                            ErrorLog.LogException(ex, "Loading file " + fileName);
                            throw;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other failure, such as a decryption or XML error, is logged and
                        // rethrown at once without retrying.
                        ErrorLog.LogException(ex, "Loading file " + fileName);
                        throw;
                    }
                } while (!gotCredentialsStore);
            }
            else
            {
                creds = new CredentialsStore();
            }
            return creds;
        }

        /// <summary>
        /// Creates the folder if needed, then overwrites the file with the encrypted XML of the
        /// whole store.
        /// </summary>
        public void Save(string fileName, byte[] key, byte[] iv)
        {
            DirectorySecurity directorySecurity = new DirectorySecurity();
            directorySecurity.SetAccessRule(new FileSystemAccessRule(
                Zenrovio.Inspire.Framework.Remoting.SidTranslator.EveryoneGroupName, FileSystemRights.FullControl, AccessControlType.Allow));

            // The access rule only takes effect when the folder is created here; an existing
            // folder keeps its current permissions.
            Directory.CreateDirectory(Path.GetDirectoryName(fileName), directorySecurity);
            FileSecurity security = new FileSecurity();
            security.SetAccessRule(new FileSystemAccessRule(
                Zenrovio.Inspire.Framework.Remoting.SidTranslator.EveryoneGroupName, FileSystemRights.FullControl, AccessControlType.Allow));

            // FileMode.Create truncates any existing file, and FileShare.Read lets readers open it
            // while it is being written.
            using (FileStream fs = new FileStream(
                fileName, FileMode.Create, FileSystemRights.FullControl, FileShare.Read, 1024, FileOptions.None, security))
            {   
                using (Aes algorithm = Aes.Create())
                {
                    // The crypto stream must be disposed before the file stream so its final
                    // padded block is written; the nesting of the using blocks ensures that order.
                    using (CryptoStream cs = new CryptoStream(fs, algorithm.CreateEncryptor(key, iv), CryptoStreamMode.Write))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(CredentialsStore));
                        serializer.Serialize(cs, this);
                    }
                }
            }
        }

    }

    /// <summary>
    /// One account's entries; it is serialized as a User element whose Name attribute holds the
    /// Windows account name.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class UserCredentialsStore
    {
        [XmlAttribute("Name")]
        public string UserName;
        private HostCredentialCollection hostCredentials;

        public UserCredentialsStore()
        {
            this.HostCredentials = new HostCredentialCollection();
        }

        public UserCredentialsStore(string userName) : this()
        {
            this.UserName = userName;
        }

        [XmlArray("Hosts"), XmlArrayItem("Host")]
        public HostCredentialCollection HostCredentials
        {
            get { return this.hostCredentials; }
            set { this.hostCredentials = value; }
        }

        /// <summary>
        /// Returns null for an unknown host; the lookup is the same case-sensitive, first-match
        /// search used for users.
        /// </summary>
        public HostCredential this[string hostName]
        {
            get { return this.GetUserHostCredentialsStore(hostName); }
        }

        private HostCredential GetUserHostCredentialsStore(string hostName)
        {
            foreach (HostCredential hostUc in this.HostCredentials)
            {
                if (hostUc.HostName == hostName)
                {
                    return hostUc;
                }
            }
            return null;
        }

        public Boolean ContainsHost(string hostName)
        {
            return GetUserHostCredentialsStore(hostName) != null;
        }

        /// <summary>
        /// Adds a host entry with an empty NetworkCredential only when none exists, so a later
        /// setter can fill it in.
        /// </summary>
        public void EnsureContainsHost(string hostName)
        {
            if (GetUserHostCredentialsStore(hostName) == null)
            {
                HostCredentials.Add(new HostCredential(hostName));
            }
        }

    }

    /// <summary>
    /// A host entry serialized with the host in a Name attribute and the credential as a child
    /// element.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class HostCredential
    {
        [XmlAttribute("Name")]
        public string HostName;
        /// <summary>
        /// Holds both name and password; this object is what gets serialized into the encrypted
        /// file.
        /// </summary>
        public NetworkCredential NetworkCredential;

        /// <summary>
        /// Starts with an empty credential so the setters in the manager can assign fields without
        /// a null check.
        /// </summary>
        public HostCredential()
        {
            this.NetworkCredential = new NetworkCredential();
        }

        public HostCredential(string hostName) : this()
        {
            this.HostName = hostName;
        }

        /// <summary>
        /// The credential passed in replaces the empty one made by the chained constructor; a null
        /// argument leaves the field null, and the two getters below then throw.
        /// </summary>
        public HostCredential(string hostName, NetworkCredential networkCredential) : this()
        {
            this.HostName = hostName;
            this.NetworkCredential = networkCredential;
        }

        /// <summary>
        /// Excluded from XML so the values are written only once through NetworkCredential, but
        /// shown in a property browser, which refreshes the parent when they change.
        /// </summary>
        [XmlIgnore]
        [System.ComponentModel.NotifyParentProperty(true)]
        public string UserName
        {
            get { return NetworkCredential.UserName; }
        }

        [XmlIgnore]
        [System.ComponentModel.NotifyParentProperty(true)]
        public string Password
        {
            get { return NetworkCredential.Password; }
        }

    }

    /// <summary>
    /// Shows the credentials dialog only in an interactive session; elsewhere it returns false,
    /// which the manager reports as a cancellation.
    /// </summary>
    public class CredentialsPrompt : ICredentialsPrompt
    {
        #region ICredentialsPrompt Members

        public bool PromptForCredentials(ref string userName, ref string password, string hostName, bool showPasswordError)
        {
            bool gotCredentials = false;
            // In a non-interactive process, for example one with no desktop, no form is created
            // and the ref arguments keep their values.
            if (Environment.UserInteractive)
            {
                using (CredentialsForm formPrompt = new CredentialsForm(hostName, showPasswordError))
                {
                    formPrompt.Username = userName;
                    formPrompt.Password = password;

                    // Blocks until the dialog closes, so the caller's thread waits for the user's
                    // answer.
                    DialogResult result = formPrompt.ShowDialog();
                    // Only OK copies the edited values back; any other result leaves the caller's
                    // values unchanged and returns false.
                    if (result == DialogResult.OK)
                    {
                        userName = formPrompt.Username;
                        password = formPrompt.Password;
                        gotCredentials = true;
                    }
                }
            }
            return gotCredentials;
        }

        #endregion
    }

    #region HostCredentialCollection

    /// <summary>
    /// Presents each host entry to a property browser as its own read-only property instead of as a
    /// plain list.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class HostCredentialCollection : System.Collections.Generic.List<HostCredential>, System.ComponentModel.ICustomTypeDescriptor
    {

        /// <summary>
        /// Overwritten on each GetProperties call and not read anywhere shown.
        /// </summary>
        System.ComponentModel.PropertyDescriptorCollection pds;
        #region ICustomTypeDescriptor Members

        public System.ComponentModel.AttributeCollection GetAttributes()
        {
            return System.ComponentModel.TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return System.ComponentModel.TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return System.ComponentModel.TypeDescriptor.GetComponentName(this, true);
        }

        public System.ComponentModel.TypeConverter GetConverter()
        {
            return System.ComponentModel.TypeDescriptor.GetConverter(this, true);
        }

        public System.ComponentModel.EventDescriptor GetDefaultEvent()
        {
            return System.ComponentModel.TypeDescriptor.GetDefaultEvent(this, true);
        }

        public System.ComponentModel.PropertyDescriptor GetDefaultProperty()
        {
            return System.ComponentModel.TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return System.ComponentModel.TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public System.ComponentModel.EventDescriptorCollection GetEvents(System.Attribute[] attributes)
        {
            return System.ComponentModel.TypeDescriptor.GetEvents(this, true);
        }

        public System.ComponentModel.EventDescriptorCollection GetEvents()
        {
            return System.ComponentModel.TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Ignores the attribute filter and returns the same per-item descriptors as the overload
        /// without it.
        /// </summary>
        public System.ComponentModel.PropertyDescriptorCollection GetProperties(System.Attribute[] attributes)
        {
            return this.GetProperties();
        }

        /// <summary>
        /// Rebuilt on every call, so the descriptors match the list's current Count, e.g. three
        /// hosts give properties "#0", "#1" and "#2".
        /// </summary>
        public System.ComponentModel.PropertyDescriptorCollection GetProperties()
        {
            pds = new System.ComponentModel.PropertyDescriptorCollection(null);

            for (int i = 0; i < Count; i++)
            {
                pds.Add(new HostCredentialCollectionPropertyDescriptor(this, i));
            }

            return pds;
        }

        /// <summary>
        /// The list itself owns every descriptor, so their values are read from this instance.
        /// </summary>
        public object GetPropertyOwner(System.ComponentModel.PropertyDescriptor pd)
        {
            return this;
        }

        #endregion
    }

    /// <summary>
    /// Describes one element of a HostCredentialCollection by its position, showing the host name
    /// as its label.
    /// </summary>
    public class HostCredentialCollectionPropertyDescriptor : System.ComponentModel.PropertyDescriptor
    {
        HostCredentialCollection collection = null;
        private int index = -1;

        /// <summary>
        /// The name is built from the index, so the element at position 2 is named "#2".
        /// </summary>
        public HostCredentialCollectionPropertyDescriptor(HostCredentialCollection coll, int idx) : 
            base("#" + idx.ToString(CultureInfo.InvariantCulture), null)
        {
            this.collection = coll;
            this.index = idx;
        }

        #region PropertyDescriptor ovveriden functions

        public override System.ComponentModel.AttributeCollection Attributes
        {
            get
            {
                return new System.ComponentModel.AttributeCollection(null);
            }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override Type ComponentType
        {
            get
            {
                return this.collection.GetType();
            }
        }

        /// <summary>
        /// Reads the element at the stored index on every call, so the label follows the current
        /// contents of the list.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return this.collection[index].HostName;
            }
        }

        public override string Description
        {
            get
            {
                HostCredential host = this.collection[index];
                return String.Format(CultureInfo.InvariantCulture, "Credentials for {0}", host.HostName);
            }
        }

        /// <summary>
        /// Ignores the component argument and returns the element from the collection captured at
        /// construction.
        /// </summary>
        public override object GetValue(object component)
        {
            return this.collection[index];
        }

        /// <summary>
        /// Together with the empty SetValue and ResetValue, this makes the entries view-only in a
        /// property browser.
        /// </summary>
        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override string Name
        {
            get { return "#" + index.ToString(CultureInfo.InvariantCulture); }
        }

        public override Type PropertyType
        {
            get { return this.collection[index].GetType(); }
        }

        /// <summary>
        /// Does nothing even though CanResetValue returns true, so a reset in a browser leaves the
        /// value unchanged.
        /// </summary>
        public override void ResetValue(object component)
        {
            
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        /// <summary>
        /// Does nothing; values can only change through the store's own members.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            
        }
        #endregion
    }

    #endregion

    #region UserCredentialsStoreCollection

    /// <summary>
    /// Account-level counterpart of HostCredentialCollection, exposing each account entry as its
    /// own read-only property.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class UserCredentialsStoreCollection : System.Collections.Generic.List<UserCredentialsStore>, System.ComponentModel.ICustomTypeDescriptor
    {

        System.ComponentModel.PropertyDescriptorCollection pds;
        #region ICustomTypeDescriptor Members

        public System.ComponentModel.AttributeCollection GetAttributes()
        {
            return System.ComponentModel.TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return System.ComponentModel.TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return System.ComponentModel.TypeDescriptor.GetComponentName(this, true);
        }

        public System.ComponentModel.TypeConverter GetConverter()
        {
            return System.ComponentModel.TypeDescriptor.GetConverter(this, true);
        }

        public System.ComponentModel.EventDescriptor GetDefaultEvent()
        {
            return System.ComponentModel.TypeDescriptor.GetDefaultEvent(this, true);
        }

        public System.ComponentModel.PropertyDescriptor GetDefaultProperty()
        {
            return System.ComponentModel.TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return System.ComponentModel.TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public System.ComponentModel.EventDescriptorCollection GetEvents(System.Attribute[] attributes)
        {
            return System.ComponentModel.TypeDescriptor.GetEvents(this, true);
        }

        public System.ComponentModel.EventDescriptorCollection GetEvents()
        {
            return System.ComponentModel.TypeDescriptor.GetEvents(this, true);
        }

        public System.ComponentModel.PropertyDescriptorCollection GetProperties(System.Attribute[] attributes)
        {
            return this.GetProperties();
        }

        /// <summary>
        /// Builds one descriptor per account entry on each call, named by index in the same "#n"
        /// way as the host list.
        /// </summary>
        public System.ComponentModel.PropertyDescriptorCollection GetProperties()
        {
            pds = new System.ComponentModel.PropertyDescriptorCollection(null);

            for (int i = 0; i < Count; i++)
            {
                pds.Add(new UserCredentialsStoreCollectionPropertyDescriptor(this, i));
            }

            return pds;
        }

        public object GetPropertyOwner(System.ComponentModel.PropertyDescriptor pd)
        {
            return this;
        }

        #endregion
    }

    /// <summary>
    /// Same index-based descriptor as the host version, but it shows the account name as the label
    /// and "User ..." as the description.
    /// </summary>
    public class UserCredentialsStoreCollectionPropertyDescriptor : System.ComponentModel.PropertyDescriptor
    {
        UserCredentialsStoreCollection collection = null;
        private int index = -1;

        public UserCredentialsStoreCollectionPropertyDescriptor(UserCredentialsStoreCollection coll, int idx) : 
            base("#" + idx.ToString(CultureInfo.InvariantCulture), null)
        {
            this.collection = coll;
            this.index = idx;
        }

        #region PropertyDescriptor ovveriden functions

        public override System.ComponentModel.AttributeCollection Attributes
        {
            get
            {
                return new System.ComponentModel.AttributeCollection(null);
            }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override Type ComponentType
        {
            get
            {
                return this.collection.GetType();
            }
        }

        /// <summary>
        /// The label is the stored Windows account name, such as "ALPHA\builder".
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return this.collection[index].UserName;
            }
        }

        public override string Description
        {
            get
            {
                UserCredentialsStore user = this.collection[index];
                return String.Format(CultureInfo.InvariantCulture, "User {0}", user.UserName);
            }
        }

        public override object GetValue(object component)
        {
            return this.collection[index];
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override string Name
        {
            get { return "#" + index.ToString(CultureInfo.InvariantCulture); }
        }

        public override Type PropertyType
        {
            get { return this.collection[index].GetType(); }
        }

        public override void ResetValue(object component)
        {
            
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        public override void SetValue(object component, object value)
        {
            
        }
        #endregion
    }

    #endregion

    #region Events

    /// <summary>
    /// Carries the bit rate reported when every download has finished, held as an unsigned integer.
    /// </summary>
    [Serializable]
	public class AllDownloadsCompleteEventArgs : EventArgs
	{

      private uint bitRate;

      public AllDownloadsCompleteEventArgs(uint bitRate)
		{
         this.BitRate = bitRate;
		}

		public uint BitRate
		{
         get { return bitRate; }
         set { bitRate = value; }
		}
   }

   /// <summary>
   /// Carries the name of the file whose hash is to be calculated.
   /// </summary>
   [Serializable]
   public class CalculateFileHashEventArgs : EventArgs
	{
      private String fileName;

      public CalculateFileHashEventArgs(string fileName)
		{
         this.FileName = fileName;
		}

		public string FileName
		{
         get { return fileName; }
         set { fileName = value; }
		}
	}

   /// <summary>
   /// Groups the inputs of a check for new applications, including the list of registered
   /// applications and the common properties sent with it.
   /// </summary>
   [Serializable]
   public class CheckForNewApplicationsEventArgs : EventArgs
   {
      public CheckForNewApplicationsEventArgs(string updatesLocation, Guid clientId, string clientId2, string[] registeredApplications, ApplicationProperty[] commonProperties, bool testMode)
      {
         this.UpdatesLocation = updatesLocation;
         this.ClientId = clientId;
         this.ClientId2 = clientId2;
         this.RegisteredApplications = registeredApplications;
         this.CommonProperties = commonProperties;
         this.TestMode = testMode;
      }

      public string UpdatesLocation { get; set; }

      public Guid ClientId { get; set; }

      public string ClientId2 { get; set; }

      public string[] RegisteredApplications { get; set; }

      public ApplicationProperty[] CommonProperties { get; set; }

      public bool TestMode { get; set; }
   }

   /// <summary>
   /// Like the new-applications arguments but for a single named application, with that
   /// application's own properties.
   /// </summary>
   [Serializable]
   public class CheckForUpdatesEventArgs : EventArgs
   {
       public CheckForUpdatesEventArgs(string updatesLocation, Guid clientId, string clientId2, string application, ApplicationProperty[] properties, bool testMode)
      {
         this.UpdatesLocation = updatesLocation;
         this.ClientId = clientId;
         this.ClientId2 = clientId2;
         this.Application = application;
         this.Properties = properties;
         this.TestMode = testMode;
      }

      public string UpdatesLocation { get; set; }

      public Guid ClientId { get; set; }

      public string ClientId2 { get; set; }

      public string Application { get; set; }

      public ApplicationProperty[] Properties { get; set; }

      public bool TestMode { get; set; }
   }

    #endregion
}
