// Identifier saved as plain text under AppData. Generated on first run and never changed.
using JalriTia.Client.Auth;
using Serilog;

namespace JalriTia.PC.Services.Auth;

public class FileDeviceIdentifierProvider : IDeviceIdentifierProvider
{
    private static string StorePath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "JalriTia", "PC", "device.id");

    public async Task<string> GetOrCreateDeviceIdentifierAsync()
    {
        try
        {
            if (File.Exists(StorePath))
            {
                // Trim drops surrounding whitespace, so a trailing newline never becomes part of
                // the identifier.
                var existing = (await File.ReadAllTextAsync(StorePath)).Trim();
                // An empty or whitespace-only file is treated as absent, so a new identifier is
                // generated and written over it.
                if (!string.IsNullOrWhiteSpace(existing))
                    return existing;
            }

            // Format "N" gives 32 hex digits with no hyphens.
            var generated = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath)!);
            await File.WriteAllTextAsync(StorePath, generated);
            return generated;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "FileDeviceIdentifierProvider.GetOrCreateDeviceIdentifierAsync failed");
            // On any failure a fresh identifier is returned but not stored, so each failing call
            // yields a different value.
            return Guid.NewGuid().ToString("N");
        }
    }
}
