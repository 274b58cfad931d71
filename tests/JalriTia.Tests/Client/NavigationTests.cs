/*
 * Tests DeepLinkParser, which builds shareable title links and parses web and app-scheme links
 * into a route, a parameter name and a value, and ChapterRouteResolver, which picks the reader
 * route for an edition format.
 */
using Xunit;
using JalriTia.Client.Navigation;

namespace JalriTia.Tests.Client;

public class NavigationTests
{
    [Fact]
    public void ASharedTitleUrlParsesBackToTheTitleRoute()
    {
        // The slug is lowercased in the built link.
        var url = DeepLinkParser.BuildTitleUrl("My-Book");

        Assert.Equal("https://jalritia.example/titles/my-book", url);
        Assert.True(DeepLinkParser.TryParse(url, out var link));
        Assert.Equal(("titledetail", "slug", "my-book"), (link!.Route, link.ParameterName, link.Value));
    }

    [Fact]
    public void AnAppSchemeAuthorLinkKeepsTheUsernameCase()
    {
        // The app-scheme host matches despite its capital letter, while the username value keeps
        // its case.
        Assert.True(DeepLinkParser.TryParse("jalritia://Authors/Jane.Doe_2", out var link));
        Assert.Equal(("author", "username", "Jane.Doe_2"), (link!.Route, link.ParameterName, link.Value));
    }

    /// <summary>
    /// Refused shapes: plain http, another host, user info before the host, an explicit port, extra
    /// or empty path segments, a percent-encoded slash or percent sign, a slug of only hyphens, an
    /// underscore, an unknown path, an app link with a port, and a space.
    /// </summary>
    [Theory]
    [InlineData("http://jalritia.example/titles/x")]
    [InlineData("https://evil.example/titles/x")]
    [InlineData("https://evil.example@jalritia.example/titles/x")]
    [InlineData("https://jalritia.example:8443/titles/x")]
    [InlineData("https://jalritia.example/titles/a/b")]
    [InlineData("https://jalritia.example/titles//a")]
    [InlineData("https://jalritia.example/titles/a%2Fb")]
    [InlineData("https://jalritia.example/titles/%2541")]
    [InlineData("https://jalritia.example/titles/---")]
    [InlineData("https://jalritia.example/titles/my_book")]
    [InlineData("https://jalritia.example/books/x")]
    [InlineData("jalritia://titles:8080/x")]
    [InlineData("https://jalritia.example/titles/a b")]
    public void LinksOutsideTheAcceptedShapesAreRefused(string url)
    {
        Assert.False(DeepLinkParser.TryParse(url, out var link));
        // A refused link leaves the out value null.
        Assert.Null(link);
    }

    [Theory]
    [InlineData("Comic", "comicreader")]
    [InlineData("Audiobook", "audiobookplayer")]
    [InlineData("Serialized", "reader")]
    [InlineData(null, "reader")]
    public void EachEditionFormatOpensItsReader(string? format, string route)
        => Assert.Equal(route, ChapterRouteResolver.ResolveReaderRoute(format));
}
