namespace JalriTia.Client.Navigation;

/// <summary>
/// Decides which in-app reader a given chapter should open in, based on its
/// edition's reading format.
/// </summary>
public static class ChapterRouteResolver
{
    public static string ResolveReaderRoute(string editionFormat) => editionFormat switch
    {
        "Comic" => "comicreader",
        "Audiobook" => "audiobookplayer",
        _ => "reader",
    };
}
