/*
 * Tests WatermarkService's visible stamp text and its hidden signature, which carries a user id
 * and session id inside the text.
 */
using Xunit;
using JalriTia.Client.Models;
using JalriTia.Client.Security;

namespace JalriTia.Tests.Client;

public class WatermarkServiceTests
{
    private readonly WatermarkService _watermark = new();

    [Fact]
    public void VisibleTextNamesTheReaderAndSession()
    {
        // The stamp ends with the current UTC date, so the expected text is built the same way.
        var today = DateTime.UtcNow.ToString("yyyy-MM-dd");

        Assert.Equal($"JalriTia · amina · #42-7 · {today}",
            _watermark.BuildVisibleWatermarkText(new AuthSession { UserId = 42, SessionId = 7, UserName = "amina" }));
        // A blank user name falls back to U followed by the user id.
        Assert.Equal($"JalriTia · U42 · #42-7 · {today}",
            _watermark.BuildVisibleWatermarkText(new AuthSession { UserId = 42, SessionId = 7, UserName = " " }));
    }

    [Fact]
    public void InvisibleSignatureSurvivesACopyAndLeavesTheTextReadable()
    {
        var marked = _watermark.EmbedInvisibleSignature("Once upon a time", new AuthSession { UserId = 123456789012, SessionId = 88 });

        // Removing every character from U+200B to U+200D restores the original text exactly, so
        // the signature adds only those zero-width characters.
        Assert.Equal("Once upon a time", new string(marked.Where(c => c is < '\u200B' or > '\u200D').ToArray()));
        // The signature is still found after a prefix is added and the last three characters are
        // cut off, and a 12-digit user id round-trips.
        Assert.Equal((123456789012L, 88L), _watermark.TryExtractInvisibleSignature("copied: " + marked[..^3]));
    }

    [Fact]
    public void TextWithoutACompleteSignatureGivesNothing()
    {
        var marked = _watermark.EmbedInvisibleSignature("Once", new AuthSession { UserId = 1, SessionId = 2 });

        Assert.Null(_watermark.TryExtractInvisibleSignature("Once"));
        // Plain text, or only the first ten characters of marked text, holds no complete signature
        // and gives null.
        Assert.Null(_watermark.TryExtractInvisibleSignature(marked[..10]));
    }
}
