using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// クラスを渡すとコピーしてくれるヤツ
/// </summary>
static class DeepCopyUtils
{
    /// <summary>
    /// Deeps the copy.
    /// </summary>
    /// <returns>The copy.</returns>
    /// <param name="target">Target.</param>
    public static object DeepCopy(this object target)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The whole object graph must be marked Serializable, or Serialize throws; the result
            // must be cast by the caller.
            bf.Serialize(stream, target);
            // The stream is rewound so that Deserialize reads from the start of the data just
            // written.
            stream.Position = 0;
            return bf.Deserialize(stream);
        }
    }
}
