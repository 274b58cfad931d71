/*
 * Stands in for the backend's coin endpoints under api/Ledger:
 * - GET GetMyBalance: the sum of the caller's ledger movements;
 * - POST UnlockWithCoins {chapterId}: "00" with alreadyOwned when the chapter is free or owned;
 *   "01" "Not enough coins" when the balance is below its price; otherwise one ChapterUnlock debit
 *   and a chapter entitlement;
 * - POST BulkUnlockWithCoins {editionId, chapterIds?}: every published chapter of the edition (or of
 *   the ids given) that is neither free nor owned, paid with one BulkChapterUnlock debit of the total
 *   when the balance covers it; nothing to unlock is "00" with 0.
 * Chapters without a coin price (an edition sold whole) cannot be unlocked with coins.
 */
using JalriTia.Domain.Dtos.LedgerDtos;
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Stubs;

public class CoinEndpoints : IEndpointGroup
{
    public const string NotEnoughCoins = "Not enough coins — top up your wallet to unlock.";

    public void Map(IEndpointRouteBuilder routes)
    {
        var ledger = routes.MapGroup("api/Ledger");

        ledger.MapGet("GetMyBalance", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
                return Reply.Ok(new BalanceVm { Balance = store.Balance(caller.UserId) });
        });

        ledger.MapPost("UnlockWithCoins", (UnlockWithCoinsViewModel body, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (store.FindPublishedChapter(body.ChapterId) is not (var chapter, var edition, var title))
                    return Reply.Fail("This chapter does not exist or is not published.", StatusCodes.Status404NotFound);
                var balance = store.Balance(caller.UserId);
                if (!store.IsLocked(chapter, caller.UserId))
                    return Reply.Ok(new UnlockWithCoinsResultVm { ChapterId = chapter.Id, AlreadyOwned = true, NewBalance = balance }, "You already own this chapter");
                if (StubStore.ChapterPrice(chapter, edition) is not { } price)
                    return Reply.Fail("This chapter comes with the whole edition; buy the edition to read it.");
                if (balance < price)
                    return Reply.Fail(NotEnoughCoins);

                var now = DateTime.UtcNow;
                store.LedgerTxns.Add(new StubLedgerTxn
                {
                    TxnId = store.NewId(), UserId = caller.UserId, TxnType = "ChapterUnlock", CoinAmount = -price,
                    SourceRefs = $"chapter:{chapter.Id}", Description = $"Unlocked {title.Name}, chapter {chapter.Index}", CreatedAt = now,
                });
                store.Entitlements.Add(new StubEntitlement
                {
                    UserId = caller.UserId, EditionId = edition.Id, ChapterId = chapter.Id, AcquiredVia = EntitlementSource.Coin, AcquiredAt = now,
                });
                return Reply.Ok(new UnlockWithCoinsResultVm { ChapterId = chapter.Id, CoinsSpent = price, NewBalance = balance - price }, "Chapter unlocked");
            }
        });

        ledger.MapPost("BulkUnlockWithCoins", (BulkUnlockWithCoinsViewModel body, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var edition = store.Editions.FirstOrDefault(e => e.Id == body.EditionId && e.IsPublished);
                if (edition is null)
                    return Reply.Fail("This edition does not exist or is not published.", StatusCodes.Status404NotFound);
                var title = store.Titles.First(t => t.Id == edition.TitleId);
                var toUnlock = store.Chapters
                    .Where(c => c.EditionId == edition.Id && c.IsPublished && store.IsLocked(c, caller.UserId)
                                && (body.ChapterIds is null || body.ChapterIds.Contains(c.Id)))
                    .OrderBy(c => c.Index)
                    .ToList();
                var balance = store.Balance(caller.UserId);
                if (toUnlock.Count == 0)
                    return Reply.Ok(new BulkUnlockWithCoinsResultVm { EditionId = edition.Id, NewBalance = balance }, "Nothing left to unlock");
                if (toUnlock.Any(c => StubStore.ChapterPrice(c, edition) is null))
                    return Reply.Fail("This edition is sold whole; buy the edition to read it.");
                var total = toUnlock.Sum(c => StubStore.ChapterPrice(c, edition)!.Value);
                if (balance < total)
                    return Reply.Fail(NotEnoughCoins);

                var now = DateTime.UtcNow;
                var groupId = store.NewId();
                store.LedgerTxns.Add(new StubLedgerTxn
                {
                    TxnId = store.NewId(), UserId = caller.UserId, TxnType = "BulkChapterUnlock", CoinAmount = -total,
                    SourceRefs = string.Join(',', toUnlock.Select(c => $"chapter:{c.Id}")),
                    Description = $"Unlocked {toUnlock.Count} chapters of {title.Name}", CreatedAt = now,
                });
                store.Entitlements.AddRange(toUnlock.Select(c => new StubEntitlement
                {
                    UserId = caller.UserId, EditionId = edition.Id, ChapterId = c.Id, AcquiredVia = EntitlementSource.Coin,
                    AcquiredAt = now, BulkUnlockGroupId = groupId,
                }));
                return Reply.Ok(new BulkUnlockWithCoinsResultVm
                {
                    EditionId = edition.Id, BulkUnlockGroupId = groupId, ChaptersUnlocked = toUnlock.Count, CoinsSpent = total, NewBalance = balance - total,
                }, "Chapters unlocked");
            }
        });
    }
}
