/*
 * Pairs each accepted link kind with the route and query key that the router sends Value under.
 * Any kind other than Title falls through to the author route and the username key.
 */
namespace JalriTia.Client.Navigation;

/// <summary>What an incoming link points at.</summary>
public enum DeepLinkKind
{
    Title,
    Author,
}

/// <summary>
/// An external link that has been accepted by <see cref="DeepLinkParser"/>.
/// </summary>
public sealed record DeepLink(DeepLinkKind Kind, string Value)
{
    /// <summary>Route that opens the link.</summary>
    public string Route => Kind switch
    {
        DeepLinkKind.Title => "titledetail",
        _ => "author",
    };

    /// <summary>Query key that carries <see cref="Value"/>.</summary>
    public string ParameterName => Kind switch
    {
        DeepLinkKind.Title => "slug",
        _ => "username",
    };
}
