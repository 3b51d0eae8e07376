using System;
using System.Drawing;
using System.IO;
using System.Data;
using System.Reflection;
using System.Threading;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// This class provides the capability to retrieve bitmap pictures for different hearing
    /// instruments.
    /// </summary>
    public class Pictures
    {
        /// <summary>
        /// Every call into the shared naming-data object is made while holding this lock, because
        /// one instance serves all callers and threads.
        /// </summary>
        static readonly object m_staticDataObject_Lock = new object();
        static readonly IAudiologyNamingData m_staticDataObject;

        /// <summary>
        /// Runs once per AppDomain, before the first use of any Pictures member, so
        /// m_staticDataObject is set before any lookup.
        /// </summary>
        static Pictures()
        {
            AudiologyDataFactory staticDataObjectFactory = new AudiologyDataFactory();

            lock (m_staticDataObject_Lock)
            {
                m_staticDataObject = (IAudiologyNamingData)staticDataObjectFactory.Create("IAudiologyNamingData");
            }

        }
        /// <summary>
        /// Returns the large image for the given instrument configuration.
        /// </summary>
        public static System.Drawing.Image GetInstrumentImageLarge(AudiologyInstrumentConfig config, Side sideOfImage)
        {
            // The stream and writer are created inside CovertDataToImage and come back through the
            // ref arguments. They stay null when no picture is decoded, which the null checks in
            // the finally block allow for.
            MemoryStream stream = null;
            BinaryWriter writer = null;
            try
            {
                // The three IDs are passed as -1, so config alone drives the database lookup.
                return CopyImage(GetInstrumentImage_Common(config, -1, -1, -1, sideOfImage, true, ref stream, ref writer));
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Returns the large image for the given instrument configuration.
        /// </summary>
        public static System.Drawing.Image GetInstrumentImageLarge(AudiologyInstrumentConfig config, Side sideOfImage, ref MemoryStream stream, ref BinaryWriter writer)
        {
            // The caller owns the stream and writer returned through the ref arguments and must
            // close them once it is done with the image.
            return GetInstrumentImage_Common(config, -1, -1, -1, sideOfImage, true, ref stream, ref writer);

        }

        /// <summary>
        /// Given the specified HearingInstrumentID (styleID+colorID) in addition to the DesignGroupID and the 
        /// CircuitFeaturePackageID, returns the appropriate Direct Set picture.
        /// </summary>
        public static System.Drawing.Image GetInstrumentImageLarge(int hearingInstrumentID, int designGroupID, int circuitFeaturePackageID, Side sideOfImage)
        {
            MemoryStream stream = null;
            BinaryWriter writer = null;
            try
            {
                // Passing AudiologyInstrumentConfig.Empty makes the lookup use the three IDs
                // instead of a configuration.
                return CopyImage(GetInstrumentImage_Common(Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig.Empty, hearingInstrumentID, designGroupID, circuitFeaturePackageID, sideOfImage, true, ref stream, ref writer));
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
                if (writer != null)
                {
                    writer.Close();
                }
            }


        }


        /// <summary>
        /// Given the specified HearingInstrumentID (styleID+colorID) in addition to the DesignGroupID and the 
        /// CircuitFeaturePackageID, returns the appropriate Direct Set picture.
        /// </summary>
        /// <param name="stream">A given memory storage area to use for image retieval.</param>
        /// <param name="writer">A given binary file writer to use for image retrieval.</param>
        public static System.Drawing.Image GetInstrumentImageLarge(int hearingInstrumentID, int designGroupID, int circuitFeaturePackageID, Side sideOfImage, ref MemoryStream stream, ref BinaryWriter writer)
        {
            return GetInstrumentImage_Common(Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig.Empty, hearingInstrumentID, designGroupID, circuitFeaturePackageID, sideOfImage, true, ref stream, ref writer);
        }

        /// <summary>
        /// Returns the small image for the given instrument configuration.
        /// </summary>
        public static System.Drawing.Image GetInstrumentImageSmall(AudiologyInstrumentConfig config, Side sideOfImage)
        {
            MemoryStream stream = null;
            BinaryWriter writer = null;
            try
            {
                return CopyImage(GetInstrumentImage_Common(config, -1, -1, -1, sideOfImage, false, ref stream, ref writer));
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }


        /// <summary>
        /// Returns the small image for the given instrument configuration.
        /// </summary>
        public static System.Drawing.Image GetInstrumentImageSmall(AudiologyInstrumentConfig config, Side sideOfImage, ref MemoryStream stream, ref BinaryWriter writer)
        {
            return GetInstrumentImage_Common(config, -1, -1, -1, sideOfImage, false, ref stream, ref writer);
        }


        /// <summary>
        /// Given the specified HearingInstrumentID (styleID+colorID) in addition to the DesignGroupID and the 
        /// CircuitFeaturePackageID, returns the appropriate Direct Set picture.
        /// </summary>
        public static System.Drawing.Image GetInstrumentImageSmall(int hearingInstrumentID, int designGroupID, int circuitFeaturePackageID, Side sideOfImage)
        {
            MemoryStream stream = null;
            BinaryWriter writer = null;
            try
            {
                return CopyImage(GetInstrumentImage_Common(Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig.Empty, hearingInstrumentID, designGroupID, circuitFeaturePackageID, sideOfImage, false, ref stream, ref writer));
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Gets the instrument image given the relevant information.
        /// </summary>
        /// <param name="stream">A given memory storage area to use for image retieval.</param>
        /// <param name="writer">A given binary file writer to use for image retrieval.</param>
        public static System.Drawing.Image GetInstrumentImageSmall(int hearingInstrumentID, int designGroupID, int circuitFeaturePackageID, Side sideOfImage, ref MemoryStream stream, ref BinaryWriter writer)
        {
            return GetInstrumentImage_Common(Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig.Empty, hearingInstrumentID, designGroupID, circuitFeaturePackageID, sideOfImage, false, ref stream, ref writer);
        }

        /// <summary>
        /// Gets the small and large instrument images.
        /// </summary>
        /// <param name="config">The object is used to determin the information needed for picture retrieval.</param>
        /// <param name="hearingInstrumentID">The hearing instrument ID is used if the 'config' value argument is empty or invalid.  'Config' overrules the 
        ///                                   hearing instrument ID body configuration.</param>
        /// <param name="designGroupID">This argument is used in conjuction with the 'hearingInstrumentID' it is used only if the config is empty
        ///                             or invalid.</param>
        /// <param name="circuitFeaturePackageID">This argument is used in conjuction with the 'hearingInstrumentID' and 'designGroupID it is used only if the config is empty
        ///                             or invalid.</param>
        /// <param name="sideOfImage">The location to retrieve the picture for as specified by the User Interface.  Not to be confused with what side the device is on.</param>
        /// <param name="large">Boolean to determind if the picture should be large(true) or small(false)</param>
        /// <param name="stream">A given memory storage area to use for image retrieval.</param>
        /// <param name="writer">A given binary file writer to use for image retrieval.</param>
        private static System.Drawing.Image GetInstrumentImage_Common(AudiologyInstrumentConfig config, int hearingInstrumentID, int designGroupID, int circuitFeaturePackageID, Side sideOfImage, bool large, ref MemoryStream stream, ref BinaryWriter writer)
        {
            IDataReader reader;
            // Custom heart-rate receiver configurations take their picture from an embedded
            // resource, not the database. The large and small requests get the same picture.
            // Side.Right selects the right picture and any other side the left one. Stream and
            // writer are left untouched on this path.
            if (config != AudiologyInstrumentConfig.Empty
                 && config.IsCustomHeartRateReceiver)
            {
                string imageName = sideOfImage == Side.Right ? 
                    "Zenrovio.Hia.Audiology.Instrument.QuebecRICRHeartrateRight.png" 
                    : "Zenrovio.Hia.Audiology.Instrument.QuebecRICRHeartrateLeft.png";
                return (Bitmap)Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(imageName));
            }
            // Only the call that produces the reader is locked. Reading the row and decoding the
            // bytes happen outside the lock.
            lock (m_staticDataObject_Lock)
            {
                if (large)
                {
                    reader = m_staticDataObject.GetHearingInstrumentPictureLarge(config, hearingInstrumentID, designGroupID,
                        circuitFeaturePackageID, sideOfImage);
                }
                else
                {
                    reader = m_staticDataObject.GetHearingInstrumentPictureSmall(config, hearingInstrumentID, designGroupID,
                        circuitFeaturePackageID, sideOfImage);
                }
            }

            // Only the first row is used. Any failure while reading or decoding returns null
            // instead of throwing, and the reader is closed on every path.
            try
            {
                if (!reader.Read())
                {
                    return null;
                }
                else
                {
                    // A DBNull "Image" column fails this cast with InvalidCastException, which the
                    // catch below turns into null.
                    return CovertDataToImage((byte[])reader["Image"], ref stream, ref writer);
                }
            }
            catch
            {
                return null;
            }
            finally
            {
                reader.Close();
                reader.Dispose();
            }
        }

        /// <summary>
        /// Returns an image based on the optionKey.
        /// </summary>
        public static System.Drawing.Image GetEarmoldImage(int optionKey)
        {
            // This overload creates and closes its own stream and writer, and they are released in
            // the finally block after the reader.
            MemoryStream stream = null;
            BinaryWriter writer = null;
            IDataReader reader;
            lock (m_staticDataObject_Lock)
            {
                reader = m_staticDataObject.GetEarmoldPictureData(optionKey);
            }

            try
            {
                if (!reader.Read())
                {
                    return null;
                }
                else
                {
                    return CopyImage(CovertDataToImage((byte[])reader["Image"], ref stream, ref writer));
                }
            }
            catch
            {
                return null;
            }
            finally
            {
                reader.Close();
                reader.Dispose();
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }


        /// <summary>
        /// Returns an image based on the optionKey.
        /// </summary>
        /// <param name="stream">A given memory stream to use for retrieval.</param>
        /// <param name="writer">A given binary file writer to use for retrieval.</param>
        public static System.Drawing.Image GetEarmoldImage(int optionKey, ref MemoryStream stream, ref BinaryWriter writer)
        {
            // The stream and writer that decode the picture are handed back through the ref
            // arguments and stay open for the caller to close.
            IDataReader reader;
            lock (m_staticDataObject_Lock)
            {
                reader = m_staticDataObject.GetEarmoldPictureData(optionKey);
            }

            try
            {
                if (!reader.Read())
                {
                    return null;
                }
                else
                {
                    return CovertDataToImage((byte[])reader["Image"], ref stream, ref writer);
                }
            }
            catch
            {
                return null;
            }
            finally
            {
                reader.Close();
                reader.Dispose();
            }
        }


        /// <summary>
        /// Retrieve the earmold picture from the database using the given stream and writer.
        /// </summary>
        /// <param name="stream">A given memory stream to use for retrieval.</param>
        /// <param name="writer">A given binary file writer to use for retrieval.</param>
        public static System.Drawing.Image GetEarmoldImage(int productFamily, int style, Side sideOfImage, ref MemoryStream stream, ref BinaryWriter writer)
        {
            // The lookup is keyed by product family, style and side instead of an option key. The
            // stream and writer are handed back to the caller as in the option-key overload.
            IDataReader reader;
            lock (m_staticDataObject_Lock)
            {
                reader = m_staticDataObject.GetEarmoldPictureData(productFamily, style, sideOfImage);
            }

            try
            {
                if (!reader.Read())
                {
                    return null;
                }
                else
                {
                    return CovertDataToImage((byte[])reader["Image"], ref stream, ref writer);
                }
            }
            catch
            {
                return null;
            }
            finally
            {
                reader.Close();
                reader.Dispose();
            }
        }


        /// <summary>
        /// Retrieve the earmold picture from the database.
        /// </summary>
        /// <param name="productFamily">Product family of device earmold belongs to.</param>
        /// <param name="style">Style of device for earmold.</param>
        /// <param name="sideOfImage">Side for earmold.</param>
        public static System.Drawing.Image GetEarmoldImage(int productFamily, int style, Side sideOfImage)
        {
            // The same lookup as the ref overload, but this method owns and closes its own stream
            // and writer.
            MemoryStream stream = null;
            BinaryWriter writer = null;
            IDataReader reader;
            lock (m_staticDataObject_Lock)
            {
                reader = m_staticDataObject.GetEarmoldPictureData(productFamily, style, sideOfImage);
            }

            try
            {
                if (!reader.Read())
                {
                    return null;
                }
                else
                {
                    return CopyImage(CovertDataToImage((byte[])reader["Image"], ref stream, ref writer));
                }
            }
            catch
            {
                return null;
            }
            finally
            {
                reader.Close();
                reader.Dispose();
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Converts from raw data to an image using references to the stream/writer, if not used forget about them.
        /// </summary>
        public static System.Drawing.Image CovertDataToImage(byte[] imageData, ref MemoryStream stream, ref BinaryWriter writer)
        {
            // Null data returns before anything is created, so the ref arguments keep whatever
            // values the caller passed in.
            if (imageData == null)
            {
                return null;
            }
            // The stream and writer passed in are replaced, not reused or closed. The stream is
            // sized exactly to the picture bytes.
            stream = new MemoryStream(imageData.Length);
            writer = new BinaryWriter(stream);
            writer.Write(imageData);
            writer.Flush();

            Image image = null;
            try
            {
                // GDI+ reports both low memory and image data it cannot read as
                // OutOfMemoryException. Both cases get the single retry below.
                image = Image.FromStream(stream);
            }
            catch (OutOfMemoryException)
            {
                // System is out of memory
                // This shouldn't happen but it does, so we have to handle it with garbage collection
                // Keep in mind, the finalizer of the image class also requires garbage collection,
                // which will likely be happening on the finalizer thread at this point in time.
                System.GC.Collect();

                // This gives the finalizer thread some time to do it's job.
                Thread.Sleep(250);

                // A second failure is not caught here and propagates. The picture getters in this
                // class turn it into a null result.
                image = Image.FromStream(stream);
            }

            return image;
        }



        /// <summary>
        /// Copies the image into a bitmap that does not depend on its source stream and disposes
        /// the original.
        /// </summary>
        private static System.Drawing.Image CopyImage(System.Drawing.Image image)
        {
            if (image == null)
            {
                return null;
            }
            using (image)
            {
                return new Bitmap(image);
            }
        }

        /// <summary>
        /// Converts from raw data to an image.
        /// </summary>
        public static System.Drawing.Image CovertDataToImage(byte[] imageData)
        {
            // Null data returns before any stream is made, so the finally block has nothing to
            // close.
            if (imageData == null)
            {
                return null;
            }
            MemoryStream stream  = null;
            BinaryWriter writer = null ;
            try
            {
                return CopyImage(CovertDataToImage( imageData, ref stream, ref writer));
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

    }
}
