/*
 * Keeps small secrets (session, device keys) as generic-password items in the user's default
 * macOS Keychain, one item per service name, through Security.framework. Load gives null when no
 * item exists; any other Keychain error throws.
 */
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;

namespace JalriTia.PC.Services.Platform;

[SupportedOSPlatform("macos")]
public static class MacKeychainStore
{
    /// <summary>
    /// Absolute paths to the system frameworks that the P/Invoke declarations below bind to.
    /// </summary>
    private const string SecurityFramework = "/System/Library/Frameworks/Security.framework/Security";
    private const string CoreFoundation = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
    /// <summary>
    /// OSStatus the Keychain returns when no item matches; treated as an expected case rather than
    /// an error.
    /// </summary>
    private const int ErrSecItemNotFound = -25300;
    /// <summary>
    /// One fixed account name shared by every item, so the service name alone tells items apart.
    /// </summary>
    private static readonly byte[] Account = Encoding.UTF8.GetBytes("JalriTia.PC");

    /// <summary>
    /// Upsert: finds the item first and replaces its data in place, or adds a new item when none
    /// exists; the blocking native calls run on the thread pool.
    /// </summary>
    public static Task SaveAsync(string service, byte[] data) => Task.Run(() =>
    {
        byte[] serviceName = Encoding.UTF8.GetBytes(service);
        // Null length and data pointers ask only for the item reference, not the secret itself.
        int status = SecKeychainFindGenericPassword(IntPtr.Zero, (uint)serviceName.Length, serviceName,
            (uint)Account.Length, Account, IntPtr.Zero, IntPtr.Zero, out IntPtr item);
        if (status == 0)
        {
            try
            {
                ThrowOnError(SecKeychainItemModifyAttributesAndData(item, IntPtr.Zero, (uint)data.Length, data), "update", service);
            }
            finally
            {
                // The caller owns the item reference returned by the find, so it is released even
                // if the update throws.
                CFRelease(item);
            }
            return;
        }
        // Any find error other than not-found throws before an add is tried.
        if (status != ErrSecItemNotFound)
        {
            ThrowOnError(status, "find", service);
        }
        ThrowOnError(SecKeychainAddGenericPassword(IntPtr.Zero, (uint)serviceName.Length, serviceName,
            (uint)Account.Length, Account, (uint)data.Length, data, IntPtr.Zero), "add", service);
    });

    public static Task<byte[]?> LoadAsync(string service) => Task.Run<byte[]?>(() =>
    {
        byte[] serviceName = Encoding.UTF8.GetBytes(service);
        // Same native function as the find above, declared with out parameters so it returns the
        // secret's length and a buffer instead of an item reference.
        int status = SecKeychainFindGenericPasswordData(IntPtr.Zero, (uint)serviceName.Length, serviceName,
            (uint)Account.Length, Account, out uint length, out IntPtr data, IntPtr.Zero);
        if (status == ErrSecItemNotFound)
        {
            return null;
        }
        ThrowOnError(status, "read", service);
        try
        {
            // Copies the native buffer into a managed array before the finally frees it with the
            // Keychain's own free call.
            byte[] bytes = new byte[length];
            Marshal.Copy(data, bytes, 0, (int)length);
            return bytes;
        }
        finally
        {
            SecKeychainItemFreeContent(IntPtr.Zero, data);
        }
    });

    public static Task DeleteAsync(string service) => Task.Run(() =>
    {
        byte[] serviceName = Encoding.UTF8.GetBytes(service);
        int status = SecKeychainFindGenericPassword(IntPtr.Zero, (uint)serviceName.Length, serviceName,
            (uint)Account.Length, Account, IntPtr.Zero, IntPtr.Zero, out IntPtr item);
        // Deleting a missing item is not an error, so repeated deletes succeed.
        if (status == ErrSecItemNotFound)
        {
            return;
        }
        ThrowOnError(status, "find", service);
        try
        {
            // Deletes through the item reference found above, which is released afterwards either
            // way.
            ThrowOnError(SecKeychainItemDelete(item), "delete", service);
        }
        finally
        {
            CFRelease(item);
        }
    });

    /// <summary>
    /// Zero is success; any other OSStatus becomes an exception naming the action, the service and
    /// the code.
    /// </summary>
    private static void ThrowOnError(int status, string action, string service)
    {
        if (status != 0)
        {
            throw new InvalidOperationException($"Keychain could not {action} '{service}' (OSStatus {status}).");
        }
    }

    [DllImport(SecurityFramework)]
    private static extern int SecKeychainAddGenericPassword(IntPtr keychain, uint serviceNameLength, byte[] serviceName,
        uint accountNameLength, byte[] accountName, uint passwordLength, byte[] passwordData, IntPtr itemRef);

    [DllImport(SecurityFramework)]
    private static extern int SecKeychainFindGenericPassword(IntPtr keychainOrArray, uint serviceNameLength, byte[] serviceName,
        uint accountNameLength, byte[] accountName, IntPtr passwordLength, IntPtr passwordData, out IntPtr itemRef);

    /// <summary>
    /// The EntryPoint lets this second signature reach the same export.
    /// </summary>
    [DllImport(SecurityFramework, EntryPoint = "SecKeychainFindGenericPassword")]
    private static extern int SecKeychainFindGenericPasswordData(IntPtr keychainOrArray, uint serviceNameLength, byte[] serviceName,
        uint accountNameLength, byte[] accountName, out uint passwordLength, out IntPtr passwordData, IntPtr itemRef);

    [DllImport(SecurityFramework)]
    private static extern int SecKeychainItemModifyAttributesAndData(IntPtr itemRef, IntPtr attrList, uint length, byte[] data);

    [DllImport(SecurityFramework)]
    private static extern int SecKeychainItemDelete(IntPtr itemRef);

    [DllImport(SecurityFramework)]
    private static extern int SecKeychainItemFreeContent(IntPtr attrList, IntPtr data);

    [DllImport(CoreFoundation)]
    private static extern void CFRelease(IntPtr cf);
}
