/*
 * Stands in for the backend's offline packages under api/OfflinePackage:
 * - POST IssueOfflinePackage/{chapterId}: refused when the chapter is locked for the caller or the
 *   caller's session has no device key (RegisterDevicePublicKey). Otherwise a fresh 32-byte content
 *   key K, wrapped with RSA-OAEP-SHA256 to the session's key, and the chapter's text (hex), comic pages
 *   or audio sealed with AES-256-GCM under K as nonce(12) ‖ tag(16) ‖ ciphertext, the layout the
 *   client's AesGcmHexCodec reads. The package is recorded; an earlier one of the same chapter is revoked.
 * - GET GetDownloadableChapters/{editionId}: the published chapters the caller can read, with
 *   hasActiveOfflinePackage for an unexpired, unrevoked package of theirs.
 */
using System.Security.Cryptography;
using System.Text;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Stubs;

public class OfflineEndpoints : IEndpointGroup
{
    /// <summary>How long a package stays readable offline: serial chapters a week, owned books a month.</summary>
    private static readonly Dictionary<OfflinePackageTier, TimeSpan> Lifetime = new()
    {
        [OfflinePackageTier.Serialized] = TimeSpan.FromDays(7),
        [OfflinePackageTier.Standalone] = TimeSpan.FromDays(30),
    };

    public void Map(IEndpointRouteBuilder routes)
    {
        var offline = routes.MapGroup("api/OfflinePackage");

        offline.MapPost("IssueOfflinePackage/{chapterId:long}", (long chapterId, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (store.FindPublishedChapter(chapterId) is not (var chapter, var edition, _))
                    return Reply.Fail("Chapter not found", StatusCodes.Status404NotFound);
                if (store.IsLocked(chapter, caller.UserId))
                    return Reply.Fail("Unlock this chapter before downloading it", StatusCodes.Status403Forbidden);
                if (caller.Session.DevicePublicKeySpki is not { } spki)
                    return Reply.Fail("This device has no registered key; offline downloads need one");

                var tier = edition.Group == BookGroup.Serialized ? OfflinePackageTier.Serialized : OfflinePackageTier.Standalone;
                var contentKey = RandomNumberGenerator.GetBytes(32);
                using var deviceKey = RSA.Create();
                deviceKey.ImportSubjectPublicKeyInfo(spki, out _);

                var now = DateTime.UtcNow;
                var package = new OfflinePackageVm
                {
                    ChapterId = chapter.Id,
                    Format = edition.Format.ToString(),
                    Tier = tier.ToString(),
                    ChapterTitle = chapter.Title,
                    EncryptedContentKey = Convert.ToBase64String(deviceKey.Encrypt(contentKey, RSAEncryptionPadding.OaepSHA256)),
                    IssuedAt = now,
                    ExpiresAt = now + Lifetime[tier],
                };
                switch (edition.Type)
                {
                    case BookType.Comic:
                        package.ComicPages = chapter.Pages.Select(page =>
                        {
                            var (bytes, mimeType) = StubStore.PageImage(chapter, page);
                            return new OfflinePackagePageVm { PageIndex = page.PageIndex, EncryptedImageBytes = Seal(contentKey, bytes), MimeType = mimeType };
                        }).ToList();
                        break;
                    case BookType.Audiobook:
                        var (audio, audioMimeType) = StubStore.Audio(chapter);
                        package.EncryptedAudioBytes = Seal(contentKey, audio);
                        package.AudioMimeType = audioMimeType;
                        break;
                    default:
                        package.EncryptedContent = Convert.ToHexString(Seal(contentKey, Encoding.UTF8.GetBytes(chapter.ContentHtml)));
                        break;
                }

                foreach (var earlier in store.OfflinePackages.Where(p => p.UserId == caller.UserId && p.ChapterId == chapter.Id && p.RevokedAt == null))
                    earlier.RevokedAt = now;
                store.OfflinePackages.Add(new StubOfflinePackage
                {
                    Id = store.NewId(), UserId = caller.UserId, SessionId = caller.Session.Id, ChapterId = chapter.Id,
                    Tier = tier, IssuedAt = now, ExpiresAt = package.ExpiresAt,
                });
                return Reply.Ok(package);
            }
        });

        offline.MapGet("GetDownloadableChapters/{editionId:long}", (long editionId, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (!store.Editions.Any(e => e.Id == editionId && e.IsPublished))
                    return Reply.Fail("Edition not found", StatusCodes.Status404NotFound);
                return Reply.Ok(store.Chapters
                    .Where(c => c.EditionId == editionId && store.FindPublishedChapter(c.Id) != null && !store.IsLocked(c, caller.UserId))
                    .OrderBy(c => c.Index)
                    .Select(c => new DownloadableChapterVm
                    {
                        ChapterId = c.Id, Index = c.Index, Title = c.Title,
                        HasActiveOfflinePackage = store.HasActiveOfflinePackage(caller.UserId, c.Id),
                    })
                    .ToList());
            }
        });
    }

    /// <summary>AES-256-GCM under the content key, laid out nonce(12) ‖ tag(16) ‖ ciphertext.</summary>
    private static byte[] Seal(byte[] key, byte[] plain)
    {
        var nonce = RandomNumberGenerator.GetBytes(12);
        var tag = new byte[16];
        var cipher = new byte[plain.Length];
        using var aes = new AesGcm(key, 16);
        aes.Encrypt(nonce, plain, cipher, tag);
        return [.. nonce, .. tag, .. cipher];
    }
}
