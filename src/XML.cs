/*
 * Converts objects to and from XML text with XmlSerializer; the generic and one-argument overloads
 * only choose the type and call the Type-based methods.
 */
using System;
using System.IO;
using System.Xml.Serialization;

public static class XML
{
    public static string Serialize(object details)
    {
        // Uses the runtime type, so a null details throws here.
        return Serialize(details, details.GetType());
    }

    public static string Serialize<T>(object details)
    {
        return Serialize(details, typeof(T));
    }

    public static string Serialize(object details, Type type)
    {
        var serializer = new XmlSerializer(type);
        MemoryStream buffer = new MemoryStream();
        serializer.Serialize(buffer, details);
        StreamReader reader = new StreamReader(buffer);
        // Rewinds the stream that Serialize just wrote so ReadToEnd starts from the beginning.
        buffer.Position = 0;
        string xmlized = reader.ReadToEnd();
        buffer.Flush();
        buffer = null;
        reader = null;
        return xmlized;
    }

    public static T Deserialize<T>(string details)
    {
        return (T)Deserialize(details, typeof(T));
    }

    public static object Deserialize(string details, Type type)
    {
        var serializer = new XmlSerializer(type);
        var reader = System.Xml.XmlReader.Create(new StringReader(details));
        return serializer.Deserialize(reader);
    }
}
