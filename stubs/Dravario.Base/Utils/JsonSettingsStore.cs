// Stand-in for the maker's base library, written for this project: saves a settings object as
// indented JSON (public fields and properties) and overlays a saved file onto an existing object.
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace Dravario.Base.Utils;

public static class JsonSettingsStore
{
    private static readonly JsonSerializerOptions Options = new() { WriteIndented = true, IncludeFields = true };

    public static void Save(string path, object settings) =>
        File.WriteAllText(path, JsonSerializer.Serialize(settings, settings.GetType(), Options));

    /// <summary>Sets each public field/property named by a top-level member of the file; a missing
    /// file changes nothing, and members absent from the file keep their values.</summary>
    public static void OverlayFromFile(string path, object target)
    {
        if (!File.Exists(path)) return;
        using var doc = JsonDocument.Parse(File.ReadAllText(path));
        var type = target.GetType();
        foreach (var m in doc.RootElement.EnumerateObject())
        {
            if (type.GetField(m.Name, BindingFlags.Public | BindingFlags.Instance) is { } f)
                f.SetValue(target, m.Value.Deserialize(f.FieldType, Options));
            else if (type.GetProperty(m.Name, BindingFlags.Public | BindingFlags.Instance) is { CanWrite: true } p)
                p.SetValue(target, m.Value.Deserialize(p.PropertyType, Options));
        }
    }
}
