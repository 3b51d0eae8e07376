/*
 * Converts serialized private-data records between two layouts, PrivateData and PrivateDataOld,
 * using BinaryFormatter in both directions. Each conversion deserializes the input bytes into one
 * type, copies Comments and EvaluationDate into a fresh instance of the other type, and serializes
 * that instance back to bytes. The two length properties serialize a default instance of each type
 * once and cache the byte count in static fields, so callers can compare a buffer's size against
 * either layout.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace Zenrovio.AudiogramModule.Data
{
    public class PrivateDataConverter
    {
        /// <summary>
        /// New PrivateData byte length
        /// </summary>
        public static int NewPrivateDataLength
        {
            get
            {
                // A negative value means the length has not been measured yet. If serialization
                // yields null, the field stays -1, that -1 is returned, and the next read tries
                // again.
                if (m_NewPrivateDataLength < 0)
                {
                    byte[] privateDataBytes = PrivateDataConverter.GetPrivateDataBytes(new PrivateData());
                    if (privateDataBytes != null)
                    {
                        m_NewPrivateDataLength = privateDataBytes.Length;
                    }
                }

                return m_NewPrivateDataLength;
            }
        }

        /// <summary>
        /// Old PrivateData byte length
        /// </summary>
        public static int OldPrivateDataLength
        {
            get
            {
                // Measured the same way as NewPrivateDataLength, but from a default
                // PrivateDataOld.
                if (m_OldPrivateDataLength < 0)
                {
                    byte[] privateDataBytes = PrivateDataConverter.GetPrivateDataBytes(new PrivateDataOld());
                    if (privateDataBytes != null)
                    {
                        m_OldPrivateDataLength = privateDataBytes.Length;
                    }
                }

                return m_OldPrivateDataLength;
            }
        }

        /// <summary>
        /// -1 is the "not yet measured" sentinel tested by the length properties; a real byte count
        /// is never negative.
        /// </summary>
        private static int m_NewPrivateDataLength = -1;
        private static int m_OldPrivateDataLength = -1;

        /// <summary>
        /// Convert new private data to old
        /// </summary>
        public static byte[] ConvertNewToOld(byte[] newPrivateDataBytes)
        {
            PrivateDataOld oldObj = new PrivateDataOld();
            // Deserialization errors propagate to the caller, including an InvalidCastException
            // when the bytes hold a different type.
            PrivateData newObj = GetNewPrivateDataObj(newPrivateDataBytes);


            // Only these two members carry over; every other member of the result keeps whatever a
            // new PrivateDataOld holds.
            oldObj.Comments = newObj.Comments;
            oldObj.EvaluationDate = newObj.EvaluationDate;

            return GetPrivateDataBytes(oldObj);
        }

        /// <summary>
        /// Convert Old private data to new
        /// </summary>
        public static byte[] ConvertOldToNew(byte[] oldPrivateDataBytes)
        {
            PrivateData newObj = new PrivateData();
            PrivateDataOld oldObj = GetOldPrivateDataObj(oldPrivateDataBytes);

            // As in ConvertNewToOld, only Comments and EvaluationDate are copied; other members of
            // the result stay at their defaults.
            newObj.Comments = oldObj.Comments;
            newObj.EvaluationDate = oldObj.EvaluationDate;

            return GetPrivateDataBytes(newObj);
        }

        /// <summary>
        /// Get private data bytes from a private data object
        /// </summary>
        private static byte[] GetPrivateDataBytes(Object PrivateDataObj)
        {
            byte[] buffer = null;

            if (PrivateDataObj == null)
            {
                return buffer;
            }

            // Only the two private-data types are serialized; any other object gives a null
            // result.
            if ((PrivateDataObj is PrivateDataOld) == false && (PrivateDataObj is PrivateData) == false)
            {
                return buffer;
            }

            MemoryStream oMemoryStream = null;

            try
            {
                BinaryFormatter oBinaryFormatter = new BinaryFormatter();

                oMemoryStream = new MemoryStream();

                oBinaryFormatter.Serialize(oMemoryStream, PrivateDataObj);

                oMemoryStream.Position = 0;

                // ToArray copies the stream's whole contents regardless of Position.
                buffer = oMemoryStream.ToArray();
            }
            catch
            {
                // A serialization failure becomes a null return, unlike the two deserializing
                // helpers, which rethrow.
                buffer = null;
            }
            finally
            {
                oMemoryStream.Close();
            }

            return buffer;
        }

        /// <summary>
        /// Get new private data object from bytes
        /// </summary>
        private static PrivateData GetNewPrivateDataObj(byte[] newPrivedDataBytes)
        {
            MemoryStream ms = null;
            PrivateData newPrivedData = null;
            try
            {
                BinaryFormatter bf = new BinaryFormatter();

                // Types named in the stream are resolved through a MinorVersionBinder built with
                // this assembly's namespace name.
                bf.Binder = new MinorVersionBinder("Zenrovio.AudiogramModule.Data");

                // A null byte array makes the MemoryStream constructor throw
                // ArgumentNullException, which the catch below rethrows.
                ms = new MemoryStream(newPrivedDataBytes);

                newPrivedData = (PrivateData)bf.Deserialize(ms);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // ms is still null if an exception came before the stream was created, so this
                // check keeps the finally block from failing.
                if (ms != null)
                {
                    ms.Close();
                }
            }

            return newPrivedData;
        }

        /// <summary>
        /// Get old private data object from bytes
        /// </summary>
        private static PrivateDataOld GetOldPrivateDataObj(byte[] oldPrivedDataBytes)
        {
            MemoryStream ms = null;
            PrivateDataOld oldPrivedData = null;
            try
            {
                BinaryFormatter bf = new BinaryFormatter();

                bf.Binder = new MinorVersionBinder("Zenrovio.AudiogramModule.Data");

                ms = new MemoryStream(oldPrivedDataBytes);

                // The cast throws InvalidCastException when the bytes hold a PrivateData or any
                // other type.
                oldPrivedData = (PrivateDataOld)bf.Deserialize(ms);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (ms != null)
                {
                    ms.Close();
                }
            }

            return oldPrivedData;
        }
    }
}
