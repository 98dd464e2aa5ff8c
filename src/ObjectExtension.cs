/*
 * Extension helpers. Base64Encode writes an object with BinaryFormatter and returns the bytes as
 * Base64 text. Base64Decode reverses this, with a VersionDeserializationBinder resolving the
 * stored types. Shuffle reorders a list in place, and GetOrAddComponent returns an existing
 * component or adds one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class ObjectExtension
{
    /// <summary>
    /// The object in binary form, as Base64 text.
    /// </summary>
    public static string Base64Encode(this object obj)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            new BinaryFormatter().Serialize(stream, obj);
            return Convert.ToBase64String(stream.ToArray());
        }
    }

    /// <summary>
    /// Reads what Base64Encode wrote; empty text gives null.
    /// </summary>
    public static T Base64Decode<T>(string text)
    {
        // For a value type T, default(T) is zero rather than null.
        if (string.IsNullOrEmpty(text)) return default(T);
        using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(text)))
        {
            BinaryFormatter bFormatter = new BinaryFormatter();
            bFormatter.Binder = new VersionDeserializationBinder();
            // If the stored object is not a T, the cast throws InvalidCastException.
            return (T)bFormatter.Deserialize(stream);
        }
    }

    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            // The int overload of Range excludes its maximum, so j runs from 0 to i. Lists of zero
            // or one item are left unchanged.
            int j = UnityEngine.Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        return component != null ? component : go.AddComponent<T>();
    }
}
