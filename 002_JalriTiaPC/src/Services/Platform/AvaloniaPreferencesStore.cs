/*
 * Typed key/value preferences kept as one JSON object in preferences.json under the app root.
 * The file is read once and written on every Set; a value that does not read back as the asked
 * type gives the default.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using JalriTia.Client.Platform;
using Serilog;

namespace JalriTia.PC.Services.Platform;

public class AvaloniaPreferencesStore : IPreferencesStore
{
    private readonly string _filePath;
    /// <summary>
    /// Guards _values and the file write, so Get and Set from different threads share one
    /// consistent object.
    /// </summary>
    private readonly object _lock = new();
    /// <summary>
    /// Null until the first Get or Set loads the file, then kept in memory, so later edits to the
    /// file itself are not seen.
    /// </summary>
    private JsonObject? _values;

    public AvaloniaPreferencesStore(string appRoot)
    {
        _filePath = Path.Combine(appRoot, "preferences.json");
    }

    public T Get<T>(string key, T defaultValue)
    {
        lock (_lock)
        {
            if (Values.TryGetPropertyValue(key, out JsonNode? node) && node is not null)
            {
                try
                {
                    // A value that deserializes to null falls back to the default; a type mismatch
                    // is logged and falls through to the default below.
                    return node.Deserialize<T>() ?? defaultValue;
                }
                catch (Exception ex) when (ex is JsonException or InvalidOperationException)
                {
                    Log.Warning(ex, "AvaloniaPreferencesStore: {Key} is not a {Type}", key, typeof(T).Name);
                }
            }
            return defaultValue;
        }
    }

    public void Set<T>(string key, T value)
    {
        lock (_lock)
        {
            // The in-memory value is updated before the write, so after a failed save the new
            // value can still be read back until the app exits.
            Values[key] = JsonSerializer.SerializeToNode(value);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_filePath)!);
                // Rewrites the whole object on each Set.
                File.WriteAllText(_filePath, Values.ToJsonString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, "AvaloniaPreferencesStore: could not save {Path}", _filePath);
            }
        }
    }

    private JsonObject Values => _values ??= Load();

    private JsonObject Load()
    {
        try
        {
            // A missing file, invalid JSON or a root that is not an object all start with an empty
            // set of preferences.
            if (File.Exists(_filePath) && JsonNode.Parse(File.ReadAllText(_filePath)) is JsonObject stored)
            {
                return stored;
            }
        }
        catch (Exception ex)
        {
            Log.Warning(ex, "AvaloniaPreferencesStore: could not read {Path}", _filePath);
        }
        return new JsonObject();
    }
}
