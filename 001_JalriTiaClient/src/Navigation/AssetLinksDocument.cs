/*
 * Produces the JSON statement list that Android fetches to check that the app may handle the
 * site's links. ResolveFingerprints chooses the configured certificates or falls back to the
 * built-in pair. Build then checks the package name and every fingerprint against the two
 * generated regexes and serializes a single handle_all_urls statement. Build is all-or-nothing:
 * any bad input gives null, never a partial document.
 */
using System.Text.Json;
using System.Text.RegularExpressions;

namespace JalriTia.Client.Navigation;

/// <summary>
/// Generates the Digital Asset Links document that Android verifies when it decides to open JalriTia
/// links inside the app.
///
/// <para>This class is pure (no filesystem, no HTTP, no Android types) so the shape of the output can be
/// unit tested.</para>
/// </summary>
public static partial class AssetLinksDocument
{
    public const string AndroidPackageName = "jalritia.cyverix.example";

    /// <summary>The two signing certificates, colon separated as the platform emits them.</summary>
    public static readonly IReadOnlyList<string> DefaultFingerprints =
    [
        "00:93:9A:70:96:7B:45:03:99:B0:07:71:F4:2E:F3:61:F1:4D:F1:86:76:FA:FE:DC:0A:F6:38:8D:BB:69:EE:10",
        "B5:60:63:9E:AE:B8:E1:42:80:22:A5:DE:1C:94:33:91:DD:27:12:55:F8:FD:C2:33:DE:E7:1A:30:1D:55:20:16",
    ];

    /// <summary>
    /// Decides which fingerprint set to serve. A configured value replaces the default wholesale
    /// rather than merging.
    /// </summary>
    public static IEnumerable<string> ResolveFingerprints(IEnumerable<string>? configured)
    {
        var fromConfiguration = configured?.ToList();
        // Null and an empty configured list both fall back to the defaults. ToList materialises
        // the input, so the caller's sequence is enumerated only once.
        return fromConfiguration is { Count: > 0 } ? fromConfiguration : DefaultFingerprints;
    }

    /// <summary>
    /// Builds the document, or returns null when the package name is invalid, any fingerprint is
    /// invalid, or no fingerprint is given.
    /// </summary>
    public static string? Build(string? packageName, IEnumerable<string>? fingerprints)
    {
        // The package name needs at least two dot-separated segments, each starting with a letter:
        // "a.b" passes, while "app" and "a.1b" fail. It is not trimmed, so surrounding whitespace
        // fails the match.
        if (string.IsNullOrWhiteSpace(packageName) || !PackageNameRegex().IsMatch(packageName))
        {
            return null;
        }

        if (fingerprints == null)
        {
            return null;
        }

        var normalized = new List<string>();
        foreach (var raw in fingerprints)
        {
            // One malformed entry rejects the whole document instead of being skipped.
            var fingerprint = NormalizeFingerprint(raw);
            if (fingerprint == null)
            {
                return null;
            }

            // Duplicates are compared after normalisation, so lowercase and uppercase spellings of
            // one certificate collapse into the first occurrence, and input order is kept.
            if (!normalized.Contains(fingerprint))
            {
                normalized.Add(fingerprint);
            }
        }

        if (normalized.Count == 0)
        {
            return null;
        }

        // Serialized with no naming policy, so the snake_case member names appear as written and
        // @namespace is emitted as "namespace".
        var document = new[]
        {
            new
            {
                relation = new[] { "delegate_permission/common.handle_all_urls" },
                target = new
                {
                    @namespace = "android_app",
                    package_name = packageName,
                    sha256_cert_fingerprints = normalized,
                },
            },
        };

        return JsonSerializer.Serialize(document);
    }

    /// <summary>
    /// Accepts the certificate fingerprint in the form the platform reports it (<c>AB:CD:…</c>, uppercase,
    /// colon separated) and rejects anything else.
    /// </summary>
    public static string? NormalizeFingerprint(string? raw)
    {
        if (raw == null)
        {
            return null;
        }

        var candidate = raw.Trim().ToUpperInvariant();
        return FingerprintRegex().IsMatch(candidate) ? candidate : null;
    }

    /// <summary>
    /// Exactly 32 uppercase hex pairs joined by colons, 95 characters in all. NormalizeFingerprint
    /// trims and uppercases first, so lowercase input still matches.
    /// </summary>
    [GeneratedRegex("^[0-9A-F]{2}(:[0-9A-F]{2}){31}$")]
    private static partial Regex FingerprintRegex();

    [GeneratedRegex("^[A-Za-z][A-Za-z0-9_]*(\\.[A-Za-z][A-Za-z0-9_]*)+$")]
    private static partial Regex PackageNameRegex();
}
