using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Keeps objects as XML files under Application.persistentDataPath, one file a type and slot.
/// </summary>
public static class PersistXMLSerializer
{
    public static string PathOf<T>(int slot)
    {
        return Path.Combine(Application.persistentDataPath, typeof(T).Name + "_" + slot + ".xml");
    }

    public static void Save<T>(T data, int slot)
    {
        var serializer = new XmlSerializer(typeof(T));
        using (var stream = File.Create(PathOf<T>(slot)))
        {
            serializer.Serialize(stream, data);
        }
    }

    /// <summary>The object of that slot; default when the slot is empty or unreadable.</summary>
    public static T Load<T>(int slot)
    {
        if (!Exists<T>(slot))
        {
            return default(T);
        }
        try
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var stream = File.OpenRead(PathOf<T>(slot)))
            {
                return (T)serializer.Deserialize(stream);
            }
        }
        catch (System.InvalidOperationException e)
        {
            Debug.LogError("Can't read " + PathOf<T>(slot) + ": " + e.Message);
            return default(T);
        }
    }

    public static bool Exists<T>(int slot)
    {
        return File.Exists(PathOf<T>(slot));
    }

    public static void Erase<T>(int slot)
    {
        if (Exists<T>(slot))
        {
            File.Delete(PathOf<T>(slot));
        }
    }
}
