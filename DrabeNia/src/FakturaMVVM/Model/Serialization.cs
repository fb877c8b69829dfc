using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;

namespace FakturaMVVM.Model
{
    /// <summary>
    /// Writes and reads XML that is gzip-compressed, so the files are not plain XML on disk.
    /// </summary>
    public class Serialization
    {
        /// <summary>
        /// Serialization data to file path, ZipCompression (.gz)
        /// </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <param name="path">full path to serialized file</param>
        /// <param name="obj">object</param>
        public static void Serialize<T>(string path, T obj)
        {
            // File.Create overwrites an existing file; disposing the GZipStream flushes and closes
            // the file.
            using (GZipStream stream = new GZipStream(File.Create(path), CompressionMode.Compress))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(stream, obj);
            }
        }
        /// <summary>
        /// Deserialize from file to object
        /// </summary>
        /// <typeparam name="T">Type of returned object</typeparam>
        /// <param name="path">Full path to serialized data</param>
        /// <returns>Deserialized object</returns>
        public static T Deserialize<T>(string path)
        {
            // The file must have been written by Serialize with the same type T.
            using (GZipStream stream = new GZipStream(File.OpenRead(path), CompressionMode.Decompress))
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(T));
                return (T)deserializer.Deserialize(stream);
            }
        }
    }
}
