/*
 * Turns an object into bytes with BinaryFormatter and back, each time through an in-memory stream.
 * The object's type must be serializable, and the cast in Deserialize throws if the bytes hold
 * some other type.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public static class Serialization
{
    public static byte[] SerializeObject(object obj)
    {
        BinaryFormatter bf = new BinaryFormatter();
        using (MemoryStream stream = new MemoryStream())
        {
            bf.Serialize(stream, obj);
            return stream.ToArray();
        }
    }

    public static T Deserialize<T>(byte[] data)
    {
        BinaryFormatter bf = new BinaryFormatter();
        using (MemoryStream stream = new MemoryStream(data))
        {
            return (T)bf.Deserialize(stream);
        }
    }
}
