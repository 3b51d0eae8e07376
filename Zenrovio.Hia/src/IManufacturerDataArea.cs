using System;
using System.Xml;

namespace Zenrovio.Hia
{
    /// <summary>
    /// Interface used to expose and interact manufacturer
    /// data area (MDA) firmware image file.
    /// </summary>
    public interface IManufacturerDataArea
    {
        /// <summary>
        /// Event raised when ever the contents of the XML data 
        /// stored </summary>
        event EventHandler Changed;

        /// <summary>
        /// Writes the current XML data to the buffer.
        /// </summary>
        byte[] GetBuffer();

        /// <summary>
        /// Gets the MDA length in bytes.
        /// </summary>
        uint MdaByteLength { get; }

        /// <summary>
        /// Writes the contents of the XML buffer to the specified XML writer.
        /// </summary>
        void WriteXml(XmlWriter writer);

        /// <summary>
        /// Converts the XML buffer to an XML string.
        /// </summary>
        string GetXml();

        /// <summary>
        /// Get the development version.
        /// </summary>
        uint DevelopmentVersion { get; }

        /// <summary>
        /// Get the released version. 
        /// </summary>
        uint ReleaseVersion { get; }

        /// <summary>
        /// Check the version of the MDA to confirm it is at least the given minimum version.
        /// </summary>
        /// <param name="minReleaseVersion">The minimum release version.</param>
        /// <param name="minDevelopmentVersion">The minimum development version.</param>
        /// <returns>True if the version of the MDA is at least as recent as the inputs.</returns>
        bool IsMinimumVersion(int minReleaseVersion, int minDevelopmentVersion);
    }
}
