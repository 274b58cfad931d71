/*
 * Gives each list cover a gradient pair and a short label. GradientFor maps a title id, or the
 * StableHash of the name when the id is zero, onto a fixed palette index, and WrapTitle packs
 * upper-cased words greedily into at most two lines, so the same title always gets the same
 * output.
 */
namespace JalriTia.Client.Content;

/// <summary>
/// Generates a deterministic-but-varied gradient treatment for list covers,
/// deriving a stable accent palette from the title's id or name.
/// </summary>
public static class BookCoverArt
{
    private static readonly (string Deep, string Light)[] Palettes =
    {
        ("#1d5b2b", "#2f7a37"),
        ("#7ed957", "#2f6b34"),
        ("#6d4b00", "#f6d481"),
        ("#16371d", "#1b4f2d"),
        ("#5f4019", "#d7c4a1"),
        ("#2d3142", "#4f5d75"),
        ("#6b2d5c", "#a8577e"),
        ("#7a3b12", "#c97c3d"),
    };

    private const int MaxCharsPerLine = 14;
    private const int MaxLines = 2;

    /// <summary>
    /// Picks a stable gradient for the given title key.
    /// A non-zero TitleId is used directly; a zero TitleId falls back to a
    /// hash of the name.
    /// </summary>
    public static (string Deep, string Light) GradientFor(long titleId, string? titleName)
    {
        var key = titleId != 0 ? titleId : StableHash(titleName);
        // Math.Abs folds negative ids and hashes onto the same range, e.g. key -13 gives 13 % 8 =
        // 5, the sixth palette.
        var index = (int)(Math.Abs(key) % Palettes.Length);
        return Palettes[index];
    }

    /// <summary>
    /// Deterministic 64-bit polynomial string hash. Deliberately
    /// not <see cref="string.GetHashCode()"/> — that is randomized per process in
    /// .NET, which would change every cover gradient on each app launch.
    /// </summary>
    public static long StableHash(string? value)
    {
        long hash = 17;
        foreach (var ch in value ?? string.Empty)
        {
            // Overflow wraps silently in the default unchecked context, so long names still hash
            // the same way each time; e.g. "A" gives 17 * 31 + 65 = 592.
            hash = (hash * 31) + ch;
        }

        return hash;
    }

    /// <summary>
    /// Wraps an upper-cased title into at most two short lines for the
    /// monogram cover. Overflow on the last line is reduced to a single
    /// ellipsis character.
    /// </summary>
    public static string WrapTitle(string? name)
    {
        var words = (name ?? string.Empty).ToUpperInvariant()
            .Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var lines = new List<string>();
        var current = string.Empty;

        foreach (var word in words)
        {
            var candidate = current.Length == 0 ? word : $"{current} {word}";
            // A single word longer than the limit is still accepted on an empty line; only the
            // last line is trimmed afterwards.
            if (candidate.Length > MaxCharsPerLine && current.Length > 0)
            {
                lines.Add(current);
                current = word;
                // After two lines are full, the remaining words are dropped, including the one
                // just moved into current.
                if (lines.Count >= MaxLines)
                {
                    break;
                }

                continue;
            }

            current = candidate;
        }

        if (lines.Count < MaxLines && current.Length > 0)
        {
            lines.Add(current);
        }

        if (lines.Count == 0)
        {
            lines.Add(!string.IsNullOrEmpty(name) ? name[..1].ToUpperInvariant() : "?");
        }

        var last = lines[^1];
        if (last.Length > MaxCharsPerLine)
        {
            // E.g. a 20-character last line keeps its first 13 characters plus one ellipsis, 14 in
            // all.
            lines[^1] = last[..(MaxCharsPerLine - 1)].TrimEnd() + "…";
        }

        return string.Join('\n', lines);
    }
}
