/*
 * Saves and loads one object per name as XML under Unity's persistent data folder, using
 * XmlSerializer for type T. The same name and the same T must be used for saving and loading.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>按名字保存为 Application.persistentDataPath 下 XML 文件的对象。</summary>
public static class GSPrefs
{
    public static string SaveFilePath(string name)
    {
        // Example: name "options" gives persistentDataPath/options.xml.
        return Path.Combine(Application.persistentDataPath, name + ".xml");
    }

    /// <summary>已保存的对象；未保存时为 default(T)。文件损坏时抛出其 XmlException。</summary>
    public static T LoadObject<T>(string name)
    {
        string path = SaveFilePath(name);
        if (!File.Exists(path))
        {
            return default(T);
        }
        using (FileStream stream = File.OpenRead(path))
        {
            try
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
            catch (InvalidOperationException e) when (e.InnerException is XmlException)
            {
                // Only XML syntax errors are unwrapped. Other serializer
                // InvalidOperationExceptions propagate unchanged.
                throw e.InnerException;
            }
        }
    }

    public static void SaveObject<T>(string name, T value)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        // File.Create replaces any existing file of that name.
        using (FileStream stream = File.Create(SaveFilePath(name)))
        {
            new XmlSerializer(typeof(T)).Serialize(stream, value);
        }
    }
}
