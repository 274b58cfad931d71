using System.Text;

namespace JalriTia.Client.Navigation;

/// <summary>
/// Turns an external link into a <see cref="DeepLink"/>, or nothing.
///
/// <para><b>The link is attacker-controlled.</b> It arrives from another app, a browser, a QR code or an
/// NFC tag, so everything here front-loads validation before the value is allowed near navigation.</para>
///
/// <para>Everything that fails to look like exactly one of the accepted shapes returns false without
/// inspecting it further. There is no fallback that guesses.</para>
/// </summary>
public static class DeepLinkParser
{
    /// <summary>The only host the web shape is accepted for.</summary>
    public const string WebHost = "jalritia.example";

    /// <summary>Custom scheme.</summary>
    public const string AppScheme = "jalritia";

    /// <summary>Longest accepted slug.</summary>
    public const int MaxSlugLength = 250;

    /// <summary>Longest accepted username.</summary>
    public const int MaxUsernameLength = 200;

    /// <summary>
    /// Intent data can be arbitrarily long; nothing legitimate is anywhere near this.
    /// </summary>
    public const int MaxUrlLength = 2048;

    /// <summary>
    /// Hosts accepted for the web shape: the apex domain and its www form.
    /// </summary>
    private static readonly string[] AllowedWebHosts = { WebHost, "www." + WebHost };

    /// <summary>
    /// Parses without throwing. On failure <paramref name="link"/> is null.
    /// </summary>
    public static bool TryParse(string? url, out DeepLink? link)
    {
        link = null;

        // The length cap is applied before any character scan or Uri parsing.
        if (string.IsNullOrWhiteSpace(url) || url.Length > MaxUrlLength)
        {
            return false;
        }

        // Control characters and embedded spaces have no legitimate place in one of our links.
        if (url.Any(ch => char.IsControl(ch) || char.IsWhiteSpace(ch)))
        {
            return false;
        }

        // Only absolute URIs pass, so a bare "titles/x" with no scheme fails here.
        if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
        {
            return false;
        }

        // Userinfo is never part of these links, and carrying it is how a URL is built to look like it
        // points somewhere it does not (`jalritia.example@evil.example/...`).
        if (!string.IsNullOrEmpty(uri.UserInfo))
        {
            return false;
        }

        string prefix;
        string[] segments;

        // Uri reports the scheme in lowercase, so HTTPS in any case lands here. Plain http reaches
        // the final else and is rejected.
        if (uri.Scheme == Uri.UriSchemeHttps)
        {
            // IsDefaultPort also holds for an explicit :443, so that form is accepted; any other
            // port fails.
            if (!uri.IsDefaultPort || !AllowedWebHosts.Contains(uri.Host, StringComparer.OrdinalIgnoreCase))
            {
                return false;
            }

            // Example: "/titles/my-book/" trims to ["titles","my-book"]. "/titles/a/b" has three
            // parts and "/titles//a" gives null, and both are rejected.
            var path = SplitPath(uri.AbsolutePath);
            if (path is null || path.Length != 2)
            {
                return false;
            }

            prefix = path[0];
            // The value ends up in segments[0], the same position the custom-scheme branch uses.
            segments = path[1..];
        }
        else if (string.Equals(uri.Scheme, AppScheme, StringComparison.OrdinalIgnoreCase))
        {
            // The prefix here is the Host, so a port must not be present:
            // `jalritia://titles:8080/x` and `jalritia://titles/x` must not parse as the same thing.
            if (uri.Port != -1 || string.IsNullOrEmpty(uri.Host))
            {
                return false;
            }

            var path = SplitPath(uri.AbsolutePath);
            if (path is null || path.Length != 1)
            {
                return false;
            }

            prefix = uri.Host;
            segments = path;
        }
        else
        {
            return false;
        }

        // The path was split while still escaped, so an encoded slash stays inside one segment and
        // is caught by Unescape instead of creating a new segment.
        var rawValue = Unescape(segments[0]);
        if (rawValue is null)
        {
            return false;
        }

        // The prefix is compared without regard to case, so "Titles" and "TITLES" route the same
        // as "titles".
        if (string.Equals(prefix, "titles", StringComparison.OrdinalIgnoreCase))
        {
            if (!IsValidSlug(rawValue))
            {
                return false;
            }

            // Lowercased here, not at each use, so a title has one spelling.
            link = new DeepLink(DeepLinkKind.Title, rawValue.ToLowerInvariant());
            return true;
        }

        if (string.Equals(prefix, "authors", StringComparison.OrdinalIgnoreCase))
        {
            if (!IsValidUsername(rawValue))
            {
                return false;
            }

            // Case preserved.
            link = new DeepLink(DeepLinkKind.Author, rawValue);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Canonical web URL for a title. Null if the slug does not pass validation, so a share can never be
    /// built that the parser would refuse.
    /// </summary>
    public static string? BuildTitleUrl(string? slug)
    {
        if (slug is null || !IsValidSlug(slug))
        {
            return null;
        }

        // The slug is lowercased before escaping, so the shared URL carries the same spelling that
        // TryParse produces.
        return $"https://{WebHost}/titles/{Uri.EscapeDataString(slug.ToLowerInvariant())}";
    }

    /// <summary>Canonical web URL for an author. Null if the username does not pass validation.</summary>
    public static string? BuildAuthorUrl(string? username)
    {
        if (username is null || !IsValidUsername(username))
        {
            return null;
        }

        return $"https://{WebHost}/authors/{Uri.EscapeDataString(username)}";
    }

    /// <summary>
    /// Letters, digits and hyphens, 1–250 characters, with at least one letter or digit. Mixed case is
    /// accepted; <see cref="TryParse"/> lowercases.
    /// </summary>
    public static bool IsValidSlug(string slug)
    {
        // char.IsLetterOrDigit accepts any Unicode letter, so "café" passes. Dots and underscores
        // fail here, although usernames allow them.
        if (slug.Length == 0 || slug.Length > MaxSlugLength)
        {
            return false;
        }

        var hasContent = false;
        foreach (var ch in slug)
        {
            if (char.IsLetterOrDigit(ch))
            {
                hasContent = true;
            }
            else if (ch != '-')
            {
                return false;
            }
        }

        // Not just a length check: "---" has to stay a miss.
        return hasContent;
    }

    /// <summary>
    /// Letters, digits, hyphen, dot and underscore, 1–200 characters, with at least one letter or digit.
    /// </summary>
    public static bool IsValidUsername(string username)
    {
        if (username.Length == 0 || username.Length > MaxUsernameLength)
        {
            return false;
        }

        var hasContent = false;
        foreach (var ch in username)
        {
            if (char.IsLetterOrDigit(ch))
            {
                hasContent = true;
            }
            else if (ch != '-' && ch != '.' && ch != '_')
            {
                return false;
            }
        }

        // Example: "jane.doe_2" passes, "._-" fails for lack of a letter or digit, and "jane doe"
        // fails on the space.
        return hasContent;
    }

    /// <summary>
    /// Both shapes are flat: one collection, one item. Anything with an empty segment from a doubled
    /// slash is rejected rather than partially parsed.
    /// </summary>
    private static string[]? SplitPath(string? absolutePath)
    {
        var path = absolutePath ?? string.Empty;
        if (path.StartsWith('/'))
        {
            path = path[1..];
        }

        if (path.EndsWith('/'))
        {
            path = path[..^1];
        }

        if (path.Length == 0)
        {
            return Array.Empty<string>();
        }

        var parts = path.Split('/');
        // A doubled slash leaves an empty part: "a//b" splits into ["a","","b"] and returns null.
        // An empty path returns an empty array, which both callers reject by its length.
        return parts.Any(p => p.Length == 0) ? null : parts;
    }

    /// <summary>
    /// Undoes percent-encoding and normalises to one Unicode form. Returns null when the escape data is
    /// malformed.
    /// </summary>
    private static string? Unescape(string segment)
    {
        string decoded;
        try
        {
            decoded = Uri.UnescapeDataString(segment);
        }
        catch (UriFormatException)
        {
            return null;
        }

        // Reject rather than re-interpret: decoding `%2F` into a slash after the fact would make the
        // accepted string disagree with what was validated.
        if (decoded.Contains('%') || decoded.Contains('/') || decoded.Contains('\\'))
        {
            // Double encoding also ends here: "%2541" decodes once to "%41" and is refused rather
            // than decoded a second time.
            return null;
        }

        // FormC folds an "e" followed by a combining accent into one character before validation.
        // Without this, the separate combining mark would fail IsLetterOrDigit and reject the
        // value.
        return decoded.Normalize(NormalizationForm.FormC);
    }
}
