/*
 * Clones an object graph by binary-serializing it into memory and deserializing a fresh copy.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public static class DeepCopyHelper
{
    public static T DeepCopy<T>(T target)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(memoryStream, target);
            // Rewinds the stream so deserialization reads from the start.
            memoryStream.Position = 0;
            return (T)formatter.Deserialize(memoryStream);
        }	
    }
}
