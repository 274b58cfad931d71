/*
 * Part of the backend API stand-in: the reading rows of its database used by
 * Endpoints/ReadingEndpoints.cs: reading progress per (user, chapter) and the readers' own content
 * password locks, plus the lookup of a chapter a reader may open.
 */
using System.Security.Cryptography;
using System.Text;

namespace JalriTia.Stubs;

public partial class StubStore
{
    public List<StubReadingProgress> ReadingProgress { get; set; } = [];
    public List<StubContentLock> ContentLocks { get; set; } = [];

    /// <summary>The ids of every chapter in the title's editions.</summary>
    public HashSet<long> ChapterIdsOfTitle(long titleId)
    {
        var editionIds = Editions.Where(e => e.TitleId == titleId).Select(e => e.Id).ToHashSet();
        return Chapters.Where(c => editionIds.Contains(c.EditionId)).Select(c => c.Id).ToHashSet();
    }

    /// <summary>A published chapter of a published edition of a published title, with both parents.</summary>
    public (StubChapter Chapter, StubEdition Edition, StubTitle Title)? FindPublishedChapter(long chapterId)
    {
        var chapter = Chapters.FirstOrDefault(c => c.Id == chapterId && c.IsPublished);
        var edition = chapter is null ? null : Editions.FirstOrDefault(e => e.Id == chapter.EditionId && e.IsPublished);
        var title = edition is null ? null : Titles.FirstOrDefault(t => t.Id == edition.TitleId && t.IsPublished);
        return title is null ? null : (chapter!, edition!, title);
    }

    /// <summary>Coins to unlock a chapter: its own price, else the edition's per-chapter price; null when not sold by the chapter.</summary>
    public static int? ChapterPrice(StubChapter chapter, StubEdition edition) => chapter.PriceOverride ?? edition.UniformChapterPrice;
}

public class StubReadingProgress
{
    public long UserId { get; set; }
    public long ChapterId { get; set; }
    public double? ScrollProgressFraction { get; set; }
    public int LastReadPageIndex { get; set; }
    public int LastReadPageCount { get; set; }
    public DateTime LastTouchedAtUtc { get; set; }
}

/// <summary>A reader's password on one of their editions or chapters; only a salted hash is kept.</summary>
public class StubContentLock
{
    public long UserId { get; set; }
    public long? EditionId { get; set; }
    public long? ChapterId { get; set; }
    public byte[] Salt { get; set; } = [];
    public byte[] PasswordHash { get; set; } = [];
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }

    public void SetPassword(string password)
    {
        Salt = RandomNumberGenerator.GetBytes(16);
        PasswordHash = Hash(password, Salt);
    }

    public bool Matches(string password) => CryptographicOperations.FixedTimeEquals(Hash(password, Salt), PasswordHash);

    private static byte[] Hash(string password, byte[] salt)
        => Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, 10_000, HashAlgorithmName.SHA256, 32);
}
