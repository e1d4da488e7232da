// Stand-in for Easy Save 2 (ES2): saves an object's public fields as JSON in a file under
// Application.persistentDataPath; Load<T> fills the scene's component of that type.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

public static class ES2
{
    static readonly JsonSerializerOptions Options = new JsonSerializerOptions
    {
        IncludeFields = true,
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter() },
        TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { KeepSavedFieldsOnly } }
    };

    public static bool Exists(string slot)
    {
        return File.Exists(PathOf(slot));
    }

    public static void Save<T>(T obj, string slot)
    {
        JsonObject data = new JsonObject();
        foreach (FieldInfo field in SavedFields(obj.GetType()))
        {
            data[field.Name] = JsonSerializer.SerializeToNode(field.GetValue(obj), field.FieldType, Options);
        }
        string path = PathOf(slot);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, data.ToJsonString(Options));
    }

    public static T Load<T>(string slot) where T : Component
    {
        JsonObject data = JsonNode.Parse(File.ReadAllText(PathOf(slot))).AsObject();
        // Loaded into the scene's object, created when there is none.
        UnityEngine.Object target = UnityEngine.Object.FindObjectOfType(typeof(T));
        if (target == null)
        {
            target = new GameObject(typeof(T).Name).AddComponent(typeof(T));
        }
        foreach (FieldInfo field in SavedFields(target.GetType()))
        {
            if (data.TryGetPropertyValue(field.Name, out JsonNode node))
            {
                field.SetValue(target, node == null ? null : node.Deserialize(field.FieldType, Options));
            }
        }
        return (T)target;
    }

    static string PathOf(string slot)
    {
        return Path.Combine(Application.persistentDataPath, slot);
    }

    // Public instance fields of the object's own type; those of the engine's base classes are not saved.
    static FieldInfo[] SavedFields(Type type)
    {
        return type.GetFields(BindingFlags.Public | BindingFlags.Instance)
            .Where(f => IsSaved(f) && !f.IsInitOnly && !IsEngineType(f.DeclaringType))
            .ToArray();
    }

    static bool IsEngineType(Type type)
    {
        return typeof(UnityEngine.Object).IsAssignableFrom(type) && type.Namespace != null && type.Namespace.StartsWith("UnityEngine");
    }

    static bool IsSaved(FieldInfo field)
    {
        return !field.IsStatic && !field.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType);
    }

    // Nested values (colours, vectors, lists of plain classes) are written by their saved fields only.
    static void KeepSavedFieldsOnly(JsonTypeInfo info)
    {
        if (info.Kind != JsonTypeInfoKind.Object)
        {
            return;
        }
        for (int i = info.Properties.Count - 1; i >= 0; i--)
        {
            FieldInfo field = info.Properties[i].AttributeProvider as FieldInfo;
            if (field == null || !IsSaved(field))
            {
                info.Properties.RemoveAt(i);
            }
        }
    }
}
