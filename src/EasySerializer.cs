using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class EasySerializer
{

    /// <summary>
    /// Serializes an object and saves it to a file
    /// </summary>
    /// <param name="serializableObject">Serializable object</param>
    /// <param name="filePath">File path</param>
    public static void SerializeObjectToFile(object serializableObject, string filePath)
    {
        SetEnvironmentVariables();

        using (Stream stream = File.Open(filePath, FileMode.Create))
        {
            BinaryFormatter bFormatter = new BinaryFormatter();
            bFormatter.Binder = new VersionDeserializationBinder();
            bFormatter.Serialize(stream, serializableObject);

            stream.Close();
        }
    }

    /// <summary>
    /// Deserializes an object from file and returns it
    /// </summary>
    /// <typeparam name="T">Desired type</typeparam>
    /// <param name="filePath">File path</param>
    public static T DeserializeObjectFromFile<T>(string filePath)
    {
        return (T)DeserializeObjectFromFile(filePath);
    }

    /// <summary>
    /// Deserializes an object from file and returns it
    /// </summary>
    public static object DeserializeObjectFromFile(string filePath)
    {
        if (!File.Exists(filePath)) return null;

        SetEnvironmentVariables();

        Stream stream = null;
        try
        {
            stream = File.Open(filePath, FileMode.Open);
        }
        catch (FileNotFoundException e)
        {
            Console.WriteLine(e.Message);
            return null;
        }

        BinaryFormatter bFormatter = new BinaryFormatter();
        bFormatter.Binder = new VersionDeserializationBinder();
        object obj;
        using (stream)
        {
            obj = bFormatter.Deserialize(stream);
            stream.Close();
        }

        return obj;
    }

    /// <summary>
    /// Sets the environment variables, needed for serialization, to on
    /// </summary>
    private static void SetEnvironmentVariables()
    {
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    }
}

/// <summary>
/// This class represents a binder for binary deserialization so that
/// different versions of the serialized object can still be read properly
/// </summary>
public sealed class VersionDeserializationBinder : SerializationBinder
{
    // Gets the type of the object stored in the serialized instance, 
    // depending on the version of the assembly
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (!String.IsNullOrEmpty(assemblyName) && !String.IsNullOrEmpty(typeName))
        {
            Type typeToDeserialize = null;

            assemblyName = System.Reflection.Assembly.GetExecutingAssembly().FullName;

            // The following line of code returns the type. 
            typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));

            return typeToDeserialize;
        }

        return null;
    }
}
