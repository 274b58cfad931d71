/*
 * Part of the backend API stand-in: its database, held in memory and filled at start from
 * stubs/JalriTia.Stubs/seed.json, whose top-level arrays map onto the lists below by name.
 *
 * Rules for endpoint groups:
 * - Take `lock (store.Gate)` around every read and write of the lists; requests run in parallel.
 * - New rows get ids from NewId() (seeded ids stay below it).
 * - A group that needs other kinds of rows (comments, reviews, payments ...) declares them in its
 *   own partial file, e.g. Data/StubStore.Comments.cs with `public List<StubComment> Comments { get; set; } = [];`,
 *   and may seed them by adding a "comments" array to seed.json.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JalriTia.Stubs;

public partial class StubStore
{
    private long _lastId = 1_000_000;

    [JsonIgnore]
    public object Gate { get; } = new();

    public List<StubUser> Users { get; set; } = [];
    public List<StubSession> Sessions { get; set; } = [];
    public List<StubRefreshToken> RefreshTokens { get; set; } = [];
    public List<StubGenre> Genres { get; set; } = [];
    public List<StubTitle> Titles { get; set; } = [];
    public List<StubEdition> Editions { get; set; } = [];
    public List<StubChapter> Chapters { get; set; } = [];
    public List<StubIllustration> Illustrations { get; set; } = [];
    public List<StubReferencePopup> ReferencePopups { get; set; } = [];
    public List<StubLedgerTxn> LedgerTxns { get; set; } = [];
    public List<StubEntitlement> Entitlements { get; set; } = [];

    public static StubStore Load(string seedPath)
    {
        var options = new JsonSerializerOptions(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter() } };
        using var seed = File.OpenRead(seedPath);
        return JsonSerializer.Deserialize<StubStore>(seed, options) ?? throw new InvalidDataException($"{seedPath} is empty");
    }

    public long NewId() => Interlocked.Increment(ref _lastId);

    /// <summary>The live (not deleted) user with this id.</summary>
    public StubUser? FindUser(long userId) => Users.FirstOrDefault(u => u.Id == userId && !u.IsDeleted);

    /// <summary>Coins in the user's wallet: the sum of their ledger movements.</summary>
    public int Balance(long userId) => LedgerTxns.Where(t => t.UserId == userId).Sum(t => t.CoinAmount);

    /// <summary>Locked unless free, or owned as a chapter or with its whole edition; anonymous callers own nothing.</summary>
    public bool IsLocked(StubChapter chapter, long? userId)
        => !chapter.IsFree && !Entitlements.Any(e => e.UserId == userId && e.EditionId == chapter.EditionId
                                                     && (e.ChapterId == null || e.ChapterId == chapter.Id));
}
