namespace Zenrovio.RemoteProgrammerClient
{
    /// <summary>
    /// A remote programmer location: its code and the name the server gives it. Stored by
    /// RemoteProgrammersConfig through XmlSerializer, so it has a parameterless constructor and
    /// settable properties.
    /// </summary>
    public class RemoteProgrammerLocation
    {
        private RemoteProgrammerLocation()
        {
        }

        public RemoteProgrammerLocation(string code, string name)
        {
            Code = code;
            Name = name;
        }

        public string Code { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The name with the code beside it, or the code alone while the location has no name.
        /// </summary>
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(Name) ? Code : string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} ({1})", Name, Code); }
        }
    }
}
