/*
 * Part of the backend API stand-in: the rows its database would hold, kept in
 * StubStore's lists. seed.json fills them by these property names (camelCase, enums by name).
 * Missing bytes (covers, pages, illustrations, audio, avatars) are made by PlaceholderMedia when served.
 */
using System.Text.Json.Serialization;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Stubs;

public class StubUser
{
    public long Id { get; set; }
    /// <summary>Unique; used in author URLs and shown as the signed-in name.</summary>
    public string UserName { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    /// <summary>The B2C object id (oid) of the identity that signs in as this user; null for users who never sign in.</summary>
    public string? IdentitySubject { get; set; }
    public List<string> Roles { get; set; } = ["Reader"];
    public string? Title { get; set; }
    public string? Bio { get; set; }
    public string? City { get; set; }
    public string? StateProvince { get; set; }
    public string? Country { get; set; }
    public string? TimeZone { get; set; }
    public string? PreferredLanguage { get; set; }
    public string? Languages { get; set; }
    public string? WebsiteUrl { get; set; }
    public string? LinkedInUrl { get; set; }
    public string? TwitterUrl { get; set; }
    public byte[]? AvatarBytes { get; set; }
    public string? AvatarMimeType { get; set; }
    public bool IsKycVerified { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public DateTime JoinedAt { get; set; }
    public bool IsDeleted { get; set; }
    public string? PendingDeleteCode { get; set; }
    public DateTime? PendingDeleteCodeExpiresAt { get; set; }
}

/// <summary>A device sign-in; its Id is the token's session_id.</summary>
public class StubSession
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public string? DeviceIdentifier { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? RevokedAt { get; set; }
    /// <summary>DER SubjectPublicKeyInfo of the device's RSA key (RegisterDevicePublicKey).</summary>
    public byte[]? DevicePublicKeySpki { get; set; }
}

public class StubRefreshToken
{
    /// <summary>SHA-256 of the token, hex; the token itself is never kept.</summary>
    public string TokenHash { get; set; } = string.Empty;
    public long SessionId { get; set; }
    public long UserId { get; set; }
    public DateTime ExpiresAt { get; set; }
    public DateTime? RevokedAt { get; set; }
}

public class StubGenre
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public GenreTier Tier { get; set; }
    /// <summary>Set for Custom genres: the AdminCore genre they sit under.</summary>
    public long? ParentAdminCoreId { get; set; }
    public bool IsMature { get; set; }
}

public class StubTitle
{
    public long Id { get; set; }
    public string Slug { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public long AuthorUserId { get; set; }
    public string? CreditedAuthorName { get; set; }
    public long? PublisherId { get; set; }
    public string? PublisherName { get; set; }
    public string? PublisherSlug { get; set; }
    public long PrimaryGenreId { get; set; }
    public long? CustomGenreId { get; set; }
    public bool IsPublished { get; set; } = true;
    public bool IsSponsoredByAuthor { get; set; }
    public byte[]? CoverBytes { get; set; }
    public string? CoverMimeType { get; set; }
    public DateTime CreatedAt { get; set; }
}

public class StubEdition
{
    public long Id { get; set; }
    public long TitleId { get; set; }
    /// <summary>Picks the reader route: Comic, Audiobook, any other opens the text reader.</summary>
    public EditionFormat Format { get; set; }
    /// <summary>Only Serialized opens chapters without owning the whole edition.</summary>
    public BookGroup Group { get; set; }
    [JsonIgnore]
    public BookType Type => Format switch
    {
        EditionFormat.Comic => BookType.Comic,
        EditionFormat.Audiobook => BookType.Audiobook,
        _ => BookType.Text,
    };
    public string ContentLanguage { get; set; } = "en";
    public string MaturityRating { get; set; } = "General";
    public string? AiTag { get; set; }
    public string? VersionLabel { get; set; }
    /// <summary>Money price of the whole edition (shown in naira); 0 is free.</summary>
    public decimal Price { get; set; }
    /// <summary>Coins per chapter unless the chapter has a PriceOverride.</summary>
    public int? UniformChapterPrice { get; set; }
    public bool IsPublished { get; set; } = true;
    public bool IsHidden { get; set; }
    public string? RecommendedFont { get; set; }
    public byte[]? CoverBytes { get; set; }
    public string? CoverMimeType { get; set; }
}

public class StubChapter
{
    public long Id { get; set; }
    public long EditionId { get; set; }
    public int Index { get; set; }
    public string Title { get; set; } = string.Empty;
    public bool IsFree { get; set; }
    /// <summary>Coins; null takes the edition's UniformChapterPrice.</summary>
    public int? PriceOverride { get; set; }
    public bool IsPublished { get; set; } = true;
    public string ScanStatus { get; set; } = "Passed";
    public string? ChapterNote { get; set; }

    /// <summary>The text, as formatted paragraphs; their positions are the paragraph indexes everywhere.</summary>
    [JsonIgnore]
    public List<FormattedParagraphVm> Paragraphs { get; set; } = [];

    /// <summary>The text as HTML (&lt;p&gt;, &lt;hN&gt;, &lt;b&gt;, &lt;i&gt; ...); setting it re-derives Paragraphs.</summary>
    public string ContentHtml
    {
        get => ChapterText.ToHtml(Paragraphs);
        set => Paragraphs = ChapterText.Parse(value);
    }

    /// <summary>Comic pages in order; seed.json gives their number as pageCount.</summary>
    [JsonIgnore]
    public List<StubComicPage> Pages { get; set; } = [];

    public int PageCount
    {
        get => Pages.Count;
        set => Pages = Enumerable.Range(0, value).Select(i => new StubComicPage { PageIndex = i }).ToList();
    }

    public byte[]? AudioBytes { get; set; }
    public string? AudioMimeType { get; set; }
    /// <summary>Length of the silent placeholder served when AudioBytes is null.</summary>
    public int AudioSeconds { get; set; }
}

public class StubComicPage
{
    public int PageIndex { get; set; }
    public byte[]? Bytes { get; set; }
    public string MimeType { get; set; } = "image/png";
}

public class StubIllustration
{
    public long Id { get; set; }
    public long ChapterId { get; set; }
    public int OrderIndex { get; set; }
    /// <summary>Shown after paragraph AfterParagraphCount - 1; 0 or less puts it before the first.</summary>
    public int AfterParagraphCount { get; set; }
    public byte[]? Bytes { get; set; }
    public string MimeType { get; set; } = "image/png";
}

public class StubReferencePopup
{
    public long Id { get; set; }
    public long ChapterId { get; set; }
    public int ParagraphIndex { get; set; }
    public ReferencePopupType Type { get; set; }
    public string BodyText { get; set; } = string.Empty;
}

/// <summary>A wallet movement; a user's balance is the sum of their CoinAmounts.</summary>
public class StubLedgerTxn
{
    public long TxnId { get; set; }
    public long UserId { get; set; }
    /// <summary>CoinPurchase, ChapterUnlock, AiSubscriptionPurchase, AdminGrant, OgCredit ...</summary>
    public string TxnType { get; set; } = string.Empty;
    public int CoinAmount { get; set; }
    public string? SourceRefs { get; set; }
    public string? Description { get; set; }
    public DateTime CreatedAt { get; set; }
}

/// <summary>Ownership of one chapter, or of a whole edition when ChapterId is null.</summary>
public class StubEntitlement
{
    public long UserId { get; set; }
    public long EditionId { get; set; }
    public long? ChapterId { get; set; }
    public EntitlementSource AcquiredVia { get; set; }
    public DateTime AcquiredAt { get; set; }
    public long? BulkUnlockGroupId { get; set; }

    /// <summary>Seed only: dates the acquisition this many days before the stand-in started.</summary>
    public double DaysAgo
    {
        set => AcquiredAt = DateTime.UtcNow.AddDays(-value);
    }
}
