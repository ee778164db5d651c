/*
 * Converts one field of an object to and from XML text through reflection. Save finds the first
 * instance field, public or private, whose declared type equals the given type and serializes its
 * value. Load deserializes text back into that same field.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;


public class SaverAndLoader
{
	private class XML
	{
		public static string Serialize(object details, Type type)
		{
			System.Xml.Serialization.XmlSerializer xmlSerializer = new XmlSerializer(type);
			System.IO.MemoryStream memoryStream = new MemoryStream();
			xmlSerializer.Serialize(memoryStream, details);

			StreamReader reader = new StreamReader(memoryStream);
			// Serialize leaves the stream at its end, so the position is reset to 0 before the XML
			// is read back as a string.
			memoryStream.Position = 0;
			string rez = reader.ReadToEnd();

			memoryStream.Flush();
			memoryStream = null;
			reader = null;
			return rez;
		}
		public static object Deserialize(string details, Type type)
		{
			System.Xml.Serialization.XmlSerializer xmlSerializer = new XmlSerializer(type);
			System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(new StringReader(details));
			
			return xmlSerializer.Deserialize(xmlReader);
		}
	}

	public static string Save(Type type, object instance)
	{
		//Get private and public fields
		BindingFlags flags = BindingFlags.NonPublic | 
		                     BindingFlags.Instance | 
		                     BindingFlags.Public;
		FieldInfo [] fieldArray = instance.GetType().GetFields(flags);
		foreach(FieldInfo variable in fieldArray)
		{
			if (variable.FieldType == type)
			{
				return XML.Serialize(variable.GetValue (instance), type);
			}
		}
		// Returns an empty string when no field has exactly that type; a field of a derived type
		// does not match.
		return String.Empty;
	}

	public static void Load(Type type, object instance,string stringValue)
	{
		// Null or empty text leaves the field unchanged.
		if (stringValue == null || stringValue == String.Empty) return;

		object temp = Activator.CreateInstance(type);
		//Get private and public fields
		BindingFlags flags = BindingFlags.NonPublic | 
		                     BindingFlags.Instance | 
		                     BindingFlags.Public;
		FieldInfo [] fieldArray = instance.GetType().GetFields(flags);
		foreach(FieldInfo variable in fieldArray)
		{
			if (variable.FieldType == type)
			{
				variable.SetValue(instance, XML.Deserialize(stringValue, type));

				break;
			}
		}
	}
}
