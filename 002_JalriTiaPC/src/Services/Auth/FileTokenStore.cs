/*
 * Saves, loads and clears one serialized AuthSession, routing its JSON bytes to a per-platform
 * store. SaveAsync and LoadAsync must take the same branch for a platform: on Windows the file
 * holds DPAPI-protected bytes, on macOS nothing is written to the file, and elsewhere the file
 * holds raw JSON. Save failures are logged and rethrown. Load and clear failures are logged and
 * swallowed, so a corrupt or unreadable session loads as null.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using JalriTia.Client.Auth;
using JalriTia.Client.Models;
using JalriTia.PC.Services.Platform;
using Serilog;

namespace JalriTia.PC.Services.Auth;

// Session persistence per OS:
//
//   Windows   — DPAPI via System.Security.Cryptography.ProtectedData. Per-user.
//   macOS     — Keychain. See MacKeychainStore.cs.
//   Other     — Falls back to plaintext session.dat under %LocalAppData%.
public class FileTokenStore : ITokenStore
{
    /// <summary>
    /// Extra entropy passed to both Protect and Unprotect. Changing it makes existing session files
    /// fail to decrypt, and LoadAsync then returns null.
    /// </summary>
    private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("jalritia.pc.session");
    private const string MacKeychainServiceName = "com.jalritia.pc.authsession";

    private static string StorePath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "JalriTia", "PC", "session.dat");

    public async Task SaveAsync(AuthSession session)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath)!);
            var json = JsonSerializer.Serialize(session);
            var plaintext = Encoding.UTF8.GetBytes(json);

            if (OperatingSystem.IsWindows())
            {
                plaintext = ProtectedData.Protect(plaintext, Entropy, DataProtectionScope.CurrentUser);
            }
            else if (OperatingSystem.IsMacOS())
            {
                await MacKeychainStore.SaveAsync(MacKeychainServiceName, plaintext);
                // Returns before the file write, so on macOS the session never reaches
                // session.dat.
                return;
            }
            else
            {
                Log.Warning("FileTokenStore: no DPAPI equivalent on this platform — session persisted in plaintext");
            }

            await File.WriteAllBytesAsync(StorePath, plaintext);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "FileTokenStore.SaveAsync failed");
            throw;
        }
    }

    public async Task<AuthSession?> LoadAsync()
    {
        try
        {
            byte[] plaintext;

            if (OperatingSystem.IsMacOS())
            {
                var bytes = await MacKeychainStore.LoadAsync(MacKeychainServiceName);
                if (bytes is null)
                    return null;
                plaintext = bytes;
            }
            else
            {
                if (!File.Exists(StorePath))
                    return null;

                var bytes = await File.ReadAllBytesAsync(StorePath);
                // The file's bytes are unprotected only on Windows, matching SaveAsync. A file
                // protected under another user account throws here and loads as null.
                plaintext = OperatingSystem.IsWindows()
                    ? ProtectedData.Unprotect(bytes, Entropy, DataProtectionScope.CurrentUser)
                    : bytes;
            }

            var json = Encoding.UTF8.GetString(plaintext);
            return JsonSerializer.Deserialize<AuthSession>(json);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "FileTokenStore.LoadAsync failed");
            return null;
        }
    }

    public async Task ClearAsync()
    {
        try
        {
            // On macOS only the keychain entry is removed, and any session.dat file is left in
            // place.
            if (OperatingSystem.IsMacOS())
            {
                await MacKeychainStore.DeleteAsync(MacKeychainServiceName);
            }
            else if (File.Exists(StorePath))
            {
                File.Delete(StorePath);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "FileTokenStore.ClearAsync failed");
        }
    }
}
