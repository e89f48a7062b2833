/*
 * Deep-copies an object by serializing it with BinaryFormatter into memory and reading it back.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace CheckLibrary
{
    internal class GeneralHelper
    {
        /// <summary>
        /// 深拷贝，对象须标记 Serializable
        /// </summary>
        public static T Clone<T>(T obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, obj);
                // Without rewinding, Deserialize would start at the stream's end and fail.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
