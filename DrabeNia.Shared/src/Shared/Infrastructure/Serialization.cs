/*
 * Writes objects as gzip-compressed XML files and reads them back. The serializer is built from
 * typeof(T), so a file must be read with the type it was written with.
 */
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;

namespace DrabeNia.Shared.Infrastructure
{
    public class Serialization
    {
        public static void Serialize<T>(string path, T obj)
        {
            // File.Create replaces any existing file. The GZipStream is disposed before the file
            // stream, so its compressed data is flushed before the file closes.
            using (var fileStream = File.Create(path))
            using (var compressionStream = new GZipStream(fileStream, CompressionMode.Compress))
            {
                var serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(compressionStream, obj);
            }
        }
        public static T Deserialize<T>(string path)
        {
            using (var fileStream = File.OpenRead(path))
            using (var compressionStream = new GZipStream(fileStream, CompressionMode.Decompress))
            {
                var serializer = new XmlSerializer(typeof(T));
                // If the root element does not match T, XmlSerializer throws instead of returning
                // a value.
                var result = (T)serializer.Deserialize(compressionStream);
                return result;
            }
        }
    }
}
