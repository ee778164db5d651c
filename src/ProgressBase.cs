using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class ProgressBase<T> where T : ProgressBase<T>, new()
{
	const BindingFlags fieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static T p_instance;
	static GameObject hook;
	static Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();

	// Created on first use (and again once the engine has dropped the persistent hook: a new run);
	// every p_ field that has a saved value is read back from PlayerPrefs.
	public static T instance {
		get {
			if (p_instance == null || hook == null) {
				p_instance = new T();
				foreach (FieldInfo saved in typeof(T).GetFields(fieldFlags)) {
					if (saved.Name.StartsWith("p_") && PlayerPrefs.HasKey(saved.Name)) {
						saved.SetValue(p_instance, Serializer(saved.FieldType).Deserialize(new StringReader(PlayerPrefs.GetString(saved.Name))));
					}
				}
				hook = new GameObject("_progress");
				hook.AddComponent<LevelHook>();
				UnityEngine.Object.DontDestroyOnLoad(hook);
			}
			return p_instance;
		}
	}

	// T answers the engine's OnLevelWasLoaded (ProgressManager saves everything there); this
	// persistent object receives the message and passes it on.
	class LevelHook : MonoBehaviour {
		void OnLevelWasLoaded(int level) {
			MethodInfo message = typeof(T).GetMethod("OnLevelWasLoaded", fieldFlags);
			if (message != null) message.Invoke(instance, new object[] { level });
		}
	}

	// Writes the field itself (not its property: getters call this) as XML under the field's name.
	public void SaveField(string fieldName) {
		FieldInfo field = typeof(T).GetField(fieldName, fieldFlags);
		StringWriter text = new StringWriter();
		using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true })) {
			Serializer(field.FieldType).Serialize(writer, field.GetValue(this));
		}
		string xml = text.ToString();
		// Getters save on every read, so unchanged values are not written again.
		if (PlayerPrefs.GetString(fieldName, null) == xml) return;
		PlayerPrefs.SetString(fieldName, xml);
		PlayerPrefs.Save();
	}

	public void ClearAllFields() {
		T defaults = new T();
		foreach (FieldInfo field in typeof(T).GetFields(fieldFlags)) {
			if (field.Name.StartsWith("p_")) field.SetValue(this, field.GetValue(defaults));
		}
	}

	static XmlSerializer Serializer(Type type) {
		XmlSerializer serializer;
		if (!serializers.TryGetValue(type, out serializer)) {
			serializer = new XmlSerializer(type);
			serializers[type] = serializer;
		}
		return serializer;
	}
}
