/*
 * Load deserializes the named JSON text into T on the first request and then returns that cached
 * object to every later caller.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

// Reads the data tables shipped in Resources/Config as JSON, once per name.
public static class Config
{
    static Dictionary<string, object> loaded = new Dictionary<string, object>();
    /// <summary>
    /// Public fields are read as well as properties, and enums are read by their names.
    /// </summary>
    static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

    public static T Load<T>(string name)
    {
        object data;
        if (!loaded.TryGetValue(name, out data))
        {
            data = JsonSerializer.Deserialize<T>(Resources.Load<TextAsset>("Config/" + name).text, options);
            loaded[name] = data;
        }
        // The cache is keyed by name alone, so a name must always be loaded as the same T or this
        // cast throws.
        return (T)data;
    }
}
