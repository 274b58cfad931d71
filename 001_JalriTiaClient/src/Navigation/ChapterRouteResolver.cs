namespace JalriTia.Client.Navigation;

/// <summary>
/// Maps an edition format to the reader route that renders it.
/// </summary>
public static class ChapterRouteResolver
{
    /// <summary>
    /// Comic, Audiobook and everything else.
    /// </summary>
    public static string ResolveReaderRoute(string? editionFormat) => editionFormat switch
    {
        "Comic" => "comicreader",
        "Audiobook" => "audiobookplayer",
        _ => "reader",
    };
}
