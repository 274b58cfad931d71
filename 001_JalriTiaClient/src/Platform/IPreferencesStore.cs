/*
 * Contract for a typed key-value store: Get takes a caller default, and Set writes a value.
 */
namespace JalriTia.Client.Platform;

public interface IPreferencesStore
{
    T Get<T>(string key, T defaultValue);

    void Set<T>(string key, T value);
}
