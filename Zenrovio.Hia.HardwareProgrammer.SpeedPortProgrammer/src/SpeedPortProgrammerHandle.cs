namespace Zenrovio.Hia.HardwareProgrammer.SpeedPortProgrammer
{
    using System.Reflection;

  	/// <summary>
	/// The handle for a Speed Port programmer
	/// </summary>
     [Obfuscation (Exclude=true, ApplyToMembers=false)]
    internal class SpeedPortProgrammerHandle : ProgrammerHandle
    {
        #region Class Members
        /// <summary>
        /// The device path of the programmer
        /// </summary>
        private const string SDEVICEPATH = "DevicePath";
        /// <summary>
        /// The serial number of the programmer
        /// </summary>
        private const string SSERIALNUMBER = "SerialNumber";
        /// <summary>
        /// The firmware version on the programmer
        /// </summary>
        private const string SPROGRAMMERFIRMWAREVERSION = "FirmwareVersion";
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public SpeedPortProgrammerHandle() : base(ProgrammerType.SpeedPortProgrammer)
        {
        }

        /// <summary>
        /// Gets or sets the device path.
        /// </summary>
        /// <value>The device path.</value>
        public string DevicePath
        {
            get
            {
                // The key must already exist; the getter throws KeyNotFoundException if this
                // property was never set.
                string s = this.GetPropertyString(SDEVICEPATH);

                return s;
            }

            set
            {
                this.SetPropertyString(SDEVICEPATH, value);
            }
        }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>The serial number.</value>
        public string SerialNumber
        {
            get
            {
                string s = this.GetPropertyString(SSERIALNUMBER);

                return s;
            }

            set
            {
                this.SetPropertyString(SSERIALNUMBER, value);
            }
        }

    	/// <summary>
    	/// Gets or sets the firmware version.
    	/// </summary>
    	/// <value>The firmware version.</value>
    	public string FirmwareVersion
        {
            get
            {
                string s = this.GetPropertyString(SPROGRAMMERFIRMWAREVERSION);
                return s;
            }

            set
            {
                this.SetPropertyString(SPROGRAMMERFIRMWAREVERSION, value);
            }
        }


        /// <summary>
        /// Sets the property string.
        /// </summary>
        /// <param name="S">The property key.</param>
        /// <param name="value">The value.</param>
        private void SetPropertyString(string S, string value)
        {
            // Adds the key the first time and overwrites it after that, so setting a property
            // twice never throws a duplicate-key error.
            if (m_Properties.ContainsKey(S))
                m_Properties[S] = value;
            else
                m_Properties.Add(S, value);
        }

        /// <summary>
        /// Gets the property string.
        /// </summary>
        /// <param name="S">The property key.</param>
        /// <returns>The property string.</returns>
        private string GetPropertyString(string S)
        {
            // The indexer throws when the key is absent instead of returning null.
            string szVal = m_Properties[S];
            return szVal;
        }
    }
}
